/*
 * Holds the shared data types of the program. Word-link types are read once from a links.txt
 * settings file, cached, and turned into combo box items. A range selector turns strings like
 * "1-3,5" into a sorted set of integers and back. A record pulls English words out of its text
 * with a regular expression. Other types cover two-part version numbers, control-key hotkeys,
 * theme settings and an interface of cycle actions.
 */
using System;
using System.Collections;
using English.Util;

namespace English.Types
{
	public class WordLink
	{
		public WordLink()
		{
		}
		/// <summary>
		/// Every comma-separated piece of link, including empty ones, goes into links, so "1,,2"
		/// gives three entries.
		/// </summary>
		public WordLink(string word,string link,string type,bool own)
		{
			this.word = word;
			this.link = link;
			this.type = type;
			this.own = own;
			links = new ArrayDbl();
			foreach (string s in link.Split(','))
				links.Add(s);
		}
		/// <summary>
		/// The table is built once and never reloaded. The "" key gets an empty LinkType, so an
		/// empty type resolves to "" ending and description. Each settings row gives its number in
		/// column 0, its ending in column 2 and its description in column 3, and column 1 is not
		/// read. Rows that throw, such as ones with fewer than four columns, are skipped.
		/// </summary>
		public static HashDbl linkTypes
		{
			get
			{
				if (linkTypes2 == null)
				{
					linkTypes2 = new HashDbl();
					linkTypes2.Add("",new LinkType("","",""));
					// linkPath must be set before the first access, because the cached table keeps
					// whatever this read returned.
					ArrayList ar = Util.MDir.ReadSettings(linkPath+@"\links.txt");
					foreach (string[] words in ar)
					{
						try
						{
							linkTypes2.Add(words[0],new LinkType(words[0],words[2],words[3]));
						}
						catch (Exception){}
					}
				}
				return linkTypes2;
			}
		}
		public static WordLink GetFake(string link)
		{
			return new WordLink("",link,"",false);
		}
		/// <summary>
		/// ComboBoxItems is null until GetComboBox has run, so that call must come first.
		/// </summary>
		public static ComboBoxItem GetComboBoxItem(string num)
		{
			return (ComboBoxItem)ComboBoxItems[num];
		}
		/// <summary>
		/// Builds one item per link type, keyed by its number, the first time it is called and
		/// returns the same table after that.
		/// </summary>
		public static HashDbl GetComboBox()
		{
			if (ComboBoxItems == null)
			{
				HashDbl hash = new HashDbl();
				foreach (DictionaryEntry de in linkTypes)
				{
					LinkType lt = (LinkType)de.Value;
					hash.Add(lt.num,new ComboBoxItem(lt.num,lt.DescrFull()));
				}
				ComboBoxItems = hash;
			}
			return ComboBoxItems;
		}
		public string NameType()
		{
			if (linkTypes.Contains(type))
				return ((LinkType)linkTypes[type]).end;
			else
				return "";
		}
		public string NameTypeDescr()
		{
			if (linkTypes.Contains(type))
				return ((LinkType)linkTypes[type]).descr;
			else
				return "";
		}

		public static string linkPath = "";
		private static HashDbl linkTypes2 = null,ComboBoxItems = null;
		public string word="",link="",type="";
		public bool own = false;
		public ArrayDbl links = new ArrayDbl();

		class LinkType
		{
			public LinkType(string num,string end,string descr)
			{
				this.descr = descr;
				this.num = num;
				this.end = end;
			}
			/// <summary>
			/// Joins ending and description, for example end "s" and descr "plural" give "s,
			/// plural". An empty end gives just "plural".
			/// </summary>
			public string DescrFull()
			{
				string res = end;
				if (res!="")
				{
					res+=", ";
				}
				res+=descr;
				return res;
			}
			public string descr="",num="",end="";
		}
	}
	public class SiteTheme
	{
		public SiteTheme(string Name,string FileSize,string Format)
		{
			this.Name=Name;this.FileSize=FileSize;this.Format=Format;
		}
		public SiteTheme()
		{
		}
		public string Title="",Name="",NameHuman="",FileSize="",Phrases="",Format="",Date="";
		public int Price=0;
		public string Path="";
		public string DoDownload="", DoBuy="";
		public bool Header=false;
		public bool Installed=false,License=false;
	}
	public class ComboBoxItem
	{
		public ComboBoxItem(string name,string descr)
		{
			this.descr=descr;this.name=name;
		}
		public override string ToString()
		{
			return descr;
		}
		public string descr="",name="";
	};
	public class ItemMode
	{
		public ItemMode(int mode,string descr)
		{
			this.mode=mode;this.descr=descr;
		}
		public override string ToString()
		{
			return descr;
		}
		public int mode=0;
		public string descr="";
	};
	public class SelRecOld123
	{
		class Composition
		{
			private string str="",cur="";

