using System;
using System.Globalization;
using System.IO;

/// <summary>
/// CPU core count and clock. Clock is in kHz, as Android reports it (AppLobiREC wants at least
/// 1000000, 1 GHz): the first "cpu MHz" line of /proc/cpuinfo times 1000, or 0 when unknown.
/// </summary>
public class AndroidCPUInfo
{
	public int CoreCount { get; private set; }
	public int Clock { get; private set; }

	public AndroidCPUInfo()
	{
		CoreCount = Environment.ProcessorCount;
		try {
			foreach (string line in File.ReadLines("/proc/cpuinfo")) {
				if (!line.StartsWith("cpu MHz")) continue;
				double mhz;
				if (double.TryParse(line.Substring(line.IndexOf(':') + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out mhz)) {
					Clock = (int)(mhz * 1000.0);
				}
				break;
			}
		}
		catch (IOException) {
		}
		catch (UnauthorizedAccessException) {
		}
	}
}
