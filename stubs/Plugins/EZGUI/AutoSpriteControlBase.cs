// Stand-in for EZ GUI's AutoSpriteControlBase: a sprite control that keeps its enabled and
// draggable state and calls its input, drag-and-drop and value-changed delegates when the host's
// finger (EZInput) touches it.
using UnityEngine;

public class AutoSpriteControlBase : AutoSpriteBase, IUIObject, IEZControl
{
	public bool controlIsEnabled = true;
	public bool IsDraggable;

	EZInputDelegate inputDelegate;
	EZDragDropDelegate dragDropDelegate;
	EZValueChangedDelegate changeDelegate;

	public GameObject DropTarget { get; set; }
	public bool DropHandled { get; set; }

	public void CancelDrag()
	{
		EZInput.CancelDrag(this);
	}

	// The SpriteText on this object or its children.
	public SpriteText spriteText {
		get { return GetComponentInChildren<SpriteText>(); }
	}

	public string Text {
		get { SpriteText st = spriteText; return st != null ? st.Text : ""; }
		set { SpriteText st = spriteText; if (st != null) st.Text = value; }
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		inputDelegate += del;
	}

	public void AddDragDropDelegate(EZDragDropDelegate del)
	{
		dragDropDelegate += del;
	}

	public void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate += del;
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate = del;
	}

	protected void ValueChanged()
	{
		if (changeDelegate != null) changeDelegate(this);
	}

	// What a tap does besides the input delegates (a radio button turns on, a toggle moves on).
	internal virtual void OnTap()
	{
	}

	bool IEZControl.Enabled { get { return controlIsEnabled && enabled; } }
	bool IEZControl.Draggable { get { return IsDraggable; } }
	void IEZControl.Input(ref POINTER_INFO ptr) { if (inputDelegate != null) inputDelegate(ref ptr); }
	void IEZControl.DragDrop(EZDragDropParams parms) { if (dragDropDelegate != null) dragDropDelegate(parms); }
	void IEZControl.Tapped() { OnTap(); }
}
