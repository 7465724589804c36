/*
 * Shows the stored wallet balance in a UI Text and changes it. AddWallet and RemoveWallet update
 * PlayerPrefsEncypted, save at once, refresh the text, and play the clip when SFX is enabled. Both
 * need Start to have run first, since Start sets up walletText and audioSource.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class PlayerGoods : MonoBehaviour {
    public Transform walletTextTransform;

    private AudioSource audioSource;
    private Text walletText;

	// Use this for initialization
	void Start () {
        walletText = walletTextTransform.GetComponent<Text>();
        walletText.text = PlayerPrefsEncypted.getInstance().wallet.ToString();
        audioSource = GetComponent<AudioSource>();
	}

    public void AddWallet(int value) {
        PlayerPrefsEncypted.getInstance().wallet += value;
        PlayerPrefsEncypted.getInstance().Save();
        walletText.text = PlayerPrefsEncypted.getInstance().wallet.ToString();
        if (OptionsManager.sfxEnable) {
            audioSource.PlayOneShot(audioSource.clip, OptionsManager.sfxVolume);
        }
    }

    public void RemoveWallet(int value) {
        // No floor is applied, so removing more than the balance leaves it negative.
        PlayerPrefsEncypted.getInstance().wallet -= value;
        PlayerPrefsEncypted.getInstance().Save();
        walletText.text = PlayerPrefsEncypted.getInstance().wallet.ToString();
        if (OptionsManager.sfxEnable) {
            audioSource.PlayOneShot(audioSource.clip, OptionsManager.sfxVolume);
        }
    }
}
