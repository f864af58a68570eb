/*
 * A console run of the learning cycle. Main creates the program and themes folders, opens FMain's
 * store on the first, and with a fourth argument turns on the proxy and installs themes the site
 * offers that are not yet in the folder. It then opens one theme and steps the compiled programm
 * until it ends, with a Cycle doing each action. Cycle prints most actions, hands record changes,
 * texts, playback and statistics to the theme, and stops record changes after the given count.
 * After the run the store is saved and each record's count is printed before the ding and theme
 * are closed.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using English.FileData;
using English.Inet;
using English.Theme;
using English.Types;
using English.Util;

namespace English.Example
{
	/// <summary>
	/// The caller's part, which is not here: fetches and installs the site's themes, opens a theme
	/// with the program's store and runs the learning cycle for a number of records.
	/// Example.exe programm_dir themes_dir records [proxy_port]
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			// Arguments 0 to 2 are required; a missing one throws before anything runs.
			// CreateDirectory leaves an existing folder as it is.
			string programmDir = args[0], themesDir = args[1];
			Directory.CreateDirectory(programmDir);
			Directory.CreateDirectory(themesDir);
			FMain fmain = new FMain(programmDir);
			// The executable's folder without a trailing slash, the same value TypesTests sets
			// before WordLink names link types.
			WordLink.linkPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');

			// Only with a proxy port are themes fetched; without it only themes already in the
			// folder are used.
			if (args.Length > 3)
			{
				fmain.st.InetProxy = true;
				fmain.st.InetProxyAddr = "127.0.0.1";
				fmain.st.InetProxyPort = int.Parse(args[3]);
				Fetch(fmain.st, themesDir);
			}

			ThemeInfo info = null;
			// Picks the first theme without an error, replaced by a later good one named as
			// ThemeCurrent: with good A, bad B and good C where ThemeCurrent is C, the result is
			// C; if ThemeCurrent names no good theme, A stays.
			foreach (ThemeInfo t in English.Theme.Main.GetThemes(themesDir))
				if (!t.err && (info == null || t.name == fmain.st.ThemeCurrent))
					info = t;
			if (info == null)
			{
				Console.WriteLine("Нет тем в " + themesDir);
				return 1;
			}
			Console.WriteLine("Тема: " + info.title);
			ITheme theme = English.Theme.Main.Create(info.theme_dir, info.name);

			// args[2] is the number of record changes Cycle allows; int.Parse throws on a
			// non-number.
			Cycle cycle = new Cycle(theme, int.Parse(args[2]));
			// The programm is reset before the first Step, as the tests also do.
			fmain.pr.Reset();
			// Each Step runs commands up to a waiting one and returns false once the programm has
			// ended, so the empty body just repeats it.
			while (fmain.pr.Step(cycle))
			{
			}
			fmain.SaveFile();
			foreach (BaseRecord rec in theme.GetRecords())
				Console.WriteLine(rec.countID + ": " + theme.GetStatRec().GetValue(rec.countID - 1) + " " + rec.engText);
			cycle.Close();
			theme.Close();
			return 0;
		}

		/// <summary>
		/// Asks the site for the catalogue of this program version and downloads and installs, one
		/// by one, each titled theme whose folder does not exist yet.
		/// </summary>
		static void Fetch(Setting st, string themesDir)
		{
			IInet inet = English.Inet.Main.CreateInstance();
			inet.SetProxy(st.InetProxyAddr, st.InetProxyPort);
			ArrayList list = new ArrayList();
			inet.GetThemes(CurrentVersion.pr_sversion, list);
			foreach (SiteTheme site in list)
			{
				if (site.Title == "" || Directory.Exists(Path.Combine(themesDir, site.Name)))
					continue;
				string file = Path.GetTempPath() + "\\" + site.Name + ".cab";
				ManualResetEvent done = new ManualResetEvent(false);
				// No progress callback; the completion callback only releases the wait below,
				// which has no timeout.
				inet.DownloadFile(site.Path, file, null, (s, e) => done.Set());
				done.WaitOne();
				Installer.Install(file, themesDir);
				Console.WriteLine("Установлена тема " + site.Name);
			}
		}
	}

	/// <summary>
	/// The cycle's actions on the console, forwarded to the theme.
	/// </summary>
	class Cycle : ICycleActions
	{
		ITheme theme;
		English.Sound.IDing ding;
		/// <summary>
		/// Counts down on each ChangeRec; the theme is consulted only while it is above zero.
		/// </summary>
		int records;

		public Cycle(ITheme theme, int records)
		{
			this.theme = theme;
			this.records = records;
			// The ding is opened from the theme's own folder and must be closed by Close.
			ding = English.Sound.Main.CreateDing(theme.GetInfo().theme_dir);
		}

		public void Close()
		{
			ding.Close();
		}

		public bool ChangeRec(bool rnd, bool add)
		{
			// Post-decrement: with records = 2 the first two calls reach the theme and the third
			// returns false, leaving the counter at -1.
			if (records-- == 0)
				return false;
			return theme.ChangeCurRec(rnd, add);
		}

		public bool ShowText(string str1, string str2, string str3, string str4)
		{
			// Only the first two arguments are used: "null" prints nothing, "eng" prints the
			// English text and any other value the Russian one.
			foreach (string s in new[] { str1, str2 })
				if (s != "null")
					Console.WriteLine("  " + theme.GetText(s == "eng"));
			return true;
		}

		public bool Play(string eng_rus, string slow, string video)
		{
			// "rus" wins over "slow": ("rus", "slow") plays Rus, ("eng", "slow") plays Slow and
			// ("eng", "normal") plays Eng.
			Audio audio = eng_rus == "rus" ? Audio.Rus : slow == "slow" ? Audio.Slow : Audio.Eng;
			Console.WriteLine("  play " + audio);
			// The last argument is true only when the command gave slow as "null"; a failed start
			// ends the action with false.
			if (!theme.PlayFile(audio, null, IntPtr.Zero, false, slow == "null"))
				return false;
			// Polls every 50 ms while either the chosen track or the slowed one plays, because a
			// request can end up on the slowed track.
			while (theme.IsPlay(audio) || theme.IsPlay(Audio.Slow))
				Thread.Sleep(50);
			return true;
		}

		public bool Stat()
		{
			return theme.StatAdd();
		}

		public bool Ding()
		{
			return ding.Play(IntPtr.Zero);
		}

		public bool Pause(int sec)
		{
			// Blocks the thread for the whole pause.
			Thread.Sleep(sec * 1000);
			return true;
		}

		public bool Set(string str1, string str2, string str3)
		{
			Console.WriteLine("  set " + str1 + " " + str2 + " " + str3);
			return true;
		}

		public bool HideText(string str)
		{
			Console.WriteLine("  hidetext " + str);
			return true;
		}

		public bool WaitAgree(string sec, string msg)
		{
			Console.WriteLine("  waitagree");
			// False lets the programm go on without waiting: the programm tests show waitagree
			// holding on true.
			return false;
		}

		public bool ActiveInput()
		{
			Console.WriteLine("  activeinput");
			// True lets the programm go on; activeinput and hidetext hold on false.
			return true;
		}

		public bool CheckInputWords(int col)
		{
			Console.WriteLine("  movetoknown " + col);
			return true;
		}

		public bool Break()
		{
			Console.WriteLine("  break");
			return true;
		}

		public void Exit()
		{
			Console.WriteLine("  exit");
		}
	}
}
