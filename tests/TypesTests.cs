/*
 * Tests small types: WordLink's type names and links, word extraction in BaseRecord, Version
 * parsing and comparison, FastKey descriptions and conversions, and SelRecOld123 ranges.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using English.Types;
using Xunit;

namespace English.Tests
{
	public class TypesTests
	{
		[Fact]
		public void WordLinkNamesItsTypeFromLinksTxt()
		{
			// Points WordLink at the test output folder, from which the link types are read.
			WordLink.linkPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
			WordLink went = new WordLink("went", "go", "2", false);
			Assert.Equal("-ed", went.NameType());
			Assert.Equal("прошедшее время", went.NameTypeDescr());
			// An unknown type gives an empty name.
			Assert.Equal("", new WordLink("x", "y", "99", false).NameType());
			Assert.Equal("-ed, прошедшее время", WordLink.GetComboBox()["2"].ToString());
			// Links are split at the comma, and the space after it is kept.
			Assert.Equal(new object[] { "go", " gone" }, new WordLink("went", "go, gone", "2", false).links.ToArray());
		}

		[Fact]
		public void CreateWordsFindsWordsAndTheirPlaces()
		{
			BaseRecord rec = new BaseRecord();
			// Trace: "Don't" is at 0; "run`s" is stored as "run" with its original form; "abc1" is
			// not taken, "the" is excepted and "CAT" and "cat" share one key, indexed at 21, the
			// place of "CAT".
			rec.CreateWords("Don't run`s abc1 the CAT cat.", new ArrayList { "the" });
			Assert.Equal(3, rec.words.Count);
			Assert.Equal(0, ((Word)rec.words["don't"]).index);
			Assert.Equal("run`s", ((Word)rec.words["run"]).origin);
			Assert.Equal(21, ((Word)rec.words["cat"]).index);
		}

		[Fact]
		public void VersionParsesComparesAndPrints()
		{
			// The part after the dot is a number, so "1.3" equals "1.03"; "13" without a dot
			// prints as "0.00".
			English.Types.Version v = new English.Types.Version("1.3");
			Assert.True(v.IsEqual("1.03"));
			Assert.True(v.IsHigher(new English.Types.Version(1, 2)));
			Assert.True(v.IsLower(new English.Types.Version("2.0")));
			Assert.True(v.IsBetween(new English.Types.Version(1, 3), new English.Types.Version(1, 10)));
			Assert.Equal("1.03", v.ToString());
			Assert.Equal("0.00", new English.Types.Version("13").ToString());
		}

		[Fact]
		public void FastKeyConvertsAndDescribesItsKeys()
		{
			FastKey key = new FastKey("k");
			// A new key has no keys and describes itself as "Определить".
			Assert.False(key.DefKeys());
			Assert.Equal("Определить", key.Descr());
			key.ctrl = Keys.RControlKey;
			key.SetKeyString(FastKey.ConvertToString(Keys.A));
			Assert.True(key.DefKeys());
			Assert.Equal("Right CTRL + A", key.Descr());
			// An unknown name converts to Keys.None.
			Assert.Equal(Keys.None, FastKey.ConvertFromString("no such key"));
		}

		[Fact]
		public void SelRecOld123ParsesAndCompactsRanges()
		{
			// Ranges are sorted on output, and an empty string selects the whole range 1-10.
			SelRecOld123 sel = new SelRecOld123("7-8,1-3,5", 1, 10);
			Assert.Equal("1-3,5,7-8", sel.GetString());
			Assert.True(sel.IsSelect(2));
			Assert.False(sel.IsSelect(4));
			Assert.Equal("1-10", new SelRecOld123("", 1, 10).GetString());
			Assert.False(SelRecOld123.Validate("0-3", 1, 10));
			Assert.True(SelRecOld123.Validate("2,4-6", 1, 10));
		}
	}
}
