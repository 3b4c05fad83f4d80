/*
 * Holds a word list loaded one entry per line and screens chat input against it, as well as
 * against email-like, digit-group and URL patterns. CheckInputString returns an empty string when
 * the text passes and a localized message when it does not.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UI;

public sealed class MasterNGWord
{
	private static string[] list;

	public static bool isLoaded = false;

	public static string[] GetAll()
	{
		return list;
	}

	public static void Release()
	{
		list = null;
		isLoaded = false;
	}

	public static int Initialize(string path)
	{
		string text;
		List<string> list = new List<string>(1024);
		if (!IOMasterFile.FileRead(path, out text))
		{
			return 1;
		}
		using (StringReader stringReader = new StringReader(text))
		{
			string text2;
			while ((text2 = stringReader.ReadLine()) != null)
			{
				if (text2.Length > 0)
				{
					// Blank lines are dropped, and entries are stored upper-cased with
					// ToUpperInvariant.
					list.Add(text2.ToUpperInvariant());
				}
			}
		}
		// The static array is replaced only after a successful read.
		MasterNGWord.list = list.ToArray();
		isLoaded = true;
		return 0;
	}

	public static string CheckInputString(string aft)
	{
		if (aft == null)
		{
			return string.Empty;
		}
		if (Regex.IsMatch(aft, "\\b[A-Z0-9._%+-]+@[A-Z0-9.-]+\\.[A-Z]{2,4}\\b"))
		{
			return Text.Get("CHAT_INPUT_CHECK_2");
		}
		if (Regex.IsMatch(aft, "0[0-9]{1,4}-?[0-9]{1,4}-?[0-9]{4}"))
		{
			return Text.Get("CHAT_INPUT_CHECK_2");
		}
		if (Regex.IsMatch(aft, "s?https?://[-_.!~*'()a-zA-Z0-9;/?:@&=+$,%#]+"))
		{
			return Text.Get("CHAT_INPUT_CHECK_2");
		}
		// The word check is skipped when the list was never loaded.
		string[] all = GetAll();
		if (all != null)
		{
			for (int i = 0; i < all.Length; i++)
			{
				if (aft.Contains(all[i]))
				{
					return Text.Get("CHAT_INPUT_CHECK_2");
				}
			}
		}
		return string.Empty;
	}

	public static bool IsValidEmail(string strIn)
	{
		return Regex.IsMatch(strIn, "^(?(\")(\".+?\"@)|(([0-9a-zA-Z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-zA-Z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-zA-Z][-\\w]*[0-9a-zA-Z]\\.)+[a-zA-Z]{2,6}))$");
	}

	public static bool IsControllCode(string strIn)
	{
		for (int i = 0; i < strIn.Length; i++)
		{
			char c = strIn[i];
			// True for any character from U+0000 through U+001F, or U+007F.
			if (c <= '\u001f' || c == '\u007f')
			{
				return true;
			}
		}
		return false;
	}
}
