/*
 * Writes a dialog message into the SpriteText on its object, doing nothing if none is attached.
 */
using UnityEngine;

public class GenericDialogContentText : MonoBehaviour 
{
	public TextType textType;

	public enum TextType{
		MainMessage,
	}

	public void SetText(string txt)
	{
		SpriteText ST=gameObject.GetComponent<SpriteText>();
		if(ST !=null)
		{
			ST.Text=txt;
		}
	}
}
