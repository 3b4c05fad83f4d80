// Stand-in for EZ GUI's panels (UIPanelBase, UIPanel, UIPanelManager): a panel shows by
// activating its object and hides by deactivating it, at once (no transitions run).
using UnityEngine;

public class UIPanelBase : MonoBehaviour
{
	// Brought in and not dismissed since (what the host's screen lists).
	internal bool shown;

	public bool IsTransitioning {
		get { return false; }
	}

	public void BringIn()
	{
		gameObject.SetActive(true);
		shown = true;
	}

	public void Dismiss()
	{
		shown = false;
		gameObject.SetActive(false);
	}

	public EZTransition GetTransition(int index)
	{
		return new EZTransition();
	}
}

public class UIPanel : UIPanelBase
{
}

public class UIPanelManager : MonoBehaviour
{
	public enum MENU_DIRECTION { Forwards, Backwards, Auto }
	public enum SHOW_MODE { BringInForward, BringInBack, DismissForward, DismissBack }

	public UIPanelBase CurrentPanel { get; private set; }

	// Dismisses the current panel and brings in the child panel of that name.
	public void BringIn(string panelName, MENU_DIRECTION dir)
	{
		UIPanelBase panel = null;
		foreach (UIPanelBase p in GetComponentsInChildren<UIPanelBase>(true)) {
			if (p.name == panelName) { panel = p; break; }
		}
		if (panel == null) {
			Debug.LogWarning("UIPanelManager " + name + ": no panel " + panelName);
			return;
		}
		if (CurrentPanel != null && CurrentPanel != panel) CurrentPanel.Dismiss();
		CurrentPanel = panel;
		panel.BringIn();
	}

	public void BringIn(string panelName)
	{
		BringIn(panelName, MENU_DIRECTION.Forwards);
	}

	public void Dismiss(MENU_DIRECTION dir)
	{
		if (CurrentPanel != null) CurrentPanel.Dismiss();
		CurrentPanel = null;
	}

	public void Dismiss()
	{
		Dismiss(MENU_DIRECTION.Forwards);
	}

	public void DismissImmediate()
	{
		Dismiss(MENU_DIRECTION.Forwards);
	}
}
