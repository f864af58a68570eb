/*
 * Opens ding.wav from the given directory at construction; each Play seeks to the start first, so
 * the sound restarts from the beginning every time.
 */
using System;

namespace English.Sound
{
	internal class Ding : Device, IDing
	{
		public Ding( string dir ): base( "dkdjowiwuj" )
		{
			Open( dir + "\\ding.wav", IntPtr.Zero );
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		public override bool SetVolume(int val)
		{
			return base.SetVolume ( val );
		}

		public override bool Play(IntPtr wnd)
		{
			if( !Seek( 0 ) )
				return false;
			return base.Play ( wnd );
		}
	}
}
