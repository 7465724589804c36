/*
 * Holds global game state and tuning shared across scenes through static fields: the menu and game
 * window to show, physics and camera thresholds, input-blocking flags set by the UI and screenshot
 * code, level counts, rating-prompt levels, and ad, social and cheat constants.
 */
using UnityEngine;

//Static class for game global variables.
public static class GameStatics
{
	/// <summary>
	/// GameUIEvents sets this to Levels after the last level and to Shop after the demo, before
	/// loading the main menu.
	/// </summary>
	public static MenuWindows menuWidow;
	public static GameWindows gameWindow;
	
	public const float HeightToMoneyExchangeRate = 0.01f;
	public const float SoundThresholdVelocity = 100f;
	public const float DemageThresholdVelocity = 200f;
	
	public const float DemageStore = 3000f;
	
	//Blocks mouse drag 
	public static bool blockIsBusy;
	
	public static Block block;
	
	//To work properly Show screenshot buy panel.
	public static bool forceEnableMove;
	
	/// <summary>
	/// True only while GameScreenshot renders its capture camera.
	/// </summary>
	public static bool doubleScreenRender;
	
	//Levels Count
	public static int levelsCount = 60;
	
	public static int stableHeightIterations = 2;
	public static int stableHeightDeviation = 4;
	
	public static float towerHeightMesurementFrequency = 0.25f;
	
	public static float blocksScale = 415f;
	public const float helpCamSwipeThreshold = 1f;
	public const float helpCamLeftX = 0.01f;
	public const float helpCamRightX = 0.79f;
	
	public const float cameraExtendMoveSpeed = 1.5f;
	
	public static bool enableZoom = true;
	public static bool enableMove = true;
	public static float scoreAnimationTime = 4;
	
	public static int dailyBonusScore = -1;
	
	public static bool cheat = true;
	
	/// <summary>
	/// GameUIEvents.OnNextLevel offers the rate dialog from level 5 in the ASK state, and in the
	/// LATER state from lastAskRateLevel plus 5.
	/// </summary>
	public const int startAskRateLevel = 5;
	public const int addLaterLevel = 5;
	
	//Contacts
	public const string facebookURL = "https://www.facebook.com/pages/Torvira/1000000000000001?ref=br_rs";
	public const string facebook_ruURL = "https://www.facebook.com/pages/Torvira/1000000000000002?ref=br_rs";
	public const string twitterURL = "https://twitter.com/torvira_com";
	public const string vkURL = "https://vk.com/torvira";
	public const string googlePlusURL = "https://plus.google.com/100000000000000000001/about";
	
	//Vungle ID
	public const string VUNGLE_ANDROID_APP_ID = "VUNGLE_ANDROID_APP_ID_PLACEHOLDER";
	public const string VUNGLE_IOS_APP_ID = "";
	//Ads
	public const string ADMOB_BOTTOM_BANNER_ID = "ADMOB_BOTTOM_BANNER_ID_PLACEHOLDER";
	public const string ADMOB_TOP_BANNER_ID = "ADMOB_TOP_BANNER_ID_PLACEHOLDER";
	public const string ADMOB_PAUSE_BANNER_ID = "ADMOB_PAUSE_BANNER_ID_PLACEHOLDER";
	public const string ADMOB_INTERSTITIAL_BANNER_ID = "ADMOB_INTERSTITIAL_BANNER_ID_PLACEHOLDER";
	
	//Cheats
	public static string adsCheat = "213133";
	public static string plus20000Cheat = "131223";
	public static string allLevelsCheat = "332113";
	public static string askRateCheat = "132312";
	
	public static bool showAds = true;
}
