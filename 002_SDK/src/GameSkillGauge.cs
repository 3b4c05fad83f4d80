/*
 * Drives the gauge display for slot deckIndex of the current game session's skill deck.
 * GaugeRefresh sets the gauge mask from gaugePower and moves the fire marker round a circle.
 * IconRefresh picks the icon, the full-gauge effect and the fixed fire sprite from whether the
 * skill is usable. Drag is off at Start, and EnableDrag and DisableDrag keep IsActive in step with
 * the button.
 */
using UnityEngine;
using UnityEngineExtension;

public class GameSkillGauge : MonoBehaviour
{
	public	Transform	fire;
	public	Transform	fireFix;
	public	Renderer	gauge;
	public	PackedSprite icon;
	public	int			deckIndex;
	public	PackedSprite gaugeFullEfx;

	private	Material	materialGauge;
	private	UIActionBtn	ddButton;

	private	Vector3		posFireInitial;

	private	float		angleadj;

	public bool IsActive;

	public void Awake()
	{
		posFireInitial = fire.localPosition;
		materialGauge = gauge.material;
		ddButton = GetComponent<UIActionBtn>();
		IsActive = false;

		angleadj = Mathf.PI*0.5f;
	}

	public void Start()
	{
		var gs = App.gameSession;
		if (gs == null) return;
		
		DisableDrag();

		var	skill = gs.skillDeck[deckIndex];
		if (skill == null) {
			// An empty slot hides both fire markers.
			if (fire != null) fire.renderer.enabled = false;
			if (fireFix != null) fireFix.renderer.enabled = false;
		} else {
			IconRefresh();
		}
	}

	public void EnableDrag()
	{
		ddButton.controlIsEnabled	= true;
		ddButton.IsDraggable	= true;
		IsActive = true;
	}
	public void DisableDrag()
	{
		ddButton.controlIsEnabled	= false;
		ddButton.IsDraggable	= false;
		IsActive = false;
	}

	public void IconRefresh()
	{
		var gs = App.gameSession;
		if (gs == null) return;

		var	skill = gs.skillDeck[deckIndex];
		if (skill == null || string.IsNullOrEmpty(skill.skill_id)) {
			icon.PlayAnim("none");
			gaugeFullEfx.PlayAnim("none");
			fireFix.renderer.enabled = false;
		} else {
			// Usable means IsUse is true: full gauge, not active, enough MP and no overlapping
			// skill.
			if (skill.IsUse()) {
				icon.PlayAnim(skill.skill_id);
				gaugeFullEfx.PlayAnim("play");
				fireFix.renderer.enabled = false;
			} else {
				icon.PlayAnim(skill.skill_id+"_disable");
				gaugeFullEfx.PlayAnim("none");
				fireFix.renderer.enabled = true;
			}
		}
	}

	public void GaugeRefresh()
	{
		var gs = App.gameSession;
		if (gs == null) return;
		
		var	skill = gs.skillDeck[deckIndex];

		if (skill == null || skill.skill_id == null) {
			if (fire.renderer.enabled) fire.renderer.enabled = false;
			return;
		}

		if (materialGauge != null) {
			materialGauge.SetFloat("_MaskLimit", skill.gaugePower);
		}

		// Starts at π/2 and turns a full circle as power goes from 0 to 1, with the starting local
		// y as radius r. Power 0.25 gives angle π, so after the x flip the marker sits at (r, 0),
		// moving clockwise from the top.
		float	angle = angleadj + Mathf.PI*2.0f*skill.gaugePower;
		float	xfire = Mathf.Cos(angle)*posFireInitial.y;
		float	yfire = Mathf.Sin(angle)*posFireInitial.y;
		fire.localPosition = new Vector3(-xfire, yfire, posFireInitial.z);
	}

}
