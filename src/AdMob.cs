/*
 * Manages three banner ads and one interstitial through static state that every AdMob instance
 * shares. Each banner has a wanted-visibility flag that is updated even while its view is null, so
 * Init can hide unwanted banners right after recreating them. SaveBanners takes a snapshot of the
 * flags and RestoreBanners reapplies it unless a blocking save is pending. Start picks the banner
 * set for the current scene and runs Init only once per process. After that, app pause and resume
 * drop and rebuild all ads, except while an interstitial is on screen.
 */
using UnityEngine;
using System;
using GoogleMobileAds;
using GoogleMobileAds.Api;


public class AdMob : MonoBehaviour {
	public enum GameBanners {Top, Bottom, Pause};

	/// <summary>
	/// Guards Init so that only the first Start in the process runs it; later rebuilds happen
	/// through OnApplicationPause.
	/// </summary>
	static bool startInit = false;
	public static float interstitialTimeIntervalMinutes = 1f;

	public static BannerView bottomBannerView;
	public static BannerView topBannerView;
	public static BannerView pauseBannerView;
	public static InterstitialAd interstitialBannerView;

	/// <summary>
	/// Wanted visibility for each banner, kept even while the matching view doesn't exist, so Init
	/// can apply it to new views.
	/// </summary>
	static bool bottomBanner = false;
	static bool topBanner = false;
	static bool pauseBanner = false;

	/// <summary>
	/// Earliest moment CheckInterstitial allows a show. Only Init sets it, to now plus
	/// interstitialTimeIntervalMinutes: Init at time t with the default 1 gives t plus one minute.
	/// </summary>
	static DateTime interstitialShowTime = System.DateTime.Now; 

	static bool bottomBannerSave = false;
	static bool topBannerSave = false;
	static bool pauseBannerSave = false;

	/// <summary>
	/// True from ShowInterstitial until the interstitial's AdClosed fires, so the app pause caused
	/// by the full-screen ad doesn't destroy the ads.
	/// </summary>
	static bool locPause = false;
	/// <summary>
	/// Set by SaveBanners; while true, RestoreBanners returns early unless called with force.
	/// </summary>
	static bool blockRestore = false;

	/// <summary>
	/// Each flag is stored before its view is checked, so a later Init still honours it when the
	/// view is null now.
	/// </summary>
	public static void SetBanners (bool bottomBannerFlag, bool topBannerFlag, bool pauseBannerFlag) {
		bottomBanner = bottomBannerFlag;
		if (bottomBannerView != null) {
			if (bottomBanner)
				bottomBannerView.Show ();
			else
				bottomBannerView.Hide ();
		}
		
		topBanner = topBannerFlag;
		if (topBannerView != null) {
			if (topBanner)
				topBannerView.Show ();
			else
				topBannerView.Hide ();
		}
		
		pauseBanner = pauseBannerFlag;
		if (pauseBannerView != null) {
			if (pauseBanner)
				pauseBannerView.Show ();
			else
				pauseBannerView.Hide ();
		}
	}

	public static void ShowBanner (GameBanners banner) {
		switch (banner) {
		case GameBanners.Bottom:
			bottomBanner = true;
			if (bottomBannerView != null)
				bottomBannerView.Show ();
			break;
		case GameBanners.Top:
			topBanner = true;
			if (topBannerView != null)
				topBannerView.Show ();
			break;
		case GameBanners.Pause:
			pauseBanner = true;
			if (pauseBannerView != null)
				pauseBannerView.Show ();
			break;
		}
	}

	public static void HideBanner (GameBanners banner) {
		switch (banner) {
		case GameBanners.Bottom:
			bottomBanner = false;
			if (bottomBannerView != null)
				bottomBannerView.Hide ();
			break;
		case GameBanners.Top:
			topBanner = false;
			if (topBannerView != null)
				topBannerView.Hide ();
			break;
		case GameBanners.Pause:
			pauseBanner = false;
			if (pauseBannerView != null)
				pauseBannerView.Hide ();
			break;
		}
	}

	public static void HideAllBanners () {
		bottomBanner = false;
		if (bottomBannerView != null)
			bottomBannerView.Hide ();
		topBanner = false;
		if (topBannerView != null)
			topBannerView.Hide ();
		pauseBanner = false;
		if (pauseBannerView != null)
			pauseBannerView.Hide ();
	}
	
	public static void ShowAllBanners () {
		bottomBanner = true;
		if (bottomBannerView != null)
			bottomBannerView.Show ();
		topBanner = true;
		if (topBannerView != null)
			topBannerView.Show ();
		pauseBanner = true;
		if (pauseBannerView != null)
			pauseBannerView.Show ();
	}

	/// <summary>
	/// All conditions must hold: ads enabled, ads not removed by the player, an interstitial that
	/// exists and has loaded, and the time set by Init already passed.
	/// </summary>
	public static bool CheckInterstitial() {
		return GameStatics.showAds
			&& !PlayerPrefsEncypted.getInstance().removeAds
			&& interstitialBannerView != null
			&& interstitialBannerView.IsLoaded()
			&& System.DateTime.Compare(System.DateTime.Now, interstitialShowTime) > 0;
	}

