/*
 * Plays english.mp3 from Main.dir, opened once at construction, and can drive a video over the
 * same positions. Playing a record covers startEng to endEng on both audio and video. The video is
 * started before the audio, always with speed factor 0, which Device treats as normal speed.
 */
using System;

namespace English.Sound
{
	internal class SoundEng : Device, ISound
	{
		public SoundEng(): base( "kjhoiujjj" )
		{
			Open( Main.dir + "\\english.mp3", IntPtr.Zero );
		}

		public bool SetVolume( int val )
		{
			return base.SetVolume( val );
		}

		public bool Play( int from, IntPtr wnd, IVideo video, bool playvideo )
		{
			// A failed seek means the file is not open, so neither the video nor the audio is
			// started.
			if( !Seek( from ) )
				return false;
			if( playvideo )
			{
				video.SetSpeed( 0 );
				video.Play( from );
			}
			return Play( wnd );
		}

		public bool Play( English.Types.BaseRecord rec, IntPtr wnd, IVideo video, bool playvideo )
		{
			if( !Seek( rec.startEng ) )
				return false;
			if( playvideo )
			{
				video.SetSpeed( 0 );
				video.Play( rec.startEng, rec.endEng );
			}
			return Play( rec.endEng, wnd );
		}

		public bool Seek( int pos, IVideo video )
		{
			if( !Seek( pos ) )
				return false;
			video.Seek( pos );
			return true;
		}

		/// <summary>
		/// The video argument is used unconditionally here, so it must not be null even when no
		/// video is playing.
		/// </summary>
		public bool Stop( IVideo video )
		{
			video.Stop();
			return Stop();
		}

		public override bool Close()
		{
			return base.Close ();
		}
	}
}
