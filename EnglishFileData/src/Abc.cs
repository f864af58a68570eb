using System;
using System.Collections;
using English.Types;
using English.Util;

namespace English.FileData
{
	/// <summary>
	/// Summary description for Abc.
	/// </summary>
	public class Abc : IData
	{
		FMain fmain;
		public string GetName() 	{return "Abc";}

		public HashDbl htAbc = new HashDbl();

		public Abc(FMain _fmain)
		{
			fmain = _fmain;
		}

		public void Add(string word, string translate, bool not_change)
		{
			// Adding a word replaces any existing entry for that word.
			htAbc.AddReplace(word,new WordAbc(word,translate,not_change));
			fmain.Save();
		}

		public void Remove(string word)
		{
			htAbc.Remove(word);
			fmain.Save();
		}

		public string Get(string word)
		{
			if (Contains(word))
			{
				return ((WordAbc)htAbc[word]).translate;
			}
			else
				return "";
		}

		public bool GetNotChange(string word)
		{
			if (Contains(word))
			{
				return ((WordAbc)htAbc[word]).not_change;
			}
			else
				return false;
		}
		
		public bool Contains(string word)
		{
			return htAbc.Contains(word);
		}

		public ArrayList GetSaveFile()
		{
			ArrayList list = new ArrayList();
			foreach (DictionaryEntry de in htAbc)
			{
				// Saved as word:translation:flag, with 1 or 0 for not_change. A colon in the word
				// makes the line read back wrong; one in the translation reads back.
				list.Add(de.Key+":"+((WordAbc)de.Value).translate+":"+(((WordAbc)de.Value).not_change ? "1" : "0"));
			}
			return list;
		}

		public void AddOpenFile(string str)
		{
			try 
			{
				string[] strarr = str.Split(new char[]{':'});
				// The word is the first part and the flag the last; the parts between are the
				// translation, joined back with its colons. Shorter lines are dropped.
				if (strarr.Length >= 3)
				{
					htAbc.AddReplace(strarr[0],new WordAbc(strarr[0],String.Join(":",strarr,1,strarr.Length-2),strarr[strarr.Length-1]=="1"));
				}

			}
			catch(Exception) {}
		}

		public void End()
		{
		}
	}
}
