using UnityEngine;

/// <summary>
/// Plays the game's sounds by name: each clip has its own source, named as the clip.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public AudioSource[] sounds;					// a source a clip

	public static SoundManager instance;			// instance

	void Awake()
	{
		instance = this;
	}

	public void PlayingSound(string name)
	{
		PlayingSound(name, false, transform.position);
	}

	public void PlayingSound(string name, bool loop, Vector3 position)
	{
		foreach (AudioSource sound in sounds)
		{
			if (sound.gameObject.name == name)
			{
				sound.loop = loop;
				sound.transform.position = position;
				sound.Play();
			}
		}
	}
}
