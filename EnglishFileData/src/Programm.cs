using System;

using English.Util;
using English.Types;
using English.FileData.Compile;
using System.Diagnostics;

namespace English.FileData
{
	/// <summary>
	/// Класс для хранения программы.
	/// </summary>
	public class Programm : IData
	{
		private FMain fmain;

		public string GetName()
		{return "Programm";}

		// хэш для хранения скомпилированных блоков
		private HashDbl compile = new HashDbl();

		// пользовательский програмный код (не скомпилированный)
		private string cmdUserProgramm = "";

		// текущий блок
		private string now_block = "";

		// номер текущей инструкции
		private int num = 0;

		public Programm(FMain _fmain) {
			fmain = _fmain;
		}

		/// <summary>
		/// Возвращает строку, содержащую исходный код программы.
		/// </summary>
		/// <returns>строка, содержащая исходный код программы</returns>
		public string GetProgramm() {
			return cmdUserProgramm;
		} // GetProgramm

		/// <summary>
		/// Выполняет компиляцию текущей программы.
		/// </summary>
		public void CompileProgramm() {
			CompileProgramm(cmdUserProgramm, false);
		}

		/// <summary>
		/// Компилирует блок.
		/// </summary>
		/// <param name="name">название блока</param>
		/// <param name="programm">содержимое блока</param>
		/// <returns>пустая строка, если удачно</returns>
		private string CompileProgramm(string name, string programm) {
			// A block is split by ';'; an optional "mark name:" prefix records the index of the
			// next stored instruction.
			string[] arr = programm.Split(';');
			System.Collections.ArrayList arr_srtings = new System.Collections.ArrayList();

			HashDbl hash_mark = new HashDbl();	// хэш для меток
			// Every block gets a "start" mark at 0, which Goto("init:start") relies on.
			hash_mark.AddReplace("start", 0);

			for (int i = 0; i < arr.Length; i++) {
				bool bError;
				string comp;

				comp = ProgrammAction.CompileString(arr[i]);

				// проверка, есть ли метка?
				System.Text.RegularExpressions.Match mr = System.Text.RegularExpressions.Regex.Match(comp, @"mark (?<mark>\w+)\s*:(?<programm>.*)$");
				if (mr.Success) {
					string mark;
					mark = mr.Groups["mark"].Value;
					comp = mr.Groups["programm"].Value;
					hash_mark.AddReplace(mark, arr_srtings.Count);
				}

				comp = ProgrammAction.CompileString(comp);

				if (comp == "")
					continue;

				// A trial run with no cycle object; a false result means the line is rejected and
				// returned as the error text.
				if (ProgrammAction.MakeAction(null, comp, out bError, this))
					arr_srtings.Add(comp);
				else 
					return arr[i];
			}
			compile.AddReplace(name, arr_srtings);
			// добавляем массив меток
			compile.AddReplace(name+"_mark", hash_mark);

			return "";
		}

		/// <summary>
		/// Компиляция пользовательского кода.
		/// </summary>
		/// <param name="str">исходный код</param>
		/// <returns>пустая строка в случае успеха</returns>
		public string CompileProgramm(string str, bool set) {
			// The local copy hides the field; the field changes only when set is true and every
			// block compiles.
			string cmdUserProgramm = str;
			// Strips '#' comments up to a newline; a comment on the last line without a newline
			// stays.
			cmdUserProgramm = System.Text.RegularExpressions.Regex.Replace(cmdUserProgramm, @"#.*?\n", "", System.Text.RegularExpressions.RegexOptions.Singleline);
			if (!System.Text.RegularExpressions.Regex.IsMatch(cmdUserProgramm, @"init\s*\{(.*?)\}", System.Text.RegularExpressions.RegexOptions.Singleline)) {
				return "обязательно должен присутствовать блок init{}";
			}

			// Blocks are name{...} and the lazy match ends each at the first '}', so braces cannot
			// be nested.
			System.Text.RegularExpressions.MatchCollection mr = System.Text.RegularExpressions.Regex.Matches(cmdUserProgramm, @"(?<name>\w+)\s*\{(?<programm>.*?)\}", System.Text.RegularExpressions.RegexOptions.Singleline);

			for (int i = 0; i < mr.Count; i++) {
				string programm = CompileProgramm(mr[i].Groups["name"].Value, mr[i].Groups["programm"].Value);
				if (programm != "") {
					return programm;
				}
			}
			if (set) {
				this.cmdUserProgramm = str;
				fmain.Save();
			}
			return "";
		} // CompileProgramm

