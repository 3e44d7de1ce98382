/*
 * Drives an accelerometer through the smb380device library. Init writes two EEPROM registers and
 * resets the chip. Start resets it again, clears every interrupt source and starts a background
 * thread that blocks on the device and raises GSenseShake whenever status bit 0x40 is set; with
 * bUseInterrupt it also arms the high-g interrupt. Stop ends that thread first, then clears the
 * interrupts and resets the chip. Separately, StartTimer polls the sensor on a Windows Forms timer
 * and passes each reading to a callback. All state is static, so every caller shares one thread,
 * one timer and one callback.
 */
using System;
using System.Threading;
using smb380device_csharpdll;
using System.Windows.Forms;

namespace MintPadCore.GSensor
{
	public class GSensorManager
	{
		public delegate void GSensorTick(int x, int y, int z);

		static double acc_range = 2.0;

		public static event EventHandler GSenseShake;
		static Thread intthread_handle;
		/// <summary>
		/// Handshake flag: the new thread sets it once it is running, and CreateInterruptThread
		/// spins on it, so Start returns only after the thread is live.
		/// </summary>
		static bool _threadStart = false;
		static bool _shouldStop = false;

		static System.Windows.Forms.Timer timer;
		static GSensorTick tickMethod;

		public static void Init()
		{
			byte byteRead;

			// If the device fails to initialize, the register writes and the reset are skipped,
			// and the caller is not told.
			if (smb380device.smb380_init() == -1)
				return;

			byteRead = Convert.ToByte(0x00);
			smb380device.smb380_write_ee(43, byteRead);

			byteRead = Convert.ToByte(0x80);
			smb380device.smb380_write_ee(53, byteRead);

			smb380device.smb380_soft_reset();
			Thread.Sleep(50);
		}

		public static void Start(bool bUseInterrupt)
		{
			byte interrupt_mask = 0x00;

			smb380device.smb380_soft_reset();
			Thread.Sleep(50);

			smb380device.smb380_set_mode(0);
			Thread.Sleep(50);

			smb380device.smb380_get_interrupt_mask(ref interrupt_mask);
			smb380device.smb380_set_low_g_int(0);
			smb380device.smb380_set_high_g_int(0);
			smb380device.smb380_set_advanced_int(1);
			smb380device.smb380_set_alert_int(0);
			smb380device.smb380_set_any_motion_int(0);
			smb380device.smb380_set_advanced_int(0);
			smb380device.smb380_reset_interrupt();
			smb380device.smb380_set_interrupt_mask(0);

			// The wait thread runs even when bUseInterrupt is false; only the high-g settings
			// below depend on that flag.
			CreateInterruptThread();

			if (bUseInterrupt)
			{
				smb380device.smb380_set_high_g_threshold(Convert.ToByte(0xC8));
				smb380device.smb380_set_high_g_hysteresis(Convert.ToByte(0x00));
				smb380device.smb380_set_high_g_duration(Convert.ToByte(0x41));
				smb380device.smb380_set_high_g_countdown(0);
				smb380device.smb380_set_high_g_int(1);
			}
		}

		public static void Stop()
		{
			byte interrupt_mask = 0x00;

			DeinitInterruptThread();

			smb380device.smb380_get_interrupt_mask(ref interrupt_mask);
			smb380device.smb380_set_low_g_int(0);
			smb380device.smb380_set_high_g_int(0);
			smb380device.smb380_set_advanced_int(1);
			smb380device.smb380_set_alert_int(0);
			smb380device.smb380_set_any_motion_int(0);
			smb380device.smb380_set_advanced_int(0);
			smb380device.smb380_reset_interrupt();

			smb380device.smb380_wait_interrupt(ref interrupt_mask);
			smb380device.smb380_soft_reset();

			Thread.Sleep(50);

			smb380device.smb380_set_mode(0);

			Thread.Sleep(50);

			smb380device.smb380_set_interrupt_mask(0);
		}

		public static void StartTimer(int interval, GSensorTick m)
		{
			tickMethod = m;
			timer = new System.Windows.Forms.Timer();
			timer.Enabled = true;
			timer.Interval = interval;
			timer.Tick += new EventHandler(timer_Tick);
		}

		public static void StopTimer()
		{
			// Must follow StartTimer, because timer stays null until then; each StartTimer call
			// creates a new Timer.
			tickMethod = null;
			timer.Enabled = false;
			timer.Tick -= new EventHandler(timer_Tick);
		}

		public static void timer_Tick(object sender, EventArgs e)
		{
			smb380acc_t acc_data;
			acc_data.x = 0;
			acc_data.y = 0;
			acc_data.z = 0;

			if (smb380device.smb380_read_accel_xyzt(ref acc_data) == -1)
				return;

			double x = acc_data.x * acc_range / 512;
			double y = acc_data.y * acc_range / 512;
			double z = acc_data.z * acc_range / 512;

			if (tickMethod != null)
			{
				// The callback gets the raw counts from the device, on the UI thread that owns the
				// timer.
				tickMethod(acc_data.x, acc_data.y, acc_data.z);
			}
		}

		private static void CreateInterruptThread()
		{
			// Cleared for each new thread, so a Start after a Stop runs it again.
			_shouldStop = false;
			_threadStart = false;
			intthread_handle = new Thread(new ThreadStart(InterruptThread));
			intthread_handle.IsBackground = true;
			intthread_handle.Start();

			while (!_threadStart) Thread.Sleep(100);
		}

		private static void InterruptThread()
		{
			byte interrupt_status = 0x00;

			_threadStart = true;

			while (!_shouldStop)
			{
                interrupt_status = 0x00;

				// Blocks inside the device call. _shouldStop is read only between waits, so
				// DeinitInterruptThread aborts the thread after its pause.
				smb380device.smb380_wait_interrupt(ref interrupt_status);
				if ((interrupt_status & 0x40) != 0)
				{
					// Raised on this background thread with a null sender and null args, so
					// handlers that touch controls must marshal to the UI thread.
					if (GSenseShake != null)
						GSenseShake(null, null);
				}
			}
		}

		private static void DeinitInterruptThread()
		{
			_shouldStop = true;

			Thread.Sleep(600);

			intthread_handle.Abort();
			intthread_handle.Join();
			intthread_handle = null;
		}
	}

}
