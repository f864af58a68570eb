/*
 * Holds the program's settings and word data as sections that are read from, and written back to,
 * two colon-separated text files. FMain registers six sections in one IO container and three in
 * another. It then opens a programm file and a words file whose names include the version. A
 * section edit calls Save, which only starts a one-minute timer; when the timer fires, SaveFile
 * writes both files, unless the constructor is still loading. Each section turns its state into
 * lines in GetSaveFile and reads one line at a time in AddOpenFile.
 */
using System;
using English.Types;
using English.Util;
using System.Collections;

namespace English.FileData
{
	public class FMain
	{
		private IO				io;
		private IO				io2;
		public  FastKeys		fk;
		public  Filter			fl;
		public  Setting			st;
		public  Programm		pr;
		public  MFont			font;
		public	StatInput		si;
		public	Known			kn;
		public	Abc				ab;
		public	Link			ln;

		/// <summary>
		/// True only while the constructor opens both files, so SaveFile writes nothing halfway
		/// through loading.
		/// </summary>
		private bool bOpen = false;
		private System.Windows.Forms.Timer timer1 = null;

		
		

		
		public FMain(string ProgrammDir)
		{
			this.timer1 = new System.Windows.Forms.Timer();
			this.timer1.Enabled = false;
			io		= new IO();
			io2		= new IO();
			fk		= new FastKeys(this);
			fl		= new Filter(this);
			st		= new Setting(this,ProgrammDir);
			pr		= new Programm(this);
			font	= new MFont(this);
			si		= new StatInput(this);
			kn		= new Known(this);
			ab		= new Abc(this);
			ln		= new Link(this);

			io.Add(fk);
			io.Add(fl);
			io.Add(st);
			io.Add(pr);
			io.Add(font);
			io.Add(si);
			
			io2.Add(kn);
			io2.Add(ab);
			io2.Add(ln);

			bOpen = true;
			io.OpenFile(ProgrammDir,"programm_"+CurrentVersion.pr_sversion+".txt",false);
			io2.OpenFile(ProgrammDir,"words_"+CurrentVersion.pr_sversion+".txt",true);
			bOpen = false;
			
			// 60000 ms is one minute; the Tick handler is attached only after both files are read.
			this.timer1.Interval = 60000;
			this.timer1.Tick+=new EventHandler(timer1_Tick);
		}
		/// <summary>
		/// Runs when the object is collected and writes both files without checking bOpen.
		/// </summary>
		~FMain()
		{
			this.io.SaveFile();
			this.io2.SaveFile();
		}
		/// <summary>
		/// Does not write; several edits before the tick lead to a single write.
		/// </summary>
		public void Save()
		{
			this.timer1.Enabled = true;
		}
		public void SaveFile()
		{
			if(bOpen==false)
			{
				this.io.SaveFile();
				this.io2.SaveFile();
			}
		}
		private void timer1_Tick(object sender, EventArgs e)
		{
			// Disabled first so each armed timer causes only one save.
			timer1.Enabled = false;
			SaveFile();
		}
	}

	//***************************************************

	public class Link : IData
	{
		private			FMain fmain;
		public String	GetName(){return("Link");}

		public	HashDbl htLink = new HashDbl();
		public Link(FMain _fmain)
		{
			fmain = _fmain;
		}

		public void Add(string word,string link,string type,bool own)
		{
			// An existing entry for the same word is overwritten.
			htLink.AddReplace(word,new WordLink(word,link,type,own));
			fmain.Save();
		}
		public void Remove(string str)
		{
			htLink.Remove(str);
			fmain.Save();
		}
		public bool Contains(string str)
		{
			return htLink.Contains(str);
		}
		
		/// <summary>
		/// When the word is missing, nl=true gives null, otherwise an empty WordLink.
		/// </summary>
		public WordLink Get(string str,bool nl)
		{
			if(htLink.Contains(str)) return (WordLink)htLink[str];
			else if(nl==true) return null;
			else return new WordLink();
		}
		public ArrayList GetSaveFile()
		{
			ArrayList ret = new ArrayList();
			
			foreach(DictionaryEntry en in htLink)
			{
				// One line per word in the form word:link:type:own, with own written as 1 or 0.
				ret.Add(((string)en.Key)+":"+((WordLink)en.Value).link+":"+((WordLink)en.Value).type.ToString()+":"+(((WordLink)en.Value).own==true?"1":"0"));
			}
			return ret;
		}
		public void AddOpenFile(string str)
		{
			try
			{
				
				string[] s = str.Split(new char[]{':'});
				// Lines that do not split into exactly four parts are ignored, e.g. "cat:kat:n:1"
				// gives own true.
				if(s.Length==4)
				{
					htLink.AddReplace(s[0],new WordLink(s[0],s[1],s[2],s[3]=="1"?true:false));
				}
				
			}
			catch(Exception)
			{
			}
		}
		public void End()
		{
			
		}

	}

