// Stand-in for EZ GUI's ControlBase and UIButton3D: a control on a 3D object that keeps its
// enabled and draggable state and calls its input and drag-and-drop delegates when the host's
// finger (EZInput) touches it.
using UnityEngine;

public class ControlBase : MonoBehaviour, IUIObject, IEZControl
{
	public bool controlIsEnabled = true;
	public bool IsDraggable;

	EZInputDelegate inputDelegate;
	EZDragDropDelegate dragDropDelegate;

	public GameObject DropTarget { get; set; }
	public bool DropHandled { get; set; }

	public void CancelDrag()
	{
		EZInput.CancelDrag(this);
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		inputDelegate += del;
	}

	public void AddDragDropDelegate(EZDragDropDelegate del)
	{
		dragDropDelegate += del;
	}

	bool IEZControl.Enabled { get { return controlIsEnabled && enabled; } }
	bool IEZControl.Draggable { get { return IsDraggable; } }
	void IEZControl.Input(ref POINTER_INFO ptr) { if (inputDelegate != null) inputDelegate(ref ptr); }
	void IEZControl.DragDrop(EZDragDropParams parms) { if (dragDropDelegate != null) dragDropDelegate(parms); }
	void IEZControl.Tapped() { }
}

public class UIButton3D : ControlBase
{
}
