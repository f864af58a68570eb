/*
 * Keeps one integer counter per statistic for a theme and saves through the owning FTheme after
 * each change. AddOpenFile loads the counters from one ':'-separated line, and End zero-fills max
 * counters through Clear if none were loaded.
 */
using System;
using English.Util;

namespace English.FileData {
	/// <summary>
	/// Хранение статистики.
	/// </summary>
	public class StatRec : IData
	{
		private System.Collections.ArrayList ar;	// счетчики
		FTheme ftheme = null;
		public string GetName()
		{return "StatRec";}

		private int max = 0;	// сколько всего статистик

		public StatRec(FTheme _ftheme, int _max) {
			ftheme = _ftheme; max = _max;
		}

		public void Clear() {
			ar = new System.Collections.ArrayList();
			for (int i = 0; i < max; i++) {
				ar.Add(0);
			}
			ftheme.Save();
		} // Clear

		/// <summary>
		/// A bad index or an unloaded list throws inside the try and is swallowed, so the call does
		/// nothing and does not save.
		/// </summary>
		public void StatAdd(int i) {
			try {
				int v = (int)ar[i];
				v++;
				ar[i] = v;
				ftheme.Save();
			} catch(Exception) {}
		} // StatAdd

		public int GetValue(int i) {
			return (int)ar[i];
		} // GetValue

		public System.Collections.ArrayList GetSaveFile() {
			System.Collections.ArrayList arr = new System.Collections.ArrayList();

			arr.Add(Text.ArrayToStr(ar, ":"));

			return arr;
		} // GetSaveFile

		/// <summary>
		/// If any field is not an integer, int.Parse throws before ar is replaced, so the old
		/// counters stay.
		/// </summary>
		public void AddOpenFile(string str) {
			try {
				string[] dat = str.Split(':');
				System.Collections.ArrayList new_dat = new System.Collections.ArrayList();
				for (int i = 0; i < dat.Length; i++) {
					new_dat.Add(int.Parse(dat[i]));
				}
				ar = new_dat;
			} catch(Exception) {}
		} // AddOpenFile

		public void End() {
			if (ar == null) {
				Clear();
			}
		} // End

	} // class
}
