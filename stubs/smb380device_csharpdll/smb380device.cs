// Stand-in for smb380device_csharpdll, the SMB380 accelerometer's driver wrapper on the device.
// This machine has no such sensor: the class keeps the registers it is told, reports a board lying
// flat at the 2 g range, and raises a high-g interrupt when a test calls RaiseHighGEvent.
using System.Threading;

namespace smb380device_csharpdll
{
    public struct smb380acc_t
    {
        public short x;
        public short y;
        public short z;
    }

    public class smb380device
    {
        /// <summary>
        /// The current reading in raw counts; 256 is 1 g at the 2 g range.
        /// </summary>
        public static smb380acc_t Reading = Flat();

        static readonly object sync = new object();
        static byte[] eeprom = new byte[64];
        static byte mode;
        static byte lowGInt, highGInt, advancedInt, alertInt, anyMotionInt;
        static byte highGThreshold, highGHysteresis, highGDuration, highGCountdown;
        static byte interruptMask;
        static bool highGPending;

        static smb380acc_t Flat()
        {
            smb380acc_t acc;
            acc.x = 0;
            acc.y = 0;
            acc.z = 256;
            return acc;
        }

        /// <summary>
        /// Latches a high-g event, reported once by smb380_wait_interrupt while the high-g
        /// interrupt is enabled.
        /// </summary>
        public static void RaiseHighGEvent()
        {
            lock (sync)
            {
                if (highGInt == 0)
                    return;
                highGPending = true;
                Monitor.PulseAll(sync);
            }
        }

        public static int smb380_init()
        {
            return 0;
        }

        public static int smb380_write_ee(byte address, byte data)
        {
            lock (sync) eeprom[address] = data;
            return 0;
        }

        /// <summary>
        /// Registers go back to their defaults; the EEPROM keeps what was written.
        /// </summary>
        public static int smb380_soft_reset()
        {
            lock (sync)
            {
                mode = 0;
                lowGInt = highGInt = advancedInt = alertInt = anyMotionInt = 0;
                highGThreshold = highGHysteresis = highGDuration = highGCountdown = 0;
                interruptMask = 0;
                highGPending = false;
            }
            return 0;
        }

        public static int smb380_set_mode(byte m)
        {
            lock (sync) mode = m;
            return 0;
        }

        public static int smb380_get_interrupt_mask(ref byte mask)
        {
            lock (sync) mask = interruptMask;
            return 0;
        }

        public static int smb380_set_interrupt_mask(byte mask)
        {
            lock (sync) interruptMask = mask;
            return 0;
        }

        public static int smb380_set_low_g_int(byte onoff)
        {
            lock (sync) lowGInt = onoff;
            return 0;
        }

        public static int smb380_set_high_g_int(byte onoff)
        {
            lock (sync) highGInt = onoff;
            return 0;
        }

        public static int smb380_set_advanced_int(byte onoff)
        {
            lock (sync) advancedInt = onoff;
            return 0;
        }

        public static int smb380_set_alert_int(byte onoff)
        {
            lock (sync) alertInt = onoff;
            return 0;
        }

        public static int smb380_set_any_motion_int(byte onoff)
        {
            lock (sync) anyMotionInt = onoff;
            return 0;
        }

        public static int smb380_set_high_g_threshold(byte value)
        {
            lock (sync) highGThreshold = value;
            return 0;
        }

        public static int smb380_set_high_g_hysteresis(byte value)
        {
            lock (sync) highGHysteresis = value;
            return 0;
        }

        public static int smb380_set_high_g_duration(byte value)
        {
            lock (sync) highGDuration = value;
            return 0;
        }

        public static int smb380_set_high_g_countdown(byte value)
        {
            lock (sync) highGCountdown = value;
            return 0;
        }

        /// <summary>
        /// Clears a latched interrupt.
        /// </summary>
        public static int smb380_reset_interrupt()
        {
            lock (sync) highGPending = false;
            return 0;
        }

        /// <summary>
        /// Waits up to 100 ms for an interrupt; status gets 0x40 for a high-g event, else 0.
        /// </summary>
        public static int smb380_wait_interrupt(ref byte status)
        {
            lock (sync)
            {
                if (!highGPending)
                    Monitor.Wait(sync, 100);
                status = (byte)(highGPending && highGInt != 0 ? 0x40 : 0);
                highGPending = false;
            }
            return 0;
        }

        public static int smb380_read_accel_xyzt(ref smb380acc_t acc)
        {
            acc = Reading;
            return 0;
        }
    }
}
