/*
 * On Awake, applies the font size and position offset of the entry matching App.runtimeLanguage to
 * the SpriteText on the same object.
 */
using System;
using UnityEngine;

[AddComponentMenu("LKComponent/TextAttributeSwitch")]
public class TextAttributeSwitch : MonoBehaviour
{
	[Serializable]
	public sealed class SpriteTextAttribute
	{
		public string language;
		public float fontsize = -1f;
		public Vector3 localPositionOffset = Vector3.zero;
	}
	public SpriteTextAttribute[] attribute;
	
	void Awake()
	{
		if(attribute == null || attribute.Length <= 0) {
			return;
		}
		int idx = check_containslanguage();
		if(idx < 0) {
			return;
		}
		SpriteText spt = GetComponent<SpriteText>();
		if(spt == null) {
			return;
		}
		attribute_update(spt, attribute[idx]);
	}
	
	void attribute_update(SpriteText st, SpriteTextAttribute attr)
	{
		// A font size of zero or below keeps the current size, but the position offset is always
		// added.
		if(attr.fontsize > 0f) {
			st.SetCharacterSize(attr.fontsize);
		}
		st.UpdateMesh();
		st.transform.localPosition = st.transform.localPosition + attr.localPositionOffset; 
	}
	
	int check_containslanguage()
	{
		// Without a logged-in player nothing is applied, even if a language would match.
		if(App.loginPlayer == null) {
			return -1;
		}
		for(int i = 0; i < attribute.Length; i++) {
			// The first entry with an equal language wins; later duplicates are ignored.
			if(App.runtimeLanguage == attribute[i].language) {
				return i;
			}
		}
		return -1;
	}
}
