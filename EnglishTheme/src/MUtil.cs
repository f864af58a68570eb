/*
 * Declares a class with no members.
 */
using English.Util;
using English.Types;

namespace English.Theme
{
	public class MUtil
	{

	}
}
