/*
 * Holds audio, help-camera and rate-prompt settings in static fields and stores them in
 * PlayerPrefs under the key constants. Init loads them once per run. Load and Save map booleans to
 * 1/0 integers and AskRate to its integer value.
 */
using UnityEngine;

public static class OptionsManager {
    // Music options keys for PlayerPrefs
    public const string MUSIC_ENABLE_KEY = "MUSIC_ENABLE_KEY";
    public const string MUSIC_VOLUME_KEY = "MUSIC_VOLUME_KEY";
    public const string SFX_ENABLE_KEY = "SFX_ENABLE_KEY";
    public const string SFX_VOLUME_KEY = "SFX_VOLUME_KEY";
    public const string HELP_CAM_ENABLE_KEY = "HELP_CAM_ENABLE_KEY";

    // Ask rate keys for PlayerPrefs
    private const string LAST_ASK_RATE_LEVEL = "LAST_ASK_RATE_LEVEL";
    private const string ASK_RATE = "ASK_RATE";
    public enum AskRate { ASK, NEVER, LATER };

    private static bool isLoaded = false;

    public static bool musicEnable = true;             // Music enable flag
    /// <summary>
    /// These initializers apply only until Load runs. Load falls back to 1 for both volumes when no
    /// value is stored.
    /// </summary>
    public static float musicVolume = 0.5f;             // Music volume value
    public static bool sfxEnable = true;               // SFX enable flag
    public static float sfxVolume = 1.0f;               // SFX volume value

    public static bool showHelpCam = true;             // Need call help camera

    public static int lastAskRateLevel = 0;         // Level at last ask rate dialog
    public static AskRate askRate = AskRate.ASK;    // Current ask rate option

    public static void Init()
    {
        // The isLoaded guard stops repeated Init calls from overwriting changes made in memory.
        // Calling Load directly still reloads.
        if (!isLoaded)
        {
            Load();
            isLoaded = true;
        }
    }

    public static void Load()
    {
        musicEnable = PlayerPrefs.GetInt(MUSIC_ENABLE_KEY, 1) == 1;
        musicVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 1f);

        sfxEnable = PlayerPrefs.GetInt(SFX_ENABLE_KEY, 1) == 1;
        sfxVolume = PlayerPrefs.GetFloat(SFX_VOLUME_KEY, 1f);

        showHelpCam = PlayerPrefs.GetInt(HELP_CAM_ENABLE_KEY, 1) == 1;

        // Integers map to AskRate in declaration order: 0 is ASK, 1 is NEVER, 2 is LATER. A
        // missing key gives ASK.
        askRate = (AskRate)PlayerPrefs.GetInt(ASK_RATE, 0);
        lastAskRateLevel = PlayerPrefs.GetInt(LAST_ASK_RATE_LEVEL, 0);
    }

    public static void Save()
    {
        PlayerPrefs.SetInt(MUSIC_ENABLE_KEY, musicEnable ? 1 : 0);
        PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, musicVolume);

        PlayerPrefs.SetInt(SFX_ENABLE_KEY, sfxEnable ? 1 : 0);
        PlayerPrefs.SetFloat(SFX_VOLUME_KEY, sfxVolume);

        PlayerPrefs.SetInt(HELP_CAM_ENABLE_KEY, showHelpCam ? 1 : 0);

        PlayerPrefs.SetInt(LAST_ASK_RATE_LEVEL, lastAskRateLevel);
        PlayerPrefs.SetInt(ASK_RATE, (int)askRate);

        // Writes the values set above to disk straight away.
        PlayerPrefs.Save();
    }
}
