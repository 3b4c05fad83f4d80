// Stand-in for EZ GUI's sprite controls (UIButton, UIActionBtn, UIRadioBtn, UISlider,
// UIStateToggleBtn, UIProgressBar) and UIScrollList: each keeps its value; a tap from the host's
// finger (EZInput) does what the control does on a tap.
using System;
using System.Reflection;
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
	// The method a tap calls on the script, by name, as EZ GUI does.
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";

	internal override void OnTap()
	{
		if (scriptWithMethodToInvoke == null || string.IsNullOrEmpty(methodToInvoke)) return;
		MethodInfo m = scriptWithMethodToInvoke.GetType().GetMethod(methodToInvoke,
			BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		if (m != null) m.Invoke(scriptWithMethodToInvoke, null);
	}
}

public class UIActionBtn : UIButton
{
}

public class UIRadioBtn : AutoSpriteControlBase
{
	// Radio buttons under the same parent with the same group number turn each other off.
	public int radioGroup;

	bool current;

	public bool Value {
		get { return current; }
		set {
			bool changed = current != value;
			current = value;
			if (value && transform.parent != null) {
				foreach (UIRadioBtn b in transform.parent.GetComponentsInChildren<UIRadioBtn>(true)) {
					if (b != this && b.radioGroup == radioGroup) b.Value = false;
				}
			}
			if (changed) ValueChanged();
		}
	}

	internal override void OnTap()
	{
		Value = true;
	}
}

public class UISlider : AutoSpriteControlBase
{
	float current;

	public float Value {
		get { return current; }
		set { current = value; ValueChanged(); }
	}

	// The knob dropped at a screen point: the value is where it falls across the slider's width.
	internal void Slide(Vector3 screenPos)
	{
		float x = Camera.main.ScreenToWorldPoint(screenPos).x - transform.position.x;
		Value = Mathf.Clamp01(x / width + 0.5f);
	}
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	// The state names, set by the scene.
	public string[] states = new string[0];

	int stateIndex;

	public string StateName {
		get { return stateIndex >= 0 && stateIndex < states.Length ? states[stateIndex] : null; }
	}

	public int GetStateIndex(string name)
	{
		return Array.IndexOf(states, name);
	}

	public void SetState(int index)
	{
		stateIndex = index;
	}

	// A tap moves on to the next state.
	internal override void OnTap()
	{
		if (states.Length > 0) stateIndex = (stateIndex + 1) % states.Length;
		ValueChanged();
	}
}

public class UIProgressBar : AutoSpriteControlBase
{
	public float Value { get; set; }
}

public class UIScrollList : MonoBehaviour, IUIObject
{
	public GameObject DropTarget { get; set; }
	public bool DropHandled { get; set; }

	public void CancelDrag()
	{
	}

	public void ScrollListTo(float pos)
	{
	}

	public void UpdateCamera()
	{
	}
}
