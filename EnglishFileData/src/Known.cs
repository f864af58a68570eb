/*
 * Keeps the list of known words, saving through FMain after each Add or Remove, and checks records
 * against that list.
 */
using System;
using System.Collections;
using English.Types;
using English.Util;

namespace English.FileData
{
	/// <summary>
	/// Summary description for Known.
	/// </summary>
	public class Known : IData
	{
		FMain fmain;
		public string GetName() 	{return "Known";}

		public ArrayDbl arKnown = new ArrayDbl();

		public Known(FMain _fmain)
		{
			fmain = _fmain;
		}

		public void Add(string str)
		{
			arKnown.Add(str);
			fmain.Save();
		}

		public void Remove(string str)
		{
			arKnown.Remove(str);
			fmain.Save();
		}

		public bool Contains(string str)
		{
			return arKnown.Contains(str);
		}
		
		/// <summary>
		/// Проверяет, известны ли все слова записи
		/// </summary>
		public bool KnownRec(BaseRecord rec)
		{
			// Returns true only when every key of rec.words is in the list, so a record with no
			// words gives true.
			bool ret = true;
			foreach (DictionaryEntry de in rec.words)
			{
				if (!arKnown.Contains((string)de.Key))
				{
					ret = false;
				}
			}
			return ret;
		}
	
		/// <summary>
		/// Unlike Remove, this does not call fmain.Save, so the removals are written only at the
		/// next save.
		/// </summary>
		public void DelKnown(BaseRecord rec)
		{
			foreach (DictionaryEntry de in rec.words)
			{
				string s = (string)de.Key;
				if (arKnown.Contains(s))
				{
					arKnown.Remove(s);
				}
			}
		}

		public ArrayList GetSaveFile()
		{
			ArrayList list = new ArrayList();
			foreach (string s in arKnown)
			{
				list.Add(s);
			}
			return list;
		}

		public void AddOpenFile(string str)
		{
			try 
			{
				string[] strarr = str.Split(new char[]{':'});
				// A stored line containing a colon is dropped.
				if (strarr.Length == 1)
				{
					arKnown.Add(strarr[0]);
				}

			}
			catch(Exception) {}
		}

		public void End()
		{
		}
	}
}
