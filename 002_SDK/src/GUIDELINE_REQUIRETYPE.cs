/// <summary>
/// SkillDeckStatus.guideLineRequire values (MiscSettings SKILL_GUIDELINE).
/// </summary>
public static class GUIDELINE_REQUIRETYPE
{
	public const int NON = 0;
}
