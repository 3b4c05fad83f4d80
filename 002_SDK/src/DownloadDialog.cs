/*
 * Shows download progress as a percentage, a done/total count and a progress bar. SetFileMax and
 * SetFileProceed each store one of the two counters, then redraw all three displays from both
 * values.
 */
using System.Security.Cryptography;

using UnityEngine;

public class DownloadDialog : MonoBehaviour {
	public SpriteText textFile;
	public SpriteText textPercent;

	public UIProgressBar pbFile;

	private long fileproceed;
	private long filemax;

	public void SetFileMax(long v) {
		filemax = v;
		int percent = 0;
		if (filemax > 0) {
			// The percentage is truncated, so 999 of 1000 shows 99% and only a full count reaches
			// 100%. A max of zero leaves it at 0 and avoids dividing by zero.
			percent = (int)((float)fileproceed / (float)filemax * 100.0f);
		}
		textPercent.Text = percent + "%";
		textFile.Text = string.Format("{0}/{1}", fileproceed, filemax);
		if (filemax > 0) {
			pbFile.Value = (float)fileproceed / (float)filemax;
		} else {
			pbFile.Value = 0.0f;
		}
	}

	public void SetFileProceed(long v) {
		fileproceed = v;
		int percent = 0;
		if (filemax > 0) {
			percent = (int)((float)fileproceed / (float)filemax * 100.0f);
		}
		textPercent.Text = percent + "%";
		textFile.Text = string.Format("{0}/{1}", fileproceed, filemax);
		if (filemax > 0) {
			pbFile.Value = (float)fileproceed / (float)filemax;
		} else {
			pbFile.Value = 0.0f;
		}
	}

	public void SetFileSizeDownloaded(long v) {
	}

	public void SetFileSize(long v) {
	}

	void Start () {
		fileproceed = 0;
		filemax = 0;
	}
}
