/*
 * Video playback in a host window: opening into a window, sizing, speed, seeking and playing a
 * span.
 */
using System;

namespace English.Sound
{
	public interface IVideo
	{
		bool Play( int from );
		bool Play( int from, int to );
		bool Stop();
		bool Close();
		bool SetVideo( IntPtr wnd );
		bool Seek( int pos );
		int SetVideo( int width );
		bool SetVideo( int width, int height );
		bool SetSpeed( float koef );
		int GetLength();
	}
}
