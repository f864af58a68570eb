/*
 * Plays the Russian track, laid out according to Main.info. With RusOneFile, russian.mp3 or
 * russian.wav is opened at construction and played by span. With RusFilePerPhrase, a file named
 * after each record is reopened on every Play and played to its end. The video follows only when
 * videoForRus is set.
 */
using System;

namespace English.Sound
{
	internal class SoundRus : Device, ISound
	{
		public SoundRus(): base( "qwwwwwejwnwnd" )
		{
			if( Main.info.RusOneFile )
			{
				string[] files = new string[]{
					Main.dir + "\\russian.mp3", 
					Main.dir + "\\russian.wav" };
				Open( files, IntPtr.Zero );
			}
		}

		public bool SetVolume( int val )
		{
			return base.SetVolume( val );
		}

		public bool Play( int from, IntPtr wnd, IVideo video, bool playvideo )
		{
			if( !Seek( from ) )
				return false;
			if( playvideo && Main.info.videoForRus )
			{
				video.SetSpeed( 0 );
				video.Play( from );
			}
			return Play( wnd );
		}

		public bool Play( English.Types.BaseRecord rec, IntPtr wnd, IVideo video, bool playvideo )
		{
			if( Main.info.RusFilePerPhrase )
			{
				string[] files = new string[]{
					Main.dir + "\\" + rec.name + ".mp3", 
					Main.dir + "\\" + rec.name + ".wav" };
				// If neither per-phrase file exists, the file already open stays open and is the
				// one seeked and played.
				Open( files, IntPtr.Zero );
			}
			if( !Seek( rec.startRus ) )
				return false;
			if( playvideo && Main.info.videoForRus )
			{
				video.SetSpeed( 0 );
				// The video plays the record's English span, not startRus to endRus.
				video.Play( rec.startEng, rec.endEng );
			}
			// A per-phrase file is played whole; endRus is used only with the shared file.
			if( Main.info.RusFilePerPhrase )
			{
				return Play( wnd );
			}
			return Play( rec.endRus, wnd );
		}

		public bool Seek( int pos, IVideo video )
		{
			if( !Seek( pos ) )
				return false;
			// The video is seeked only when both RusOneFile and videoForRus are set.
			if( Main.info.RusOneFile && Main.info.videoForRus )
				video.Seek( pos );
			return true;
		}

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
