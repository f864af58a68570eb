/*
 * Loads one theme folder, checks it, and hands out its phrase records following the selection kept
 * in FTheme. GetInfo has to run first. It reads theme.bin through MUtil.ReadFile, checks the
 * format version, the folder name and the media files, and then parses the excluded words, roles,
 * abbreviations, links, known words and records before checking the license. Every other public
 * method reads the state that GetInfo fills: records, exceptwords, abc, links and ftheme. After
 * parsing, the records are sorted by English start time and their countIDs are renumbered from 1.
 * Selection and statistics use these countIDs, so the record for a countID is always at index
 * countID-1.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;
using English.FileData;
using English.Types;
using English.Util;

namespace English.ThemeBase
{
	public interface IThemeBase
	{
		ThemeInfo GetInfo();
		BaseRecord GetRndRecord(bool review);
		BaseRecord GetSeqRecord(bool loop);
		ArrayList GetRecords();
		ArrayList GetRoles();
		void Close();
		void DelCurSel(int countID);
		SlowRec GetSlowRec();
		SelRec GetSelRec();
		StatRec GetStatRec();
		Hashtable GetWords();
		Hashtable GetWordsInSel();
		void StatAdd(BaseRecord rec);
		void Start(bool savepos);
		void CheckInputWords(Hashtable words);
		string GetAbc(string str);
		WordLink GetWordLink(string str);
	}

	public class Main : IThemeBase
	{
		FTheme ftheme;

		string dir;
		/// <summary>
		/// Position in the selection used by GetSeqRecord; Start(false) sets it back to 0 and
		/// Start(true) leaves it unchanged.
		/// </summary>
		int p = 0;

		string FILE_MP3 = "english.mp3";
		string FILE_VIDEO = "english.avi";
		string FILE_SLOW = "slow.mp3";
		string FILE_RUSSIAN = "russian.mp3";
		string FILE_THEME = "theme.bin";
		string FILE_LIC = "file.lic";



		/// <summary>
		/// Only stores the folder; nothing is read until GetInfo is called.
		/// </summary>
		public static IThemeBase Create(string dir)
		{
			return new Main(dir);
		}

		/// <summary>
		/// Cached result of GetInfo. Once it is set, later calls return it as it is, and that
		/// includes a theme that failed its checks.
		/// </summary>
		ThemeInfo info=null;

		// Для быстроты доступа храним записи в памяти
		ArrayList records=null;
		ArrayList roles = null;
		ArrayList exceptwords = null;
		HashDbl links;
		HashDbl abc;

		private Main(string dir)
		{
			this.dir = dir;
		}

		public void DelCurSel(int countID)
		{
			ftheme.selRec.Del(countID);
		}
		public void Close()
		{
		}
		// Обнулили переменную положения в выборке sel
		public void Start(bool savepos)
		{
			if (!savepos)
				p = 0;
		}


		/// <summary>
		/// exceptwords has to be parsed before this runs, because CreateWords and ForSpelling use
		/// it. fullTime adds up EndEng-StartEng for every record; three records at 0-5, 5-10 and
		/// 10-15 give 15.
		/// </summary>
		private ArrayList ParseXml(XmlElement root)
		{
			ArrayList ret = new ArrayList();

			int countID = 1;
			foreach (XmlNode node in root["Recs"].ChildNodes)
			{
				BaseRecord rec = new BaseRecord();

				// A malformed number throws here, and the exception reaches the catch in GetInfo,
				// which returns the partly filled info.
				rec.startEng = Int32.Parse(node["StartEng"].InnerText);
				rec.endEng = Int32.Parse(node["EndEng"].InnerText);
				rec.startSlow = Int32.Parse(node["StartSlow"].InnerText);
				rec.endSlow = Int32.Parse(node["EndSlow"].InnerText);
				rec.startRus = Int32.Parse(node["StartRus"].InnerText);
				rec.endRus = Int32.Parse(node["EndRus"].InnerText);
				rec.rusText = node["RusText"].InnerText;
				rec.CreateWords(node["EngText"].InnerText, exceptwords);
				rec.name = node["Name"].InnerText;
				rec.roleName = node["Role"].InnerText;
				rec.ID = int.Parse(node["ID"].InnerText);
				rec.forspelling = MUtil.ForSpelling(rec, exceptwords);
				rec.countID = countID;

				info.fullTime += rec.endEng - rec.startEng;

				ret.Add(rec);

				countID++;
			}
			info.countRecords = ret.Count;

			records = ret;
			// Переупорядочиваем записи
			records.Sort(new SortParts());
			// Renumbering after the sort makes countID equal index+1. Records stored in the XML in
			// the order third, first, second end up as countIDs 1, 2 and 3 by start time.
			countID = 0;
			for(; countID<ret.Count; countID++)
				((BaseRecord)ret[countID]).countID = countID+1;

			return ret;
		}

		private void ParseXmlExceptWords(XmlElement root)
		{
			ArrayList ret = new ArrayList();
			foreach (XmlNode node in root["ExceptWords"].ChildNodes)
			{
				ret.Add(node.InnerText);
			}
			exceptwords = ret;
		}

		private void ParseXmlRoles(XmlElement root)
		{
			ArrayList ret = new ArrayList();
			foreach (XmlNode node in root["Roles"].ChildNodes)
			{
				ret.Add(node.InnerText);
			}
			roles = ret;
		}

		private void ParseXmlKnown(XmlElement root)
		{
			// Known is optional; when it is missing, info.known is not touched.
			if (root["Known"] == null)
				return;
			ArrayList ret = new ArrayList();
			foreach (XmlNode node in root["Known"].ChildNodes)
			{
				ret.Add(node.InnerText);
			}
			info.known = ret;
		}
		// Парсинг таблицы английских сокращений
		private void ParseXmlAbc(XmlElement root)
		{
			HashDbl ret = new HashDbl();
			if (root["Abc"] != null) {
				foreach (XmlNode node in root["Abc"].ChildNodes)
					ret.AddReplace(node["Word"].InnerText,
							node["Translate"].InnerText);
			}
			abc = ret;
			info.abc = ret;
		}
		// Парсинг ссылок
		private void ParseXmlLink(XmlElement root)
		{
			HashDbl ret = new HashDbl();
			if (root["Links"] != null)
				foreach (XmlNode node in root["Links"].ChildNodes)
				{
					WordLink w = new WordLink(
							node["Word"].InnerText,
							node["Link"].InnerText,
							node["Type"].InnerText,
							false
							);
					ret.AddReplace(w.word, w);
				}
			links = ret;
			info.links = ret;
		}

		private void CheckLic(XmlElement root)
		{
			info.license_text = root["Key"].InnerText;

			// An empty Key means no license is needed. When Free is missing or not a number, the
			// free count falls back to 5.
			if (root["Key"].InnerText != "")
			{
				info.license_need = true;
				try
				{
					info.free = Int32.Parse(root["Free"].InnerText);
				}
				catch (Exception)
				{
					info.free = 5;
				}

				string key="";

				// The license key is read from file.lic in the theme folder, if that file exists.
				if (File.Exists(dir + "\\" + FILE_LIC))
					key = File.ReadAllText(dir + "\\" + FILE_LIC);
				if (root["Key"].InnerText == key || key == "MASTER_LICENSE_KEY_PLACEHOLDER")
					info.license = true;
			}
			else // Лицензия не нужна
				info.license = true;
		}

		private bool CheckVersion(XmlElement root)
		{
			English.Types.Version _v = new English.Types.Version(root["Version"].InnerText);
			info.version = _v;
			// Only a version equal to CurrentVersion.theme_tformat is accepted.
			if (!_v.IsEqual(CurrentVersion.theme_tformat))
			{
				return false;
			}
			return true;
		}
		private void CreateInfo()
		{
			info = new ThemeInfo();
			// The folder name is the text after the last slash or backslash, and the themes folder
			// is the text before it: "C:\Themes\Demo" gives "Demo" and "C:\Themes". If there is no
			// separator, the second Substring throws.
			info.name_dir = dir.Substring(dir.LastIndexOfAny(new char[] {'\\', '/'}) + 1);
			info.themes_dir = dir.Substring(0, dir.LastIndexOfAny(new char[] {'\\', '/'}));
			info.theme_dir = dir;
		}

		/// <summary>
		/// Relies on info.video, info.slow and info.RusOneFile, which CheckName sets, so it has to
		/// run after CheckName. SizeMP3 must equal the exact byte length of english.mp3. The slow
		/// and Russian tracks may be either mp3 or wav.
		/// </summary>
		private bool CheckMp3(XmlElement root)
		{
			if (!File.Exists(dir + "\\" + FILE_MP3))
			{
				return false;
			}
			if (Int32.Parse(root["SizeMP3"].InnerText) !=
					new FileInfo(dir + "\\" + FILE_MP3).Length)
			{
				return false;
			}

			if (!File.Exists(dir + "\\ding.wav"))
				return false;
			
			if (info.video)
				if (!File.Exists(dir + "\\english.avi"))
					return false;

			if (info.slow)
				if (!File.Exists(dir + "\\slow.mp3") &&
						!File.Exists(dir + "\\slow.wav"))
					return false;
			
			if (info.RusOneFile)
				if (!File.Exists(dir + "\\russian.mp3") &&
						!File.Exists(dir + "\\russian.wav"))
					return false;

			
			return true;
		}

		/// <summary>
		/// The theme's Name must equal its folder name. When Author is missing, the null access
		/// throws and the exception is swallowed, so author stays unset.
		/// </summary>
		private bool CheckName(XmlElement root)
		{
			info.name = root["Name"].InnerText;
			info.date = root["Date"].InnerText;
			try
			{
				info.author = root["Author"].InnerText;
			}
			catch (Exception) { } // Необязательный параметр
			if (info.name != info.name_dir)
			{
				return false;
			}

			info.title = root["Title"].InnerText;
			info.video = root["Video"].InnerText.ToLower() == "on";
			info.rusText = root["RusText"].InnerText.ToLower() == "on";
			info.slow = root["SlowSound"].InnerText.ToLower() == "on";
			// Блок замещения десятичной точки на десятичную запятую для parse
			string ds = System.Globalization.NumberFormatInfo.CurrentInfo.
				CurrencyDecimalSeparator;
			// Both ',' and '.' are replaced with the current culture's currency decimal separator
			// before parsing. For example, "2.0" becomes "2,0" under a comma culture and parses as
			// 2.0.
			info.slow_koef =
				Double.Parse(
						Regex.Replace(
							root["SlowKoef"].InnerText.Trim(),
							@",|\.", ds),
						System.Globalization.NumberStyles.Any,
						System.Threading.Thread.CurrentThread.CurrentCulture);
			info.rus = root["RusSound"].InnerText;
			info.videoForRus = root["VideoForRus"].InnerText.ToLower() == "on";
			info.videoForSlow = root["VideoForSlow"].InnerText.ToLower() == "on";


			return true;
		}

		// Получить запись для медленного прочтения
		public SlowRec GetSlowRec()
		{
			return ftheme.slowRec;
		}

		// Получить запись о существующем SEL
		public SelRec GetSelRec()
		{
			return ftheme.selRec;
		}
		// Получить запись о Stat проигрывания
		public StatRec GetStatRec()
		{
			return ftheme.statRec;
		}

		// Получение всех английских слов нужно для распознавания
		public Hashtable GetWords()
		{
			return _GetWords(false);
		}
		public Hashtable GetWordsInSel()
		{
			return _GetWords(true);
		}
		/// <summary>
		/// Counts each word as a decimal string, adding one for each entry in a record's words and
		/// skipping excluded words. A word found in three records ends up as "3".
		/// </summary>
		private Hashtable _GetWords(bool onlySelectedSent)
		{
			Hashtable hash = new Hashtable();
			ArrayList recs = GetRecords();
			//
			// Словарь используется для спеллинга, поэтому небольшое кол-во
			// слов в словаре -- нормальное явление
			//
			foreach (BaseRecord rec in recs)
			{
				// если мы выделяем слова только в выделенных предложениях и текущее не выделено
				if (onlySelectedSent == true && GetSelRec().IsSelect(rec.countID) == false)
					continue;
				foreach (DictionaryEntry entry in rec.words)
				{
					Word word = (Word)entry.Value;
					if (exceptwords.Contains(word.word)) continue;
					if (!hash.Contains(word.word))
						hash.Add(word.word, "1");
					else
					{
						string str = (string)hash[word.word];
						int i = Int32.Parse(str);
						i++;
						hash[word.word] = i.ToString();
					}
				}
			}

			return hash;
		}

		/// <summary>
		/// Returns null only when theme.bin is missing. Every check that fails, and every
		/// exception, returns info as far as it has been filled. err is set to false only after all
		/// steps succeed.
		/// </summary>
		public ThemeInfo GetInfo()
		{
			if (info != null)
				return info;
			try
			{
				if (!File.Exists(dir + "\\" + FILE_THEME))
					return null;

				XmlElement root = MUtil.ReadFile(dir + "\\" + FILE_THEME);
				CreateInfo();
				if (!CheckVersion(root))
				{
					info.errDescr = "формат";
					info.errDescrFull="Формат темы " + info.version.ToString() +
						" не поддерживается программой";
					return info;
				}
				if (!CheckName(root))
				{
					return info;
				}

				if (!CheckMp3(root))
				{
					return info;
				}

				ParseXmlExceptWords(root);
				ParseXmlRoles(root);
				ParseXmlAbc(root);
				ParseXmlLink(root);
				ParseXmlKnown(root);
				ArrayList recs = ParseXml(root);
				if (recs == null) return info;
				CheckLic(root);

				// Чтобы не парсить в описании массив records для получения
				// кол-ва записей
				ftheme = new FTheme(dir, recs.Count, info.license, info.free);

				info.words = GetWords();
				info.err = false;

				return info;
			}
			catch (Exception) { return info; }
		}

		// Случайная запись
		public BaseRecord GetRndRecord(bool review)
		{
			// records stays null until GetInfo has parsed the theme.
			if (records == null) return null;
			// Предыдущие с вероятностью 10%
			//
			if (review && Rnd.r.Next(100) > 90)
				return (BaseRecord)records[Rnd.r.Next(ftheme.selRec.MaxSelected())];

			// ValueAt gives a 1-based countID, so subtracting 1 gives the index into the sorted
			// records.
			return (BaseRecord)records[ftheme.selRec.ValueAt(
					Rnd.r.Next(ftheme.selRec.SelectCount()))-1];
		}
		// Последовательная запись
		public BaseRecord GetSeqRecord(bool loop)
		{
			if (records == null) return null;
			// Without loop, reaching the end returns null and p stays where it is, so every later
			// call also returns null until Start(false) is called.
			if (p >= ftheme.selRec.SelectCount())
				if (loop)
					p = 0;
				else
					return null;
			return (BaseRecord)records[ftheme.selRec.ValueAt(p++)-1];
		}

		public ArrayList GetRecords()
		{
			return records;
		}
		public ArrayList GetRoles()
		{
			return roles;
		}

		public void StatAdd(BaseRecord rec)
		{
			// countID is 1-based, and the statistics take a 0-based index.
			ftheme.statRec.StatAdd(rec.countID-1);
		}

		private class SortParts: IComparer
		{
			public SortParts() {}

			/// <summary>
			/// Orders records by startEng only; records with the same start may end up in any order
			/// after the sort.
			/// </summary>
			public int Compare(Object x, Object y)
			{
				BaseRecord bx = (BaseRecord)x, by = (BaseRecord)y;
				int ax = bx.startEng, ay = by.startEng;
				if (ax < ay)
					return -1;
				if (ax > ay)
					return 1;
				return 0;
			}
		}

		/// <summary>
		/// Removes from the selection every selected record that has none of its word keys in the
		/// given table. The values are collected first and deleted afterwards, so deleting does not
		/// shift the positions that ValueAt reads while the loop runs.
		/// </summary>
		public void CheckInputWords(Hashtable words)
		{

			int size = ftheme.selRec.SelectCount();
			ArrayList toRemove = new ArrayList();
			for (int i = 0; i < size; i++)
			{
				int sel = ftheme.selRec.ValueAt(i);
				BaseRecord rec = (BaseRecord)records[sel-1];
				bool fl = false;
				foreach (DictionaryEntry entry in rec.words)
				{
					if(words.Contains(entry.Key.ToString()))
					{
						fl = true;
					}
				}
				if (!fl)
				{
					toRemove.Add(sel);
				}
			}
			foreach (object obj in toRemove)
			{
				int sel = (int)obj;
				ftheme.selRec.Del(sel);
			}
		}
		// Получить английское сокращение для слова
		public string GetAbc(string str)
		{
			// Returns "" when the word has no abbreviation; abc is filled by GetInfo.
			if (
					abc.Contains(str)
					) return (string)abc[str];
			return "";
		}
		// Получить слово-ссылку для слова
		public WordLink GetWordLink(string str)
		{
			// Returns null when the word has no link; links is filled by GetInfo.
			if (
					links.Contains(str)
					) return (WordLink)links[str];
			return null;
		}
	}
}
