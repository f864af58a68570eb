using System;
using System.Windows.Forms;

namespace English.FileData
{
	/// <summary>
	/// Класс для хранения параметров.
	/// </summary>
	public class Setting : IData
	{
		private FMain fmain;

		public string GetName()
		{return "Settings";}

		// константы, использующиеся для записи в файл
		private string VISUAL = "AdvancedVisual";
		private string CYCLE_MODE	= "CycleMode";
		private string CYCLE_PAUSE = "CyclePause";
		private string CYCLE_REPEAT = "CycleRepeat";
		private string CYCLE_SLOW = "CycleSlow";
		private string CYCLE_AGREE = "CycleAgree";
		private string CYCLE_DING = "CycleDing";
		private string CYCLE_VOLUME = "CycleVolume";
		private string CYCLE_POPUP = "CyclePopup";
		private string CYCLE_ABC = "CycleAbc";
		private string CYCLE_ABCKNOWN = "CycleAbcKnown";
		private string CYCLE_VIDEO = "CycleVideo";
		private string POPUP_RUNNING = "PopupRunning";
		private string CYCLE_BUTTONS = "CycleButtons";
		private string CYCLE_AUTOSTOP = "CycleAutoStop";
		private string CYCLE_RND = "CycleRnd";
		private string CYCLE_REVIEW = "CycleReview";
		private string CYCLE_LOOP = "CycleLoop";
		private string CYCLE_EXERCISE = "CycleExercise";
		private string CYCLE_AUTONEXT = "CycleAutoNext";
		private string CYCLE_ACTIVEINPUT = "CycleActiveInput";
		private string INPUT_AUTOKNOWN = "InputAutoKnown";
		private string INPUT_COL = "InputCol";
		private string CYCLE_INPUTWORD = "CycleInputWord";
		private string POPUP_FONTCOLOR = "PopupFontColor";
		private string POPUP_BACKCOLOR = "PopupBackColor";
		private string POPUP_OPACITY = "PopupOpacity";
		private string FILTER_ON = "FilterOn";
		private string POPUP_X = "PopupX";
		private string POPUP_Y = "PopupY";
		private string POPUP_TEXT_SX = "PopupTextSX";
		private string POPUP_VIDEO_SX = "PopupVideoSX";
		private string POPUPMSG_ON = "PopupMsgOn";
		private string SIZE_FORM_VIEWTEXT = "SizeFormViewTextY";
		private string THEME_CURRENT = "ThemeCurrent";
		private string THEMES_DIR = "ThemesDir";
		private string INET_PROXY = "InetProxy";
		private string INET_PROXY_ADDR = "InetProxyAddr";
		private string INET_PROXY_PORT = "InetProxyPort";
		private string COLOR_ON_TEXT_KNOWN = "ColorOnTextKnown";
		private string COLOR_ON_POPUP_FASTKEY = "ColorOnPopupFastKey";
		private string COLOR_ON_POPUP_WAIT = "ColorOnPopupWait";
		private string COLOR_TEXT_EXCEPT = "ColorTextExcept";
		private string COLOR_TEXT_KNOWN = "ColorTextKnown";
		private string COLOR_POPUP_FASTKEY = "ColorPopupFastKey";
		private string COLOR_POPUP_WAIT = "ColorPopupWait";

		// хэш параметров
		private System.Collections.Hashtable hash = new System.Collections.Hashtable();

		// директория программы
		private string ProgrammDir = "";

		public Setting(FMain _fmain, string _ProgrammDir) {
			fmain = _fmain;
			ProgrammDir = _ProgrammDir;
		}

		/// <summary>
		/// Показывать ли популярные фразы.
		/// </summary>
		public bool Visual {
			get {
				return GetBool(VISUAL, true);
			}
			set {
				SetBool(VISUAL, value);
			}
		}

		/// <summary>
		/// Режим в который отображать текст для англ-рус и рус-англ.
		/// </summary>
		public int CycleMode {
			get {
				return GetInt(CYCLE_MODE, 1);
			}
			set {
				SetInt(CYCLE_MODE, value);
			}
		}

		/// <summary>
		/// Возвращает первый текст режима (англ-рус, рус-англ или англ).
		/// </summary>
		public string CycleMode_text {
			get {
				if (CycleMode == 1)
					return "Английский-Русский";
				if (CycleMode == 2)
					return "Русский-Английский";
				if (CycleMode == 3)
					return "Английский";
				return "";
			}
		}