		/// <summary>
		/// Компилирует визуальную программу.
		/// </summary>
		public void CompileVisual() {
			string Programm_visual = ProgrammAction.CreateVisualString(fmain.st);
			if (CompileProgramm(Programm_visual, true) != "")
				throw new CmdException("Ошибка в компиляции программы");
		}

		public void CompileFullPlay(bool shift) {
		}

		/// <summary>
		/// Перемещает указатель программы в метку.
		/// </summary>
		/// <param name="str">метка типа play:start</param>
		/// <returns>true, если удачно</returns>
		public bool Goto(string str) {
			// Expects "block:mark"; a string without ':' throws an IndexOutOfRangeException at
			// arr[1] instead of a CmdException.
			string[] arr = str.Split(':');
			if (!this.compile.Contains(arr[0]))
				throw new CmdException("нет метки "+str);

			if (!this.compile.Contains(arr[0]+"_mark"))
				throw new CmdException("нет метки "+str);

			HashDbl hash_mark = (HashDbl)compile[arr[0]+"_mark"];

			if (!hash_mark.Contains(arr[1]))
				throw new CmdException("нет метки "+str);

			now_block = arr[0];
			num = (int)hash_mark[arr[1]];

			return true;
		} // Goto

		/// <summary>
		/// Сброс указателя на макрос инициализации.
		/// </summary>
		public void Reset() {
			Goto("init:start");
		} // Reset

		/// <summary>
		/// Сброс указателя инструкций.
		/// </summary>
		/// <param name="c">расстояние между командами</param>
		public void Reset(int c) {
			num = num+c;
		}

		/// <summary>
		/// Выполняет инструкцию программы.
		/// </summary>
		/// <param name="obj">объект для управления циклом</param>
		/// <returns>true, если удачно</returns>
		public bool Step(ICycleActions obj) {
			bool nres = true;
			bool bError = true;

			// Runs on while instructions report bError, stopping at the first one that does not or
			// fails.
			do {
				if (!compile.Contains(now_block)) {
					return false;
				}
				string str;

				System.Collections.ArrayList arr = (System.Collections.ArrayList)compile[now_block];
				// Running past the last instruction ends the cycle through obj.Exit.
				if (num > arr.Count-1) {
					obj.Exit();
					return false;
				}

				str = (string)arr[num++];
				System.Diagnostics.Debug.WriteLine("block: "+now_block+", CMD: "+str);
				nres = ProgrammAction.MakeAction(obj, str, out bError, this);
			} while(bError && nres);

			return nres;
		} // Step

		public System.Collections.ArrayList GetSaveFile() {
			// Newlines become ':' so the script fits on one line; the script's own '%' and ':' are
			// written as %25 and %3A first, and AddOpenFile turns them back.
			string cmdUserProgramm_prep = cmdUserProgramm.Replace("%", "%25").Replace(":", "%3A").Replace("\r\n", ":");
			System.Collections.ArrayList arr = new System.Collections.ArrayList();

			arr.Add(cmdUserProgramm_prep);

			return arr;
		}

		public void AddOpenFile(string str) {
			try {
				string cmdUserProgramm_prep = str.Replace(":", "\r\n").Replace("%3A", ":").Replace("%25", "%");
				string res = CompileProgramm(cmdUserProgramm_prep, true);
				if (res == "")
					cmdUserProgramm = cmdUserProgramm_prep;
			} catch(Exception) {}
		}

		/// <summary>
		/// With no script loaded, one is built from the settings and compiled; a compile error
		/// throws.
		/// </summary>
		public void End() {
			if (cmdUserProgramm == "")
				CompileVisual();
		}
	} // class
}
