/*
 * Keeps a player's unlock data: integer counters by string key and achievement records by id. Both
 * are stored as lists of string pairs. Serialize and Deserialize handle only the counters;
 * achievements are loaded one record at a time through DeserializeAchievementRecord. Upgrade saves
 * and loads an id, a locked flag and a level the same way.
 */
using System.Collections.Generic;

public sealed class UnlockRecord {
    private Dictionary<string, int> dic_record;
    private Dictionary<string, AchievementRecord> dic_achievement;

    public UnlockRecord() {
        dic_record = new Dictionary<string, int>();
		dic_achievement = new Dictionary<string, AchievementRecord>();
    }

    /// <summary>
    /// A missing key returns 0, so a key that was never set reads the same as one set to 0.
    /// </summary>
    public int GetRaw(string key) {
        int ret;
        if (!dic_record.TryGetValue(key, out ret))
            return 0;
        return ret;
    }

    public void SetRaw(string key, int value) {
        dic_record[key] = value;
    }

	//	実績情報
	public AchievementRecord[] AchievementRecord {
		get {
			// A new array is built on each read, in the dictionary's enumeration order.
			AchievementRecord[] ret = new AchievementRecord[dic_achievement.Count];
			int index = 0;
			foreach( KeyValuePair<string, AchievementRecord> kvp in dic_achievement ) {
				ret[index] = kvp.Value;
				index++;
			}
			return ret;
		}
	}

	public int AchievementRecordCount {
		get{ return dic_achievement.Count; }
	}

	public bool IsAchievementUnlocked( string id ) {
		AchievementRecord record = null;
		if(dic_achievement.TryGetValue(id, out record)) {
			// A record that exists but is not complete gives false, the same as a missing one.
			return record.complete;
		}
		return false;
	}

	public AchievementRecord GetAchievementRecord( string id ) {
		AchievementRecord record = null;
		if( dic_achievement.TryGetValue(id, out record) ) {
			return record;
		}
		return null;
	}

	public void SetAchievementRecord( string id, AchievementRecord record ) {
		dic_achievement[id] = record;
	}

    public List<KeyValuePair<string, string>> Serialize() {
        List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
        foreach (KeyValuePair<string, int> kvp in dic_record) {
            list.Add(new KeyValuePair<string, string>(kvp.Key, kvp.Value.ToString()));
        }
        return list;
    }

    public void Deserialize(List<KeyValuePair<string, string>> list) {
        // Replaces all counters; pairs whose value fails to parse are dropped, and if a key
        // repeats, the last parsed value wins.
        dic_record = new Dictionary<string, int>();
        int value;
        foreach (KeyValuePair<string, string> kvp in list) {
            if (InvariantParse.TryParse(kvp.Value, out value))
                dic_record[kvp.Key] = value;
        }
    }
	
	public void DeserializeAchievementRecord( List<KeyValuePair<string, string>> list ) {
		// Uses the first "id" pair; a new id gets a record built from the whole list, and a known
		// id is not overwritten. A list without "id" adds nothing.
		foreach (KeyValuePair<string, string> kvp in list) {
			if (kvp.Key == "id") {
				if (!dic_achievement.ContainsKey(kvp.Value)) {
					AchievementRecord record = new AchievementRecord(kvp.Value);
					record.Deserialize(list);
					dic_achievement.Add(kvp.Value, record);
				}
				break;
			}
		}
	}
}


public sealed class Upgrade {
    const string KeyId = "id";
    const string KeyLocked = "locked";
    const string KeyLevel = "level";

    public Upgrade(string upgid) {
        id = upgid;
    }

    public string id { get; private set; }
    public bool locked;
    public int level;

    public List<KeyValuePair<string, string>> Serialize() {
        List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
        list.Add(new KeyValuePair<string, string>(KeyId, id));
        // bool.ToString() writes "True" or "False", which matches the comparison in Deserialize.
        list.Add(new KeyValuePair<string, string>(KeyLocked, locked.ToString()));
        list.Add(new KeyValuePair<string, string>(KeyLevel, level.ToString()));
        return list;
    }

    public void Deserialize(List<KeyValuePair<string, string>> list) {
        // Only a value equal to "True" locks the upgrade; any other text, lowercase "true"
        // included, unlocks it. The id is not read back, since the constructor sets it.
        string strtrue = true.ToString();
        foreach (KeyValuePair<string, string> kvp in list) {
            if (kvp.Key == KeyLocked) {
                locked = kvp.Value == strtrue ? true : false;
            }
            else if (kvp.Key == KeyLevel) {
                InvariantParse.TryParse(kvp.Value, out level);
            }
        }
    }
}
