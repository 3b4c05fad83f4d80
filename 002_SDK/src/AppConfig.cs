/*
 * Holds audio volume and on/off settings plus video recording flags, and converts them to and from
 * a list of string key-value pairs. A new instance starts from the SetDefault values. Serialize
 * writes one pair per field, and Deserialize reads such a list back by matching keys.
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary> アプリケーションの設定を生成 </summary>
public sealed class AppConfig
{
	// --- SE ---

	public float volumeSE;
	public bool switchSE;

	// --- BGM ---

	public float volumeBGM;
	public bool switchBGM;

	// --- Voice ---

	public float volumeVoice;
	public bool switchVoice;

	// --- Camera ---

	public bool videoRecord;
	public bool videoRecordWithFaceCam;

	// --- Constructor ---

	public AppConfig()
	{
		// Defaults are set first, so fields whose keys are absent from a later Deserialize still
		// hold valid values.
		SetDefault();
	}

	// --- Methods ---

	public void SetDefault()
	{
		volumeSE = 0.7f;
		volumeBGM = 0.7f;
		volumeVoice = 0.7f;
		switchSE = true;
		switchBGM = true;
		switchVoice = true;
		videoRecord = false;
		videoRecordWithFaceCam = false;
	}

	public List<KeyValuePair<string, string>> Serialize()
	{
		List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
		// Invariant culture fixes the decimal point, so 0.7f is written as "0.7" under any locale.
		list.Add(new KeyValuePair<string, string>("volumeSE", volumeSE.ToString(CultureInfo.InvariantCulture)));
		list.Add(new KeyValuePair<string, string>("volumeBGM", volumeBGM.ToString(CultureInfo.InvariantCulture)));
		list.Add(new KeyValuePair<string, string>("volumeVoice", volumeVoice.ToString(CultureInfo.InvariantCulture)));
		// bool.ToString yields "True" or "False", which bool.TryParse reads back.
		list.Add(new KeyValuePair<string, string>("switchSE", switchSE.ToString()));
		list.Add(new KeyValuePair<string, string>("switchBGM", switchBGM.ToString()));
		list.Add(new KeyValuePair<string, string>("switchVoice", switchVoice.ToString()));
		list.Add(new KeyValuePair<string, string>("videoRecord", videoRecord.ToString()));
		list.Add(new KeyValuePair<string, string>("videoRecordWithFaceCam", videoRecordWithFaceCam.ToString()));
		return list;
	}

	public void Deserialize(List<KeyValuePair<string, string>> list)
	{
		// Unknown keys are skipped, and a repeated key ends with its last value.
		foreach (KeyValuePair<string, string> pair in list)
		{
			// A bool value that fails to parse sets its field to false, because bool.TryParse
			// writes false on failure.
			if (pair.Key == "volumeSE") InvariantParse.TryParse(pair.Value, out volumeSE);
			else if (pair.Key == "volumeBGM") InvariantParse.TryParse(pair.Value, out volumeBGM);
			else if (pair.Key == "volumeVoice") InvariantParse.TryParse(pair.Value, out volumeVoice);
			else if (pair.Key == "switchSE") bool.TryParse(pair.Value, out switchSE);
			else if (pair.Key == "switchBGM") bool.TryParse(pair.Value, out switchBGM);
			else if (pair.Key == "switchVoice") bool.TryParse(pair.Value, out switchVoice);
			else if (pair.Key == "videoRecord") bool.TryParse(pair.Value, out videoRecord);
			else if (pair.Key == "videoRecordWithFaceCam") bool.TryParse(pair.Value, out videoRecordWithFaceCam);
		}
	}
}
