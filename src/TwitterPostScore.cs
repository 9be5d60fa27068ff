using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the tweet-score button and its flying bird. While enabled, it publishes itself as Instance
/// and routes click and Twitter login and request events to SocialMediaManager. A click rescales
/// the bird's flight curves to the screen, then posts a picture, or logs in first and posts after
/// focus returns. PlayFlyingAnimation moves the bird along those curves over _animationDuration
/// seconds.
/// </summary>
public class TwitterPostScore : MonoBehaviour
{
	public static TwitterPostScore Instance;
	
	/// <summary>
	/// Flight curves are evaluated on normalised time 0 to 1 and give world coordinates. Their
	/// first and last keys are rewritten on each click.
	/// </summary>
	[SerializeField] private AnimationCurve _xOverTime;
	[SerializeField] private AnimationCurve _yOverTime;
	
	[SerializeField] private float _animationDuration = 1f;
	
	Transform _bird;
	tk2dSpriteAnimator _spriteAnimator;
	
	bool _clicked = false;
	public bool Clicked
	{
		get { return _clicked; }
		set { _clicked = value; }
	}
	
	void OnEnable()
	{
		// The last enabled instance is what Instance refers to.
		Instance = this;
		
		_bird = transform.GetChild(0);
		_spriteAnimator = GetComponentInChildren<tk2dSpriteAnimator>();
		
		// Each handler added here is removed in OnDisable, so re-enabling does not register it
		// twice.
		GetComponent<tk2dUIItem>().OnClick += ClickEvent;
		
		TwitterManager.loginSucceededEvent += SocialMediaManager.Instance.TWTLoginSucceededCallback;
		TwitterManager.loginFailedEvent += SocialMediaManager.Instance.TWTLoginFailedCallback;
		
		TwitterManager.requestDidFinishEvent += SocialMediaManager.Instance.TWTRequestSucceededCallback;
		TwitterManager.requestDidFailEvent += SocialMediaManager.Instance.TWTRequestFailedCallback;
	}
	
	void ClickEvent()
	{
		transform.parent.audio.Play();
		
		// The x path runs from the bird's current x to the right screen edge minus three width
		// units. The y path starts at the bird's current y; the -1000 end value leaves its last
		// key scaled by 1, which keeps it as authored.
		ScaleKeyframesToScreenSize( ref _xOverTime, ConversionManager.Instance.WidthUnitConversion, _bird.position.x, Camera.main.ViewportToWorldPoint( new Vector3(1f,0f,0f) ).x );
		ScaleKeyframesToScreenSize( ref _yOverTime, 1f, _bird.position.y, -1000f );
		
		if( TwitterCombo.isLoggedIn() )
		{
			SocialMediaManager.Instance.DebugMsg += "We are logged in to Twitter.  Attempting to post picture.\n";
			StartCoroutine( SocialMediaManager.Instance.TWTPostPicture() );
		}
		else
		{
			SocialMediaManager.Instance.DebugMsg += "We are not logged in to Twitter.  Attempting to login.\n";
			SocialMediaManager.Instance.TWTLogin();
			StartCoroutine( WaitForLogin() );
		}
	}
	
	IEnumerator WaitForLogin()
	{
		// One frame is skipped before polling focus, so the check happens after the frame in which
		// login was started.
		yield return null;
		
		while( SocialMediaManager.Instance.OtherAppFocus )
		{
			yield return null;
		}
		
		if( TwitterCombo.isLoggedIn() )
			StartCoroutine( SocialMediaManager.Instance.TWTPostPicture() );
		else
		{
			FlurryCombo.Instance.LogEvent( "Twitter_Login_Cancelled" );
			UpsightManager.CustomEvent( "Cancelled", "Social_Media", null, "Twitter", "Login" );
		}
	}
	
	/// <summary>
	/// Values of endingPosition above -999 set the last key as given; the -1000 default means the
	/// authored last key is multiplied by conversion instead. A new curve is built because keys
	/// returns a copy of the keyframes.
	/// </summary>
	private void ScaleKeyframesToScreenSize( ref AnimationCurve curve, float conversion, float startingPosition, float endingPosition = -1000f )
	{
		Keyframe[] keys = curve.keys;
		keys[0].value = startingPosition;
		if( endingPosition > -999f )
			keys[keys.Length-1].value = endingPosition - conversion * 3f;
		else
			keys[keys.Length-1].value *= conversion;
		curve = new AnimationCurve( keys );
	}
	
	/// <summary>
	/// Starts the sprite animation and the movement coroutine together.
	/// </summary>
	public void PlayFlyingAnimation()
	{
		_spriteAnimator.Play();
		StartCoroutine( FlyUpAndAway() );
	}
	
	IEnumerator FlyUpAndAway()
	{
		float flyingCounter = 0f;
		// Progress is elapsed time divided by _animationDuration, so with 1 s the bird covers the
		// curve in one second.
		while( flyingCounter/_animationDuration < 1f )
		{
			_bird.position = new Vector3( _xOverTime.Evaluate( flyingCounter/_animationDuration ), _yOverTime.Evaluate( flyingCounter/_animationDuration ), _bird.position.z );
			flyingCounter += Time.deltaTime;
			yield return null;
		}
		
		// Snaps to the curve end, since the last frame usually stops short of progress 1.
		_bird.position = new Vector3( _xOverTime.Evaluate( 1f ), _yOverTime.Evaluate( 1f ), _bird.position.z );
	}
	
	void OnDisable()
	{
		GetComponent<tk2dUIItem>().OnClick -= ClickEvent;
		
		TwitterManager.loginSucceededEvent -= SocialMediaManager.Instance.TWTLoginSucceededCallback;
		TwitterManager.loginFailedEvent -= SocialMediaManager.Instance.TWTLoginFailedCallback;
		
		TwitterManager.requestDidFinishEvent -= SocialMediaManager.Instance.TWTRequestSucceededCallback;
		TwitterManager.requestDidFailEvent -= SocialMediaManager.Instance.TWTRequestFailedCallback;
	}
}
