using UnityEngine;

public class AudioSystem : MonoBehaviour
{
	static AudioSystem selfInstance;

	public AudioSource audioSource;
	public AudioClip[] clips;

	void Awake()
	{
		selfInstance = this;
	}

	public static void PlayOneShotEffect(string name)
	{
		foreach (AudioClip clip in selfInstance.clips) {
			if (clip.name == name) {
				selfInstance.audioSource.PlayOneShot(clip);
			}
		}
	}
}
