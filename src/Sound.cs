/*
 * Plays named clips from Resources/Sound through one shared source, created on first use.
 */
using UnityEngine;

public static class Sound
{
	private static AudioSource source;

	public static void Play(string name)
	{
		if (source == null) source = new GameObject("Sound").AddComponent<AudioSource>();
		source.PlayOneShot(Resources.Load<AudioClip>("Sound/" + name));
	}
}
