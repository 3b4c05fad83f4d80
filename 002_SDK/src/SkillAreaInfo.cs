using UnityEngine;

public class SkillAreaInfo : MonoBehaviour {
	/// <summary>
	/// Skill types this area accepts.
	/// </summary>
	public	SkillType[]	targetSkillType;
}
