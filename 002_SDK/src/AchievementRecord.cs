/*
 * Holds one achievement's completion flag and social posting flags, and converts them to and from
 * a list of string key/value pairs. Serialize writes each flag with bool.ToString and Deserialize
 * compares against true.ToString, so the two stay in step. The id is written out but not read
 * back, since only the constructor sets it.
 */
using System.Collections.Generic;

public sealed class AchievementRecord
{
    /// <summary>
    /// Gets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    public string id { get; private set; }

    public bool complete;
    public bool facebook;
    public bool twitter;
	//platformで送信済みか？
    public bool uploadSocialPlatform;

    /// <summary>
    /// Initializes a new instance of the <see cref="AchievementRecord"/> class.
    /// </summary>
    /// <param name="recid">The id.</param>
    public AchievementRecord(string recid)
    {
        this.id = recid;
        this.complete = false;
        this.facebook = false;
        this.twitter = false;
        this.uploadSocialPlatform = false;
    }

    /// <summary>
    /// リストに自身の情報を追加する。
    /// </summary>
    public List<KeyValuePair<string, string>> Serialize()
    {
        // These keys must match the ones tested in Deserialize, including the lower-case
        // "uploadsocialplatform".
        List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
        list.Add(new KeyValuePair<string, string>("id", id));
        list.Add(new KeyValuePair<string, string>("complete", complete.ToString()));
        list.Add(new KeyValuePair<string, string>("facebook", facebook.ToString()));
        list.Add(new KeyValuePair<string, string>("twitter", twitter.ToString()));
        list.Add(new KeyValuePair<string, string>("uploadsocialplatform", uploadSocialPlatform.ToString()));
        return list;
    }

    /// <summary>
    /// Deserializes the specified list.
    /// </summary>
    /// <param name="list">The list.</param>
    public void Deserialize(List<KeyValuePair<string, string>> list)
    {
        // Any value other than this exact string, lower-case "true" included, reads as false. Keys
        // missing from the list leave their fields unchanged, and unknown keys, "id" among them,
        // are ignored.
        string trueStr = true.ToString();
        foreach (KeyValuePair<string, string> kvp in list)
        {
            if(kvp.Key == "complete"){
                this.complete = (kvp.Value == trueStr)? true : false;
                continue;
            }
            if(kvp.Key == "facebook"){
                this.facebook = (kvp.Value == trueStr)? true : false;
                continue;
            }
            if(kvp.Key == "twitter"){
                this.twitter = (kvp.Value == trueStr)? true : false;
                continue;
            }
            if(kvp.Key == "uploadsocialplatform") {
                this.uploadSocialPlatform = (kvp.Value == trueStr)? true : false;
                continue;
            }
        }
    }
}
