// Stand-in for the AlbeRio publisher SDK binding: no coupon screen here, so Open answers false (not shown).
public static class AlbeRioBinding {
	public static bool Open() { return false; }
}
