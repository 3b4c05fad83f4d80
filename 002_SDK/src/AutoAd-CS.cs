/*
 * Declares the Tapjoy view kinds and ad network types; INVALID is -1.
 */
using UnityEngine;

public enum TapjoyViewType
{
    OFFERWALL,
    FULL_SCREEN_AD,
    VIDEO_AD
}

public enum AdType
{
    ADMOB = 0,
    AMAZONAD,
    SAMSUNGADHUB,
    MICROSOFTAD,
    INVALID = -1
}
