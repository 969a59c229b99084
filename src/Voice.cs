/*
 * Plays recorded speech for the accessibility screens through one shared AudioSource. Whole
 * phrases and single characters are loaded from Resources by the MD5 of their text. Each playback
 * runs as a coroutine that waits out the clip's length in real time and then calls its completion
 * callback. Starting another clip or calling Mute ends a running playback after its current clip,
 * which is how a new selection cuts off the previous chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Voice: MonoBehaviour
{
	public static Voice Instance {get; private set;}
	AudioSource audioSource;

	void Awake (){
		// The last Voice to wake becomes the shared instance.
		Instance = this;
		audioSource = GetComponent<AudioSource> ();
	}

	public void PlaySpelling(string text, Action onDone = null){
		StartCoroutine (PlaySpellingCorutine (text, onDone));
	}

	IEnumerator PlaySpellingCorutine(string text, Action onDone = null){
		Debug.Log ("Spell: "+ text);
		// Clears any earlier mute so that this playback is not stopped at once.
		mute = false;

		for (int i = 0; i < text.Length; i++) {
			var c = text [i];
			// Spaces and non-breaking spaces (code 160) become a 0.2 second pause with no clip.
			if (c == ' ' || c==160) {
				yield return new WaitForSecondsRealtime (.2f);
			} else {
				var md5 = BELVONO.Utils.MD5.Get(c.ToString());
				var clip = Resources.Load<AudioClip> ("Voices/char_"+md5);
				if (clip == null) {
					Debug.LogError(string.Format("Not found clip for char: '{0}'", c));
				} else {
					audioSource.clip = clip;
					audioSource.Play ();

					yield return new WaitForSecondsRealtime (clip.length);

					// Stops when another playback has replaced the clip or Mute was called; unlike
					// PlayString, onDone still runs after this break.
					if (audioSource.clip != clip || mute) {
						break;
					}
				}
			}
		}
		if (onDone != null) {
			onDone ();
		}
	}

	public void PlayString(string str, Action onDone = null){
		StartCoroutine (PlayStringCorutine (str, onDone));
	}

	IEnumerator PlayStringCorutine(string str, Action onDone = null){
		Debug.Log ("String: "+ str);
		mute = false;

		var md5 = BELVONO.Utils.MD5.Get(str);
		var clip = Resources.Load<AudioClip> ("Voices/string_"+md5);
		if (clip == null) {
			Debug.LogError("Not found clip for string: "+str);
		} else {
			audioSource.clip = clip;
			audioSource.Play ();

			yield return new WaitForSecondsRealtime (clip.length);

			// onDone runs only if this clip was neither replaced nor muted, so an interrupted
			// chain ends here.
			if (audioSource.clip == clip && !mute) {
				if (onDone != null) {
					onDone ();
				}
			}
		}
	}

	private bool mute;
	public void Mute(){
		if (audioSource != null) {
			audioSource.Stop ();
		}
		// Running coroutines read the flag after their current wait.
		this.mute = true;
	}
}
