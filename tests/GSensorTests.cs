/*
 * Tests of GSensorManager driving the smb380device class. Timer polling hands the raw x, y, z
 * counts to a callback until it is stopped. A high-g event raises GSenseShake after each Start,
 * and Stop ends the waiting thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MintPadCore.GSensor;
using smb380device_csharpdll;
using Xunit;

namespace MintPadCore.Tests
{
    public class GSensorTests
    {
        [Fact]
        public void TimerPollsRawCountsUntilStopped()
        {
            GSensorManager.Init();
            smb380acc_t tilted;
            tilted.x = 10;
            tilted.y = -20;
            tilted.z = 250;
            // Reading is static, so this tilt stays set for later tests in the same run.
            smb380device.Reading = tilted;
            int calls = 0;
            int[] seen = null;
            GSensorManager.StartTimer(20, (x, y, z) => { calls++; seen = new[] { x, y, z }; });
            Assert.True(Ui.WaitUntil(() => calls > 0, 2000));
            Assert.Equal(new[] { 10, -20, 250 }, seen);
            GSensorManager.StopTimer();
            calls = 0;
            // calls is reset, then 200 ms, ten 20 ms periods, must pass with no callback.
            Ui.Pump(200);
            Assert.Equal(0, calls);
        }

        [Fact]
        public void HighGEventShakesAfterEachStartAndStopEndsTheThread()
        {
            AutoResetEvent shaken = new AutoResetEvent(false);
            EventHandler handler = (s, e) => shaken.Set();
            GSensorManager.GSenseShake += handler;
            try
            {
                GSensorManager.Init();
                for (int run = 0; run < 2; run++)
                {
                    // Start runs afresh on each pass, checking that a second Start after Stop
                    // listens again.
                    GSensorManager.Start(true);
                    smb380device.RaiseHighGEvent();
                    Assert.True(shaken.WaitOne(2000));
                    // Stop runs on a task with a 5 s limit, so a Stop that never returns fails the
                    // test instead of hanging it.
                    Assert.True(Task.Run(() => GSensorManager.Stop()).Wait(5000));
                }
            }
            finally
            {
                // GSenseShake is static, so the handler is removed even on failure, or it would
                // outlive this test.
                GSensorManager.GSenseShake -= handler;
            }
        }
    }
}
