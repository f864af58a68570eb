/*
 * Checks and runs one script command at a time, and also builds the script text from user
 * settings. MakeAction splits a command on spaces and checks its word count and allowed keywords
 * with CheckWord and CheckInt. It then forwards the command to the ICycleActions callbacks, or to
 * Programm.Goto; with a null obj only the checks run. Its out flag next tells the caller whether
 * to move on to the following command or stay on this one. CompileString normalizes raw text into
 * the single-space lowercase form MakeAction expects. CreateVisualString emits named blocks in
 * that same command syntax.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using English.Types;

namespace English.FileData.Compile
{
	/// <summary>
	/// Summary description for ProgrammAction.
	/// </summary>
	internal class ProgrammAction
	{
		/// <summary>
		/// Returns false for an unknown command, a wrong word count or a failed check. A
		/// non-numeric value given to CheckInt throws, and the catch below turns that into false as
		/// well. Otherwise the result is true or whatever the callback returned, depending on the
		/// command.
		/// </summary>
		public static bool MakeAction(ICycleActions obj,string str,out bool next,Programm prog)
		{
			next = true; // по умолчанию автоматически переходить к следующей команде
			bool ret = true;

			// Splits on single spaces only, so a double space would produce an empty word that
			// fails every keyword check.
			string[] sp = str.Split(new char[] {' '});
			if (sp.Length == 0)
			{
				return false;
			}
			
			try
			{
				// Each set subcommand has a fixed word count; for example, "set volume eng 150"
				// must have exactly four words.
				if (sp[0] == "set") // Установки
				{
					if (sp.Length < 2)
					{
						return false;
					}

					if (sp[1] == "abc") // abc известные слова
					{
						if (sp.Length != 4)
						{
							return false;
						}
						if (!CheckWord(sp[2],"known",null,null,null))
						{
							return false;
						}
						if (!CheckWord(sp[3],"on","off",null,null))
						{
							return false;
						}
						if (obj != null)
							ret = obj.Set(sp[1],sp[2],sp[3]);
						return ret;
					}

					if (sp[1] == "volume") // громкость
					{
						if (sp.Length != 4)
						{
							return false;
						}
						if (!CheckWord(sp[2],"ding","rus","eng",null))
						{
							return false;
						}
						// The volume must be an integer from 0 to 1000 inclusive, and the literal
						// null is not accepted here.
						if (!CheckInt(sp[3],null,0,1000))
						{
							return false;
						}
						if (obj != null)
							ret = obj.Set(sp[1],sp[2],sp[3]);
						return ret;
					}

					if (sp[1] == "training") // тренировка разучиваемых
					{
						if (sp.Length != 3)
						{
							return false;
						}
						if (!CheckWord(sp[2],"null","word","sentence",null))
						{
							return false;
						}
						if (obj != null)
							ret = obj.Set(sp[1],sp[2],"");
						return ret;
					}

					if (sp[1] == "window") // окно
					{
						if (sp.Length != 3)
						{
							return false;
						}
						if (!CheckWord(sp[2],"null","run","autostop",null))
						{
							return false;
						}
						if (obj != null)
							ret = obj.Set(sp[1],sp[2],"");
						return ret;
					}

					if (sp[1] == "stop")
					{
						if (sp.Length != 2)
						{
							return false;
						}
						if (obj != null)
							ret = obj.Set(sp[1],"","");
						return ret;
					}

					if (sp[1] == "buttons")
					{
						if (sp.Length != 3)
						{
							return false;
						}
						if (!CheckWord(sp[2],"on","off",null,null))
						{
							return false;
						}
						if (obj != null)
							ret = obj.Set(sp[1],sp[2],"");
						return ret;
					}
					
					return false;
				}

				if (sp[0] == "showtext")
				{
					if (sp.Length != 5)
					{
						return false;
					}
					// The two language slots, the abc slot and the video slot each also accept the
					// literal null, as in "showtext eng null abc video".
					if (!CheckWord(sp[1],"null","eng","rus",null))
					{
						return false;
					}
					if (!CheckWord(sp[2],"null","eng","rus",null))
					{
						return false;
					}
					if (!CheckWord(sp[3],"null","abc",null,null))
					{
						return false;
					}
					if (!CheckWord(sp[4],"null","video",null,null))
					{
						return false;
					}
					if (obj != null)
						ret = obj.ShowText(sp[1],sp[2],sp[3],sp[4]);
					return ret;
				}

				if (sp[0] == "hidetext")
				{
					Debug.WriteLine("COMM hidetext");

					if (sp.Length != 2)
					{
						return false;
					}
					if (!CheckInt(sp[1],"null",0,100))
					{
						return false;
					}
					// A false result from HideText sets next to false, which holds the script on
					// this command, yet the command still counts as valid.
					if (obj != null) 
					{
						ret = obj.HideText(sp[1]);
						if (!ret)
						{
							next = false;
						}
					}
					return true;
				}

				if (sp[0] == "movetoknown")
				{
					if (sp.Length != 2)
					{
						return false;
					}
					if (!CheckInt(sp[1],null,1,1000))
					{
						return false;
					}
					// The callback result is not used here, and the command reports success
					// whenever its argument passes the check.
					if (obj != null)
						ret = obj.CheckInputWords(int.Parse(sp[1]));
					return true;
				}

				if (sp[0] == "activeinput")
				{					
					if (sp.Length != 1)
					{
						return false;
					}
					if (obj != null) 
					{
						ret = obj.ActiveInput();
						if (!ret)
						{
							next = false;
						}
					}
					return true;
				}

				if (sp[0] == "waitagree")
				{					
					if (sp.Length != 3)
					{
						return false;
					}
					if (!CheckInt(sp[1],"null",0,100))
					{
						return false;
					}
					if (obj != null) 
					{
						ret = obj.WaitAgree(sp[1],sp[2]);
						// This is the reverse of hidetext: here a true result is what holds the
						// script in place.
						if (ret)
						{
							next = false;
						}
					}
					return true;
				}

				if (sp[0] == "play")
				{
					Debug.WriteLine("COMM play");

					if (sp.Length != 4)
					{
						return false;
					}
					if (!CheckWord(sp[1],"eng","rus",null,null))
					{
						return false;
					}
					if (!CheckWord(sp[2],"null","normal","slow",null))
					{
						return false;
					}
					if (!CheckWord(sp[3],"null","video",null,null))
					{
						return false;
					}
					// Play holds by default. For "eng normal", a failed Play keeps next false and
					// returns false. For any other pair, a failure advances and reports success;
					// for example, "play rus normal null" with Play false leaves next true and
					// returns true.
					next = false;
					if (obj != null)
					{
						ret = obj.Play(sp[1],sp[2],sp[3]);
						if (sp[1] == "eng" && sp[2] == "normal")
						{}
						else if (!ret)
						{
							next = true;
							ret = true;
						}							
					}
					return ret;
				}

				if (sp[0] == "pause")
				{
					if (sp.Length != 2)
					{
						return false;
					}
					if (!CheckInt(sp[1],null,1,1000))
					{
						return false;
					}
					if (obj != null)
						ret = obj.Pause(int.Parse(sp[1]));
					// Pause always holds the script, whatever the callback returned.
					next = false;
					return ret;
				}

				if (sp[0] == "rndrec")
				{
					if (sp.Length != 2)
					{
						return false;
					}
					if (!CheckWord(sp[1],"null","review",null,null))
					{
						return false;
					}
					// "rndrec review" calls ChangeRec(true, true), and "rndrec null" calls
					// ChangeRec(true, false).
					if (obj != null)
						ret = obj.ChangeRec(true,sp[1] == "review" ? true : false);
					return ret;
				}

				if (sp[0] == "seqrec")
				{
					if (sp.Length != 2)
					{
						return false;
					}
					if (!CheckWord(sp[1],"null","loop",null,null))
					{
						return false;
					}
					if (obj != null)
						ret = obj.ChangeRec(false,sp[1] == "loop" ? true : false);
					return ret;
				}

				if (sp[0] == "stat")
				{
					if (sp.Length != 1)
					{
						return false;
					}
					if (obj != null)
						ret = obj.Stat();
					return ret;
				}

				if (sp[0] == "ding")
				{
					if (sp.Length != 1)
					{
						return false;
					}
					if (obj != null)
						ret = obj.Ding();
					next = false;
					return ret;
				}

				if (sp[0] == "break")
				{
					if (sp.Length != 1)
					{
						return false;
					}
					if (obj != null)
						ret = obj.Break();
					next = true;
					return ret;
				}

				if (sp[0] == "goto")
				{					
					if (sp.Length != 2)
					{
						return false;
					}
					// The target is a word or word:word, for example "start" or "programm:start".
					if (!Regex.IsMatch(sp[1], @"^\w+(:\w+)?$")) 
					{
						return false;
					}
					if (obj != null)
						ret = prog.Goto(sp[1]);
					return ret;
				}

			}
			
			catch (CmdException ex)
			{
				// Only CmdException reaches the caller; every other exception falls through to the
				// false result below.
				throw ex;
			}

			catch (Exception)
			{
			}

			return false;
		}

		private static bool CheckEngRus(string str)
		{
			if (str != "eng" && str != "rus")
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns true when val equals any non-null candidate; null slots are skipped, so unused
		/// candidate positions can be passed as null.
		/// </summary>
		private static bool CheckWord(string val,string str1,string str2,string str3,string str4)
		{
			bool ret = false;

			if (str1 != null)
				if (val == str1)
					ret = true;

			if (str2 != null)
				if (val == str2)
					ret = true;

			if (str3 != null)
				if (val == str3)
					ret = true;

			if (str4 != null)
				if (val == str4)
					ret = true;

			return ret;
		}

		/// <summary>
		/// Accepts the literal str1, or an integer from min to max inclusive. For example, "null"
		/// with str1 "null" passes, while "abc" makes int.Parse throw.
		/// </summary>
		private static bool CheckInt(string val,string str1,int min,int max)
		{
			bool ret = false;

			if (str1 != null)
				if (val == str1)
					ret = true;

			if (!ret)
				if (int.Parse(val) >= min && int.Parse(val) <= max)
					ret = true;

			return ret;
		}

		/// <summary>
		/// Подготавливает команду к компиляции
		/// </summary>
		public static string CompileString(string str)
		{
			// For example, " Play  ENG\r\n normal " becomes "play eng normal". Text made only of
			// whitespace becomes "".
			str = str.Replace("\r"," ");
			str = str.Replace("\n"," ");
			str = str.ToLower();
			str = str.Trim();
			str = Regex.Replace(str, @"\s+", " ");
			if (Regex.IsMatch(str,@"^\s*$"))
				str = "";
			return str;
		}

		private static string CreateOnOff(bool on)
		{
			if (on)
				return "on";
			else
				return "off";
		}

		/// <summary>
		/// Создает команды из установленных пользователем параметров
		/// </summary>
		public static string CreateVisualString(Setting st)
		{
			string vid;
			// These padded fragments leave double spaces inside commands; CompileString collapses
			// them into the single spaces MakeAction splits on.
			if (st.CycleVideo)	 vid = " video ";
			else				 vid = " null ";


			// initialization
			string text = "";
			text += "init\r\n{\r\n";
			// The ding volume is CycleVolume divided by 1.5 and truncated; for example, 100 gives
			// 66.
			text += "set volume ding "	+(int)((float)st.CycleVolume/1.5)	+ ";\r\n";
			text += "set volume eng "	+st.CycleVolume						+ ";\r\n";
			text += "set volume rus "	+st.CycleVolume						+ ";\r\n";
			string training = "null";
			if (st.CycleExercise)
			{
				if(st.CycleInputWord) 
					training = "word";
				else				  
					training = "sentence";
			}
			text += "set training " + training + ";\r\n";
			text += "set abc known "	+CreateOnOff(st.CycleAbcKnown) + ";\r\n";
			string window = "null";
			if (st.PopupRunning) 	window = "run";
			// When both flags are set, autostop overrides run.
			if (st.CycleAutoStop)	window = "autostop";
			text += "set window " + window + ";\r\n";
			text += "set buttons " + CreateOnOff(st.CycleButtons) + ";\r\n";
			// The init block ends by jumping to the start of the programm block.
			text += "goto programm:start;\r\n";
			text += "}\r\n\r\n";


			// programm
			string prg  = "programm\r\n{\r\n";
			if (st.CycleRnd)
			{
				prg += "rndrec";
				prg += st.CycleReview ? " review" : " null";
				prg += ";\r\n";
			}
			else
			{
				prg += "seqrec";
				prg += st.CycleLoop ? " loop" : " null";
				prg += ";\r\n";
			}
			
			if (st.CycleDing)
			{
				prg += "ding;\r\n";
			}

			// Emits one block per repeat, so a CycleRepeat of 0 emits none. Only the last block
			// uses CyclePause; for example, repeat 2 with pause 5 gives "pause 1" and then "pause
			// 5".
			for (int i=0;i<st.CycleRepeat;i++)
			{
				bool isend = (i == st.CycleRepeat-1);

				if (st.CycleAgree)
				{
					prg += "waitagree null null;\r\n";
				}

				prg += "stat;\r\n";

				if (st.CyclePopup)
				{
					prg += "showtext ";
					// Mode 1 shows eng then rus, mode 2 shows rus then eng, and any other mode
					// shows eng only.
					if (st.CycleMode == 1)	  prg += " eng rus ";
					else if (st.CycleMode == 2)  prg += " rus eng ";
					else						  prg += " eng null ";
					prg += st.CycleAbc ? " abc" : " null ";
					prg += vid + ";\r\n";	

					if (st.CycleActiveInput)
					{
						prg += "activeinput;\r\n";
					}
				}

				string slow = " null ";
				// CycleSlow 1 gives normal and 3 gives slow; any other value gives null.
				if (st.CycleSlow == 1) 	
				{
					slow = " normal ";
				}
				if (st.CycleSlow == 3)
				{
					slow = " slow ";
				}
				if (st.CycleMode == 1) 
				{
					prg += "play eng " + slow + vid + ";\r\n"+
						"pause 1;\r\n"+
						"play rus normal " +vid+ ";\r\n";	
				}
				else if (st.CycleMode == 2)  
				{
					prg += "play rus normal " +vid+ ";\r\n"+
						"pause 1;\r\n"+
						"play eng " + slow+ vid +";\r\n";
				}
				else						  
				{
					prg += "play eng " + slow+ vid +";\r\n";
				}

				if (st.CyclePopup)
				{
					prg += "pause 3;\r\n";
					// Writes the hidetext label inside the programm block; the stop, repeat and
					// repeat_slow blocks below jump to it with goto programm:hidetext.
					prg += "mark hidetext:\r\nhidetext";
					// With CycleAutoNext set the argument is 2, otherwise null.
					prg += st.CycleAutoNext ? " 2" : " null";
					prg += ";\r\n";
				}

				if (st.InputAutoKnown && st.CycleExercise)
				{
					prg += "movetoknown " + st.InputCol.ToString() + ";\r\n";
				}

				prg += "pause " + (isend ? st.CyclePause.ToString() : "1") + ";\r\n";
			}
			prg += "goto programm:start;\r\n}\r\n\r\n";

			// The stop block runs set stop and break, then returns to the hidetext label.
			prg += "stop\r\n{\r\n";
			prg += "set stop;\r\n";
			prg += "break;\r\n";
			prg += "goto programm:hidetext;\r\n";
			prg += "}\r\n\r\n";
			prg += "repeat_fastbutton\r\n{\r\n";
			if (st.CyclePopup)
			{
				prg += "showtext ";
				if (st.CycleMode == 1)	  prg += " eng rus ";
				else if (st.CycleMode == 2)  prg += " rus eng ";
				else						  prg += " eng null ";
				prg += st.CycleAbc ? " abc" : " null ";
				prg += vid + ";\r\n";	
			}
			// After showing the text again, control passes into the repeat block.
			prg += "goto repeat:start;\r\n";
			prg += "}\r\n\r\n";

			prg += "repeat\r\n{\r\n";
			prg += "break;\r\n";
			prg += "play eng normal " + vid + ";\r\n";
			prg += "pause 3;\r\n";
			prg += "goto programm:hidetext;\r\n";
			prg += "}\r\n\r\n";

			prg += "repeat_slow\r\n{\r\n";
			prg += "break;\r\n";
			prg += "play eng slow " + vid + ";\r\n";
			prg += "pause 3;\r\n";
			prg += "goto programm:hidetext;\r\n";
			prg += "}\r\n";




			text += prg;
			return text;
		}		

	}
}
