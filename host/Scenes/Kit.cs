// What the host's scene builders share: plain ways to make the objects that Unity would load from a scene file.
using UnityEngine;

static class Kit
{
	public static GameObject GO(string name, GameObject parent = null, string tag = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		if (tag != null) go.tag = tag;
		if (!active) go.SetActive(false);
		return go;
	}

	// A GameObject outside the scene, used only as an Instantiate source.
	public static GameObject Prefab(string name, string tag = null)
	{
		GameObject go = Engine.CreatePrefab(name);
		if (tag != null) go.tag = tag;
		return go;
	}

	// Every scene with buttons has a ButtonManager and the main camera.
	public static GameObject Common(string scene)
	{
		GameObject root = GO(scene);
		GO("ButtonManager", root).AddComponent<ButtonManager>();
		GO("Main Camera", root, "MainCamera").AddComponent<Camera>();
		return root;
	}

	public static SpriteText Text(string name, GameObject parent)
	{
		return GO(name, parent).AddComponent<SpriteText>();
	}

	// A button that the scene's flow handles by its name (ButtonFlowBase.flowEvent).
	public static ButtonFlow Button(string name, GameObject parent, int group = 0, ButtonFlowBase.Mode mode = ButtonFlowBase.Mode.PRESS)
	{
		GameObject go = GO(name, parent);
		go.AddComponent<UIActionBtn>();
		go.AddComponent<Animation>();
		Text("label", go);
		ButtonFlow b = go.AddComponent<ButtonFlow>();
		b.UI_groupIndex = group;
		b.TouchEvent = mode;
		return b;
	}

	// A button whose tap calls a method of a script (EZ GUI's method to invoke).
	public static UIButton Button(string name, GameObject parent, MonoBehaviour script, string method)
	{
		GameObject go = GO(name, parent);
		UIButton b = go.AddComponent<UIButton>();
		Text("label", go);
		b.scriptWithMethodToInvoke = script;
		b.methodToInvoke = method;
		return b;
	}

	// A UIPanelManager with its panels (hidden until brought in).
	public static UIPanelManager Panels(string name, GameObject parent, params string[] panels)
	{
		GameObject go = GO(name, parent);
		UIPanelManager pm = go.AddComponent<UIPanelManager>();
		foreach (string p in panels) Panel(p, go, false);
		return pm;
	}

	public static GameObject Panel(string name, GameObject parent, bool shown)
	{
		GameObject go = GO(name, parent, null, shown);
		go.AddComponent<UIPanel>();
		return go;
	}

	// The generic dialog: a panel per kind, each with its message and buttons btnDialog0..2 (idxButton 0..2). A button's
	// label is the game's text of that id, or the scene's own label where the game has none (Text.Get gives it back).
	public static GenericDialog Dialog(GameObject parent)
	{
		string[][] kinds = {
			new[] { "Ok", "GENERICDIALOG_OK" }, new[] { "YesNo", "GENERICDIALOG_YN_YES", "GENERICDIALOG_YN_NO" },
			new[] { "UpgradeMoney", "Shop", "Free koban", "GENERICDIALOG_RETRY_CANCEL" },
			new[] { "Achivement", "Facebook", "Twitter", "ACHIEVEMENT_SNS_CANCEL" },
			new[] { "VideoRecNoFaceCam", "VIDEO_LIVEDIALOG_BUTTON_AVATAR", "VIDEO_LIVEDIALOG_BUTTON_FACECAM" },
		};
		GameObject go = GO("genericDialog", parent);
		go.AddComponent<UIPanelManager>();
		GenericDialog dialog = go.AddComponent<GenericDialog>();
		foreach (string[] k in kinds) {
			GameObject panel = Panel(k[0], go, false);
			Text("message", panel).gameObject.AddComponent<GenericDialogContentText>();
			for (int i = 0; i < k.Length - 1; i++) {
				UIButton b = Button("btnDialog" + i, panel, null, "touch_button");
				b.GetComponentsInChildren<SpriteText>(true)[0].text = global::Text.Get(k[i + 1]);
				GenericDialogButton gb = b.gameObject.AddComponent<GenericDialogButton>();
				gb.idxButton = i;
				b.scriptWithMethodToInvoke = gb;
			}
		}
		return dialog;
	}

	// SoundBGM needs two AudioSources, the music and the sub sound.
	public static SoundBGM Bgm(GameObject go)
	{
		go.AddComponent<AudioSource>();
		go.AddComponent<AudioSource>();
		SoundBGM bgm = go.AddComponent<SoundBGM>();
		bgm.bgmFileName = new[] { "bgm/title", "bgm/game", "bgm/boss", "bgm/me_boss", "bgm/me_gameover", "bgm/me_up", "bgm/me_clear" };
		return bgm;
	}
}
