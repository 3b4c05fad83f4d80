/*
 * Holds one dialog button's index and touch sound, forwards presses to the GenericDialog that
 * opened it, and sets its caption, shrunk to fit maxWidth.
 */
using UnityEngine;

public class GenericDialogButton : MonoBehaviour 
{
	public int idxButton;	// ボタンのインデックス
	public MenuSE TouchSound;
	private float initial_fontsize;

	public GenericDialog parentGenericDialog{private get; set;}

	void touch_button()
	{
		if(parentGenericDialog==null)
		{
			return;
		}
		parentGenericDialog.TouchDownButton(this);
	}

	public void SetButtonText(string txt)
	{
		UIButton but=GetComponent<UIButton>();
		if(but !=null)
		{
			SpriteText s_text = but.spriteText;
			// The size is recorded once and restored before measuring, so repeated captions never
			// shrink from an already shrunk size.
			if (initial_fontsize <= 0.0f) {
				initial_fontsize = s_text.characterSize;
			}
			s_text.SetCharacterSize(initial_fontsize);
			float txtwidth = s_text.GetWidth(txt);
			if (!s_text.multiline && s_text.maxWidth > 0 && s_text.maxWidth < txtwidth) {
				float ScaleRatio = s_text.maxWidth / txtwidth;
				s_text.SetCharacterSize(initial_fontsize * ScaleRatio);
			}
			but.Text=txt;
		}
	}
}
