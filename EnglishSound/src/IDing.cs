/*
 * Play, stop, close and volume control for the sound returned by Main.CreateDing.
 */
using System;

namespace English.Sound
{
	public interface IDing
	{
		bool Play( IntPtr wnd );
		bool Stop();
		bool Close();
		bool SetVolume( int val );
	}
}
