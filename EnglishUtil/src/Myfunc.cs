/*
 * Static helpers for a word-learning tool. They normalise and split text into lists, read
 * '|'-separated settings files, cache popup position and size in the registry, share one Random,
 * add to hashtables without duplicates, read a coarse clock, and unpack theme archives. The split
 * helpers drop empty pieces; the ArrayDbl path also drops repeated values through ArrayDbl.Add.
 * Each popup getter reads the registry once and then serves a cached string; each setter clears
 * that cache flag, so the next get reads the registry again.
 */
using System;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Windows;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Diagnostics;
using System.Collections;

namespace English.Util
{
    public class Text
    {

        /// <summary>
        /// The order of steps matters: hyphens become commas before the letter-and-comma filter
        /// runs, so hyphenated words stay apart. Example: "Well-Known 2!" becomes "well-known 2!",
        /// then "well,known 2!", then "well,known".
        /// </summary>
        public static string ProcessForFilter(string str)
        {
            str = str.ToLower();
            str = Regex.Replace(str, "-", ",");
            str = Regex.Replace(str, "([^a-zA-Z,])", "");
            return str;
        }

        public static string ArrayDblToStr(ArrayDbl ar, string join)
        {
            string str = "";
            int i = 0;
            while (i < ar.Count)
            {
                // A separator goes in only once the result is non-empty, so leading items that
                // print as empty add no separator. Example: ["", "a", "b"] joined with "," gives
                // "a,b".
                if (str != "") str += join;
                str += ar[i];
                i++;
            }
            return str;
        }

        public static string ArrayToStr(ArrayList ar, string join)
        {
            string str = "";
            int i = 0;
            while (i < ar.Count)
            {
                // Same rule as ArrayDblToStr: nothing is joined until some item has produced text.
                if (str != "") str += join;
                str += ar[i];
                i++;
            }
            return str;
        }

        public static ArrayList StrToArray(string str, char c)
        {
            // Empty pieces are dropped, so "a,,b," split on ',' gives [a, b].
            return MasToArray( str.Split(c) );
        }

        public static ArrayDbl StrToArrayDbl(string str, char c)
        {
            // Empty pieces are dropped and repeats are rejected by ArrayDbl.Add, so "a,b,a" gives
            // [a, b].
            return MasToArrayDbl(str.Split(c));
        }

        public static ArrayList MasToArray(string[] str)
        {
            ArrayList ar = new ArrayList();
            int i = 0;
            while (i < str.Length)
            {
                if (str[i] != "") ar.Add(str[i]);
                i++;
            }
            return ar;
        }

        public static ArrayDbl MasToArrayDbl(string[] str)
        {
            ArrayDbl ar = new ArrayDbl();
            int i = 0;
            while (i < str.Length)
            {
                if (str[i] != "") ar.Add(str[i]);
                i++;
            }
            return ar;
        }

    }


    public class MDir
    {

        //  возвращает список, состоящий из массивов: заголовок - описание файла
        public static ArrayList ReadSettings(string file)
        {

            string[] str_ar = File.ReadAllLines(file, System.Text.Encoding.Default );
            ArrayList ar = new ArrayList();
            int i = 0;
            while (i < str_ar.Length)
            {

                // Only lines that are exactly empty are skipped; a line holding only spaces is
                // kept as a one-field entry.
                if (str_ar[i] == "" || str_ar[i].StartsWith("#"))
                {
                    // пустые строки или комментарии - пропускаем
                }
                else
                {
                    // Each entry is the string[] of the line's '|' fields; the field count is not
                    // checked.
                    ar.Add(str_ar[i].Split('|'));
                }
                i++;
            }
            return ar;
        }
    }

    public class MRegistry123
    {

        /// <summary>
        /// This is a full registry path under HKEY_LOCAL_MACHINE. GetValue passes null as the
        /// default, so a missing value comes back as null.
        /// </summary>
        private static string KEY = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Clever English 1.00";
        public static string POPUP_X = "PopupX";
        public static string POPUP_Y = "PopupY";
        public static string POPUP_SX = "PopupSX";
        public static string POPUP_SY = "PopupSY";

        private static void ShowMessage()
        {
        }

        private static void ShowMessageWrite()
        {
        }


        private static object GetValue(string name)
        {
            return Registry.GetValue(KEY, name, null);
        }

        private static void SetValue(string name, object value, RegistryValueKind kind)
        {
            Registry.SetValue(KEY, name, value, kind);
        }

        /// <summary>
        /// Each init flag and value string pair caches one registry value; the value string is only
        /// meaningful while its flag is true.
        /// </summary>
        public static bool popup_x_init = false;
        public static string popup_x_value = "";
        public static bool popup_y_init = false;
        public static string popup_y_value = "";
        public static bool popup_sx_init = false;
        public static string popup_sx_value = "";
        public static bool popup_sy_init = false;
        public static string popup_sy_value = "";

        public static int GetPopupX()
        {

            string value = "";
            if (popup_x_init != true)
            {
                object o = GetValue(POPUP_X);
                // A missing value falls back to "0". A stored value that is not a string fails the
                // cast, and non-numeric text makes Int32.Parse throw.
                value = (string)(o ?? "0");
                popup_x_value = value;
                popup_x_init = true;
            }
            else
            {
                value = popup_x_value;
            }

            return Int32.Parse(value);
        }

