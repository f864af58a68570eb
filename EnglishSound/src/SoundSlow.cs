/*
 * Plays a slowed audio track on its own MCI alias and, when Main.info.videoForSlow is set, drives
 * an IVideo alongside it, setting the video's speed to the factor and dividing each slowed
 * position by that factor. The track is opened only when Main.info.slow is set.
 */
using System;

namespace English.Sound
{
	/// <summary>
	/// Slowed track; positions are divided by the factor to map onto the normal-speed video.
	/// </summary>
	internal class SoundSlow : Device, ISound
	{
		private double koef = 1;

		public SoundSlow( double koef ): base( "sdfdferer" )
		{
			this.koef = koef;
			// When this is false the device stays closed, so every later Seek fails and each Play
			// returns false.
			if( Main.info.slow )
			{
				// The mp3 is tried first because the array overload opens the first path that
				// exists.
				Open( new string[]{ Main.dir + "\\slow.mp3", Main.dir + "\\slow.wav" }, IntPtr.Zero );
			}
		}

		private float GetKoef( IVideo video )
		{
			return (float)koef;
		}

		/// <summary>
		/// With factor 0.5, slow position 1000 maps to video position 2000.
		/// </summary>
		private int GetPos( int pos, IVideo video )
		{
			return (int)( pos / GetKoef( video ) );
		}

		public bool SetVolume( int val )
		{
			return base.SetVolume( val );
		}

		public bool Play( int from, IntPtr wnd, IVideo video, bool playvideo )
		{
			if( !Seek( from ) )
				return false;
			if( playvideo && Main.info.videoForSlow )
			{
				video.SetSpeed( GetKoef( video ) );
				video.Play( GetPos( from, video ) );
			}
			return Play( wnd );
		}

		public bool Play( English.Types.BaseRecord rec, IntPtr wnd, IVideo video, bool playvideo )
		{
			if( !Seek( rec.startSlow ) )
				return false;
			if( playvideo && Main.info.videoForSlow )
			{
				video.SetSpeed( GetKoef( video ) );
				video.Play( GetPos( rec.startSlow, video ), GetPos( rec.endSlow, video ) );
			}
			return Play( rec.endSlow, wnd );
		}

		public bool Seek( int pos, IVideo video )
		{
			if( !Seek( pos ) )
				return false;
			if( Main.info.videoForSlow )
				video.Seek( GetPos( pos, video ) );
			return true;
		}

		/// <summary>
		/// The video is stopped even when the slowed track is not open.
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
