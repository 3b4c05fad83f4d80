/*
 * Fills a SpriteText with localized or app text by mode and applies the font chosen by FontIndex.
 * Start sets the font and records its size. If the font or material is missing, Start returns
 * before isInitialize is set, so neither Start nor OnEnable refreshes the label. Refresh shrinks
 * wide single-line text to fit maxWidth, and OnlyLanguageSwtich only changes the font.
 */
using UnityEngine;
using System;

[AddComponentMenu("LKComponent/SpriteText(with LanguageSwitch)")]
[RequireComponent(typeof(SpriteText))]
public class LanguageSwitch : MonoBehaviour 
{
	public enum Mode{
		MasterText=0,
		Player_PlayerID,
		Player_ServerIndex,
		Application_RemoteNotificationDeviceToken,
		Application_AppVersion,
		Application_DisplayInfo,
		Application_DevelopServerConnection,
		Application_MACAddress,
		Application_SystemMemory,
		OnlyLanguageSwtich,
		}

	//コンポーネントのインスペクタ設定項目
	//参照の特性上、外部からの初期化は行われなくとも設定は残る。
	public LanguageSwitch.Mode mode;
	public string TextID;
	public FontResource.FontType FontIndex;


	private bool isInitialize;
	private float initial_fontsize;

	void Start()
	{
		SpriteText ST=gameObject.GetComponent<SpriteText>();

		TextAsset ta=CurrentFontAsset.FontAssets(this.FontIndex);
		Material mat=CurrentFontAsset.FontMaterial(this.FontIndex);
		if(ta==null || mat==null){
			return;
		}
		ST.SetFont(ta,mat);
		initial_fontsize = ST.characterSize;

		isInitialize=true;
		Refresh();
	}
	
	public void OnEnable()
	{
		if(isInitialize){
			Refresh();
		}
	}
	
	public void Refresh()
	{
		if(mode!=Mode.OnlyLanguageSwtich){
			SpriteText st=gameObject.GetComponent<SpriteText>();
			if(st==null){
				return; //言語切り替えのみの取りえがあり得る
			}
			string txt = text_refresh();
			if(txt!=null){
				if(isInitialize){
					st.SetCharacterSize(initial_fontsize);
				}
				float txtwidth = st.GetWidth(txt);
				if (!st.multiline && st.maxWidth>0 && st.maxWidth < txtwidth) {
					float ScaleRatio = st.maxWidth / txtwidth;
					st.SetCharacterSize(initial_fontsize * ScaleRatio);
				}	
				st.Text = txt;
			}
		}
	}
	string text_refresh()
	{
		string str=null;
		// Only MasterText, Application_AppVersion and Application_DevelopServerConnection produce
		// text; other modes return null and keep the prefab text.
		switch(mode)
		{
		case Mode.MasterText:
			if(!String.IsNullOrEmpty(TextID)){
				str=Text.Get(TextID);			
			}else{
				//空文字指定時は、文言の修正禁止のため、プレハブの状態のまま。
			}
			break;
		case Mode.Application_AppVersion:
			// TextID is a template that receives a fixed version string as {0}.
			str=string.Format(Text.Get(TextID),"1.4.5");
			break;
		case Mode.Application_DevelopServerConnection:
			str=string.Empty;
			break;
		}
		return str;
	}
	
	/// <summary>
	/// Refreshes each LanguageSwitch found under go, including go itself.
	/// </summary>
	public static void ChildsRefresh(GameObject go){
		LanguageSwitch[] lsw=go.GetComponentsInChildren<LanguageSwitch>();
		if(lsw==null){
			return;
		}
		for(int cnt=0;cnt<lsw.Length;cnt++){
			lsw[cnt].Refresh();
		}
	}
}
