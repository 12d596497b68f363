using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the game's clips by index (0 merge, 1 button, 2 back, 3 win, 4 lose, 5 tap, 6 combo) and
/// the background music. Nothing plays while the sound setting is off.
/// </summary>
public class SoundManager : MonoBehaviour {
	public AudioClip[] clips;
	public AudioClip music;

	private AudioSource soundSource;
	private AudioSource musicSource;
	private bool isSoundOn = true;

	void Awake () {
		soundSource = gameObject.AddComponent<AudioSource> ();
		musicSource = gameObject.AddComponent<AudioSource> ();
		musicSource.clip = music;
		musicSource.loop = true;
	}

	void Start () {
		if (isSoundOn) {
			musicSource.Play ();
		}
	}

	public void PlaySound (int index, bool loop = false, float volume = 1) {
		if (!isSoundOn) {return;}
		soundSource.clip = clips [index];
		soundSource.loop = loop;
		soundSource.volume = volume;
		soundSource.Play ();
	}

	public void PlaySoundPending (int index, float delay) {
		StartCoroutine (playAfter (index, delay));
	}

	private IEnumerator playAfter (int index, float delay) {
		yield return new WaitForSeconds (delay);
		PlaySound (index);
	}

	// The sound setting off: everything stops.
	public void StopSound () {
		isSoundOn = false;
		soundSource.Stop ();
		musicSource.Stop ();
	}

	public void ResumeSound () {
		isSoundOn = true;
		musicSource.Play ();
	}

	public void StopMusic () {
		musicSource.Stop ();
	}
}
