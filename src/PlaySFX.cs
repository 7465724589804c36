/*
 * Plays the attached clip once at the SFX volume, but only while sound effects are enabled.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlaySFX : MonoBehaviour {

    public void OnPlay() {
        if (OptionsManager.sfxEnable)
            GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip, OptionsManager.sfxVolume);
    }
}
