using System.Net.NetworkInformation;

/// <summary>
/// The MAC address of the first network interface that is not the loopback, as six upper-case
/// hex pairs joined by dashes ("00-1A-2B-3C-4D-5E"). No such interface gives an empty string.
/// </summary>
public class MACAddress
{
	public string GetMacAddress()
	{
		try {
			foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces()) {
				if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
				byte[] b = ni.GetPhysicalAddress().GetAddressBytes();
				if (b.Length == 0) continue;
				return System.BitConverter.ToString(b);
			}
		}
		catch (NetworkInformationException) {
		}
		return string.Empty;
	}
}
