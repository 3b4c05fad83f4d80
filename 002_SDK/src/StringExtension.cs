/*
 * Extension methods for strings: cut a string to a length with a suffix, strip the first pair of a
 * given tag while keeping its contents, and remove every tag label.
 */
using System;
using System.Collections.Generic;

static class StringExtension 
{
	/// <summary>
	/// A size of zero or less, or one at or above the length, returns str unchanged. For example,
	/// "abcdef" with size 3 and "…" gives "abc…". A null addEnd just truncates.
	/// </summary>
	public static string ResizeAndReplaceEnd( this string str, int size, string addEnd)
	{
		if (size <= 0)
			return str;
		
		if (str.Length <= size)
			return str;
		
		if (addEnd == null)
			return str.Remove (size);

		return str.Remove (size) + addEnd;
	}
	
	/// <summary>
	/// 指定タグで囲われている文字列が存在した時、開始位置・終了位置(タグが文字列に含まれているなら、その位置もふくむ)を返す
	/// ラベルの削除は行われない
	/// </summary>
	/// <param name="str">String.</param>
	/// <param name="tagname">Tagname.</param>
	/// <param name="start_idx">Start index.</param>
	/// <param name="last_idx">Last index.</param>
	public static string FindTag(this string str, string tagname, out int start_idx, out int last_idx)
	{
		// Returns str with the first opening and first closing tag removed and the inner text
		// kept, or str unchanged if either tag is missing. For example, "a<b>x</b>c" with tag "b"
		// gives "axc", with start_idx 1 and last_idx 5. The closing tag must come after the
		// opening one for the Substring lengths to be valid.
		string start_format = "<" + tagname + ">";
		string last_format = "</" + tagname + ">";
		
		start_idx = str.IndexOf(start_format, 0);
		last_idx = str.IndexOf(last_format, 0);
		if (start_idx < 0 || last_idx < 0) {
			return str;
		}
		
		string replaceString = str.Substring (0, start_idx);
		string resultString = str.Substring (start_idx + start_format.Length, last_idx - (start_idx + start_format.Length));
		string replaceString2 = str.Substring(last_idx + last_format.Length);
		return replaceString + resultString + replaceString2;
	}
	
	/// <summary>
	/// 指定タグで囲われている文字列が存在した時、開始位置・終了位置(タグが文字列に含まれているなら、その位置もふくむ)を返す
	/// ラベルの削除は行われない
	/// </summary>
	/// <param name="str">String.</param>
	/// <param name="tagname">Tagname.</param>
	/// <param name="bef">存在した場合、前部の文字列</param>
	/// <param name="mid">存在した場合、挟み込みの文字列</param>
	/// <param name="aft">存在した場合、後部の文字列</param>
	/// <param name="start_idx">Start index.</param>
	/// <param name="last_idx">Last index.</param>
	public static string FindTag(this string str, string tagname, out string bef, out string mid, out string aft, out int start_idx, out int last_idx)
	{
		// Works like the shorter overload and also returns the three pieces, all set to null when
		// either tag is missing.
		string start_format = "<" + tagname + ">";
		string last_format = "</" + tagname + ">";
		
		start_idx = str.IndexOf(start_format, 0);
		last_idx = str.IndexOf(last_format, 0);
		if (start_idx < 0 || last_idx < 0) {
			bef = mid = aft = null;
			return str;
		}
		
		string ret_bef = str.Substring (0, start_idx);
		string ret_mid = str.Substring (start_idx + start_format.Length, last_idx - (start_idx + start_format.Length));
		string ret_aft = str.Substring(last_idx + last_format.Length);

		bef = ret_bef;
		mid = ret_mid;
		aft = ret_aft;
		
		return ret_bef + ret_mid + ret_aft;
	}
	
	/// <summary>
	/// 指定タグのラベルを文字列から削除する
	/// </summary>
	/// <param name="str">String.</param>
	/// <param name="tagname">Tagname.</param>
	public static string RemoveTag(this string str, string tagname)
	{
		// Unlike FindTag, this removes every occurrence of both labels.
		str = str.Replace ("<" + tagname + ">", string.Empty);
		return str.Replace ("</" + tagname + ">", string.Empty);
	}
}
