// Stand-in for the EZ GUI-style BTButton: a button that calls its input delegates when the host's
// finger (EZInput) taps it.
using UnityEngine;

public class BTButton : MonoBehaviour, IEZControl
{
	EZInputDelegate inputDelegate;

	public void AddInputDelegate(EZInputDelegate del)
	{
		inputDelegate += del;
	}

	bool IEZControl.Enabled { get { return enabled; } }
	bool IEZControl.Draggable { get { return false; } }
	void IEZControl.Input(ref POINTER_INFO ptr) { if (inputDelegate != null) inputDelegate(ref ptr); }
	void IEZControl.DragDrop(EZDragDropParams parms) { }
	void IEZControl.Tapped() { }
}
