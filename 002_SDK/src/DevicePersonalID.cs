/// <summary>
/// The phone's device ids (IMEI, SIM ids, Android id, serial number), read by Update. This
/// machine has none of them, so each is an empty string.
/// </summary>
public static class DevicePersonalID
{
	public static string IMEI { get; private set; }
	public static string ICCID { get; private set; }
	public static string IMSI { get; private set; }
	public static string AndroidID { get; private set; }
	public static string AndroidDeviceSerialNo { get; private set; }

	public static void Update()
	{
		IMEI = string.Empty;
		ICCID = string.Empty;
		IMSI = string.Empty;
		AndroidID = string.Empty;
		AndroidDeviceSerialNo = string.Empty;
	}
}
