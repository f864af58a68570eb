using System;
using System.Collections;

namespace English.FileData {
	/// <summary>
	/// Класс содержит все горячие клавиши.
	/// </summary>
	public class FastKeys : IData
	{
		private FMain fmain = null;

		public string GetName()
		{return "FastKeys";}

		// хэш горячих клавиш
		public static Hashtable htKeys = new Hashtable();

		public FastKeys(FMain _fmain) {
			fmain = _fmain;
		}

		/// <summary>
		/// Возвращает описатель горячей клавиши по имени.
		/// </summary>
		/// <param name="name">название горячей клавиши</param>
		/// <returns>описатель горячей клавиши</returns>
		public English.Types.FastKey Get(string name) {
			// An unknown name gives a fresh default key that is not stored until Set is called.
			if (htKeys.Contains(name)) {
				return (English.Types.FastKey)htKeys[name];
			} else
				return new English.Types.FastKey(name);
		} // Get

		/// <summary>
		/// Устанавливает горячую клавишу.
		/// </summary>
		/// <param name="fkey">клавиша</param>
		public void Set(English.Types.FastKey fkey) {
			if (htKeys.Contains(fkey.name)) {
				htKeys[fkey.name] = fkey;
			} else {
				htKeys.Add(fkey.name, fkey);
			}
			fmain.Save();
		} // Set

		// названия быстрых клавиш
		public static string COMMON_START = "CommonStart";
		public static string COMMON_SHOW = "CommonShow";
		public static string COMMON_CLOSE = "CommonClose";
		public static string PLAY_DELSEL = "PlayDelSel";
		public static string PLAY_AGREE = "PlayAgree";
		public static string INPUT_PLAYENG = "InputPlayEng";
		public static string INPUT_SHOWHINT = "InputShowHint";
		public static string INPUT_NEXT = "InputNext";
		public static string INPUT_ACTIVATE = "InputActivate";

		/// <summary>
		/// Возвращает массив со строками параметров.
		/// </summary>
		/// <returns>массив строк</returns>
		public System.Collections.ArrayList GetSaveFile() {
			System.Collections.ArrayList arr = new System.Collections.ArrayList();

			// One line per key as name:on:ctrl:key; AddOpenFile needs exactly four parts, so a ':'
			// inside any part makes the line be skipped on load.
			foreach(DictionaryEntry dr in htKeys) {
				English.Types.FastKey fkey = (English.Types.FastKey)dr.Value;
				string s = fkey.name + ":" +
					fkey.on + ":" +
					English.Types.FastKey.ConvertToString(fkey.ctrl) + ":" +
					English.Types.FastKey.ConvertToString(fkey.key);
				arr.Add(s);
			}

			return arr;
		} // GetSaveFile

		/// <summary>
		/// Загружает данные из файла.
		/// </summary>
		/// <param name="str">строка</param>
		public void AddOpenFile(string str) {
			try {
				string[] dat = str.Split(':');
				if (dat.Length == 4) {
					English.Types.FastKey fkey = new English.Types.FastKey("");
					fkey.name = dat[0];
					fkey.on = int.Parse(dat[1]);
					fkey.ctrl = English.Types.FastKey.ConvertFromString(dat[2]);
					fkey.key = English.Types.FastKey.ConvertFromString(dat[3]);
					// Add throws on a name already present, and the catch then drops the line, so
					// the first loaded entry wins.
					htKeys.Add(fkey.name, fkey);
				}
			} catch(Exception) {}
		} // AddOpenFile

		public void End()
		{}

	} // class
}
