/*
 * Checks that the cycle mode list has three ItemMode entries, the second with mode 2 and the
 * Russian-English name.
 */
using English.FileData;
using English.Types;
using Xunit;

namespace English.Tests
{
	public class SettingTests
	{
		[Fact]
		public void CycleModeListGivesTheModesAListShows()
		{
			var list = new FMain(TestDir.New()).st.CycleMode_list;
			Assert.Equal(3, list.Count);
			Assert.Equal(2, ((ItemMode)list[1]).mode);
			Assert.Equal("Русский-Английский", list[1].ToString());
		}
	}
}
