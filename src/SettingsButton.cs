/*
 * Slides a settings panel in or out along local x on each click; clicks are ignored while it is
 * moving. _timer is kept between slides, so each slide starts from where the last one stopped.
 * Press and release swap between the normal and pressed sprites.
 */
using UnityEngine;
using System.Collections;

public class SettingsButton : UIButton
{
	[SerializeField] private Transform _settingsTrain;
	
	[SerializeField] private AnimationCurve _trainCurve;
	[SerializeField] private float _duration = 1f;
	
	/// <summary>
	/// True means the panel's target is the out position, where _timer is 1.
	/// </summary>
	private bool _trainOut = false;
	private bool _trainMoving = false;
	
	/// <summary>
	/// Normalised slide progress from 0 (in) to 1 (out); _trainCurve maps it to the local x
	/// position.
	/// </summary>
	private float _timer = 0f;
	
	tk2dSprite _settingSprite;
	
	void Awake()
	{
		_settingSprite = GetComponent<tk2dSprite>();
	}
	
	public override void ClickEvent()
	{
		if( !_trainMoving )
		{
			_trainOut = !_trainOut;
			FlurryCombo.Instance.LogEvent( _trainOut ? "Settings_Show" : "Settings_Hide" );
			UpsightManager.CustomEvent( _trainOut ? "Show" : "Hide", "Settings" );
			StartCoroutine( MoveTrain() );
		}
	}
	
	public override void DownEvent()
	{
		string name = _settingSprite.CurrentSprite.name;
		// Pressed sprite: every '1' in the name becomes '2'. UpEvent restores it.
		name = name.Replace( '1', '2' );
		_settingSprite.SetSprite( name );
	}
	
	public override void UpEvent()
	{
		string name = _settingSprite.CurrentSprite.name;
		name = name.Replace( '2', '1' );
		_settingSprite.SetSprite( name );
	}
	
	IEnumerator MoveTrain()
	{
		_trainMoving = true;
		
		// The first step moves _timer off its resting 0 or 1. Without it, the strict 0 < t < 1
		// loop below would never run.
		if( _trainOut )
			_timer += Time.deltaTime / _duration;
		else
			_timer -= Time.deltaTime / _duration;
		
		// With _duration 1 at 60 fps, _timer changes by about 0.0167 per frame, so a slide takes
		// about 60 frames.
		while( _timer > 0 && _timer < 1 )
		{
			_settingsTrain.localPosition = new Vector3( _trainCurve.Evaluate( _timer ), _settingsTrain.localPosition.y, _settingsTrain.localPosition.z );
			if( _trainOut )
				_timer += Time.deltaTime / _duration;
			else
				_timer -= Time.deltaTime / _duration;
			yield return null;
		}
		
		// Overshoot is clamped and the panel snapped to the exact end of the curve, so the next
		// slide starts from exactly 0 or 1.
		if( _timer >= 1 )
		{
			_settingsTrain.localPosition = new Vector3( _trainCurve.Evaluate( 1f ), _settingsTrain.localPosition.y, _settingsTrain.localPosition.z );
			_timer = 1f;
		}
		else
		{
			_settingsTrain.localPosition = new Vector3( _trainCurve.Evaluate( 0f ), _settingsTrain.localPosition.y, _settingsTrain.localPosition.z );
			_timer = 0f;
		}
		
		_trainMoving = false;
	}
}
