/*
 * Options panel that mirrors OptionsManager. OnEnable copies the stored values into the toggles
 * and sliders. The Change methods write slider and toggle edits straight into OptionsManager for
 * live preview, and Apply writes everything and saves. OnDisable reloads OptionsManager, which
 * reverts values that were previewed but not applied, and then puts the ad banners back.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOptions : MonoBehaviour {
  public RectTransform musicEnableCheckBoxTransform;
  public RectTransform musicVolumeSliderTransform;
  public RectTransform sfxEnableCheckBoxTransform;
  public RectTransform sfxVolumeSliderTransform;
	public RectTransform helCamCheckBoxTransform;
  public RectTransform backTransform;

	private Toggle musicEnableCheckBox;
	private Toggle sfxEnableCheckBox;
	private Toggle helCamCheckBox;
	
	private Slider musicVolumeSlider;
	private Slider sfxVolumeSlider;


	/// <summary>
	/// Awake caches the controls before OnEnable, which reads them.
	/// </summary>
	public void Awake() {
    musicEnableCheckBox = musicEnableCheckBoxTransform.GetComponent<Toggle>();
    sfxEnableCheckBox = sfxEnableCheckBoxTransform.GetComponent<Toggle>();
    helCamCheckBox = helCamCheckBoxTransform.GetComponent<Toggle>();
    musicVolumeSlider = musicVolumeSliderTransform.GetComponent<Slider>();
    sfxVolumeSlider = sfxVolumeSliderTransform.GetComponent<Slider>();
  }

  void OnEnable() {
    musicEnableCheckBox.isOn = OptionsManager.musicEnable;
    musicVolumeSlider.value = OptionsManager.musicVolume;
    sfxEnableCheckBox.isOn = OptionsManager.sfxEnable;
    sfxVolumeSlider.value = OptionsManager.sfxVolume;
    helCamCheckBox.isOn = OptionsManager.showHelpCam;
  }

	void OnDisable () {
		OptionsManager.Load();
    // In MainMenu the banner state saved on opening is restored; other scenes get a fixed banner
    // setup.
    if(Application.loadedLevelName=="MainMenu") {
      AdMob.RestoreBanners(false);
    } else {
      AdMob.SetBanners(false, false, true);
    }
	}
  
	public void Apply() {
		OptionsManager.musicEnable=musicEnableCheckBox.isOn;
		OptionsManager.musicVolume=musicVolumeSlider.value;
		
		OptionsManager.sfxEnable=sfxEnableCheckBox.isOn;
		OptionsManager.sfxVolume=sfxVolumeSlider.value;
		
		// The help-camera toggle has no live Change method and takes effect only here.
		OptionsManager.showHelpCam = helCamCheckBox.isOn;
		
		OptionsManager.Save();
	}

	public void ChangeMusicValue() {
		OptionsManager.musicVolume=musicVolumeSlider.value;
	}
	
	public void ChangeSFXValue() {
		OptionsManager.sfxVolume=sfxVolumeSlider.value;
	}

	public void ChangeMusicEnable() {
		OptionsManager.musicEnable=musicEnableCheckBox.isOn;
	}
	
	public void ChangeSFXEnable() {
		OptionsManager.sfxEnable=sfxEnableCheckBox.isOn;
	}

	public void OnButtonOptionsClick() { 
		gameObject.SetActive(true);
		BackStack.Push(gameObject, false);
    if (Application.loadedLevelName == "MainMenu") {
      // Banners are saved before hiding only in MainMenu, matching the restore done on close
      // there.
      AdMob.SaveBanners(false);
    }
		AdMob.HideAllBanners();
	}
	
	public void OnButtonOptionsBackClick() {
    BackStack.Pop();
	}

	public void OnButtonOptionsApplyClick() {
		// Saves first, so the reload in OnDisable keeps the applied values.
		Apply();
    OnButtonOptionsBackClick();
		if(Application.loadedLevelName=="MainMenu") {
			AdMob.RestoreBanners(false);
		} else {
			AdMob.SetBanners(false, false, true);
		}
	}
}
