/*
 * Holds one comma-separated filter list, which is stored as a single line through FMain.
 */
using System;
using System.Collections;
using English.Util;

namespace English.FileData
{
	/// <summary>
	/// Summary description for Filter.
	/// </summary>
	public class Filter : IData
	{
		FMain fmain;
		public string GetName() 	{return "Filter";}

		public ArrayDbl arFilter = new ArrayDbl();

		public Filter(FMain _fmain)
		{
			fmain = _fmain;
		}

		public string SetFilter(string str)
		{
			// The input goes through Text.ProcessForFilter and is split on commas. The list is
			// then saved and returned rejoined with commas.
			arFilter = Text.StrToArrayDbl(Text.ProcessForFilter(str), ',');
			fmain.Save();
			return Text.ArrayToStr(arFilter, ",");
			
		}

		public string GetFilter()
		{			
			return Text.ArrayToStr(arFilter, ",");
		}

		public ArrayList GetSaveFile()
		{
			ArrayList list = new ArrayList();
			list.Add(Text.ArrayToStr(arFilter, ","));
			return list;
		}

		public void AddOpenFile(string str)
		{
			try 
			{
				string[] strarr = str.Split(new char[]{':'});
				// A stored line that contains a colon splits into several parts and is ignored.
				if (strarr.Length == 1)
				{
					arFilter = Text.StrToArrayDbl(Text.ProcessForFilter(strarr[0]), ',');
				}

			}
			catch(Exception) {}
		}

		public void End()
		{
		}
	}
}