		/// <summary>
		/// Возвращает список возможных режимов (англ-рус, рус-англ или англ).
		/// </summary>
		public System.Collections.ArrayList CycleMode_list {
			get {
				System.Collections.ArrayList mods = new System.Collections.ArrayList();
				mods.Add(new English.Types.ItemMode(1, "Английский-Русский"));
				mods.Add(new English.Types.ItemMode(2, "Русский-Английский"));
				mods.Add(new English.Types.ItemMode(3, "Английский"));
				return mods;
			}
		}

		/// <summary>
		/// Пауза между циклами.
		/// </summary>
		public int CyclePause {
			get {
				return GetInt(CYCLE_PAUSE, 10);
			}
			set {
				SetInt(CYCLE_PAUSE, value);
			}
		}

		/// <summary>
		/// Кол-во повторов озвучки.
		/// </summary>
		public int CycleRepeat {
			get {
				return GetInt(CYCLE_REPEAT, 1);
			}
			set {
				SetInt(CYCLE_REPEAT, value);
			}
		}

		/// <summary>
		/// Медленность озвучки.
		/// </summary>
		public int CycleSlow {
			get {
				return GetInt(CYCLE_SLOW, 1);
			}
			set {
				SetInt(CYCLE_SLOW, value);
			}
		}

		/// <summary>
		/// Указывать ли транскрипции.
		/// </summary>
		public bool CycleAgree {
			get {
				return GetBool(CYCLE_AGREE, false);
			}
			set {
				SetBool(CYCLE_AGREE, value);
			}
		}

		/// <summary>
		/// Издавать звук после вывода текста.
		/// </summary>
		public bool CycleDing {
			get {
				return GetBool(CYCLE_DING, true);
			}
			set {
				SetBool(CYCLE_DING, value);
			}
		}

		/// <summary>
		/// Громкость.
		/// </summary>
		public int CycleVolume {
			get {
				return GetInt(CYCLE_VOLUME, 100);
			}
			set {
				SetInt(CYCLE_VOLUME, value);
			}
		}

		/// <summary>
		/// Показывать ли popUp.
		/// </summary>
		public bool CyclePopup {
			get {
				return GetBool(CYCLE_POPUP, true);
			}
			set {
				SetBool(CYCLE_POPUP, value);
			}
		}

		/// <summary>
		/// Вывести PopUp на новой строке.
		/// </summary>
		public bool CycleAbc {
			get {
				return GetBool(CYCLE_ABC, false);
			}
			set {
				SetBool(CYCLE_ABC, value);
			}
		}

		/// <summary>
		/// Показывать и в PopUp все, что выведено ранее.
		/// </summary>
		public bool CycleAbcKnown {
			get {
				return GetBool(CYCLE_ABCKNOWN, false);
			}
			set {
				SetBool(CYCLE_ABCKNOWN, value);
			}
		}

		/// <summary>
		/// Экспериментальное отображение фразы с видео по бокам.
		/// </summary>
		public bool CycleVideo {
			get {
				return GetBool(CYCLE_VIDEO, true);
			}
			set {
				SetBool(CYCLE_VIDEO, value);
			}
		}

		/// <summary>
		/// Показывать ли popUp отдельно.
		/// </summary>
		public bool PopupRunning {
			get {
				return GetBool(POPUP_RUNNING, false);
			}
			set {
				SetBool(POPUP_RUNNING, value);
			}
		}

		/// <summary>
		/// Кнопки.
		/// </summary>
		public bool CycleButtons {
			get {
				return GetBool(CYCLE_BUTTONS, true);
			}
			set {
				SetBool(CYCLE_BUTTONS, value);
			}
		}

		/// <summary>
		/// Автоостановка.
		/// </summary>
		public bool CycleAutoStop {
			get {
				return GetBool(CYCLE_AUTOSTOP, false);
			}
			set {
				SetBool(CYCLE_AUTOSTOP, value);
			}
		}

		/// <summary>
		/// В случайном порядке.
		/// </summary>
		public bool CycleRnd {
			get {
				return GetBool(CYCLE_RND, true);
			}
			set {
				SetBool(CYCLE_RND, value);
			}
		}

