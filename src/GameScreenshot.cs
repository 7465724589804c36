/*
 * Runs the screenshot purchase and capture flow. OnButtonScreenshotClick hides ads, frees camera
 * movement and pushes the screenshot panel with the buy panel over it on BackStack.
 * OnButtonBuyScreenShotOk either marks a double-resolution shot or, when the wallet is short,
 * swaps in a shop confirm dialog. The confirm button starts SaveScreenshot, which renders a copy
 * of the main camera into a texture and writes a PNG to a gallery folder on Android or under
 * persistentDataPath elsewhere. It then charges for a double-resolution shot and shows the saved
 * path, using components that Start caches.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

public class GameScreenshot : MonoBehaviour
{
	/// <summary>
	/// Set in OnButtonBuyScreenShotOk; doubles both capture dimensions and makes SaveScreenshot
	/// charge 500 after saving.
	/// </summary>
	public bool HiResShot = false;
	public GameObject MessageBoxObj;
	public GameObject LevelDonePanel;
	public GameObject ScreenShotPanel;
	public GameObject ScreenShotBuyPanel;
	public GameObject ShopObj;
	public GameObject ConfirmPanelObj;
	public GameObject WalletObj;
	public GameObject AudioEffects;
	public GameObject ScreenShotCameraGO;
	
	private MessagePanel mp;
	private PlayerGoods pg;
	private ShopEvents se;
	private MessagePanel cp;
	private AudioSource audioSource;
	private Camera camera;

	public string DirectoryName = "Screens";

	private static string albumName = "MyScreenshots";

	void Start ()
	{
		mp = MessageBoxObj.GetComponent<MessagePanel> ();
		pg = WalletObj.GetComponent<PlayerGoods> ();
		se = ShopObj.GetComponent<ShopEvents> ();
		cp = ConfirmPanelObj.GetComponent<MessagePanel> ();
		audioSource = AudioEffects.GetComponents<AudioSource>() [0];
		camera = ScreenShotCameraGO.GetComponent<Camera> ();
	}

	public void OnButtonScreenShotConfirmClick ()
	{
		if (OptionsManager.sfxEnable)
			audioSource.PlayOneShot (audioSource.clip, OptionsManager.sfxVolume);
		ScreenShotPanel.SetActive (false);
		WalletObj.SetActive (false);
		StartCoroutine (SaveScreenshot ());
	}
	            
	IEnumerator SaveScreenshot ()
	{
		int width;
		int height;
		// With HiResShot, a 1280x720 screen gives a 2560x1440 capture; the render texture and the
		// Texture2D below both use this size.
		if (HiResShot) {
			width = Screen.width * 2;
			height = Screen.height * 2;
		} else {
			width = Screen.width;
			height = Screen.height;
		}
		//Take screenshot
		ScreenShotCameraGO.SetActive (true);
		// The dedicated camera copies the main camera's view and settings, then is disabled so it
		// renders only on the explicit Render call below.
		camera.CopyFrom (Camera.main);
		camera.enabled = false;
		RenderTexture rt = new RenderTexture (width, height, 0);
		camera.targetTexture = rt;
				
		Texture2D sc = new Texture2D (width, height, TextureFormat.RGB24, false);
		// The flag is true only around this single Render call.
		GameStatics.doubleScreenRender = true;
		camera.Render ();
		GameStatics.doubleScreenRender = false;
		camera.targetTexture = null;
		ScreenShotCameraGO.SetActive (false);
		yield return new WaitForSeconds (0.3f);

		// ReadPixels copies from the active render texture, so rt is made active just for the
		// read; the temporary textures are destroyed once the PNG bytes exist.
		RenderTexture.active = rt;
		sc.ReadPixels (new Rect (0, 0, width, height), 0, 0);
		RenderTexture.active = null;
		Destroy (rt);
		byte[] bytes = sc.EncodeToPNG ();
		Destroy (sc);
		bool photoSaved = false;
		string screenshotFilename = ScreenShotName (width, height);
		Debug.Log ("Save screenshot " + screenshotFilename);

		//Check if Android platform and save screenshot
		if (Application.platform == RuntimePlatform.Android) {
			Debug.Log ("Android platform detected");
			// The relative segments climb four levels above the app's persistent data folder to
			// reach an album folder under DCIM.
			string androidPath = "/../../../../DCIM/" + albumName + "/" + screenshotFilename;
			string fullpath = Application.persistentDataPath + androidPath;
			string pathonly = Path.GetDirectoryName (fullpath);
			Directory.CreateDirectory (pathonly);
			screenshotFilename = fullpath;
			File.WriteAllBytes (screenshotFilename, bytes);
			AndroidJavaClass obj = new AndroidJavaClass ("com.torvira.galleryupdate.MainActivity");
			// Repeats the media scan call every half second until it returns true.
			while (!photoSaved) {
				photoSaved = obj.CallStatic<bool> ("scanMedia", fullpath);
				yield return new WaitForSeconds (0.5f);
			}
		} else {
			saveToPC (ref screenshotFilename, bytes);
		}
		yield return new WaitForSeconds (0.5f);
		//Show message about complete screenshot
		BackStack.Pop ();
		WalletObj.SetActive (true);
		mp.Show (Localization.getInstance ().Strings ["ScreenShotTitle"], Localization.getInstance ().Strings ["ScreenShotMessage"] + Path.GetFullPath (screenshotFilename));
		Debug.Log ("Screenshot saved to " + Path.GetFullPath (screenshotFilename));
		if (HiResShot) {
			pg.RemoveWallet (500);
		}
		// The delegate pushed with the message box unsubscribes this handler, so repeated
		// screenshots do not stack subscriptions.
		mp.OnMessagePanelOk += onMessagePanelOk;
		BackStack.Push (MessageBoxObj, false, delegate {
			mp.OnMessagePanelOk -= onMessagePanelOk;
		});
		AdMob.RestoreBanners (false);
	}

	void onMessagePanelOk (object sender, System.EventArgs e)
	{
		BackStack.Pop ();
	}

	public void OnButtonScreenshotClick ()
	{
		AdMob.SaveBanners (false);
		AdMob.HideAllBanners ();
		GameStatics.forceEnableMove = true;
		GameStatics.blockIsBusy = true;
		HiResShot = false;
		// Zoom is widened to 32 for framing; RestoreGameFiled, run by the screenshot panel's push
		// delegate, puts zoom and movement back.
		CameraMove.zoomMax = 32;
		CameraMove.playGroundWidth = CameraMove.playGroundWidthDefault;
		BackStack.Push (ScreenShotPanel, true, delegate {
			RestoreGameFiled ();
		});
		BackStack.Push (ScreenShotBuyPanel, true);
		LevelDonePanel.SetActive (false);
		ScreenShotBuyPanel.SetActive (true);
	}

	public void OnButtonBuyScreenShotCancel ()
	{
		BackStack.Pop ();
	}

	private void RestoreGameFiled ()
	{
		GameStatics.forceEnableMove = false;
		CameraMove.zoomMax = CameraMove.zoomMaxDefault;
		CameraMove.playGroundWidth = CameraMove.playGroundWidthDefault;
	}

	public void OnButtonBuyScreenShotOk ()
	{
		BackStack.Pop ();
		Localization loc = Localization.getInstance ();
		//check wallet for 500
		if (PlayerPrefsEncypted.getInstance ().wallet >= 500) {
			HiResShot = true;
		} else {
			// With too little money two more entries are popped before the confirm dialog is
			// pushed; its push delegate removes both handlers.
			BackStack.Pop ();
			BackStack.Pop ();
			cp.Show (loc.Strings ["DoubleScreenshot"], loc.Strings ["NotEnoughCashText"]);
			cp.OnMessagePanelOk += onToolsShopConfirmed;
			cp.OnMessagePanelCancel += onToolsShopCanceled;

			BackStack.Push (ConfirmPanelObj, false, delegate {
				cp.OnMessagePanelOk -= onToolsShopConfirmed;
				cp.OnMessagePanelCancel -= onToolsShopCanceled;
			});
		}
	}

	public void onToolsShopConfirmed (object sender, System.EventArgs e)
	{
		BackStack.Pop ();
		se.OnButtonShopSelectedClick (1);
	}

	public void onToolsShopCanceled (object sender, System.EventArgs e)
	{
		BackStack.Pop ();
	}

	public void OnCancel ()
	{
		BackStack.Pop ();
	}

	private void OnDisable ()
	{
		AdMob.RestoreBanners (false);
	}
	 
	//Create screenshot filename
	public static string ScreenShotName (int width, int height)
	{
		// For example, width 1280 and height 720 give screen_1280x720_ plus the local time as
		// year-month-day_hour-minute-second and .png.
		return string.Format ("screen_{0}x{1}_{2}.png",
		                     width, height, 
		                     System.DateTime.Now.ToString ("yyyy-MM-dd_HH-mm-ss"));
	}

	//Save screenshot file for Windows, MacOS, Linux
	private void saveToPC (ref string screenshotFilename, byte[] bytes)
	{
		// Rewrites the caller's name into the full path under persistentDataPath and
		// DirectoryName, which the result message then displays.
		string FolderPath = Application.persistentDataPath + "/" + DirectoryName;
		if (!System.IO.Directory.Exists (FolderPath)) {
			System.IO.Directory.CreateDirectory (FolderPath);
		}
		screenshotFilename = FolderPath + "/" + screenshotFilename;
		File.WriteAllBytes (screenshotFilename, bytes);
	}
}
