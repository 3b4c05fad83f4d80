/*
 * Maps an exact, case-sensitive ad type name to AdType; any other string, null included, gives
 * AdType.INVALID.
 */
using UnityEngine;

public static class AdTypeHelper
{
    public static AdType ToAdType(string s)
    {
        if ("ADMOB".Equals(s))
        {
            return AdType.ADMOB;
        }
        if ("AMAZONAD".Equals(s))
        {
            return AdType.AMAZONAD;
        }
        if ("SAMSUNGADHUB".Equals(s))
        {
            return AdType.SAMSUNGADHUB;
        }
        if ("MICROSOFTAD".Equals(s))
        {
            return AdType.MICROSOFTAD;
        }
        return AdType.INVALID;
    }
}
