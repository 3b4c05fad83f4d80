using UnityEngine;
using UnityEngineExtension;

public class GameUnitBehavior : MonoBehaviour
{
	/// <summary>
	/// Links a scene object to its unit and arrow.
	/// </summary>
	public	GameUnit	unit;
	public	GameArrow	arrow;
}
