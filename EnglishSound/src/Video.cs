/*
 * Plays english.avi as a child of a given window. SetVideo(IntPtr) opens the file only when
 * Main.info.video is set, then switches the time format. SetVideo(width) scales the height to keep
 * the source aspect ratio.
 */
using System;
using System.Drawing;

namespace English.Sound
{
	internal class Video: Device, IVideo
	{
		public Video() : base( "qwezxcqweff" )
		{}

		public bool Play( int from )
		{
			// The seek result is ignored; Play itself returns false if nothing is open.
			Seek( from );
			return Play( IntPtr.Zero );
		}

		public bool Play( int from, int to )
		{
			Seek( from );
			return Play( to, IntPtr.Zero );
		}

		public override bool Stop()
		{
			return base.Stop ();
		}

		public override bool Close()
		{
			return base.Close ();
		}

		public bool SetVideo( IntPtr wnd )
		{
			if( Main.info.video )
			{
				if( !Open( Main.dir + "\\english.avi", wnd ) )
				{
					return false;
				}
				else
					return SetVideo();
			}
			else
				return false;
		}

		public override bool SetSpeed( float koef )
		{
			return base.SetSpeed ( koef );
		}

		public int SetVideo( int width )
		{
			Size VidSize = GetVideoSize();
			// A zero width means the device is closed or the size reply did not match; the width
			// is returned and nothing is resized.
			if( VidSize.Width == 0 )
			{
				return width;
			}
			// Example: a 640 by 480 source with width 320 gives a height of 240.
			int height = (int)( VidSize.Height * (float)width / VidSize.Width );
			SetVideo( width, height );
			return height;
		}

		public override bool SetVideo(int width, int height)
		{
			return base.SetVideo ( width, height );
		}

		public override bool Seek(int pos)
		{
			return base.Seek ( pos );
		}
	}
}
