/*
 * Hides the debug panel on Start so the title screen opens without it.
 */
using UnityEngine;

public class TitleDebugUI : MonoBehaviour
{
	public UIPanel pnDebug;
	public GenericDialog genericDialog;
	
	void Start()
	{
		pnDebug.Dismiss ();
	}
}
