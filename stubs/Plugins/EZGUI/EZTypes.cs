// Stand-in for EZ GUI's small shared types: pointer info, drag-and-drop parameters, the control
// interfaces, the delegate types and EZTransition.
using UnityEngine;

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, RELEASE_OFF }

	public INPUT_EVENT evt;
	public Vector3 devicePos;
}

public enum EZDragDropEvent { Begin, Update, Dropped, Cancelled, CancelDone }

public struct EZDragDropParams
{
	public EZDragDropEvent evt;
	public IEZDragDrop dragObj;
	public POINTER_INFO ptr;

	public EZDragDropParams(EZDragDropEvent evt, IEZDragDrop obj, POINTER_INFO ptr)
	{
		this.evt = evt;
		this.dragObj = obj;
		this.ptr = ptr;
	}
}

public interface IEZDragDrop
{
	GameObject DropTarget { get; set; }
	bool DropHandled { get; set; }
	void CancelDrag();
}

public interface IUIObject : IEZDragDrop
{
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZDragDropDelegate(EZDragDropParams parms);
public delegate void EZValueChangedDelegate(IUIObject obj);

// A panel's show / hide transition; panels here show and hide at once, so there is nothing to end.
public class EZTransition
{
	public void End()
	{
	}
}
