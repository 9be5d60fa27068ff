/*
 * Keeps a single instance alive across scene loads; any later copy destroys its own GameObject.
 */
using UnityEngine;

public class OverworldSoundNoRestart : MonoBehaviour 
{
	public static OverworldSoundNoRestart Instance { get; private set; }
	
	private void Awake ()
	{
		if (Instance != null && Instance != this)
		{
			Destroy (gameObject);
			return;
		}
		else
		{
			Instance = this;
			DontDestroyOnLoad (gameObject);
		}
	}
}
