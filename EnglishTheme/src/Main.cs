/*
 * Implements ITheme by pairing a theme base with three sound tracks (English, slow English,
 * Russian) and one video object. The theme base holds records, selections, statistics and word
 * tables. Create loads the base and refuses it with a message box when its info is missing or
 * flagged as an error. It stores that info in a static field, which the private constructor passes
 * to Sound.Main before it builds the tracks. Playback calls turn an Audio value into its track
 * through the sounds table. A current record, set by ChangeCurRec, is the default for playback,
 * word lists and text, and CheckCurRec throws CmdException when no record has been chosen.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using English.Types;
using English.Util;
using English.FileData;
using English.Sound;
using English.ThemeBase;

namespace English.Theme
{
	public class Main: ITheme
	{
		private string dir;

		public int VideoSize(int width)
		{
			return engVideo.SetVideo(width);
		}
		public bool VideoSize(int width, int height)
		{
			return engVideo.SetVideo(width, height);
		}
		public bool VideoWnd(IntPtr wnd)
		{
			return engVideo.SetVideo(wnd);
		}


		public bool PlayFile(Audio audio, int from, IntPtr wnd, bool video)
		{
			return GetSound(audio).Play(from, wnd, engVideo, video);
		}

		public bool PlayDing(IntPtr wnd)
		{
			return false;
		}

		public bool Seek(Audio audio, int pos)
		{
			return GetSound(audio).Seek(pos, engVideo);
		}
		public bool IsPlay(Audio audio)
		{
			return GetSound(audio).IsPlay();
		}
		public bool PlayFile(Audio audio, BaseRecord rec, IntPtr wnd, bool video, bool if_sel_slow)
		{
			// A null record means the current one. If neither exists, nothing plays and the method
			// returns false.
			if (rec == null) rec = curRec;
			if (rec == null) return false;

			// With if_sel_slow, a request for English switches to the slow track when the record's
			// countID is marked in the slow selection.
			if (if_sel_slow && audio == Audio.Eng)
				if (GetSlowRec().IsSelect(rec.countID)) audio = Audio.Slow;

			return GetSound(audio).Play(rec, wnd, engVideo, video);
		}

		public int ChangePos(int pos, bool toReal)
		{
			// koef is the slow length divided by the normal length. toReal divides, turning a
			// slow-track position into a normal one; otherwise the method multiplies. For example,
			// lengths 15000 and 10000 give 1.5, so slow position 3000 maps to 2000.
			float koef = (float)engSlow.GetLength() / (float)engSound.GetLength();
			if (toReal)
			{
				return (int)(pos / koef);
			}
			else
			{
				return (int)(pos * koef);
			}
		}

		public int GetPosition(Audio audio)
		{
			return GetSound(audio).GetPosition();
		}
		public int GetLength(Audio audio)
		{
			return GetSound(audio).GetLength();
		}
		public void SetVolume(Audio audio, int val)
		{
			// Audio values other than these three are ignored.
			if (audio == Audio.Eng)
			{
				engSound.SetVolume(val);
			}
			if (audio == Audio.Slow)
			{
				engSlow.SetVolume(val);
			}
			if (audio == Audio.Rus)
			{
				rusSound.SetVolume(val);
			}
		}
		public void Stop()
		{
			// All three tracks are stopped, whichever one is playing.
			engSound.Stop(engVideo);
			engSlow.Stop(engVideo);
			rusSound.Stop(engVideo);
		}

		public int GetSoundPosition(Audio audio)
		{
			return GetSound(audio).GetPosition();
		}
		public void Close()
		{
			// The theme base is closed first, then each track and the video.
			themeBase.Close();

			rusSound.Close();
			engSound.Close();
			engSlow.Close();
			engVideo.Close();
		}
		/// <summary>
		/// Maps Audio to the track registered in the constructor; any other value gives null.
		/// </summary>
		private ISound GetSound(Audio audio)
		{
			if (audio == Audio.Eng)
			{
				return (ISound)sounds["eng"];
			}
			if (audio == Audio.Rus) 
			{
				return (ISound)sounds["rus"];
			}
			if (audio == Audio.Slow)
			{
				return (ISound)sounds["slow"];
			}
			return null;
		}

		public string GetAbc(string str)
		{
			return themeBase.GetAbc(str);
		}

		public WordLink GetWordLink(string str)
		{
			return themeBase.GetWordLink(str);
		}

		/// <summary>
		/// Treats each subdirectory as a candidate theme and skips it when it fails to load or
		/// gives no info. Infos with err set are still included.
		/// </summary>
		public static ArrayList GetThemes(string dir)
		{
			ArrayList arr = new ArrayList();
			string[] dirs = Directory.GetDirectories(dir); 
			for (int i = 0; i < dirs.Length; i++)
			{
				IThemeBase themeBase = English.ThemeBase.Main.Create(dirs[i]);
				if (themeBase == null) continue;
				ThemeInfo info = themeBase.GetInfo();
				if (info == null) continue;
				arr.Add(info);
			}
			return arr;
		}

		
		/// <summary>
		/// name appears only in the missing-info message; the error message uses info.name_dir and
		/// errDescrFull instead.
		/// </summary>
		public static ITheme Create(string dir, string name)
		{
			IThemeBase t = English.ThemeBase.Main.Create(dir);
			if (t == null) return null;

			// Written to the static field, which the constructor below then reads.
			info = t.GetInfo();
			if (info == null)
			{
				System.Windows.Forms.MessageBox.Show("Ошибка при загрузке темы '"+name+"'");
				return null;
			}
			if (info.err)
			{
				System.Windows.Forms.MessageBox.Show("Ошибка при загрузке темы "+info.name_dir+".\n"+info.errDescrFull);
				return null;
			}

			return new Main(dir, t);
		}

		private ISound rusSound = null;
		private ISound engSound = null;
		private ISound engSlow = null;
		private IVideo engVideo = null;
		/// <summary>
		/// Keys eng, slow and rus are added in the constructor and looked up by GetSound.
		/// </summary>
		private Hashtable sounds = new Hashtable();
		private IThemeBase themeBase = null;
		/// <summary>
		/// Null until ChangeCurRec picks a record.
		/// </summary>
		private BaseRecord curRec = null;

		private Main(string dir, IThemeBase themeBase)
		{
			this.dir = dir;
			this.themeBase = themeBase;

			// These are set before the track factories run; the slow track also receives
			// info.slow_koef directly.
			Sound.Main.info = info;
			Sound.Main.dir = dir;

			engSound = Sound.Main.CreateSoundEng();
			sounds.Add("eng", engSound);
			engSlow = Sound.Main.CreateSoundSlow(info.slow_koef);
			sounds.Add("slow", engSlow);
			rusSound = Sound.Main.CreateSoundRus();
			sounds.Add("rus", rusSound);
			engVideo = Sound.Main.CreateVideo();

		}

		public ThemeInfo GetInfo()
		{
			return themeBase.GetInfo();
		}
		public string GetInfo_Name()
		{
			return themeBase.GetInfo().name;
		}
		

		public ArrayList GetRecords()
		{
			return themeBase.GetRecords();
		}

		public ArrayList GetRoles()
		{
			return themeBase.GetRoles();
		}

		/// <summary>
		/// finds is cleared, then filled in step with the result. Each pattern is a
		/// case-insensitive regular expression tested against engText. On a match, the record goes
		/// into the result and the pattern into finds at the same position, so a record that
		/// matches two patterns appears twice.
		/// </summary>
		public ArrayDbl GetRecords(ArrayList words, ArrayDbl finds)
		{
			finds.Clear();
			ArrayDbl r = new ArrayDbl();
			ArrayList arr = GetRecords();
			foreach (BaseRecord rec in arr)
			{
				foreach (string s in words)
				{
					if (Regex.IsMatch(rec.engText, s, RegexOptions.IgnoreCase))
					{
						r.Add(rec);
						finds.Add(s);
					}
				}
			}
			return r;
		}

		public SlowRec GetSlowRec()
		{
			return themeBase.GetSlowRec();
		}
		public SelRec GetSelRec()
		{
			return themeBase.GetSelRec();
		}
		public StatRec GetStatRec()
		{
			return themeBase.GetStatRec();
		}

		public Hashtable GetWords()
		{
			return themeBase.GetWords();
		}

		/// <summary>
		/// A null record falls back to the current one; with neither, the list is empty. Otherwise
		/// the list holds the word field of each Word in the record, sorted.
		/// </summary>
		public ArrayList GetWords(BaseRecord rec)
		{
			if (rec == null) 
			{
				rec = curRec;
			}
			ArrayList arr = new ArrayList();
			if (rec == null)
			{
				return arr;
			}

			foreach (DictionaryEntry de in rec.words)
			{
				Word w = (Word)de.Value;
				arr.Add(w.word);
			}
			arr.Sort();
			return arr;
		}

		/// <summary>
		/// Copies the theme's word table, leaving out keys whose string form is in known.
		/// </summary>
		public Hashtable GetWords(ArrayDbl known)
		{
			Hashtable tbl = new Hashtable();
			
			Hashtable words = GetWords();

			foreach (DictionaryEntry de in words)
			{
				if (!known.Contains(de.Key.ToString()))
				{
					tbl.Add(de.Key, de.Value);
				}
			}

			return tbl;
		}

		/// <summary>
		/// Same filter, applied to the words the theme base reports for the selection.
		/// </summary>
		public Hashtable GetWordsInSel(ArrayDbl known)
		{
			Hashtable tbl = new Hashtable();
			
			Hashtable words = themeBase.GetWordsInSel();

			foreach (DictionaryEntry de in words)
			{
				if (!known.Contains(de.Key.ToString()))
				{
					tbl.Add(de.Key, de.Value);
				}
			}

			return tbl;
		}


		public void DelCurSel()
		{
			themeBase.DelCurSel(curRec.countID);
		}

		public bool ChangeCurRec(bool rnd, bool add)
		{
			// An empty selection throws before any record is fetched.
			if (GetSelRec().SelectCount() == 0)
			{
				throw new CmdException("Не выбрана ни одна запись.");
			}

			if (rnd)
			{
				// -1 marks no previous record. Two redraws try to avoid repeating the previous ID;
				// the third draw is kept even if it repeats.
				int id = curRec != null? curRec.ID: -1;
				BaseRecord rec = themeBase.GetRndRecord(add);
				if (rec.ID == id) rec = themeBase.GetRndRecord(add);
				if (rec.ID == id) rec = themeBase.GetRndRecord(add);
				curRec = rec;
				return true;
			}

			// When the base has no further record, curRec becomes null and false is returned.
			curRec = themeBase.GetSeqRecord(add);
			if (curRec == null) return false;
			
			return true;

		}
		public bool StatAdd()
		{
			CheckCurRec();
			themeBase.StatAdd(curRec);
			return true;
		}

		public string GetText(bool eng)
		{
			CheckCurRec();
			return curRec.GetText(eng);
		}

		public string GetText(InputPhrase phrase)
		{
			// Only a successful single-word phrase produces text; every other case gives an empty
			// string.
			if (!phrase.succes) return "";
			if (!phrase.bWord) return "";
			string str = GetText(true);

			if (str.IndexOf(phrase.word.origin) >= 0)
			{
				str = str.Substring(0, phrase.word.index) + "..." + str.Substring(phrase.word.index + phrase.word.origin.Length);
			}

			return str;
		}


		public void Start(bool savepos)
		{
			themeBase.Start(savepos);
		}

		private void CheckCurRec()
		{
			if (curRec == null)
			{
				throw new CmdException("Не выбрана запись.");
			}
		}
		public void GetInputStr(InputPhrase phrase, ArrayDbl known)
		{
			// Candidates are the current record's words whose key is absent from known.
			Hashtable words = GetWords(known);

			ArrayDbl arr = new ArrayDbl();
			// Word mode picks one unknown Word at random and uses its origin as the input.
			// Otherwise the whole English text is the input and every unknown word is expected,
			// but only for records marked forspelling.
			if (phrase.bWord)
			{
				foreach (DictionaryEntry de in curRec.words)
				{
					Word w = (Word)de.Value;
					if (words.Contains(w.word))
					{
						arr.Add(w);
					}
				}
				// When no candidate remains, phrase is left as passed in.
				if (arr.Count > 0)
				{
					Word s = (Word)arr[Rnd.r.Next(arr.Count)];
					phrase.input = s.origin;
					phrase.words = new ArrayDbl(s.word);
					phrase.word = s;
					phrase.succes = true;
				}
			}
			else
			{
				if (!curRec.forspelling) return;
				foreach (DictionaryEntry de in curRec.words)
				{
					Word w = (Word)de.Value;
					if (words.Contains(w.word))
					{
						arr.Add(w.word);
					}
				}
				if (arr.Count > 0)
				{
					phrase.input = curRec.engText;
					phrase.words = arr;
					phrase.succes = true;
				}
			}
		}

		public void CheckInputWords(Hashtable words)
		{
			themeBase.CheckInputWords(words);
		}

		/// <summary>
		/// Static, so each Create call overwrites the value that constructors read.
		/// </summary>
		private static ThemeInfo info = null;

	}
}
