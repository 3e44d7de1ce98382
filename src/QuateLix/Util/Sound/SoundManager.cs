/*
 * Each read of instance constructs a new SoundManager, whose constructor stores itself in the
 * static field that is then returned; both USE_ methods do nothing.
 */
using System.Windows.Forms;

namespace QuateLix.Util.Sound
{
    public class SoundManager
    {
        private static SoundManager i;
        public static SoundManager instance
        {
            get
            {
                new SoundManager(null);
                return SoundManager.i;
            }
        }

        public SoundManager(Form form)
        {
            i = this;
        }

        public void USE_WMPClick()
        {
        }

        public void USE_WMPMove()
        {
        }

    }
}
