/*
 * Tests theme loading and use on folders written by ThemeFiles. Load reads only the ThemeInfo
 * through English.ThemeBase.Main.Create, enough for the error checks. WithTheme opens a full theme
 * through English.Theme.Main.Create, runs the test and closes the theme in a finally block, even
 * when an assertion fails. The tests cover listing and refusing themes, the licence limit, walking
 * the selection, the word exercises and playback timing against the media written by ThemeFiles.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using English.Theme;
using English.Types;
using English.Util;
using Xunit;

namespace English.Tests
{
	public class ThemeTests
	{
		static ThemeInfo Load(ThemeFiles theme)
		{
			return English.ThemeBase.Main.Create(theme.Write(TestDir.New())).GetInfo();
		}

		static void WithTheme(ThemeFiles files, Action<ITheme> test)
		{
			string dir = files.Write(TestDir.New());
			// One store per folder: a second one's finalizer would write theme_conf.txt while the
			// test does. Create shows a message box for a theme that fails to load.
			ITheme theme;
			// Any message box Create shows is closed, so a failed load cannot block the test
			// thread.
			using (new MessageBoxes())
				theme = English.Theme.Main.Create(dir, files.Name);
			Assert.NotNull(theme);
			try
			{
				test(theme);
			}
			finally
			{
				theme.Close();
			}
		}

		[Fact]
		public void GetThemesListsAGoodThemeAndFlagsABadOne()
		{
			string themes = TestDir.New();
			new ThemeFiles().Write(themes);
			new ThemeFiles { Name = "Old", Version = "1.01" }.Write(themes);
			ArrayList list = English.Theme.Main.GetThemes(themes);
			Assert.Equal(2, list.Count);
			foreach (ThemeInfo info in list)
				Assert.Equal(info.name_dir == "Old", info.err);
		}

		[Fact]
		public void CreateLoadsSortedRecordsWordsAbcAndLinks()
		{
			WithTheme(new ThemeFiles(), theme =>
			{
				ArrayList recs = theme.GetRecords();
				for (int i = 0; i < 3; i++)
				{
					// Records are written in the order 2, 0, 1 and come back sorted: starts 0, 5,
					// 10 with countID 1 to 3.
					Assert.Equal(i * 5, ((BaseRecord)recs[i]).startEng);
					Assert.Equal(i + 1, ((BaseRecord)recs[i]).countID);
				}
				Assert.Equal(new[] { "don't", "i", "know", "way" }, theme.GetWords((BaseRecord)recs[1]).ToArray());
				Assert.False(((BaseRecord)recs[2]).forspelling);
				Assert.Equal("mister", theme.GetAbc("mr"));
				Assert.Equal("go", theme.GetWordLink("went").link);
				Assert.True(theme.GetInfo().RusOneFile);
				Assert.Equal(new[] { "Tom" }, theme.GetRoles().ToArray());
			});
			ThemeInfo perPhrase = Load(new ThemeFiles { RusSound = "FilePerPhrase" });
			Assert.True(perPhrase.RusFilePerPhrase);
			Assert.False(perPhrase.RusOneFile);
		}

		[Fact]
		public void LoadRefusesAWrongVersionNameMp3OrMissingDing()
		{
			ThemeInfo version = Load(new ThemeFiles { Version = "1.01" });
			Assert.True(version.err);
			// A wrong version is reported as "формат".
			Assert.Equal("формат", version.errDescr);

			ThemeFiles renamed = new ThemeFiles();
			string dir = renamed.Write(TestDir.New());
			// The moved folder's name no longer matches the theme's Name.
			Directory.Move(dir, dir + "2");
			Assert.True(English.ThemeBase.Main.Create(dir + "2").GetInfo().err);

			// A SizeMP3 that differs from english.mp3's length, or a missing ding.wav, flags the
			// theme.
			Assert.True(Load(new ThemeFiles { SizeMp3 = 5 }).err);
			Assert.True(Load(new ThemeFiles { Ding = false }).err);
			Assert.False(Load(new ThemeFiles()).err);
		}

		[Fact]
		public void ALicensedThemeWithoutItsKeyOffersOnlyTheFreeRecords()
		{
			WithTheme(new ThemeFiles { Key = "KEY-1", Free = 2 }, theme =>
			{
				Assert.True(theme.GetInfo().license_need);
				Assert.False(theme.GetInfo().license);
				// With a key and no licence only the 2 free records are selected, and record 3
				// cannot be added.
				Assert.Equal("1-2", theme.GetSelRec().GetString());
				Assert.False(theme.GetSelRec().Add(3));
			});
		}

		[Fact]
		public void ChangeCurRecWalksTheSelection()
		{
			WithTheme(new ThemeFiles(), theme =>
			{
				// Before the first ChangeCurRec there is no current record, so GetText throws.
				Assert.Throws<CmdException>(() => theme.GetText(true));
				foreach (int i in new[] { 0, 1, 2 })
				{
					Assert.True(theme.ChangeCurRec(false, false));
					Assert.Equal(new ThemeFiles().Recs[i][0], theme.GetText(true));
				}
				Assert.False(theme.ChangeCurRec(false, false));
				// After the last record a sequential change returns false; with add true it
				// returns true and the first record is current again.
				Assert.True(theme.ChangeCurRec(false, true));
				Assert.Equal("Привет, мой друг.", theme.GetText(false));

				theme.GetSelRec().Set("2");
				// With only record 2 selected a random change must pick it; two StatAdd calls
				// raise its count at index countID - 1 = 1 to 2.
				Assert.True(theme.ChangeCurRec(true, false));
				Assert.Equal("I don't know the way.", theme.GetText(true));
				Assert.True(theme.StatAdd());
				Assert.True(theme.StatAdd());
				Assert.Equal(2, theme.GetStatRec().GetValue(1));

				theme.GetSelRec().Del(2);
				// With an empty selection a random change throws.
				Assert.Throws<CmdException>(() => theme.ChangeCurRec(true, false));
			});
		}

		[Fact]
		public void ExercisesBlankAWordAndDropRecordsWithoutWords()
		{
			WithTheme(new ThemeFiles(), theme =>
			{
				theme.GetSelRec().Set("2");
				theme.ChangeCurRec(false, false);
				ArrayDbl known = new ArrayDbl();
				foreach (string w in new[] { "i", "don't", "way" })
					known.Add(w);

				InputPhrase word = new InputPhrase();
				// "i", "don't" and "way" are known and "the" is excepted, so the only word left to
				// ask is "know", shown as "...".
				theme.GetInputStr(word, known);
				Assert.True(word.succes);
				Assert.Equal("know", word.input);
				Assert.Equal("I don't ... the way.", theme.GetText(word));

				// In spelling mode the input is the whole phrase, the words to check are the
				// unknown ones and GetText gives "".
				InputPhrase spelling = new InputPhrase { bWord = false };
				theme.GetInputStr(spelling, known);
				Assert.Equal("I don't know the way.", spelling.input);
				Assert.Equal(new object[] { "know" }, spelling.words.ToArray());
				Assert.Equal("", theme.GetText(spelling));

				theme.GetSelRec().Set("1-3");
				// Record 1 contains "friend" and record 3 "call"; record 2 has neither and is
				// dropped, leaving "1,3".
				theme.CheckInputWords(new Hashtable { { "friend", 1 }, { "call", 1 } });
				Assert.Equal("1,3", theme.GetSelRec().GetString());

				ArrayDbl finds = new ArrayDbl();
				// Found words are listed in record order, so "Hello" from record 1 precedes "know"
				// from record 2.
				ArrayDbl found = theme.GetRecords(new ArrayList { "know", "Hello" }, finds);
				Assert.Equal(2, found.Count);
				Assert.Equal(new object[] { "Hello", "know" }, finds.ToArray());
				Assert.Equal("I don't know the way.", ((BaseRecord)found[1]).engText);
			});
		}

		[Fact]
		public void ASlowedTrackInWavPlays()
		{
			WithTheme(new ThemeFiles { Slow = "slow.wav" }, theme =>
			{
				Assert.True(theme.PlayFile(Audio.Slow, (BaseRecord)theme.GetRecords()[0], IntPtr.Zero, false, false));
				theme.Stop();
			});
		}

		[Fact]
		public void PlayFileRunsThePhraseInRealTime()
		{
			WithTheme(new ThemeFiles(), theme =>
			{
				BaseRecord rec = (BaseRecord)theme.GetRecords()[1];
				Assert.True(theme.PlayFile(Audio.Eng, rec, IntPtr.Zero, false, false));
				Assert.True(theme.IsPlay(Audio.Eng));
				// A phrase lasts 0.5 s, so after 800 ms it has stopped at its end position.
				Thread.Sleep(800);
				Assert.False(theme.IsPlay(Audio.Eng));
				Assert.Equal(rec.endEng, theme.GetPosition(Audio.Eng));

				theme.GetSlowRec().Add(rec.countID);
				// With the record marked slow and the last argument true, the slowed track plays
				// instead of the English one.
				Assert.True(theme.PlayFile(Audio.Eng, rec, IntPtr.Zero, false, true));
				Assert.True(theme.IsPlay(Audio.Slow));
				Assert.False(theme.IsPlay(Audio.Eng));
				theme.Stop();
				Assert.False(theme.IsPlay(Audio.Slow));

				// SlowKoef is 2.0: normal position 4 maps to slowed 8, and 8 back to 4.
				Assert.Equal(8, theme.ChangePos(4, false));
				Assert.Equal(4, theme.ChangePos(8, true));
				Assert.True(theme.Seek(Audio.Rus, 10));
				Assert.Equal(10, theme.GetPosition(Audio.Rus));

				Assert.True(theme.VideoWnd(IntPtr.Zero));
				// The 640x480 video keeps its 4:3 shape: width 320 gives height 240.
				Assert.Equal(240, theme.VideoSize(320));

				English.Sound.IDing ding = English.Sound.Main.CreateDing(theme.GetInfo().theme_dir);
				Assert.True(ding.Play(IntPtr.Zero));
				ding.Close();
			});
		}

		[Fact]
		public void AFailedCommandLeavesTheDeviceWorkingAndAClosedOneHasNoPosition()
		{
			WithTheme(new ThemeFiles(), theme =>
			{
				using (MessageBoxes boxes = new MessageBoxes())
				{
					// Past the end of the track: MCI refuses, and the error is shown.
					theme.Seek(Audio.Eng, 100);
					Assert.Equal(1, boxes.shown);
					Assert.True(theme.Seek(Audio.Eng, 10));
					Assert.Equal(10, theme.GetPosition(Audio.Eng));
					// After Close there is no position (-1) and nothing plays; WithTheme's finally
					// then closes the theme a second time.
					theme.Close();
					Assert.Equal(-1, theme.GetPosition(Audio.Eng));
					Assert.False(theme.IsPlay(Audio.Eng));
				}
			});
		}
	}
}
