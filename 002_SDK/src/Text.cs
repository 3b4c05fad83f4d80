/*
 * Holds a process-wide key-to-text table loaded from tab-separated language files, and looks texts
 * up by key, returning the key itself when no entry exists. LoadFromFile resolves the file for the
 * login player's language and region and passes its contents to LoadFromString, which adds entries
 * without replacing existing ones. Initialize empties the table.
 */
using System.Collections.Generic;
using System.IO;

// キーバリューをTextやLocalizationを作るの面倒なので手元で管理できるように
public static class Text
{
    // テキスト保管Dictionary
    private static Dictionary<string, string> dic = new Dictionary<string, string>();

    // インポート文字列
    private static char[] split_char = new char[] { '\t' };


    // テキスト取得
    public static string Get(string key)
    {
        string value;
        if (dic.TryGetValue(key, out value) == false)
        {
            // 無かったら
            return key;
        }
        return value;
    }

    public static bool IsKey(string key)
    {
        return dic.ContainsKey(key);
    }

    public static Dictionary<string, string> GetDictionary()
    {
        // Returns the live table, not a copy, so changes made through it affect Get and IsKey.
        return dic;
    }


    // 初期化
    public static void Initialize()
    {
        dic = new Dictionary<string, string>();
    }

    public static int LoadFromFile(string file)
    {
        string str;
        string filename = ABPath.MasterLanguage(file, App.loginPlayer.codeLanguage, App.loginPlayer.codeRegion);

        if (IOMasterFile.IsExists(filename) == false)
        {
            // Returns 2 for a missing file, 1 for a failed read, and otherwise LoadFromString's
            // result of 0.
            return 2;
        }
        if (IOMasterFile.FileRead(filename, out str) == false)
        {
            return 1;
        }
        return LoadFromString(str);
    }

    // テキストをタブ区切りの文字列からロードする
    public static int LoadFromString(string text)
    {
        // テキストからデータ取得
        using (StringReader sr = new StringReader(text))
        {
            string line = sr.ReadLine();

            while (line != null)
            {
                string[] words = line.Split(split_char);
                // A line needs a key and a non-empty second column, and any further columns are
                // ignored. A key already present keeps its first value, so loading a second file
                // adds only new keys unless Initialize runs first.
                if (words.Length >= 2 && dic.ContainsKey(words[0]) == false && words[ 1 ].Length >  0)
                {
                    // '|' marks a line break: a value of Hello|World is stored as Hello, a
                    // newline, then World.
                    if (words[1].IndexOf('|') >= 0)
                    {
                        dic.Add(MetroString.Intern(words[0]), words[1].Replace('|', '\n'));
                    }
                    else
                    {
                        dic.Add(MetroString.Intern(words[0]), words[1]);
                    }
                }
                line = sr.ReadLine();
            }
        }
        return 0;
    }
}
