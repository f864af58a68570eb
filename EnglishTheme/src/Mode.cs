/*
 * SetMode accepts mode, display, font and colour settings, but its body does nothing with them.
 */
using English.Util;
using English.Types;

namespace English.Theme
{
	public class Mode
	{

		public void SetMode(int mode, bool showText, int repeat, int opacity, int pause, System.Drawing.Font font, System.Drawing.Color fontColor, System.Drawing.Color backColor)
		{
		}
	}
}