			public int min=0,max=0,g_min=0,g_max=0;
			/// <summary>
			/// The field min is still 0 at this point, so the second check rejects only a _max of
			/// zero or less. An empty string selects the whole range, for example "1-10".
			/// </summary>
			public Composition(string _str,int _min,int _max)
			{
				g_min=_min;
				if (_min<=0)
					throw new Exception();
				g_max=_max;
				if (_max<=min)
					throw new Exception();
				if (_str=="")
					_str=g_min.ToString()+"-"+g_max.ToString();
				str=_str;
			}
			/// <summary>
			/// Each call takes the next comma-separated part, stores its bounds in min and max, and
			/// returns false once the string is used up.
			/// </summary>
			public bool GetNext()
			{
				if (str=="")
					return false;
				if (str.IndexOf(",")>0)
				{
					cur=str.Substring(0,str.IndexOf(","));
					str=str.Substring(str.IndexOf(",")+1);
					Parse(cur);
					return true;
				}
				else
				{
					Parse(str);
					str="";
					return true;
				}
			}
			/// <summary>
			/// "a-b" sets min a and max b, and both must lie within g_min..g_max. A single number
			/// sets both bounds. Text that is out of range or not a number throws.
			/// </summary>
			private void Parse(string s)
			{
				if (s.IndexOf("-")>0)
				{
					string s1 = s.Substring(0,s.IndexOf("-"));
					min=int.Parse(s1);
					if (min<g_min || min>g_max)
						throw new Exception();
					string s2 = s.Substring(s.IndexOf("-")+1);
					max=int.Parse(s2);
					if (max<g_min || max>g_max)
						throw new Exception();
				}
				else
				{
					min=int.Parse(s);max=int.Parse(s);
					if (min<g_min || min>g_max)
						throw new Exception();
				}
			}
		}
		public int max=0;
		public bool old=false;
		private ArrayList arr = new ArrayList();
		private Composition c = null;
		public SelRecOld123(string str,int _min,int _max)
		{
			max = _max;
			arr = new ArrayList();
			c = new Composition(str,_min,_max);
			// Expands each part into single values and skips repeats, so "1-3,2,5" gives 1,2,3,5.
			while (c.GetNext())
			{
				for (int i=c.min;i<=c.max;i++)
				if (!arr.Contains(i))
					arr.Add(i);
			}
			arr.Sort();
		}
		/// <summary>
		/// Rebuilds the compact string from the sorted values. For [1,2,3,5]: 1 starts "1", 2 and 3
		/// set need, 5 closes the run as "1-3" and appends ",5". For [1,2] the run is still open at
		/// the end and is closed after the loop as "1-2".
		/// </summary>
		public string GetString()
		{
			arr.Sort();
			if (arr.Count==0)
				return "";
			string res="";
			int prev=-1;
			bool has=false, need=false;
			int i=0;
			foreach (int o in arr)
			{
				i=o;
				if (i==prev+1)
				{
					need=true;
					has=false;
				}
				if (i>prev+1)
				{
					if (need) // если до этого был разрыв на 1, то не учтенный
					{
						res+="-"+prev.ToString();
						need=false;
					}
					if (res!="")
						res+=",";
					res+=i.ToString();
					has=true;
				}
				prev=i;
			}
			if (!has)
			{
				if (need) // если до этого был разрыв на 1, то не учтенный
				{
					res+="-"+prev.ToString();
				}
			}
			return res;
		}
		public bool IsSelect(int i)
		{
			return arr.Contains(i);
		}
		public void Add(int i)
		{
			if (!arr.Contains(i))
				arr.Add(i);
		}
		public void Set(string str,int _min,int _max)
		{
			DelAll();
			max=_max;
			arr = new ArrayList();
			c = new Composition(str,_min,_max);
			while (c.GetNext())
			{
				for (int i=c.min;i<=c.max;i++)
					if (!arr.Contains(i))
						arr.Add(i);
			}
			arr.Sort();
		}
		public void Del(int i)
		{
			if (arr.Contains(i))
				arr.Remove(i);
		}
		public void DelAll()
		{
			arr.Clear();
		}
		/// <summary>
		/// Returns the last element, which is the largest only while arr is sorted, as after the
		/// constructor, Set or GetString, because Add appends. It throws when nothing is selected.
		/// </summary>
		public int MaxSelected()
		{
			return (int)arr[arr.Count-1];
		}
		public int SelectCount()
		{
			return arr.Count;
		}
		/// <summary>
		/// An index outside the list gives 0 and does not throw.
		/// </summary>
		public int ValueAt(int index)
		{
			if (index >= arr.Count || index<0)
			{
				return 0;
			}
			return (int)arr[index];
		}
		/// <summary>
		/// Parses every part and reports any exception, including one from the constructor checks,
		/// as false.
		/// </summary>
		public static bool Validate(string str,int _min,int _max)
		{
			try
			{
				Composition c = new Composition(str,_min,_max);
				while (c.GetNext())
				{
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}
	}

	public class BaseRecord
	{
		public BaseRecord()
		{
		}

		/// <summary>
		/// The regex takes runs of Latin letters bounded by non-word characters or the ends of the
		/// text. A run may carry one backtick followed by letters, or one apostrophe followed by
		/// letters, for example "Don't". except is checked against the lowercased word, which is
		/// also the key passed to AddMiss.
		/// </summary>
		public void CreateWords(string eng,ArrayList except)
		{
			_engText = eng;
			HashDbl list = new HashDbl();
			System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(_engText,@"(?<=(?:[^\w\d]|^))(?<origin>[a-zA-Z]+(?:[`][a-zA-Z]{0,}|['][a-zA-Z]+)?)(?=(?:[^\w\d]|$))");
			for (int i=0;i<matches.Count;i++)
			{
				string str = matches[i].Groups["origin"].Value;
				int index = matches[i].Groups["origin"].Index;
				Word word = new Word(str,index);
				if (except.Contains(word.word))
					continue;
				list.AddMiss(word.word,word);
			}
            words = list;
		}
        public string engText
        {
            get
            {
                return _engText;
            }
        }
        public string GetText(bool eng)
        {
            if (eng)
                return engText;
            else
                return rusText;
        }

		private string _engText="";
		public int ID=0;
		public string name="";
		public int startEng=0,endEng=0,startRus=0,endRus=0,startSlow=0,endSlow=0;
		public string rusText="";
		public int countID=0;
		public string roleName="";
		public HashDbl words=new HashDbl();
		public bool forspelling=false;
	}

	public class WordAbc
	{
		public string word="",translate="";
		public bool not_change=false;
		public WordAbc()
		{
		}
		public WordAbc(string word,string translate,bool not_change)
		{
			this.word=word;
			this.translate=translate;
			this.not_change=not_change;
		}
	}
	public class Version
	{
		public Version()
		{
		}
		public Version(int high,int low)
		{
			this.high=high;
			this.low=low;
		}
		/// <summary>
		/// Splits at the first dot with int.Parse, so "1.03" gives high 1 and low 3. A string
		/// without a dot leaves 0.0, and non-numeric parts throw.
		/// </summary>
		public Version(string str)
		{
			if (str.IndexOf(".")>=0)
			{
				string h = str.Substring(0,str.IndexOf("."));
				string l = str.Substring(str.IndexOf(".")+1,str.Length-str.IndexOf(".")-1);
				high=int.Parse(h);
				low=int.Parse(l);
			}
		}
		public bool IsEqual(Version ver)
		{
			return ver.high==high && ver.low==low;
		}
		public bool IsEqual(string ver)
		{
			return IsEqual(new Version(ver));
		}

		public bool IsHigher(Version ver)
		{
			return high>ver.high || high==ver.high && low>ver.low;
		}
		public bool IsLower(Version ver)
		{
			return high<ver.high || high==ver.high && low<ver.low;
		}
		/// <summary>
		/// Both ends are inclusive.
		/// </summary>
		public bool IsBetween(Version lver,Version hver)
		{
			return (IsEqual(lver) || IsHigher(lver))
				&& (IsEqual(hver) || IsLower(hver));
		}

		/// <summary>
		/// Pads a one-digit low part with a zero, so 1.3 prints as "1.03" and 1.12 as "1.12".
		/// </summary>
		public override string ToString()
		{
			return high.ToString()+"."+(low.ToString().Length==1 ? "0":"")+low.ToString();
		}
		
		public int high=0,low=0;
	}
	public class FastKey
	{
		public FastKey(string name)
		{
			this.name=name;
		}
		public static System.Windows.Forms.KeysConverter k = new System.Windows.Forms.KeysConverter();
		public static string ConvertToString(System.Windows.Forms.Keys key)
		{
			return k.ConvertToString(key);
		}
		public static System.Windows.Forms.Keys ConvertFromString(string key)
		{
			try
			{
				return (System.Windows.Forms.Keys)k.ConvertFromString(key);
			}
			catch (Exception)
			{
				return System.Windows.Forms.Keys.None;
			}
		}
		public bool GetOn()
		{
			return on>0;
		}
		public void SetOn(bool _on)
		{
			on = _on?1:0;
		}
		/// <summary>
		/// True only when ctrl is the left or right Control key and a main key is set.
		/// </summary>
		public bool DefKeys()
		{
			if (
				(ctrl == System.Windows.Forms.Keys.LControlKey || ctrl == System.Windows.Forms.Keys.RControlKey)
				&& key>0)
			{
				return true;
			}
			else return false;
		}
		public string GetKeyString()
		{
			return ConvertToString(key);
		}
		public void SetKeyString(string key)
		{
			this.key=ConvertFromString(key);
		}
		/// <summary>
		/// Builds text such as "Left CTRL + F5" from the converter, or returns the fixed prompt
		/// text when DefKeys is false.
		/// </summary>
		public string Descr()
		{
			if (DefKeys())
			{
				string s = "";
				if (ctrl==System.Windows.Forms.Keys.LControlKey)
				{
					s+="Left CTRL + ";
				}
				if (ctrl==System.Windows.Forms.Keys.RControlKey)
				{
					s+="Right CTRL + ";
				}
				s+=k.ConvertToString(key);
				return s;
			}
			else return "Определить";
		}
		public string name="";
		public System.Windows.Forms.Keys ctrl=System.Windows.Forms.Keys.None,key=System.Windows.Forms.Keys.None;
		public int on=0;
	}
	public class Word
	{
		/// <summary>
		/// The text before any backtick, lowercased, becomes word, so "Read`ing" gives "read".
		/// origin keeps the match as found, and index is its position in the text.
		/// </summary>
		public Word(string _word,int _index)
		{
			index=_index;
			origin = _word;
			if (origin.IndexOf("`")>=0)
			{
				word = origin.Substring(0,origin.IndexOf("`"));
			}
			else
			{
				word = origin;
			}
            word = word.ToLower();
		}
		public string word="";
		public int index=0;
		public string origin="";
	}
	public class CurrentVersion
	{
		public CurrentVersion()
		{
		}
		static public string pr_sversion="1.03";
		/// <summary>
		/// The literal 03 is the integer 3, so this prints as "1.03" and matches pr_sversion.
		/// </summary>
		static public Version pr_tversion = new Version(1,03);

        static public string theme_sformat = "1.02";
        static public Version theme_tformat = new Version(1, 02);
	}
	public class ThemeInfo
	{
		public ThemeInfo()
		{
		}

		/// <summary>
		/// rus is compared to the exact, case-sensitive strings "OneFile" and "FilePerPhrase". Any
		/// other value makes Rus false.
		/// </summary>
		public bool RusOneFile
		{
			get
			{
				return rus=="OneFile";
			}
		}
		public bool RusFilePerPhrase
		{
			get
			{
				return rus=="FilePerPhrase";
			}
		}
		public bool Rus
		{
			get
			{
				return RusOneFile || RusFilePerPhrase;
			}
		}
		/// <summary>
		/// Joins with a backslash, so theme_dir must not end with one.
		/// </summary>
		public string Path(string file)
		{
			return theme_dir+@"\"+file;
		}
		public override string ToString()
		{
			return title;
		}

		public string title="",name="",date="",rus="",author="";
		public bool slow=false;
		public double slow_koef=1.0;
		public bool rusText=false;
		public bool video=false, videoForSlow=false, videoForRus=false;
		public int countRecords=0,fullTime=0,free=0;
		public string name_dir="",themes_dir="",theme_dir="";
		public Version version;
		public Hashtable words=new Hashtable();
		public HashDbl abc=new HashDbl();
		public HashDbl links = new HashDbl();
		public ArrayList known=new ArrayList();
		public string license_text="";
		public bool license_need=false;
		public bool license=false;

		/// <summary>
		/// A new ThemeInfo starts with err true and errDescr "error".
		/// </summary>
		public bool err=true;
		public string errDescr="error";
		public string errDescrFull="";
	}
	public class InputPhrase
	{
		public InputPhrase()
		{
		}
		public Word word=null;
		public string input="";
		public ArrayDbl words=null;
		
		public bool bWord=true;
		
		public bool succes=false;
	}
	/// <summary>
	/// The text is kept only in msg and is not passed to the base constructor, so Message shows the
	/// default exception text.
	/// </summary>
	public class CmdException : Exception
	{
		public string msg="";
		public CmdException(string str)
		{
			msg=str;
		}
	}
	public enum Audio
	{
		Eng=0, Rus=1, Slow=2
	}
	public interface ICycleActions
	{
		bool ShowText(string str1, string str2, string str3, string str4);
		bool Set(string str1, string str2, string str3);
		bool Play(string eng_rus,string slow,string video);
		bool HideText(string str);
		bool WaitAgree(string sec,string msg);
		bool ActiveInput();
		bool Pause(int sec);
		bool ChangeRec(bool rnd,bool add);
		bool Stat();
		bool Ding();
		bool CheckInputWords(int col);
		bool Break();
		void Exit();
	}
}
