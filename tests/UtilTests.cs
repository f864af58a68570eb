using System;
using System.Collections;
using System.IO;
using System.Threading;
using English.Util;
using Xunit;

namespace English.Tests
{
	public class UtilTests
	{
		[Fact]
		public void TextFiltersAndJoins()
		{
			// The text is lowercased and split on hyphens and commas; a number such as 2 is
			// dropped.
			Assert.Equal("well,known,cat", Text.ProcessForFilter("Well-Known, CAT 2"));
			// Empty parts are dropped, and in ArrayDbl repeats are dropped too.
			ArrayDbl parts = Text.StrToArrayDbl("a,,b,a", ',');
			Assert.Equal(new object[] { "a", "b" }, parts.ToArray());
			Assert.Equal("a;b", Text.ArrayDblToStr(parts, ";"));
			Assert.Equal("x,y", Text.ArrayToStr(Text.StrToArray(",x,,y", ','), ","));
		}

		[Fact]
		public void ArrayDblAndHashDblSkipOrReplaceRepeats()
		{
			ArrayDbl ar = new ArrayDbl("a");
			ar.Add("b");
			ar.Add("a");
			ar.Add("c");
			ar.Remove(new ArrayList { "a", "c" });
			Assert.Equal(new object[] { "b" }, ar.ToArray());

			HashDbl h = new HashDbl();
			// AddMiss keeps the first value; AddReplace overwrites it.
			h.AddMiss("k", 1);
			h.AddMiss("k", 2);
			Assert.Equal(1, h["k"]);
			h.AddReplace("k", 3);
			Assert.Equal(3, h["k"]);
		}

		[Fact]
		public void ReadSettingsSkipsBlankAndCommentLines()
		{
			string file = Path.Combine(TestDir.New(), "s.txt");
			// Lines starting with # and blank lines are skipped; the rest are split on |.
			File.WriteAllLines(file, new[] { "# head", "", "1|a|b", "2|c" });
			ArrayList rows = MDir.ReadSettings(file);
			Assert.Equal(2, rows.Count);
			Assert.Equal(new[] { "1", "a", "b" }, rows[0]);
			Assert.Equal(new[] { "2", "c" }, rows[1]);
		}

		[Fact]
		public void RegistryKeepsThePopupPositionAndSize()
		{
			MRegistry123.SetPopupX(15);
			MRegistry123.SetPopupY(25);
			MRegistry123.SetPopupSX(300);
			MRegistry123.SetPopupSY(120);
			Assert.Equal(15, MRegistry123.GetPopupX());
			Assert.Equal(25, MRegistry123.GetPopupY());
			Assert.Equal(300, MRegistry123.GetPopupSX());
			Assert.Equal(120, MRegistry123.GetPopupSY());
		}

		[Fact]
		public void NowDSecCountsTenthsOfASecond()
		{
			long start = MTime.NowDSec();
			Thread.Sleep(500);
			long passed = MTime.NowDSec() - start;
			// 500 ms is about 5 tenths; the range 4 to 7 leaves room for timer and sleep slack.
			Assert.InRange(passed, 4, 7);
		}
	}
}