	//***************************************************

	public class SlowRec : IData
	{
		private FTheme	ftheme;
		public	String	GetName(){return("SlowRec");}
		
		public	int max=0;
		/// <summary>
		/// A sorted list of distinct ints.
		/// </summary>
		ArrayList arr = new ArrayList();
		public SlowRec(FTheme _ftheme,int _max)
		{
			ftheme = _ftheme;
			max = _max;
		}

		public bool IsSelect(int i)
		{
			return arr.Contains(i);
		}
		public void Add(int i)
		{
			// Duplicates are ignored, and the sort keeps the largest value last for MaxSelected.
			if(arr.Contains(i)==false) arr.Add(i);
			arr.Sort();
			ftheme.Save();
		}
		public void Del(int i)
		{
			if(arr.Contains(i)==true) arr.Remove(i);
			arr.Sort();
			ftheme.Save();
		}
		public void DelAll()
		{
			// Unlike Add and Del, this does not call ftheme.Save.
			arr = new ArrayList();
		}
		public int	MaxSelected()
		{
			// Needs at least one selected value; an empty list throws.
			return (int)arr[arr.Count-1];
		}
		
		public int SelectCount()
		{
			return arr.Count;
		}
		public int ValueAt(int index)
		{
			// An out-of-range index gives 0, not an exception.
			if(index>=arr.Count || index<0) return 0;
			return (int)arr[index];
		}

		public ArrayList GetSaveFile()
		{
			ArrayList ret = new ArrayList();
			string re = "";
			// For example, [2,5,9] becomes "2:5:9"; an empty list writes an empty line.
			for(int i=0;i<SelectCount();i++) 
			{
				if(re!="") re+=":";
				re+=ValueAt(i);
			}
			ret.Add(re);
			return ret;
		}
		public void AddOpenFile(string str)
		{
			try
			{
				string[] s = str.Split(new char[]{':'});
				// Goes through Add, so values are deduplicated and sorted; a non-numeric part
				// stops reading, keeping the values before it.
				for(int i=0;i<s.Length;i++) Add(int.Parse(s[i]));
			}
			catch(Exception)
			{
			}
		}
		public void End()
		{
		}
	}

	//***************************************************

	public class MFont:IData
	{
		private	FMain fmain;
		public	System.Drawing.Font font;

		public	String	GetName(){return("Font");}
		
		public MFont(FMain _fmain)
		{
			fmain = _fmain;
		}

		public ArrayList GetSaveFile()
		{
			ArrayList ret = new ArrayList();
			
			// The size is stored times 100 as an int, e.g. 10.5 becomes 1050; bold and italic are
			// written as bool strings.
			string re= font.Name+":"+((int)(font.Size*100)).ToString()+":"+
				((font.Style & System.Drawing.FontStyle.Bold)==System.Drawing.FontStyle.Bold?true.ToString():false.ToString())+":"+
				((font.Style & System.Drawing.FontStyle.Italic)==System.Drawing.FontStyle.Italic?true.ToString():false.ToString());
			ret.Add(re);
			return ret;
		}
		public void AddOpenFile(string str)
		{
			try
			{
				string[] s = str.Split(new char[]{':'});
				// Read back as written by GetSaveFile: name:size*100:bold:italic.
				if(s.Length==4)
				{
					System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
					if(bool.Parse(s[2])) style |= System.Drawing.FontStyle.Bold;
					if(bool.Parse(s[3])) style |= System.Drawing.FontStyle.Italic;
					// Dividing by 100f turns 1050 back into 10.5.
					font = new System.Drawing.Font(s[0],int.Parse(s[1])/100f,style);
				}
			}
			catch(Exception)
			{
			}
		}
		public void End()
		{
			// Gives a default font when none was loaded, since GetSaveFile reads font's
			// properties.
			if(font==null)
			{
				font = new System.Drawing.Font("Courier New",10f);
			}
		}
	}
	internal interface IData
	{
		void		AddOpenFile(string str);
		ArrayList	GetSaveFile();
		String		GetName();
		void		End();
	}
}
