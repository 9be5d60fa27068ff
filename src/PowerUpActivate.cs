/*
 * Uses a power suit on click if one is owned and none is active yet. Otherwise it opens the
 * purchase menu. Until a suit is activated, a coroutine pulses the parent object's scale. Each use
 * counts toward two achievements through a use count saved in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class PowerUpActivate : UIButton
{
	[SerializeField] private Player _player;
	[SerializeField] private GameObject _purchaseMenu;
	[SerializeField] private AudioClip _activateSuit;
	
	[SerializeField] private AnimationCurve _curve;
	
	/// <summary>
	/// Stops the pulse coroutine once set. It also makes later clicks open the purchase menu
	/// instead.
	/// </summary>
	public bool activate;
	
	Transform _transform;
	Vector3 _originalScale;
	
	int _powerSuitsUsed
	{
		get { return PlayerPrefs.GetInt( "PowerSuitsUsed", 0 ); }
		set { PlayerPrefs.SetInt( "PowerSuitsUsed", value ); }
	}
	
	void Awake()
	{
		// The pulse scales the parent, not this object.
		_transform = transform.parent;
		StartCoroutine( GrowShrink() );
	}
	
	/// <summary>
	/// Grows over 0.5 s and shrinks over 0.5 s, with easing from _curve. activate is only checked
	/// after a full one-second cycle, and then the original scale is restored.
	/// </summary>
	IEnumerator GrowShrink()
	{
		float timer = 0f;
		float duration = 0.5f;
		float scaleAmount = 1.25f;
		_originalScale = _transform.localScale;
		while( !activate )
		{
			while( timer < 1f )
			{
				_transform.localScale = Vector3.Slerp( _originalScale, _originalScale * scaleAmount, _curve.Evaluate(timer) );
				timer += Time.deltaTime / duration;
				yield return null;
			}
			
			while( timer > 0f )
			{
				_transform.localScale = Vector3.Slerp( _originalScale, _originalScale * scaleAmount, _curve.Evaluate(timer) );
				timer -= Time.deltaTime / duration;
				yield return null;
			}
		}
		
		_transform.localScale = _originalScale;
	}
	
	public override void ClickEvent()
	{
		if( Interface.Instance.PowerSuitCount > 0 && !activate )
		{
			
			FlurryCombo.Instance.LogEvent( "Use_Power_Suit" );
			UpsightManager.CustomEvent( "Use_Power_Suit", "Power_Up_Menu" );
			
			Interface.Instance.UsedPowerSuit = true;
			_player.CurrentPlayerState = PlayerState.PowerSuit;
			
			// The count is stored under a key shared by all users, so it persists across runs.
			_powerSuitsUsed++;
			
			if( _powerSuitsUsed >= 3 )
			{
				SocialMediaManager.Instance.UnlockAchievement( Achievement.Motorgoated );
			}
			if( _powerSuitsUsed >= 10 )
			{
				SocialMediaManager.Instance.UnlockAchievement( Achievement.LosingYourWool );
			}
			
			// Progress is a percentage of the target. After 2 uses this reports 66.7% toward the
			// 3-use achievement and 20% toward the 10-use one.
			SocialMediaManager.Instance.IncrementAchievement( Achievement.Motorgoated, 1, 100f*( _powerSuitsUsed/3f ) );
			SocialMediaManager.Instance.IncrementAchievement( Achievement.LosingYourWool, 1, 100f*( _powerSuitsUsed/10f ) );
			
			Interface.Instance.PowerSuitCount--;
			
			SoundManager.Instance.Play( _activateSuit );
			activate = true;
		}
		else
		{
			FlurryCombo.Instance.LogEvent( "PowerUp_Menu_Show" );
			UpsightManager.CustomEvent( "Show", "Power_Up_Menu" );
			_purchaseMenu.SetActive( true );
		}
	}
}
