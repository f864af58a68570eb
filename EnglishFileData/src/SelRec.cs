using System;

using English.Types;

namespace English.FileData {
	/// <summary>
	/// Хранение информации об выборке слов для обучения.
	/// </summary>
	public class SelRec : IData
	{
		private System.Collections.ArrayList arr;	// список выбранных слов
		private FTheme ftheme = null;

		public string GetName()
		{return "SelRec";}

		public int max = 0;		// максимум

		private bool license = false;	// лицензия
		private int free = 0;			// макс. свободный уровень

		public SelRec(FTheme _ftheme, int _max, bool license, int free) {
			ftheme = _ftheme; max = _max;
			this.license = license;
			this.free = free;
		} // ctor

		/// <summary>
		/// Возвращает строку значений в виде 1-10,15,22-30.
		/// </summary>
		/// <returns>строка с диапазонами</returns>
		public string GetString() {
			// Collapses the sorted list into ranges, so {1,2,3,5,7,8} gives "1-3,5,7-8"; the list
			// is sorted first because runs are found only between neighbours.
			arr.Sort();
			string res = "";
			int last = -1;
			bool prev_interv = false;
			bool interv = false;
			int curr = 0;

			if (arr.Count == 0)
				return "";

			// last starts at -1, so a first value of 0 also counts as a run start; a duplicate
			// value falls through both branches and only moves last.
			foreach(int i in arr) {
				curr = i;
				if (i == last+1) {
					interv = true;
					prev_interv = false;
				}
                else if (i > last+1) {
					if (interv) {
						// закрываем текущий интервал
						res += "-"+last.ToString();
						interv = false;
					}
					if (res != "")
						res += ",";
					// пишем очередной номер слова
					res += i.ToString();
					// Marks that the most recent value opened an item; a run that keeps growing
					// clears it so the tail "-N" is written after the loop.
					prev_interv = true;
				}
				last = i;
			} // foreach
			// A run still open at the end gets its upper bound here, for example 7,8 gives "7-8".
			if (!prev_interv) {
				if (interv) {
					res += "-"+last.ToString();
				}
			}

			return res;
		} // GetString


		/// <summary>
		/// Проверка является ли слово выбраным на обучение.
		/// </summary>
		/// <param name="i">слово</param>
		/// <returns>true, если является</returns>
		public bool IsSelect(int i) {
			return arr.Contains(i);
		} // IsSelect

		/// <summary>
		/// Добавляет слово в выборку.
		/// </summary>
		/// <param name="i">слово для выборки</param>
		/// <returns>true, если удачно</returns>
		public bool Add(int i) {
            // Without a licence the selection cannot grow; false tells the caller nothing changed.
            if (!license)
                return false;

            if (!arr.Contains(i))
				arr.Add(i);
			arr.Sort();
			// Every change to the selection is written straight back through the theme.
			ftheme.Save();
			return true;
		} // Add

		/// <summary>
		/// Устанавливает выборку из строки типа 1-10,15,22-30.
		/// </summary>
		/// <param name="str">строка</param>
		public void Set(string str) {
			// The old selection is dropped before parsing, so a bad string leaves it empty.
			DelAll();	// очищаем
			if (!license) {
				// Without a licence the given string is ignored: free 0 leaves nothing selected, a
				// positive free selects 1 to free, and a negative free keeps the given string.
				if (free == 0) {
					return;
				} else if (free > 0) {
					str = "1-"+free.ToString();
				}
			}
			// An empty string expands to the whole range 1 to max.
			Composition composition = new Composition(str, 1, max);
			while (composition.GetNext()) {
				for (int i = composition.min; i <= composition.max; i++) {
					if (!arr.Contains(i))
						arr.Add(i);
				}
			}
			arr.Sort();
			ftheme.Save();
		} // Set

		/// <summary>
		/// Удаляет слово из выборки.
		/// </summary>
		/// <param name="i">слово для удаления</param>
		public void Del(int i) {
			if (arr.Contains(i))
				arr.Remove(i);
			arr.Sort();
			ftheme.Save();
		} // Del

		/// <summary>
		/// Очищает выборку.
		/// </summary>
		public void DelAll() {
			arr = new System.Collections.ArrayList();
		} // DelAll

