/*
 * Audio track operations that can keep an optional video in step: playing from a position or a
 * record's span, seeking and stopping.
 */
using System;

namespace English.Sound
{
	public interface ISound
	{
		bool Play( int from, IntPtr wnd, IVideo video, bool playvideo );
		bool Play( English.Types.BaseRecord rec, IntPtr wnd, IVideo video, bool playvideo );
		bool Stop( IVideo video );
		bool Close();
		int GetPosition();
		int GetLength();
		bool Seek( int pos, IVideo video );
		bool IsPlay();
		bool SetVolume( int val );
	}
}
