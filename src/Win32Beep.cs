/*
 * Plays the operating system's standard beep sound through System.Media.SystemSounds.
 */
using System;

namespace MSDEAssist
{
	internal class Win32Beep
	{
		internal static void PlayMessageBeep()
		{
			System.Media.SystemSounds.Beep.Play();
		}
	}
}
