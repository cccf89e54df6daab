/*
 * Plays a sound effect found by clip name through the AudioSource on the same object, and stops a
 * looping source only if it is playing that clip. Awake publishes the instance as Instance.
 */
using UnityEngine;
using System.Collections.Generic;
public class AudioManager : MonoBehaviour
{
	public static AudioManager Instance;
	public List<AudioClip> clips = new List<AudioClip> ();

	void Awake ()
	{
		Instance = this;
	}

	public void Play (string name)
	{
		GetComponent<AudioSource> ().PlayOneShot (clips.Find (c => c.name == name));
	}

	public void RemoveLoopAudio (string name)
	{
		AudioSource source = GetComponent<AudioSource> ();
		if (source.loop && source.clip == clips.Find (c => c.name == name)) {
			source.Stop ();
		}
	}
}
