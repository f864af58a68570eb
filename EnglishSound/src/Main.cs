using System.Windows.Forms;
using English.Types;

namespace English.Sound
{
	/// <summary>
	/// Holds the shared theme settings and folder read by the device constructors; both must be set
	/// before any Create call.
	/// </summary>
	public class Main
	{
		public static ThemeInfo info;
		public static string dir;

		public static IDing CreateDing( string dir )
		{
			IDing d = new Ding( dir );
			return d;
		}

		public static ISound CreateSoundEng()
		{
			ISound snd = new SoundEng();
			return snd;
		}

		public static ISound CreateSoundSlow( double koef )
		{
			ISound snd = new SoundSlow( koef );
			return snd;
		}

		public static ISound CreateSoundRus()
		{
			ISound snd = new SoundRus();
			return snd;
		}

		public static IVideo CreateVideo()
		{
			IVideo vid = new Video();
			return vid;
		}
	}
}
