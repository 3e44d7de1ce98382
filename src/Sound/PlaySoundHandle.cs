/*
 * Plays sounds through PlaySound imported from coredll.dll, either from a file path or from an
 * in-memory byte image. Each wrapper returns false instead of throwing when the call fails.
 */
using System;
using System.Runtime.InteropServices;

namespace MintPadCore.Sound
{
	public class PlaySoundHandle
	{
		[DllImport("coredll.dll", EntryPoint = "PlaySound")]
		public extern static bool PlaySound(string szSound, IntPtr hModule, int flags);
		[DllImport("coredll.dll", EntryPoint = "PlaySound")]
		public extern static bool PlaySound(byte[] szSound, IntPtr hModule, int flags);

		const int SND_FILENAME = 0x00020000;
		const int SND_MEMORY = 0x00000004;
		
		public static bool Play(string fileName)
		{
			try
			{
				// No asynchronous flag is passed, so the call returns only after playback.
				return PlaySound(fileName, IntPtr.Zero, SND_FILENAME);
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static bool Play(byte[] data)
		{
			try
			{
				return PlaySound(data, IntPtr.Zero, SND_MEMORY);
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
