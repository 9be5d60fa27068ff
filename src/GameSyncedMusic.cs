/*
 * Keeps one persistent music player across scenes. Each LateUpdate picks the menu, game or death
 * clip from the current game state, and a PlayerPrefs flag toggled by ToggleMusic decides whether
 * it plays.
 */
using UnityEngine;

public class GameSyncedMusic : MonoBehaviour
{
	[SerializeField] private AudioClip _menuMusic;
	[SerializeField] private AudioClip _gameMusic;
	[SerializeField] private AudioClip _deathMusic;
	
	public static GameSyncedMusic Instance { get; private set; }
	public bool Enabled { get; private set; }
	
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
			Enabled = PlayerPrefs.GetInt ("music", 1) > 0;
		}
	}
	
	private void SetMusic (AudioClip music)
	{
		// Restarts only when the clip changes or playback has stopped, so calling this every frame
		// with the same clip leaves it playing. While music is disabled, it only swaps the clip.
		if (audio.clip != music || (!audio.isPlaying))
		{
			audio.Stop ();
			audio.clip = music;
			if (Enabled)
				audio.Play ();
		}
	}
	
	public void ToggleMusic ()
	{
		Enabled = !Enabled;
		PlayerPrefs.SetInt ("music", Enabled?1:0);
		if (Enabled)
		{
			audio.Play ();
		}
		else
		{
			audio.Stop ();
		}
	}
	
	private void LateUpdate ()
	{
		if (Interface.Instance != null)
		{
			switch (Interface.Instance.CurrentGameState)
			{
			case GameState.New:
				SetMusic (_menuMusic);
				break;
			
			case GameState.InSession:
				SetMusic (_gameMusic);
				break;
			
			case GameState.Dead:
				SetMusic (_deathMusic);
				break;
			}
		}
	}
}
