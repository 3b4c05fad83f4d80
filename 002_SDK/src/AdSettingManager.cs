/*
 * Keeps a list of ad settings and finds the enabled one for a window index, falling back to window
 * 0. Initialize must run before Add or GetAdSetting, which use the lists it creates.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public static class AdSettingManager
{
    private static List<AdSetting> setting;
    public static List<string> amazonAdSupport;

    // 広告パッチ用フラグ
    public static bool ADMOB_ENABLE = true;
    public static bool AMAZONAD_ENABLE = true;
    public static bool SAMSUNGAD_ENABLE = true;
    public static bool MICROSOFTAD_ENABLE = true;
    public static bool ADGENERATION_ENABLE = true;

    public static void Initialize()
    {
        setting = new List<AdSetting>();
        amazonAdSupport = new List<string>();
    }

    public static void Add(AdSetting set)
    {
        // Amazon entries are dropped unless App.country3166 is in amazonAdSupport, so that list
        // must be filled before they are added.
        if (set.type == AdType.AMAZONAD && ! amazonAdSupport.Contains(App.country3166)) 
        {
            return;
        }
        setting.Add(set);
    }

    public static AdSetting GetAdSetting(int index)
    {
        if (index < 0) {
            return null;
        }
        // Returns the first enabled entry with this index; disabled entries with the same index
        // are skipped.
        for (int i = 0; i < setting.Count; i++) {
            if (setting[i].windowIndex != index) {
                continue;
            }
            if (!setting[i].enable) {
                continue;
            }

            return setting[i];
        }

        // Example: if window 3 has no enabled entry, the lookup retries with 0; if 0 has none
        // either, the result is null.
        if (index != 0) {
            return GetAdSetting(0);
        }

        //ここに来たら・・・無効！
        return null;
    }
}