		/// <summary>
		/// Готовить к повторению.
		/// </summary>
		public bool CycleReview {
			get {
				return GetBool(CYCLE_REVIEW, false);
			}
			set {
				SetBool(CYCLE_REVIEW, value);
			}
		}

		/// <summary>
		/// Закольцевать воспроизведение.
		/// </summary>
		public bool CycleLoop {
			get {
				return GetBool(CYCLE_LOOP, false);
			}
			set {
				SetBool(CYCLE_LOOP, value);
			}
		}

		/// <summary>
		/// Проходить упражнения.
		/// </summary>
		public bool CycleExercise {
			get {
				return GetBool(CYCLE_EXERCISE, false);
			}
			set {
				SetBool(CYCLE_EXERCISE, value);
			}
		}

		/// <summary>
		/// Рекомендуется вводить набираемые слова заново.
		/// </summary>
		public bool CycleInputWord {
			get {
				return GetBool(CYCLE_INPUTWORD, true);
			}
			set {
				SetBool(CYCLE_INPUTWORD, value);
			}
		}

		/// <summary>
		/// Проигрывать все без остановки.
		/// </summary>
		public bool CycleAutoNext {
			get {
				return GetBool(CYCLE_AUTONEXT, false);
			}
			set {
				SetBool(CYCLE_AUTONEXT, value);
			}
		}

		/// <summary>
		/// Фокус на поле ввода с авто циклом.
		/// </summary>
		public bool CycleActiveInput {
			get {
				return GetBool(CYCLE_ACTIVEINPUT, false);
			}
			set {
				SetBool(CYCLE_ACTIVEINPUT, value);
			}
		}

		/// <summary>
		/// Автоматически сохранять знание выведенного слова.
		/// </summary>
		public bool InputAutoKnown {
			get {
				return GetBool(INPUT_AUTOKNOWN, false);
			}
			set {
				SetBool(INPUT_AUTOKNOWN, value);
			}
		}

		/// <summary>
		/// Размер поля ввода в символах.
		/// </summary>
		public int InputCol {
			get {
				return GetInt(INPUT_COL, 10);
			}
			set {
				SetInt(INPUT_COL, value);
			}
		}

		/// <summary>
		/// Цвет шрифта в popUp.
		/// </summary>
		public System.Drawing.Color PopupFontColor {
			get {
				int res = GetInt(POPUP_FONTCOLOR, System.Drawing.Color.FromArgb(0, 0, 0).ToArgb());
				return System.Drawing.Color.FromArgb(res);
			}
			set {
				SetInt(POPUP_FONTCOLOR, value.ToArgb());
			}
		}

		/// <summary>
		/// Цвет фона в popUp.
		/// </summary>
		public System.Drawing.Color PopupBackColor {
			get {
				int res = GetInt(POPUP_BACKCOLOR, System.Drawing.Color.FromArgb(192, 192, 192).ToArgb());
				return System.Drawing.Color.FromArgb(res);
			}
			set {
				SetInt(POPUP_BACKCOLOR, value.ToArgb());
			}
		}

		/// <summary>
		/// Прозрачность popUp.
		/// </summary>
		public int PopupOpacity {
			get {
				return GetInt(POPUP_OPACITY, 100);
			}
			set {
				SetInt(POPUP_OPACITY, value);
			}
		}

		/// <summary>
		/// Высота FormViewText.
		/// </summary>
		public int SizeFormViewTextY {
			get {
				return GetInt(SIZE_FORM_VIEWTEXT, 548);
			}
			set {
				SetInt(SIZE_FORM_VIEWTEXT, value);
			}
		}

		/// <summary>
		/// Устанавливать ли фильтр диалог при сохранении и загрузке.
		/// </summary>
		public bool FilterOn {
			get {
				return GetBool(FILTER_ON, false);
			}
			set {
				SetBool(FILTER_ON, value);
			}
		}

		/// <summary>
		/// Директория темы.
		/// </summary>
		public string ThemesDir {
			get {
				return GetString(THEMES_DIR, ProgrammDir);
			}
			set {
				SetString(THEMES_DIR, value);
			}
		}

		/// <summary>
		/// Текущая тема.
		/// </summary>
		public string ThemeCurrent {
			get {
				return GetString(THEME_CURRENT, "");
			}
			set {
				SetString(THEME_CURRENT, value);
			}
		}

