/*
 * Tests that FMain's stores and FTheme's per-theme stores survive being saved and read back from
 * the same folder. FMainReadsBackWhatItSaved fills every FMain store, saves, clears the static
 * fast-key table and opens a second FMain on the folder to compare. The FTheme tests make a new
 * FTheme on the same folder to read what the first wrote, and check how the licence arguments
 * limit the record selection.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using English.FileData;
using English.Types;
using Xunit;

namespace English.Tests
{
	public class StoreTests
	{
		[Fact]
		public void FMainReadsBackWhatItSaved()
		{
			string dir = TestDir.New();
			// The backup folder must exist; the last assertion reads the first file saved into it.
			Directory.CreateDirectory(Path.Combine(dir, "backup"));
			FMain fm = new FMain(dir);
			fm.st.CycleMode = 3;
			fm.st.CycleRnd = false;
			fm.st.ThemeCurrent = "Demo";
			fm.st.ThemesDir = @"C:\English\Themes";
			fm.st.PopupFontColor = Color.FromArgb(255, 10, 20, 30);
			FastKey key = new FastKey(FastKeys.COMMON_START);
			key.ctrl = Keys.LControlKey;
			key.key = Keys.F5;
			key.SetOn(true);
			fm.fk.Set(key);
			// The filter is normalised: "Well-Known, CAT" becomes lower case, split at the hyphen
			// and comma, with the space dropped.
			Assert.Equal("well,known,cat", fm.fl.SetFilter("Well-Known, CAT"));
			fm.font.font = new Font("DejaVu Sans", 12.5f, FontStyle.Bold);
			fm.kn.Add("cat");
			fm.ab.Add("mr", "mister", true);
			fm.ab.Add("pm", "after noon: 12-24", false);
			fm.ln.Add("went", "go", "2", true);
			fm.si.StatAdd(new ArrayList { "dog", "fox" });
			fm.si.StatAdd(new ArrayList { "dog" });
			// "dog" was counted twice and "fox" once; moving words counted 2 times to the known
			// list puts "dog" there with its count back to 0 and leaves "fox" at 1.
			fm.si.RemoveToKnown(2);
			// A comment with % and :, and CRLF line ends, must survive saving unchanged.
			string programm = "# 100% done: a mark\r\ninit{stat;\r\nmark m: ding;\r\ngoto init:m;}";
			Assert.Equal("", fm.pr.CompileProgramm(programm, true));
			fm.SaveFile();

			// The fast-key table is static, so it is cleared to make the second FMain read the key
			// from the file.
			FastKeys.htKeys.Clear();
			FMain re = new FMain(dir);
			Assert.Equal(3, re.st.CycleMode);
			Assert.False(re.st.CycleRnd);
			Assert.Equal("Demo", re.st.ThemeCurrent);
			Assert.Equal(@"C:\English\Themes", re.st.ThemesDir);
			Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), re.st.PopupFontColor.ToArgb());
			FastKey back = re.fk.Get(FastKeys.COMMON_START);
			Assert.True(back.GetOn());
			Assert.Equal("Left CTRL + F5", back.Descr());
			Assert.Equal("well,known,cat", re.fl.GetFilter());
			Assert.Equal("DejaVu Sans", re.font.font.Name);
			Assert.Equal(12.5f, re.font.font.Size);
			Assert.True(re.font.font.Bold);
			Assert.False(re.font.font.Italic);
			Assert.True(re.kn.Contains("cat"));
			Assert.True(re.kn.Contains("dog"));
			Assert.Equal("mister", re.ab.Get("mr"));
			Assert.True(re.ab.GetNotChange("mr"));
			Assert.Equal("after noon: 12-24", re.ab.Get("pm"));
			Assert.Equal("go", re.ln.Get("went", true).link);
			Assert.True(re.ln.Get("went", true).own);
			Assert.Equal(0, re.si.GetValue("dog"));
			Assert.Equal(1, re.si.GetValue("fox"));
			Assert.Equal(programm, re.pr.GetProgramm());
			Assert.EndsWith("_words_" + CurrentVersion.pr_sversion + ".txt", Directory.GetFiles(Path.Combine(dir, "backup"))[0]);
		}

		[Fact]
		public void SelRecParsesAndCompactsRanges()
		{
			string dir = TestDir.New();
			// Arguments as the licence test below traces them: 10 records, licensed, no free
			// records. A second FTheme on the same folder reads the selection back.
			new FTheme(dir, 10, true, 0).selRec.Set("1-3,5,7-8");
			Assert.Equal("1-3,5,7-8", new FTheme(dir, 10, true, 0).selRec.GetString());

			Assert.True(SelRec.Validate("2,9-10", 1, 10));
			// Range 1 to 10: 0 and 11 are out of range, and a non-number or a leading comma is
			// refused.
			Assert.False(SelRec.Validate("0-3", 1, 10));
			Assert.False(SelRec.Validate("11", 1, 10));
			Assert.False(SelRec.Validate("1-x", 1, 10));
			Assert.False(SelRec.Validate(",2", 1, 10));
		}

		[Fact]
		public void SelectionKeepsToTheLicence()
		{
			SelRec free = new FTheme(TestDir.New(), 10, false, 3).selRec;
			Assert.Equal("1-3", free.GetString());
			// Not licensed with 3 free records: 5 cannot be added and Set("1-10") is cut back to
			// "1-3".
			Assert.False(free.Add(5));
			free.Set("1-10");
			Assert.Equal("1-3", free.GetString());

			// Not licensed and no free records: nothing is selected.
			Assert.Equal(0, new FTheme(TestDir.New(), 10, false, 0).selRec.SelectCount());

			SelRec licensed = new FTheme(TestDir.New(), 10, true, 3).selRec;
			Assert.Equal("1-10", licensed.GetString());
		}

		[Fact]
		public void StatRecAndSlowRecKeepTheirCounts()
		{
			string dir = TestDir.New();
			FTheme ft = new FTheme(dir, 5, true, 0);
			// Counts are indexed from zero: index 0 is counted twice and index 4 once.
			ft.statRec.StatAdd(0);
			ft.statRec.StatAdd(0);
			ft.statRec.StatAdd(4);
			ft.slowRec.Add(3);
			ft.slowRec.Add(2);
			// Deleting 3 leaves only 2 marked.
			ft.slowRec.Del(3);

			FTheme re = new FTheme(dir, 5, true, 0);
			Assert.Equal(2, re.statRec.GetValue(0));
			Assert.Equal(1, re.statRec.GetValue(4));
			Assert.True(re.slowRec.IsSelect(2));
			Assert.False(re.slowRec.IsSelect(3));
		}
	}
}
