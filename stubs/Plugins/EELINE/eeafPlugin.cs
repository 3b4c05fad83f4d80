// Stand-in for the EELINE ad-conversion tracking SDK binding: nothing is tracked.
public static class eeafPlugin {
	public static void ADINIT() { }
	public static void CPI(string csid, string scheme, string option, string userID) { }
	public static void CPA(string csid, string pointID, string userID, string price) { }
}