		/// <summary>
		/// Возвращает максимальное выбранное значение.
		/// </summary>
		/// <returns>максимум</returns>
		public int MaxSelected() {
			// Relies on the list being kept sorted by Add, Set and Del; throws on an empty
			// selection.
			return (int)arr[arr.Count-1];
		}

		/// <summary>
		/// Возвращает кол-во выбранных слов.
		/// </summary>
		/// <returns>кол-во</returns>
		public int SelectCount() {
			return arr.Count;
		} // SelectCount

		/// <summary>
		/// Возвращает указанный индекс в массиве.
		/// </summary>
		/// <param name="index">указанный индекс</param>
		/// <returns>значение под этим индексом</returns>
		public int ValueAt(int index) {
			// Out-of-range indices give 0 instead of throwing.
			return (index < arr.Count && index >= 0) ? (int)arr[index] : 0;
		} // ValueAt

		/// <summary>
		/// Проверка строки типа 1-10,15,22-30 на корректность.
		/// </summary>
		/// <param name="str">строка типа 1-10</param>
		/// <returns>true, если корректна</returns>
		public static bool Validate(string str, int _min, int _max) {
			// Runs the parser to the end only to see whether it throws on a bad bound or number.
			try {
				Composition composition = new Composition(str, _min, _max);
				while(composition.GetNext()) {
				}
			} catch(Exception) {
				return false;
			}

			return true;
		} // Validate

		public System.Collections.ArrayList GetSaveFile() {
			System.Collections.ArrayList arr = new System.Collections.ArrayList();

			arr.Add(GetString());

			return arr;
		}

		public void AddOpenFile(string str) {
			try {
				// Only a line without ':' is taken as a selection; lines with ':' are skipped.
				string[] dat=str.Split(':');
				if (dat.Length == 1) {
					// текущий цикл
					if (Validate(dat[0], 1, max)) {
						Set(dat[0]);
					}
				}
			} catch(Exception) {}
		}

		/// <summary>
		/// Called after loading: if no selection line was read, all words 1 to max are selected,
		/// under the same licence rule as Set.
		/// </summary>
		public void End() {
			if (arr==null) {
				Set("");
			}
		}

		/// <summary>
		/// Класс для разбора строки типа 1-10,15 и
		/// проверки ее на корректность.
		/// </summary>
		private class Composition
		{
			private string str = "";
			private string cur = "";
			public int min=0, max=0;
			public int g_min = 0, g_max = 0;
			/// <summary>
			/// Bounds come first: g_min must be at least 1, and g_max is compared with min, which
			/// is still 0 here, so it must be positive.
			/// </summary>
			public Composition(string _str, int _min, int _max) {
				g_min = _min;
				if (g_min <= 0)
					throw new Exception();

				g_max = _max;

				if (g_max <= min)
					throw new Exception();

				if (_str == "") _str = g_min+"-"+g_max;

				str = _str;
			} // ctor

			/// <summary>
			/// Returns one item per call, either "a-b" or a single number, and false once the
			/// string is used up.
			/// </summary>
			public bool GetNext() {
				if (str == "")
					return false;
				// A comma at the very start has index 0, does not count as a separator, and
				// reaches Parse, where it fails.
				if (str.IndexOf(",") > 0) {
					cur = str.Substring(0, str.IndexOf(","));
					str = str.Substring(str.IndexOf(",")+1);
					Parse(cur);
					return true;
				} else {
					Parse(str);
					str = "";
					return true;
				}
			} // GetNext

			private void Parse(string s) {
				// A leading '-' is not taken as a range mark, so "-5" is read as the number -5 and
				// rejected by the range check.
				if (s.IndexOf("-") > 0) {
					string num1 = s.Substring(0, s.IndexOf("-"));
					min = int.Parse(num1);
					if (min < g_min || min > g_max)
						throw new Exception();
					string num2 = s.Substring(s.IndexOf("-")+1);
					max = int.Parse(num2);
					// The two ends are checked apart only; "9-3" passes and yields an empty loop
					// for the caller.
					if (max < g_min || max > g_max)
						throw new Exception();
				} else {
					min = int.Parse(s);
					max = int.Parse(s);
					if (min < g_min || min > g_max)
						throw new Exception();
				}
			} // Parse
		} // Composition
	}
}
