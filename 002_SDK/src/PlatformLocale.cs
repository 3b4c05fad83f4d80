using System.Globalization;

/// <summary>
/// The device's language ("en") and country ("US") from the current culture. The invariant
/// culture, or a culture with no region, gives "en" / "US".
/// </summary>
public static class PlatformLocale
{
	public static string GetCurrentLanguage()
	{
		CultureInfo ci = CultureInfo.CurrentCulture;
		if (string.IsNullOrEmpty(ci.Name)) return "en";
		return ci.TwoLetterISOLanguageName;
	}

	public static string GetCurrentCountry()
	{
		CultureInfo ci = CultureInfo.CurrentCulture;
		try {
			return new RegionInfo(ci.Name).TwoLetterISORegionName;
		}
		catch (System.ArgumentException) {
			return "US";
		}
	}
}
