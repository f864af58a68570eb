/*
 * Loads theme_conf.txt through an IO that holds the selection, statistics and slow records, and
 * writes the file back on Save or at finalization.
 */
using System;
using System.Windows.Forms;

namespace English.FileData
{
	/// <summary>
	/// Summary description for FTheme.
	/// </summary>
	public class FTheme
	{
		private IO io;
		private bool bOpen = false;

		public SlowRec slowRec;
		public SelRec selRec;
		public StatRec statRec;

		public FTheme(string FileDir,int _max,bool license,int free)
		{
			io = new IO();
			slowRec = new SlowRec(this,_max);
			selRec = new SelRec(this,_max,license,free);
			statRec = new StatRec(this,_max);
			io.Add(selRec);
			io.Add(statRec);
			io.Add(slowRec);

			// Save does nothing while bOpen is true, and that covers the load done here.
			bOpen = true;
			io.OpenFile(FileDir,"theme_conf.txt",false);
			bOpen = false;
		}

		~FTheme()
		{
			try 
			{
				io.SaveFile();
			}

			catch(Exception) {}
		}

		public void Save()
		{
			if (!bOpen)
			{
				io.SaveFile();
			}
		}
	}
}
