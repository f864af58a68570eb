/*
 * Counts how many times each word has been passed to StatAdd, and moves words whose count reaches
 * a threshold into FMain's known list. ht stays null until AddOpenFile parses a line or End calls
 * Clear.
 */
using System;
using System.Collections;

namespace English.FileData
{
	/// <summary>
	/// Summary description for StatInput.
	/// </summary>
	public class StatInput : IData
	{
		public string GetName() 	{return "StatInput";}		

		public Hashtable ht;
		FMain fmain;
		
		public StatInput(FMain _fmain)
		{
			fmain = _fmain;
		}

		public void Clear()
		{
			ht = new Hashtable();
		}

		public void Remove(string str)
		{
			if (ht.Contains(str))
			{
				ht.Remove(str);
			}
		}

		public void RemoveToKnown(int col)
		{
			// Keys are gathered first and removed after the loop, because a Hashtable cannot be
			// changed while it is being enumerated.
			ArrayList ar = new ArrayList();
			foreach (DictionaryEntry de in ht)
			{
				// For example, with col 3 a word counted 3 times moves to the known list and one
				// counted 2 times stays.
				if ((int)de.Value >= col)
				{
					fmain.kn.Add(de.Key.ToString());
					ar.Add(de.Key.ToString());
				}
			}
			foreach (string cont in ar)
			{
				this.Remove(cont);
			}
		}

		public void StatAdd(ArrayList ar)
		{
			try 
			{
				foreach (string str in ar)
				{
					if (ht.Contains(str))
					{
						int i = (int)ht[str];
						i++;
						ht[str] = i;
					}
					else
					{
						ht.Add(str,1);
					}
				}
				// If an exception occurs partway through the list, earlier increments stay in
				// memory but are not saved.
				fmain.Save();
			}
			catch (Exception)
			{

			}
		}

		public int GetValue(string str)
		{
			if (ht.Contains(str))
			{
				return (int)ht[str];
			}
			else
			{
				return 0;
			}
		}

		public ArrayList GetSaveFile()
		{
			ArrayList list = new ArrayList();
			string str = "";
			// Writes all pairs on one line as word:count:word:count; an empty table writes no
			// line.
			foreach (DictionaryEntry de in ht)
			{
				if (str != "")
				{
					str += ":";
				}
				str += de.Key.ToString()+":"+de.Value.ToString();
			}
			if (str != "")
				list.Add(str);
			
			return list;
		}

		public void AddOpenFile(string str)
		{
			try 
			{
				string[] strarr = str.Split(new char[]{':'});
				// Pairs are parsed into a new table, which replaces ht only if every pair parses.
				// An odd part count, a bad number or a repeated word throws and leaves the old
				// table in place.
				Hashtable ht = new Hashtable();
				for (int i=0;i<strarr.Length;i+=2)
				{
					ht.Add(strarr[i],int.Parse(strarr[i+1]));
				}
				this.ht = ht;
			}
			catch(Exception) {}
		}

		public void End()
		{
			if (ht == null)
			{
				Clear();
			}
		}
	}
}
