/*
 * Declares what a loaded theme offers its caller: theme metadata, record lists, a current-record
 * cursor, word tables filtered by known words, input-phrase preparation, and playback and video
 * control for each Audio track. In the implementation shown, data calls go to a theme base and
 * playback calls go to per-track sound objects.
 */
using System;
using System.Collections;
using English.Types;
using English.Util;
using English.FileData;

namespace English.Theme
{
	public interface ITheme
	{

		ThemeInfo GetInfo();
		string GetInfo_Name();


		/// <summary>
		/// In the implementation shown, the random path always returns true, and the sequential
		/// path returns false when no further record exists.
		/// </summary>
		bool ChangeCurRec(bool rnd, bool add);
		ArrayList GetRecords();
		ArrayList GetRoles();
		ArrayDbl GetRecords(ArrayList words, ArrayDbl finds);

		SelRec GetSelRec();
		StatRec GetStatRec();
		SlowRec GetSlowRec();

		
		Hashtable GetWords();
		ArrayList GetWords(BaseRecord rec);
		Hashtable GetWords(ArrayDbl known);
		Hashtable GetWordsInSel(ArrayDbl known);


		void DelCurSel();
		bool StatAdd();
		string GetText(bool eng);
		string GetText(InputPhrase phrase);
		void Start(bool savepos);
		void GetInputStr(InputPhrase phrase, ArrayDbl known);
		void CheckInputWords(Hashtable words);

		string GetAbc(string str);
		WordLink GetWordLink(string str);

		void SetVolume(Audio audio, int val);
		bool IsPlay(Audio audio);
		bool Seek(Audio audio, int pos);

		int GetPosition(Audio audio);
		int GetLength(Audio audio);
		int VideoSize(int width);
		bool VideoSize(int width, int height);
		bool VideoWnd(IntPtr wnd);
		bool PlayFile(Audio audio, int from, IntPtr wnd, bool video);
		bool PlayFile(Audio audio, BaseRecord rec, IntPtr wnd, bool video, bool if_sel_slow);

		int GetSoundPosition(Audio audio);
		void Stop();
		int ChangePos(int pos, bool toReal);
		void Close();
	}
}
