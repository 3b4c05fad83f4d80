// Stand-in for the SmartBeat crash-report SDK: no reports are sent, so nothing is stored.
namespace SmartBeat {
	public static class SmartBeat {
		public static void setUserId(string userId) { }
		public static void addExtraData(string key, string value) { }
	}
}
