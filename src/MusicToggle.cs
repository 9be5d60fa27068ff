/*
 * Toggles game music on click and shows the on or off sprite that matches the resulting state.
 * Press and release swap to a pressed frame and back.
 */
using UnityEngine;

public class MusicToggle : UIButton
{
	tk2dSprite _musicSprite;
	
	void Start()
	{
		_musicSprite = GetComponent<tk2dSprite>();
		// The sprite is set in Start from the current music state, so the icon matches a setting
		// made earlier.
		_musicSprite.SetSprite( GameSyncedMusic.Instance.Enabled ? "music_01" : "music_off_01" );
	}
	
	public override void ClickEvent()
	{
		if( GameSyncedMusic.Instance != null )
		{
			GameSyncedMusic.Instance.ToggleMusic();
	
			// Logging reads Enabled after the toggle, so it records the new state.
			FlurryCombo.Instance.LogEvent( GameSyncedMusic.Instance.Enabled ? "Music_On" : "Music_Off" );
			UpsightManager.CustomEvent( GameSyncedMusic.Instance.Enabled ? "Music_On" : "Music_Off", "Settings" );
	
			_musicSprite.SetSprite( GameSyncedMusic.Instance.Enabled ? "music_01" : "music_off_01" );
		}
	}
	
	public override void DownEvent()
	{
		// The pressed frame replaces each '1' with '2', for example "music_01" to "music_02".
		// UpEvent reverses it.
		string name = _musicSprite.CurrentSprite.name;
		name = name.Replace( '1', '2' );
		_musicSprite.SetSprite( name );
	}
	
	public override void UpEvent()
	{
		string name = _musicSprite.CurrentSprite.name;
		name = name.Replace( '2', '1' );
		_musicSprite.SetSprite( name );
	}
}
