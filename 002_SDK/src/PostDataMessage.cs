/*
 * Holds one mailbox post read from a server hashtable and orders posts newest first. ParseMessage
 * fills the fields from string values. It rejects an entry that lacks post_item_id or from_pid by
 * setting isInvalid and returning -1. CompareTo inverts the created_at comparison, so List.Sort
 * puts the latest post at index 0.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Net.NetworkInformation;

public class PostDataMessage : System.IComparable
{
    public string post_item_id;					// ポストの管理ID
    public int postType;						// ポスト種別
    public MessageType msgType;					// メッセージ種別（お知らせ、プロモーション、招待の３通り）
    public bool isInvalid;						// ゲーム内で使用できない不正メッセージである
    public string textMessage;					// メッセージ
    public string from_player_id;				// 送り手のプレイヤーID
    public string[] item_id;					// アイテムID
    public int[] item_num;						// アイテム数
    public bool already_read;					// 既読
    public System.DateTime created_at;			// 作成年月日時分秒
    public System.DateTime updated_at;			// 更新年月日時分秒
    public System.DateTime limit_date;			// 受け取り期限

    // メッセージ種別：サーバーからくるデータを妥協して、独自に定義
    public enum MessageType
    {
        SYSTEM_MSG = 0,  // お知らせ
        PROMOTION,       // プロモーション
        INVITATION,      // 招待
        TYPE_INVALID
    }

    /// <summary>
    /// One separator shared by every instance. item_id and item_num each arrive as a single string
    /// with their values joined by '|'.
    /// </summary>
    private static char[] splitChar = new char[] { '|' };

    // comparable the CreatedTime each other
    // compare`created_at` of item in descend order to sort items in ascend order
    public int CompareTo(object obj)
    {
        PostDataMessage temp = obj as PostDataMessage;
        if (temp != null)
        {
            // DateTime.CompareTo gives -1, 0 or 1, and swapping the two nonzero results reverses
            // the order. Example: a post created at 10:00 compared with one created at 11:00 gets
            // -1, which becomes 1, so the older post sorts after the newer one.
            int compareValue = this.created_at.CompareTo(temp.created_at);
            if (compareValue == -1)
            {
                compareValue = 1;
            }
            else if (compareValue == 1)
            {
                compareValue = -1;
            }
            return compareValue;
        }
        else
            throw new ArgumentException("Object is not a Temperature");
    }

    public int ParseMessage(MiniJsonHashtable h)
    {
        // Only msgType, postType and isInvalid are reset here. Every other field keeps whatever it
        // held when its key is missing from h.
        msgType = MessageType.SYSTEM_MSG;
        postType = 0;
        isInvalid = false;

        if (h.ContainsKey("post_item_id"))
        {
            post_item_id = (string)h["post_item_id"];
        }
        else
        {
            isInvalid = true;
            return -1;
        }
        if (h.ContainsKey("from_pid"))
        {
            from_player_id = (string)h["from_pid"];
            if (from_player_id == "system") // 送り手がシステムの場合はSYSTEM_MSGに決め打ちの処理
            {
                msgType = MessageType.SYSTEM_MSG;
            }
        }
        else
        {
            isInvalid = true;
            return -1;
        }

        if (h.ContainsKey("post_type"))
        {
            InvariantParse.TryParse((string)h["post_type"], out postType);
        }
        // text_category is read after from_pid, so "present" or "invite" overrides the SYSTEM_MSG
        // set for a system sender. Any other category leaves the type as it was.
        if (h.ContainsKey("text_category"))
        {
            if ((string)h["text_category"] == "present")
            {
                msgType = MessageType.PROMOTION;
            }
            else if ((string)h["text_category"] == "invite")
            {
                msgType = MessageType.INVITATION;
            }
        }

        if (h.ContainsKey("msg"))
        {
            textMessage = (string)h["msg"];
        }

        // Each id first gets a count of 1, and counts are then read position by position. Extra
        // counts are dropped and missing ones stay 1. Example: item_id "a|b|c" with item_num "5|2"
        // gives counts 5, 2, 1.
        if (h.ContainsKey("item_id") && h.ContainsKey("item_num"))
        {
            string[] id = ((string)h["item_id"]).Split(splitChar);
            if (id.Length > 0)
            {
                item_id   = new string[id.Length];
                item_num  = new int[id.Length];

                for (int i = 0; i < item_id .Length; i++)
                {
                    item_id[i] = id[i];
                    item_num[i]  = 1;
                }

                string[] itemNum = ((string)h["item_num"]).Split(splitChar);
                for (int i = 0; i < itemNum.Length && i < item_num.Length; i++)
                {
                    InvariantParse.TryParse(itemNum[i], out item_num[i]);
                }
            }
        }

        if (h.ContainsKey("already_read"))
        {
            string read = (string)h["already_read"];
            // Any value other than the exact string "0" marks the post as read.
            if (read == "0")
            {
                already_read = false;
            }
            else
            {
                already_read = true;
            }
        }

        if (h.ContainsKey("created_at"))
        {
            // ParseExact with the invariant culture throws when the string does not match
            // ConvServerTable.DateTimeFormat. Nothing in this method catches it.
            created_at = DateTime.ParseExact((string)h["created_at"], ConvServerTable.DateTimeFormat, DateTimeFormatInfo.InvariantInfo);
        }
        if (h.ContainsKey("updated_at"))
        {
            updated_at = DateTime.ParseExact((string)h["updated_at"], ConvServerTable.DateTimeFormat, DateTimeFormatInfo.InvariantInfo);
        }
        if (h.ContainsKey("limit_date"))
        {
            // This string is not parsed; it maps to default(DateTime), year 1.
            if ((string)h["limit_date"] == "0000-00-00 00:00:00")
            {
                limit_date = new DateTime();  // 無効な日付にする
            }
            else
            {
                limit_date = DateTime.ParseExact((string)h["limit_date"], ConvServerTable.DateTimeFormat, DateTimeFormatInfo.InvariantInfo);
            }
        }

        // 0 is returned even when optional keys are absent. Only the two required keys lead to -1.
        return 0;
    }
}
