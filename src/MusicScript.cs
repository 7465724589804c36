/*
 * Applies the music options every frame, so volume and on/off changes take effect without
 * restarting the scene.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicScript : MonoBehaviour {

  private AudioSource audioSource;

  public float volumeFactor = 0.5f;

	void Start () 
	{
		audioSource = GetComponent<AudioSource>();

		OptionsManager.Init();
		
		playMusic ();
	}

	
	void Update () 
	{
        playMusic();
	}

	private void playMusic () 
	{
		// Volume is scaled by volumeFactor. For example, 0.5 × 0.8 gives 0.4.
		audioSource.volume = volumeFactor*OptionsManager.musicVolume;

		if (OptionsManager.musicEnable)
		{
			if (!audioSource.isPlaying)
			{
				audioSource.Play();
			}
		}
		else
		{
			if (audioSource.isPlaying)
			{
				audioSource.Stop();
			}
		}
	}
}
