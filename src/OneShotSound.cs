using UnityEngine;

/// <summary>
/// A sound SoundManager plays while its own source is busy. It removes itself once its clip has
/// finished, so a busy SoundManager does not gather children.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class OneShotSound : MonoBehaviour
{
	public AudioSource Source { get; private set; }

	private void Awake()
	{
		Source = GetComponent<AudioSource>();
	}

	private void Update()
	{
		if (!Source.isPlaying)
		{
			Destroy(gameObject);
		}
	}
}
