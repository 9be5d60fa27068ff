/*
 * Toggles the stored vibration setting on click and shows the matching on or off sprite. Press and
 * release swap to a pressed frame and back.
 */
using UnityEngine;

public class VibrateToggle : UIButton
{
	tk2dSprite _vibrateSprite;
	
	void Awake()
	{
		_vibrateSprite = GetComponent<tk2dSprite>();
		// The sprite is chosen in Awake from the saved setting, so it matches choices from earlier
		// sessions.
		_vibrateSprite.SetSprite( Interface.Instance.VibrateOn ? "vibration_01" : "vibration_off_01" );
	}
	
	public override void ClickEvent()
	{
		Interface.Instance.VibrateOn = !Interface.Instance.VibrateOn;

		// Logging reads the setting after it is flipped, so it records the new value.
		FlurryCombo.Instance.LogEvent( Interface.Instance.VibrateOn ? "Vibrate_On" : "Vibrate_Off" );
		UpsightManager.CustomEvent( Interface.Instance.VibrateOn ? "Vibrate_On" : "Vibrate_Off", "Settings" );
		
		_vibrateSprite.SetSprite( Interface.Instance.VibrateOn ? "vibration_01" : "vibration_off_01" );
	}
	
	public override void DownEvent()
	{
		// Each '1' becomes '2' for the pressed frame, as in "vibration_01" to "vibration_02".
		// UpEvent reverses it.
		string name = _vibrateSprite.CurrentSprite.name;
		name = name.Replace( '1', '2' );
		_vibrateSprite.SetSprite( name );
	}
	
	public override void UpEvent()
	{
		string name = _vibrateSprite.CurrentSprite.name;
		name = name.Replace( '2', '1' );
		_vibrateSprite.SetSprite( name );
	}
}
