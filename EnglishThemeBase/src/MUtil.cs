/*
 * Decrypts a Rijndael-encrypted file with a built-in key and IV, decodes it as UTF-8, trims
 * anything before the first "<?" and after "</Root>", and parses the rest as XML. ForSpelling
 * rejects a record whose English text has a digit or whose words include any exception word.
 */
using System;
using System.Text;
using System.Collections;
using System.Security.Cryptography;
using System.IO;
using System.Xml;
using English.Types;
using System.Text.RegularExpressions;

namespace English.ThemeBase
{
	class MUtil
	{
		public static XmlElement ReadFile(string filename)
		{
			byte[] key = 
				{
					0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
					0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
					0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
					0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
				};

			byte[] IV = 
				{
					0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
					0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
				};

			SymmetricAlgorithm alg = SymmetricAlgorithm.Create("Rijndael");
			alg.Key = key;
			alg.IV = IV;

			FileInfo fi = new FileInfo(filename);

			ICryptoTransform trans = alg.CreateDecryptor();

			Stream str = File.OpenRead(filename);

			CryptoStream cs = new CryptoStream(str, trans, CryptoStreamMode.Read);

			// The buffer is twice the file length and is filled by one Read; c is the count of
			// bytes that Read returned.
			byte[] data = new byte[fi.Length*2];

			int c;
			try
			{
				c = cs.Read(data, 0, data.Length);
			}
			finally
			{
				// Closing the file stream in finally runs even if Read throws.
				str.Close();
			}

			string w = Encoding.UTF8.GetString(data, 0, c);

			// Удаляем занчащие символы первой строки
			//
			if(w.IndexOf("<?")>0)
			   w = w.Substring(w.IndexOf("<?"));
			// Adding 7, the length of "</Root>", keeps the closing tag in the text.
			if(w.IndexOf("</Root>")>0)
			   w = w.Substring(0, w.IndexOf("</Root>")+7);

			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(w);
			return doc.DocumentElement;
		}

		// Можно ли объект записи использовать для спеллинга, по умолчанию - можно
		//
		public static bool ForSpelling(BaseRecord rec, ArrayList exceptwords)
		{
			if (Regex.IsMatch(rec.engText, @"\d+"))
				return false;

			foreach (DictionaryEntry entry in rec.words)
			{
				Word word = (Word)entry.Value;
				if (exceptwords.Contains(word.word)) return false;
			}

			return true;
		}
	}
}