		/// <summary>
		/// Показывать ли PopupMsg.
		/// </summary>
		public bool PopupMsgOn {
			get {
				return GetBool(POPUPMSG_ON, true);
			}
			set {
				SetBool(POPUPMSG_ON, value);
			}
		}

		/// <summary>
		/// Координата x для popUp.
		/// </summary>
		public int PopupX {
			get {
				return GetInt(POPUP_X, 10);
			}
			set {
				SetInt(POPUP_X, value);
			}
		}

		/// <summary>
		/// Координата y для popUp.
		/// </summary>
		public int PopupY {
			get {
				return GetInt(POPUP_Y, 10);
			}
			set {
				SetInt(POPUP_Y, value);
			}
		}

		/// <summary>
		/// Ширина текста popUp.
		/// </summary>
		public int PopupTextSX {
			get {
				return GetInt(POPUP_TEXT_SX, 200);
			}
			set {
				SetInt(POPUP_TEXT_SX, value);
			}
		}

		/// <summary>
		/// Ширина видео в popUp.
		/// </summary>
		public int PopupVideoSX {
			get {
				return GetInt(POPUP_VIDEO_SX, 130);
			}
			set {
				SetInt(POPUP_VIDEO_SX, value);
			}
		}

		/// <summary>
		/// Web-прокси адрес.
		/// </summary>
		public string InetProxyAddr {
			get {
				return GetString(INET_PROXY_ADDR, "");
			}
			set {
				SetString(INET_PROXY_ADDR, value);
			}
		}

		/// <summary>
		/// Web-прокси порт.
		/// </summary>
		public int InetProxyPort {
			get {
				return GetInt(INET_PROXY_PORT, 0);
			}
			set {
				SetInt(INET_PROXY_PORT, value);
			}
		}

		/// <summary>
		/// Использовать ли Web-прокси.
		/// </summary>
		public bool InetProxy {
			get {
				return GetBool(INET_PROXY, false);
			}
			set {
				SetBool(INET_PROXY, value);
			}
		}

		/// <summary>
		/// Определяет окрашивать ли знакомый текст или нет.
		/// </summary>
		public bool ColorOnTextKnown {
			get {
				return GetBool(COLOR_ON_TEXT_KNOWN, true);
			}
			set {
				SetBool(COLOR_ON_TEXT_KNOWN, value);
			}
		}

		/// <summary>
		/// Определяет окрашивать ли быстрые выученные слова в popUp.
		/// </summary>
		public bool ColorOnPopupFastKey {
			get {
				return GetBool(COLOR_ON_POPUP_FASTKEY, false);
			}
			set {
				SetBool(COLOR_ON_POPUP_FASTKEY, value);
			}
		}

		/// <summary>
		/// Определяет окрашивать ли "ожидающие запоминания" слова в popUp.
		/// </summary>
		public bool ColorOnPopupWait {
			get {
				return GetBool(COLOR_ON_POPUP_WAIT, false);
			}
			set {
				SetBool(COLOR_ON_POPUP_WAIT, value);
			}
		}

		/// <summary>
		/// Цвет текста для окрашивания исключенных слов.
		/// </summary>
		public System.Drawing.Color ColorTextExcept {
			get {
				int res = GetInt(COLOR_TEXT_EXCEPT, System.Drawing.Color.FromArgb(255, 255, 224).ToArgb());
				return System.Drawing.Color.FromArgb(res);
			}
			set {
				SetInt(COLOR_TEXT_EXCEPT, value.ToArgb());
			}
		}

		/// <summary>
		/// Цвет текста для окрашивания знакомых слов.
		/// </summary>
		public System.Drawing.Color ColorTextKnown {
			get {
				int res = GetInt(COLOR_TEXT_KNOWN, System.Drawing.Color.FromArgb(144, 238, 144).ToArgb());
				return System.Drawing.Color.FromArgb(res);
			}
			set {
				SetInt(COLOR_TEXT_KNOWN, value.ToArgb());
			}
		}

		/// <summary>
		/// Цвет текста для окрашивания быстрых выученных слов в popUp.
		/// </summary>
		public System.Drawing.Color ColorPopupFastKey {
			get {
				int res = GetInt(COLOR_POPUP_FASTKEY, System.Drawing.Color.FromArgb(144, 238, 144).ToArgb());
				return System.Drawing.Color.FromArgb(res);
			}
			set {
				SetInt(COLOR_POPUP_FASTKEY, value.ToArgb());
			}
		}

