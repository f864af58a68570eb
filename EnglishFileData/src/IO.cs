/*
 * Reads and writes one text file shared by several IData handlers, with each line prefixed by a
 * handler name and a colon. OpenFile sends each line to the handler named by its first part, then
 * calls End on every handler. SaveFile collects the lines of all handlers.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using English.Types;
using English.Util;

namespace English.FileData
{
	/// <summary>
	/// Summary description for IO.
	/// </summary>
	internal class IO
	{
		string Dir = "";
		string FileName = "";
		bool backup = false;
		Hashtable htHandler = new Hashtable();

		public void Add(IData handler)
		{
			// A second handler with the same name makes Hashtable.Add throw.
			htHandler.Add(handler.GetName(),handler);
		}

		public void SaveFile()
		{
			// GetSaveFile is called twice, once to size the array and once to fill it, so both
			// calls must return the same number of lines.
			int count = 0;
			foreach (DictionaryEntry entry in htHandler)
			{
				IData data = (IData)entry.Value;
				ArrayList cont = data.GetSaveFile();
				count += cont.Count;
			}
			string[] text = new string[count];
			int i = 0;
			foreach (DictionaryEntry entry in htHandler)
			{
				IData data = (IData)entry.Value;
				ArrayList cont = data.GetSaveFile();
				foreach (string c in cont)
				{
					string s = data.GetName() + ":" + c;
					text[i++] = s;
				}
			}
			// A failure of the main write propagates, while a failure of the backup write is
			// ignored.
			File.WriteAllLines(Dir + "\\" + FileName,text);

			try
			{
				// The backup name is year_month_day_ followed by the file name, with the numbers
				// not zero-padded.
				if (backup)
					File.WriteAllLines(Dir + "\\backup\\" + DateTime.Now.Year.ToString() +
						"_" + DateTime.Now.Month.ToString() + "_" + DateTime.Now.Day.ToString() +
						"_" + FileName,text);
			}

			catch (Exception) {}
		}

		public void OpenFile(string _Dir, string _FileName,bool _backup)
		{
			FileName = _FileName;
			Dir = _Dir;
			backup = _backup;

			try
			{
				string[] text = File.ReadAllLines(Dir + "\\" + FileName);
				for (int i=0;i<text.Length;i++)
				{
					try
					{
						string line = text[i];
						string[] aline = line.Split(new char[]{':'});
						// Lines without a colon are skipped. The rest are rejoined, so
						// "Abc:cat:x:0" passes "cat:x:0" on to the Abc handler.
						if (aline.Length >= 2)
						{
							if (htHandler.Contains(aline[0]))
							{
								((IData)htHandler[aline[0]]).AddOpenFile(String.Join(":",aline,1,aline.Length-1));
							}
						}
					}
					catch(Exception) {}
				}
			}
			catch(Exception) {}
			// End runs even when the file could not be read, which lets handlers set up defaults.
			foreach (DictionaryEntry entry in htHandler)
			{
				IData data = (IData)entry.Value;
				data.End();
			}
		}
	}
}
