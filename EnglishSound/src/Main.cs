/*
 * Static factory that returns the sound and video objects through their interfaces. The fields
 * info and dir are shared settings read by SoundEng, SoundRus and Video, so they must be set
 * before those objects are created or used.
 */
using System.Windows.Forms;
using English.Types;

namespace English.Sound
{
	public class Main
	{
		public static ThemeInfo info;
		public static string dir;

		public static IDing CreateDing( string dir )
		{
			return new Ding( dir );
		}

		public static ISound CreateSoundEng()
		{
			return new SoundEng();
		}

		public static ISound CreateSoundSlow( double koef )
		{
			return new SoundSlow( koef );
		}

		public static ISound CreateSoundRus()
		{
			return new SoundRus();
		}

		public static IVideo CreateVideo()
		{
			return new Video();
		}
	}
}