        public static int GetPopupY()
        {
            string value = "";
            if (popup_y_init != true)
            {
                object o = GetValue(POPUP_Y);
                value = (string)(o ?? "0");
                popup_y_value = value;
                popup_y_init = true;
            }
            else
            {
                value = popup_y_value;
            }
            return Int32.Parse(value);
        }

        public static void SetPopupX(int X)
        {
            // The flag is cleared first so the next GetPopupX reads the newly written value
            // instead of the stale cache.
            popup_x_init = false;
            SetValue(POPUP_X, X.ToString(), RegistryValueKind.String);
        }

        public static void SetPopupY(int Y)
        {
            popup_y_init = false;
            SetValue(POPUP_Y, Y.ToString(), RegistryValueKind.String);
        }

        public static int GetPopupSX()
        {

            string value = "";
            if (popup_sx_init != true)
            {
                object o = GetValue(POPUP_SX);
                // The width falls back to 309 when nothing is stored.
                value = (string)(o ?? "309");
                popup_sx_value = value;
                popup_sx_init = true;
            }
            else
            {
                value = popup_sx_value;
            }

            return Int32.Parse(value);
        }

        public static int GetPopupSY()
        {
            string value = "";
            if (popup_sy_init != true)
            {
                object o = GetValue(POPUP_SY);
                // The height falls back to 139 when nothing is stored.
                value = (string)(o ?? "139");
                popup_sy_value = value;
                popup_sy_init = true;
            }
            else
            {
                value = popup_sy_value;
            }
            return Int32.Parse(value);
        }

        public static void SetPopupSX(int X)
        {
            popup_sx_init = false;
            SetValue(POPUP_SX, X.ToString(), RegistryValueKind.String);
        }

        public static void SetPopupSY(int Y)
        {
            popup_sy_init = false;
            SetValue(POPUP_SY, Y.ToString(), RegistryValueKind.String);
        }


    }

    public class Rnd
    {
        /// <summary>
        /// One Random instance is shared, so repeated calls draw from a single sequence.
        /// </summary>
        public static Random r = new Random();
    }

    public class HashDbl : Hashtable
    {
        public void AddReplace(object key, object value)
        {
            // Overwrites the existing value for the key, or adds the key if it is absent.
            if (this.Contains(key)) this[key] = value;
            else this.Add(key, value);
        }

        public void AddMiss(object key, object value)
        {
            // Keeps the first value; later values for the same key are ignored.
            if (!this.Contains(key)) this.Add(key, value);
        }
    }

    public class MTime
    {
        public static long NowDSec()
        {
            // Ticks are 100 ns each, so dividing by 1,000,000 gives tenths of a second. One second
            // is 10,000,000 ticks, which gives 10.
            return System.DateTime.Now.Ticks / (1000 * 1000);
        }
    }

    public class MFont123
    {

    }

    public class Installer
    {
        
        public static void Install(string fullPath, string dir)
        {
            // Example: "C:\t\Birds.cab" with dir "D:\themes" gives file "Birds.cab", folderName
            // "Birds" and folder "D:\themes\Birds". The file name needs a dot, or Substring
            // throws.
            String file = fullPath.Substring(fullPath.LastIndexOf("\\") + 1);
            String folderName = file.Substring(0, file.LastIndexOf("."));
            String folder = dir + @"\" + folderName;
            if (Directory.Exists(folder))
            {
                // If the folder exists, OK deletes it and everything in it; Cancel returns without
                // changing anything.
                if (MessageBox.Show("Тема (или папка) с таким названием уже существуют в папке где устанавливаются темы (" + dir + "), перезаписать? ", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    Directory.Delete(folder, true);
                }
                else
                    return;
            }
            Directory.CreateDirectory(folder);
            Process process;
            // Runs expand with -F:* to extract every file into the new folder. WaitForExit blocks
            // until the extraction finishes.
            process = Process.Start("expand", "\"" + fullPath + "\" -F:* \""+ folder + "\"");
            process.WaitForExit();
            process.Close();
        }
    

        public static void Uninstall(string dir)
        {
            // Deletes recursively; an absent directory is a no-op.
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }

    }

    public class ArrayDbl:ArrayList
    {
        public ArrayDbl():base()
        {

        }
        /// <summary>
        /// Goes through the overridden Add, so the list starts with exactly this one value.
        /// </summary>
        public ArrayDbl(Object value):base()
        {
            Add(value);
        }
        /// <summary>
        /// Rejects a value already present. In that case it returns 0, not the index of the
        /// existing item.
        /// </summary>
        public override int Add(Object value)
        {
            if (!Contains(value))
            {
                return base.Add(value);
            }
            return 0;
        }

        public void Remove(ArrayDbl arr)
        {
            // Every element of arr must be a string or the cast throws. base.Remove deletes only
            // the first match, which is the only one when items come in through Add.
            foreach (string s in arr)
            {
                base.Remove(s);
            }
        }

        public void Remove(ArrayList arr)
        {
            // Same as the ArrayDbl overload, for plain lists; an ArrayDbl argument binds to the
            // more specific overload.
            foreach (string s in arr)
            {
                base.Remove(s);
            }
        }
    }

}
