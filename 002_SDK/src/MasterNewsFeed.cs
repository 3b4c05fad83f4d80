/*
 * Parses news and sale entries from text already in memory, matching one regular expression per
 * tab-separated line. It keeps the entries for the requested market in a static list sorted by
 * priority. Pipe characters in titles, bodies and badge texts become line breaks. GetAll returns a
 * copy of the list, or null when the list is empty or not loaded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

public class MasterNewsFeed
{
	public enum NewsType
	{
		NEWS = 0,
		NEWS_PLUSITEM = 1,
		SALE = 2,
		INVALID = 3
	}

	public struct CurrencyInfo
	{
		public string purchase_id;

		public string badge_text;
	}

	public const int CURRENCYINFO_MAX = 2;

	public string news_id;

	public int priority;

	public NewsType newsType;

	public string title;

	public string body;

	public string url;

	public Accessibility access_date;

	public string item_id;

	/// <summary>
	/// Two purchase spots per entry, filled from the spot1 and spot2 columns.
	/// </summary>
	public CurrencyInfo[] currency_info;

	public static bool isLoaded;

	private static List<MasterNewsFeed> list;

	private static string targetDateFormat = "yyyy/MM/dd HH:mm:ss";

	private static Comparison<MasterNewsFeed> fs;

	public MasterNewsFeed()
	{
	}

	public static MasterNewsFeed[] GetAll()
	{
		if (list == null || list.Count <= 0)
		{
			return null;
		}
		return list.ToArray();
	}

	public static void Release()
	{
		list = null;
		MasterNewsFeed.isLoaded = false;
	}

	/// <summary>
	/// Matches exact lower-case names; anything else gives INVALID, though the regex only accepts
	/// the three listed types.
	/// </summary>
	public static NewsType ToNewsType(string str)
	{
		if (str == "news")
		{
			return NewsType.NEWS;
		}
		if (str == "news_item")
		{
			return NewsType.NEWS_PLUSITEM;
		}
		if (str == "sale")
		{
			return NewsType.SALE;
		}
		return NewsType.INVALID;
	}

	public static int Initialize(string filetext, MarketType markettype)
	{
		list = new List<MasterNewsFeed>(16);
		// Each match is one row of fourteen tab-separated fields ending in a carriage return or
		// line feed. ExplicitCapture keeps only the named groups. Lines that do not fit the
		// pattern are passed over by the next search.
		Regex regex = new Regex(" *(?<telop_id>[-0-9a-zA-Z._]+) *(\t) *(?<priority>[-+]?[0-9]+) *(\t) *(?<markettype>[-+]?[0-9]+) *(\t) *(?<type>(news|news_item|sale)) *(\t) *(?<title>[^\t]+) *(\t) *(?<body>[^\t]+) *(\t) *(?<url>[^\t]*) *(\t) *(?<begin_date>[0-9]+/[0-9]+/[0-9]+ [0-9]+:[0-9]+:[0-9]+) *(\t) *(?<end_date>[0-9]+/[0-9]+/[0-9]+ [0-9]+:[0-9]+:[0-9]+) *(\t) *(?<item_id>[-0-9a-zA-Z._]*) *(\t) *(?<spot1_purchase_id>[-0-9a-zA-Z._]*) *(\t) *(?<spot1_badgetext>[^\t]*) *(\t) *(?<spot2_purchase_id>[-0-9a-zA-Z._]*) *(\t) *(?<spot2_badgetext>[^\t]*) *[\r\n]", RegexOptions.ExplicitCapture);
		Match match = regex.Match(filetext, 0);
		while (match.Success)
		{
			int num = Convert.ToInt32(match.Groups["markettype"].Value);
			// A negative market value means the entry applies to every market; a non-negative
			// value must equal markettype. With markettype 2, rows marked -1 and 2 are kept and a
			// row marked 1 is skipped.
			if (num >= 0 && num != (int)markettype)
			{
				Debug.Log("not match market:" + num + "|" + markettype);
				// The search resumes after the current match, so the loop always moves forward.
				match = regex.Match(filetext, match.Index + match.Length);
				continue;
			}
			MasterNewsFeed masterNewsFeed = new MasterNewsFeed();
			masterNewsFeed.news_id = match.Groups["telop_id"].Value;
			masterNewsFeed.priority = Convert.ToInt32(match.Groups["priority"].Value);
			masterNewsFeed.newsType = ToNewsType(match.Groups["type"].Value);
			string value = match.Groups["title"].Value;
			// "Sale|Today" becomes a two-line title.
			if (value.IndexOf('|') >= 0)
			{
				masterNewsFeed.title = value.Replace('|', '\n');
			}
			else
			{
				masterNewsFeed.title = value;
			}
			value = match.Groups["body"].Value;
			if (value.IndexOf('|') >= 0)
			{
				masterNewsFeed.body = value.Replace('|', '\n');
			}
			else
			{
				masterNewsFeed.body = value;
			}
			value = match.Groups["url"].Value;
			// url stays null when its cell is empty, and item_id below follows the same rule.
			if (value.Length > 0)
			{
				masterNewsFeed.url = value;
			}
			masterNewsFeed.access_date.begin = DateTime.MinValue;
			masterNewsFeed.access_date.end = DateTime.MinValue;
			value = match.Groups["begin_date"].Value;
			if (value.Length > 0)
			{
				masterNewsFeed.access_date.begin = DateTime.ParseExact(value, targetDateFormat, DateTimeFormatInfo.InvariantInfo);
			}
			value = match.Groups["end_date"].Value;
			if (value.Length > 0)
			{
				masterNewsFeed.access_date.end = DateTime.ParseExact(value, targetDateFormat, DateTimeFormatInfo.InvariantInfo);
			}
			value = match.Groups["item_id"].Value;
			if (value.Length > 0)
			{
				masterNewsFeed.item_id = value;
			}
			masterNewsFeed.currency_info = new CurrencyInfo[CURRENCYINFO_MAX];
			masterNewsFeed.currency_info[0].purchase_id = match.Groups["spot1_purchase_id"].Value;
			value = match.Groups["spot1_badgetext"].Value;
			if (value.IndexOf('|') >= 0)
			{
				masterNewsFeed.currency_info[0].badge_text = value.Replace('|', '\n');
			}
			else
			{
				masterNewsFeed.currency_info[0].badge_text = value;
			}
			masterNewsFeed.currency_info[1].purchase_id = match.Groups["spot2_purchase_id"].Value;
			value = match.Groups["spot2_badgetext"].Value;
			if (value.IndexOf('|') >= 0)
			{
				masterNewsFeed.currency_info[1].badge_text = value.Replace('|', '\n');
			}
			else
			{
				masterNewsFeed.currency_info[1].badge_text = value;
			}
			list.Add(masterNewsFeed);
			match = regex.Match(filetext, match.Index + match.Length);
		}
		// Sorts by ascending priority, so 1 comes before 5. List.Sort is not stable, so entries
		// with equal priority may change order.
		list.Sort((MasterNewsFeed mca1, MasterNewsFeed mca2) => mca1.priority - mca2.priority);
		isLoaded = true;
		return 0;
	}
}