	/// <summary>
	/// Precondition: Init has created the interstitial, which CheckInterstitial confirms.
	/// </summary>
	public static void ShowInterstitial() {
		locPause = true;
		interstitialBannerView.Show ();
	}

	/// <summary>
	/// Copies the current flags; passing true also blocks ordinary restores until a forced one.
	/// </summary>
	public static void SaveBanners (bool blockRestoreFlag = false) {
		blockRestore = blockRestoreFlag;
		bottomBannerSave = bottomBanner;
		topBannerSave = topBanner;
		pauseBannerSave = pauseBanner;
	}

	/// <summary>
	/// Example: after SaveBanners(true), RestoreBanners() returns at once, while
	/// RestoreBanners(true) clears the block and reapplies the saved flags.
	/// </summary>
	public static void RestoreBanners (bool force = false) {
		if (blockRestore) {
			if (force)
				blockRestore = false;
			else
				return;
		}
		
		bottomBanner = bottomBannerSave;
		if (bottomBannerView != null) {
			if (bottomBanner)
				bottomBannerView.Show ();
			else
				bottomBannerView.Hide ();
		}
		
		topBanner = topBannerSave;
		if (topBannerView != null) {
			if (topBanner)
				topBannerView.Show ();
			else
				topBannerView.Hide ();
		}
		
		pauseBanner = pauseBannerSave;
		if (pauseBannerView != null) {
			if (pauseBanner)
				pauseBannerView.Show ();
			else
				pauseBannerView.Hide ();
		}
	}

	void Start() {
		if (PlayerPrefsEncypted.getInstance().removeAds)
			return;

		// MainMenu wants only the bottom banner and other scenes only the top one. Opening
		// straight into the shop saves the bottom-only state and hides everything, so a later
		// restore brings the bottom banner back.
		if (Application.loadedLevelName == "MainMenu") {
			SetBanners (true, false, false);
			if (GameStatics.menuWidow == MenuWindows.Shop) {
				SaveBanners (false);
				HideAllBanners ();
			}
		} else {
			SetBanners (false, true, false);
		}

		if (!startInit) {
			startInit = true;
			Init ();
		}
	}

	void OnApplicationQuit() {
		DropBanners();
	}

	/// <summary>
	/// Destroys the native ads but keeps the references and flags; Init later destroys them again
	/// and replaces them.
	/// </summary>
	public static void DropBanners () {
		if (bottomBannerView != null)
			bottomBannerView.Destroy();
		if (topBannerView != null)
			topBannerView.Destroy();
		if (pauseBannerView != null)
			pauseBannerView.Destroy();
		if (interstitialBannerView != null)
			interstitialBannerView.Destroy();
	}

	void OnApplicationPause(bool pause) {
		if (PlayerPrefsEncypted.getInstance().removeAds)
			return;

		// While an interstitial is open the pause comes from the ad itself, so nothing is dropped
		// or rebuilt.
		if (!locPause) {
			if (pause) {
				DropBanners ();
			} else {
				Init ();
			}
		}
	}

	private static AdRequest GetRequest() {

		AdRequest request = new AdRequest.Builder ().Build ();
		return request;
	}

	/// <summary>
	/// Destroys any old views before creating new ones. Banners whose flag is false are hidden
	/// before LoadAd, so only the wanted ones appear once loaded.
	/// </summary>
	private static void Init() {

		if (GameStatics.showAds && !PlayerPrefsEncypted.getInstance().removeAds) {
			AdRequest request = GetRequest();

			if (bottomBannerView != null)
				bottomBannerView.Destroy();
			if (topBannerView != null)
				topBannerView.Destroy();
			if (pauseBannerView != null)
				pauseBannerView.Destroy();
			if (interstitialBannerView != null)
				interstitialBannerView.Destroy();

			bottomBannerView = new BannerView("YOUR_BOTTOM_BANNER_AD_UNIT_ID", AdSize.Banner, AdPosition.Bottom);
			topBannerView = new BannerView("YOUR_TOP_BANNER_AD_UNIT_ID", AdSize.Banner, AdPosition.Top);
			pauseBannerView = new BannerView("YOUR_PAUSE_BANNER_AD_UNIT_ID", AdSize.MediumRectangle, AdPosition.Top);

			if (!bottomBanner)
				bottomBannerView.Hide ();
			if (!topBanner)
				topBannerView.Hide ();
			if (!pauseBanner)
				pauseBannerView.Hide ();

			// Load the banner with the request.
			bottomBannerView.LoadAd(request);
			topBannerView.LoadAd(request);
			pauseBannerView.LoadAd(request);

			interstitialBannerView = new InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");

			// On close, re-enables pause handling and loads the next interstitial with the same
			// request.
			interstitialBannerView.AdClosed += delegate(object sender, EventArgs args) {
				locPause = false;
				
				interstitialBannerView.LoadAd (request);
			};

			// Load the interstitial with the request.
			interstitialBannerView.LoadAd(request);

			// Every Init restarts the wait, including the rebuild on each app resume.
			interstitialShowTime = System.DateTime.Now.AddMinutes (interstitialTimeIntervalMinutes);
		}
	}
}
