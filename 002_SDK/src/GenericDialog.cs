/*
 * Shows a named panel as a modal dialog, writes button captions and the main message into its
 * children, and records which button closed it. Start closes the dialog so it begins hidden. A
 * press flows from GenericDialogButton into TouchDownButton, which locks button group BLOCKGROUP,
 * plays the touch sound and dismisses the panel. After 0.4 s it sets lastButton, clears isOpen and
 * unlocks the group; callers poll those two properties.
 */
using UnityEngine;
using System.Collections;

public class GenericDialog : MonoBehaviour 
{
	public const int BLOCKGROUP=3;
	public static class ButtonType { public const int First = 0; }	// lastButton of the first button

	private UIPanelManager pmanager;
	private SoundSE se;
	
	public bool isOpen{ get ; private set;}
	/// <summary>
	/// -1 until a button has closed the dialog; it is reset on every Open and Close.
	/// </summary>
	public int lastButton{ get ; private set;}

	void Awake()
	{
		pmanager=GetComponent<UIPanelManager>();		
		lastButton=-1;
		isOpen=false;
	}

	void Start () 
	{
		se=SoundSE.GetMenuSEObjectInScene();
		Close();
	}
	//-----------------
	public void Open(string dialogName,string message,string btnMsg1,string btnMsg2,string btnMsg3)
	{
		pmanager.BringIn(dialogName,UIPanelManager.MENU_DIRECTION.Forwards);

		// Each button gets this dialog as its parent so its press reaches TouchDownButton; a null
		// caption keeps the prefab's text.
		var gd=GetComponentsInChildren<GenericDialogButton>();
		if(gd!=null){
			for(int cnt=0;cnt<gd.Length;cnt++){
				gd[cnt].parentGenericDialog=this;
				if(gd[cnt].idxButton==0 && btnMsg1!=null){
					gd[cnt].SetButtonText(btnMsg1);		
				}
				if(gd[cnt].idxButton==1 && btnMsg2!=null){
					gd[cnt].SetButtonText(btnMsg2);		
				}
				if(gd[cnt].idxButton==2 && btnMsg3!=null){
					gd[cnt].SetButtonText(btnMsg3);		
				}
			}
		}

		var gdc=GetComponentsInChildren<GenericDialogContentText>();
		if(gdc!=null){
			for(int cnt=0;cnt<gdc.Length;cnt++){
				if(gdc[cnt].textType==GenericDialogContentText.TextType.MainMessage){
					gdc[cnt].SetText(message);			
				}
			}
		}
		
		lastButton=-1;
		isOpen=true;
	}

	public void Open(string dialogName,string message)
	{
		this.Open(dialogName,message,null,null,null);
	}
	public void Open(string dialogName,string message,string btnMsg1)
	{
		this.Open(dialogName,message,btnMsg1,null,null);
	}
	public void Open(string dialogName,string message,string btnMsg1,string btnMsg2)
	{
		this.Open(dialogName,message,btnMsg1,btnMsg2,null);
	}

	public void Close()
	{
		pmanager.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards);
		lastButton=-1;
		isOpen=false;
	}

	public bool TouchDownButton(GenericDialogButton button)
	{
		// A second press while the group is locked returns false, so only the first of rapid taps
		// is handled.
		if(ButtonManager.IsLock(GenericDialog.BLOCKGROUP))
		{
			return false;			
		}
		ButtonManager.Lock(GenericDialog.BLOCKGROUP);	//以後モバイルボタンロック
		StartCoroutine(touchdownbutton_process(button));	
		return true;
	}

	private IEnumerator touchdownbutton_process(GenericDialogButton button)
	{
		if(se!=null)	//タッチ音再生
		{
			se.Play(button.TouchSound);		
		}
		//-------
		pmanager.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards);
		yield return new WaitForSeconds(0.4f);	//ダイアログを下ろすのを待つ。
		//-------
		lastButton=button.idxButton;
		isOpen=false;
		ButtonManager.Unlock(GenericDialog.BLOCKGROUP);	//以後モバイルボタンロック外
		yield break;
	}
}
