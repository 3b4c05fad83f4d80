// The host's finger and eyes on the EZ GUI stand-ins (the host's own, not an EZ GUI type): a tap or
// a drag-and-drop on a control, sent as EZ GUI sends them, and the shown panels and texts.
using System.Collections.Generic;
using UnityEngine;

// What the finger reaches in a control (this stand-in's own).
interface IEZControl
{
	bool Enabled { get; }
	bool Draggable { get; }
	void Input(ref POINTER_INFO ptr);
	void DragDrop(EZDragDropParams parms);
	void Tapped();
}

public static class EZInput
{
	static IEZControl dragged;		// the control being dragged
	static Vector3 dragPos;

	// Taps the control on go: PRESS then TAP to its input delegates, then what the control does on a
	// tap. False when go has no control, is not active or the control is disabled.
	public static bool Tap(GameObject go)
	{
		IEZControl c = Find(go);
		if (c == null) return false;
		Vector3 pos = ScreenPos(go);
		Send(c, POINTER_INFO.INPUT_EVENT.PRESS, pos);
		Send(c, POINTER_INFO.INPUT_EVENT.TAP, pos);
		c.Tapped();
		return true;
	}

	// Drags the draggable control on go and drops it at screenPos. The drop target is what a ray
	// from the main camera through screenPos hits. A drop nobody handles sends the control home
	// (CancelDone); CancelDrag during the drag sends Cancelled. Then the finger is released. A slider's knob
	// is dragged to screenPos.
	public static bool Drag(GameObject go, Vector3 screenPos)
	{
		IEZControl c = Find(go);
		UISlider slider = c as UISlider;
		if (slider != null) {
			slider.Slide(screenPos);
			return true;
		}
		IEZDragDrop d = c as IEZDragDrop;
		if (d == null || !c.Draggable) return false;
		Send(c, POINTER_INFO.INPUT_EVENT.PRESS, ScreenPos(go));
		d.DropHandled = false;
		d.DropTarget = null;
		dragged = c;
		dragPos = screenPos;
		SendDrag(c, EZDragDropEvent.Begin);
		SendDrag(c, EZDragDropEvent.Update);
		Camera cam = Camera.main;
		RaycastHit hit;
		if (cam != null && Physics.Raycast(cam.ScreenPointToRay(screenPos), out hit, Mathf.Infinity, -1)) {
			d.DropTarget = hit.collider.gameObject;
		}
		SendDrag(c, EZDragDropEvent.Dropped);
		if (!d.DropHandled) SendDrag(c, EZDragDropEvent.CancelDone);
		dragged = null;
		Send(c, POINTER_INFO.INPUT_EVENT.RELEASE, screenPos);
		return true;
	}

	internal static void CancelDrag(IEZControl c)
	{
		if (dragged != c) return;
		dragged = null;
		SendDrag(c, EZDragDropEvent.Cancelled);
	}

	// The shown panels ("panel <name>") and the texts of the active SpriteTexts ("<name>: <text>").
	public static IEnumerable<string> Describe()
	{
		foreach (UIPanelBase p in Object.FindObjectsOfType<UIPanelBase>()) {
			if (p.shown && p.gameObject.activeInHierarchy) yield return "panel " + p.name;
		}
		foreach (SpriteText t in Object.FindObjectsOfType<SpriteText>()) {
			if (t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.Text)) yield return t.name + ": " + t.Text;
		}
	}

	static IEZControl Find(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return null;
		foreach (Component m in go.GetComponents<Component>()) {
			IEZControl c = m as IEZControl;
			if (c != null) return c.Enabled ? c : null;
		}
		return null;
	}

	static Vector3 ScreenPos(GameObject go)
	{
		Camera cam = Camera.main;
		return cam != null ? cam.WorldToScreenPoint(go.transform.position) : Vector3.zero;
	}

	static void Send(IEZControl c, POINTER_INFO.INPUT_EVENT evt, Vector3 pos)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		ptr.devicePos = pos;
		c.Input(ref ptr);
	}

	static void SendDrag(IEZControl c, EZDragDropEvent evt)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.devicePos = dragPos;
		c.DragDrop(new EZDragDropParams(evt, (IEZDragDrop)c, ptr));
	}
}