		/// <summary>
		/// Цвет текста для окрашивания "ожидающих запоминания" слов в popUp.
		/// </summary>
		public System.Drawing.Color ColorPopupWait {
			get {
				int res = GetInt(COLOR_POPUP_WAIT, System.Drawing.Color.FromArgb(173, 216, 230).ToArgb());
				return System.Drawing.Color.FromArgb(res);
			}
			set {
				SetInt(COLOR_POPUP_WAIT, value.ToArgb());
			}
		}

		/// <summary>
		/// Возвращает значение bool по имени имени.
		/// </summary>
		/// <param name="name">имя</param>
		/// <param name="def">значение по умолчанию</param>
		/// <returns>значение</returns>
		private bool GetBool(string name, bool def) {
			try {
				if (hash.Contains(name)) {
					// Reads "True" or "False" as written by bool.ToString; anything else gives
					// def.
					return bool.Parse((string)hash[name]);
				}
			} catch(Exception) {}
			return def;
		} // GetBool

		/// <summary>
		/// Устанавливает значение bool по имени имени.
		/// </summary>
		/// <param name="name">имя</param>
		/// <param name="val">значение</param>
		private void SetBool(string name, bool val) {
			if (hash.Contains(name)) {
				hash[name] = val.ToString();
			} else {
				hash.Add(name, val.ToString());
			}
			// Each change saves the whole file at once.
			fmain.Save();
		} // SetBool

		/// <summary>
		/// Возвращает значение int по имени имени.
		/// </summary>
		/// <param name="name">имя</param>
		/// <param name="def">значение по умолчанию</param>
		/// <returns>значение</returns>
		private int GetInt(string name, int def) {
			try {
				if (hash.Contains(name)) {
					return int.Parse((string)hash[name]);
				}
			} catch(Exception) {}
			return def;
		} // GetInt

		/// <summary>
		/// Устанавливает значение int по имени имени.
		/// </summary>
		/// <param name="name">имя</param>
		/// <param name="val">значение</param>
		private void SetInt(string name, int val) {
			// Skips the save when nothing changes; a stored -1 is always saved again, because -1
			// is also the marker for a missing or bad entry.
			if (GetInt(name, -1) != -1 && GetInt(name, -1) == val) {
				return;
			}

			if (hash.Contains(name)) {
				hash[name] = val.ToString();
			} else {
				hash.Add(name, val.ToString());
			}
			fmain.Save();
		} // SetInt

		/// <summary>
		/// Возвращает значение string по имени имени.
		/// </summary>
		/// <param name="name">имя</param>
		/// <param name="def">значение по умолчанию</param>
		/// <returns>значение</returns>
		private string GetString(string name, string def) {
			try {
				if (hash.Contains(name)) {
					return (string)hash[name];
				}
			} catch(Exception) {}
			return def;
		} // GetString

		/// <summary>
		/// Устанавливает значение string по имени имени.
		/// </summary>
		/// <param name="name">имя</param>
		/// <param name="val">значение</param>
		private void SetString(string name, string val) {
			if (hash.Contains(name)) {
				hash[name] = val.ToString();
			} else {
				hash.Add(name, val);
			}
			fmain.Save();
		} // SetString

		/// <summary>
		/// Возвращает массив со строками параметров.
		/// </summary>
		/// <returns>массив строк</returns>
		public System.Collections.ArrayList GetSaveFile() {
			System.Collections.ArrayList arr = new System.Collections.ArrayList();

			foreach(System.Collections.DictionaryEntry de in hash) {
				// Written as key:value; AddOpenFile splits at the first ':' only, so a value may
				// hold ':'.
				string s = de.Key.ToString()+":"+de.Value.ToString();
				arr.Add(s);
			}

			return arr;
		}

		/// <summary>
		/// Загружает данные из файла.
		/// </summary>
		/// <param name="str">строка</param>
		public void AddOpenFile(string str) {
			try {
				string[] dat=str.Split(new char[]{':'}, 2);
				if (dat.Length==2) {
					// The first entry for a name wins; later duplicates are ignored.
					if (!hash.Contains(dat[0])) {
						hash.Add(dat[0], dat[1]);
					}
				}
			} catch(Exception) {}
		}

		public void End()
		{}

	} // class
}
