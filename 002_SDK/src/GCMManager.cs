// Google Cloud Messaging (push) manager. There is no push service here: registration ends at
// once with an error and no registration ID.
using UnityEngine;

public class GCMManager : MonoBehaviour
{
	public bool   isDone			{ get; private set; }
	public string error				{ get; private set; }
	public string registrationID	{ get; private set; }

	void Awake()
	{
		isDone = false;
		error = null;
		registrationID = string.Empty;

		// Made in the Initialize scene, read in the Title scene.
		DontDestroyOnLoad(gameObject);
	}

	// No push service to give the sender ID to.
	public void Initialize(string senderId)
	{
	}

	/**
	 * 端末登録: 結果は isDone / error / registrationID
	 */
	public void Register()
	{
		error = "not supported";
		isDone = true;
	}

	/**
	 * シーン中のオブジェクト取得 (タグ nativeplugin)
	 */
	public static GCMManager GetObjectInScene()
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag("nativeplugin");
		if (objs == null) { return null; }

		for (int i = 0; i < objs.Length; ++i) {
			GCMManager obj = objs[i].GetComponent<GCMManager>();
			if (obj != null) { return obj; }
		}
		return null;
	}
}
