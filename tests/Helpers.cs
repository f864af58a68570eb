using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using English.Types;
using Xunit;

// Themes share the MCI aliases and FastKeys its static table: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace English.Tests
{
	static class TestDir
	{
		// Kept until the run ends: FMain and FTheme write their files again from their finalizers.
		static readonly string root = Path.Combine(Path.GetTempPath(), "english-tests-" + Process.GetCurrentProcess().Id);
		static int count;

		public static string New()
		{
			string dir = Path.Combine(root, (++count).ToString());
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static string Repo
		{
			get
			{
				string dir = AppDomain.CurrentDomain.BaseDirectory;
				while (!File.Exists(Path.Combine(dir, "English.slnx")))
					dir = Path.GetDirectoryName(dir.TrimEnd('/'));
				return dir;
			}
		}
	}

	/// <summary>
	/// Writes a theme folder as ThemeBase reads it: theme.bin (the theme's XML, encrypted as the
	/// format has it) and media files whose lengths the winmm stand-in reads from their headers.
	/// Phrase i plays 0.5 s from i*5 (tenths of a second); the slowed track is twice as long.
	/// </summary>
	class ThemeFiles
	{
		public string Name = "Demo", Version = "1.02", Key = "", RusSound = "OneFile", Slow = "slow.mp3";
		public int Free = 2;
		public long SizeMp3 = -1;
		public bool Ding = true;
		// English text, Russian text; written in the order 2, 0, 1 to check the sort.
		public string[][] Recs =
		{
			new[] { "Hello, my friend.", "Привет, мой друг." },
			new[] { "I don't know the way.", "Я не знаю дороги." },
			new[] { "Call me at 5 o'clock.", "Позвони мне в 5 часов." },
		};

		public string Write(string themesDir)
		{
			string dir = Path.Combine(themesDir, Name);
			Directory.CreateDirectory(dir);
			int len = Recs.Length * 500;
			Wav(Path.Combine(dir, "english.mp3"), len);
			Wav(Path.Combine(dir, Slow), 2 * len);
			Wav(Path.Combine(dir, "russian.mp3"), len);
			if (Ding)
				Wav(Path.Combine(dir, "ding.wav"), 200);
			for (int i = 0; i < Recs.Length; i++)
				Wav(Path.Combine(dir, "rec" + i + ".wav"), 500);
			Avi(Path.Combine(dir, "english.avi"), 640, 480, len);

			var recs = new XElement("Recs");
			foreach (int i in new[] { 2, 0, 1 })
				recs.Add(new XElement("Rec",
					new XElement("ID", i + 1), new XElement("Name", "rec" + i), new XElement("Role", "Tom"),
					new XElement("StartEng", i * 5), new XElement("EndEng", i * 5 + 5),
					new XElement("StartSlow", i * 10), new XElement("EndSlow", i * 10 + 10),
					new XElement("StartRus", i * 5), new XElement("EndRus", i * 5 + 5),
					new XElement("EngText", Recs[i][0]), new XElement("RusText", Recs[i][1])));
			var root = new XElement("Root",
				new XElement("Version", Version), new XElement("Name", Name), new XElement("Date", "2024-01-01"),
				new XElement("Title", "Demo theme"), new XElement("Video", "on"), new XElement("RusText", "on"),
				new XElement("SlowSound", "on"), new XElement("SlowKoef", "2.0"), new XElement("RusSound", RusSound),
				new XElement("VideoForRus", "on"), new XElement("VideoForSlow", "on"),
				new XElement("SizeMP3", SizeMp3 >= 0 ? SizeMp3 : new FileInfo(Path.Combine(dir, "english.mp3")).Length),
				new XElement("Key", Key), new XElement("Free", Free),
				new XElement("ExceptWords", new XElement("Word", "the")),
				new XElement("Roles", new XElement("Role", "Tom")),
				new XElement("Abc", new XElement("Item", new XElement("Word", "mr"), new XElement("Translate", "mister"))),
				new XElement("Links", new XElement("Item", new XElement("Word", "went"), new XElement("Link", "go"), new XElement("Type", "2"))),
				recs);
			byte[] xml = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + root);
			using (var alg = Rijndael.Create())
			using (var file = File.Create(Path.Combine(dir, "theme.bin")))
			using (var cs = new CryptoStream(file, alg.CreateEncryptor(new byte[32], new byte[16]), CryptoStreamMode.Write))
				cs.Write(xml, 0, xml.Length);
			return dir;
		}

		static void Wav(string path, int ms)
		{
			int n = 8 * ms;
			var w = new BinaryWriter(File.Create(path));
			w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + n); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
			w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
			w.Write(Encoding.ASCII.GetBytes("data")); w.Write(n); w.Write(new byte[n]);
			w.Close();
		}

		static void Avi(string path, int width, int height, int ms)
		{
			var w = new BinaryWriter(File.Create(path));
			w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(4 + 12 + 64); w.Write(Encoding.ASCII.GetBytes("AVI LIST"));
			w.Write(4 + 64); w.Write(Encoding.ASCII.GetBytes("hdrlavih")); w.Write(56);
			w.Write(40000); w.Write(0); w.Write(0); w.Write(0); w.Write(ms / 40); w.Write(0); w.Write(1); w.Write(0);
			w.Write(width); w.Write(height); w.Write(new byte[16]);
			w.Close();
		}
	}

	/// <summary>
	/// Closes and counts the message boxes the code shows on the test's thread, whose modal loop
	/// runs this timer too.
	/// </summary>
	class MessageBoxes : IDisposable
	{
		public int shown;
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };

		public MessageBoxes()
		{
			timer.Tick += (s, e) =>
			{
				foreach (System.Windows.Forms.Form f in new System.Collections.ArrayList(System.Windows.Forms.Application.OpenForms))
				{
					shown++;
					f.Close();
				}
			};
			timer.Start();
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}

	/// <summary>
	/// The cycle's caller: records each action and answers as the test sets it.
	/// </summary>
	class CycleLog : ICycleActions
	{
		public System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();
		public bool hide = true, active = true, wait = false;

		public bool ShowText(string s1, string s2, string s3, string s4) { log.Add("showtext " + s1 + " " + s2); return true; }
		public bool Set(string s1, string s2, string s3) { log.Add("set " + s1 + " " + s2); return true; }
		public bool Play(string eng_rus, string slow, string video) { log.Add("play " + eng_rus + " " + slow); return true; }
		public bool HideText(string str) { log.Add("hidetext"); return hide; }
		public bool WaitAgree(string sec, string msg) { log.Add("waitagree"); return wait; }
		public bool ActiveInput() { log.Add("activeinput"); return active; }
		public bool Pause(int sec) { log.Add("pause " + sec); return true; }
		public bool ChangeRec(bool rnd, bool add) { log.Add(rnd ? "rndrec" : "seqrec"); return true; }
		public bool Stat() { log.Add("stat"); return true; }
		public bool Ding() { log.Add("ding"); return true; }
		public bool CheckInputWords(int col) { log.Add("movetoknown"); return true; }
		public bool Break() { log.Add("break"); return true; }
		public void Exit() { log.Add("exit"); }
	}
}
