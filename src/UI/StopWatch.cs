using System.Diagnostics;

namespace MintPadCore.UI
{
    /// <summary>
    /// Ticks of the monotonic high-resolution clock, and the milliseconds between two of them.
    /// </summary>
    public class StopWatch
    {
        public long CurrentTick()
        {
            return Stopwatch.GetTimestamp();
        }

        /// <summary>
        /// The newer tick comes first.
        /// </summary>
        public long DeltaTime_ms(long newer, long older)
        {
            return (newer - older) * 1000 / Stopwatch.Frequency;
        }
    }
}
