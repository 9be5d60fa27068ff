using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * Note: This script is attached to Wil.
 * 
 * Summary: The bulk of this file involves detecting and calculating when Wil has hit a hazard, and executing the correct
 * response to that hit based on what kind of hazard he has hit.
 * 
 */

public class Player : MonoBehaviour
{
    //indicates how fast wil will run
    [SerializeField]
    private float maxSpeed = 7.5f;						
	[SerializeField]
	private PlayerState _currentPlayerState;			
	[SerializeField]
	private float jumpSpeed = 18f;						
	//how much time he has to press the jump button before hitting the ground and still jumping
	[SerializeField]
	private float _jumpTimeBuffer = 0.1f;				
    [SerializeField]
    private PointComboLevel[] _comboLevels = new PointComboLevel[] { new PointComboLevel() };
	//used internally for timing when Wil died
	private float _deathVibrateTimer;
	//how long Wil's death effect lasts
	[SerializeField]
	private float _deathVibrateDuration = 0.5f;

	private int _ungroundedCounter;
	[SerializeField]
	private AudioClip _jumpnoise;
	[SerializeField]
	private AudioClip _splat;
	[SerializeField]
	private AudioClip _yell;

	[SerializeField]
	private AudioClip[] _landOnBack;
	[SerializeField]
	private AudioClip[] _spikeInBack;

	[SerializeField]
	private AudioClip _twoSpikes, _fourSpikes;
	[SerializeField]
	private AudioClip _closeCall, _boneCrumble, _zombieDrag, _zombieEat;
	[SerializeField]
	private AudioClip _bubbleActivate;
	[SerializeField]
	private AudioClip _bubblePop;

	[SerializeField]
	private AudioClip _goatFall;
	[SerializeField]
	private AudioClip _goatSmackWall;
	[SerializeField]
	private AudioClip _goatZombiePullDown;
	[SerializeField]
	private AudioClip _goatZombieEat;

	public AudioClip GetGem;
	public AudioClip KillObstacle;

	// Spawnable prefabs
	[SerializeField]
	private GameObject _normal;
	[SerializeField]
	private GameObject _goat;
	[SerializeField]
	private GameObject _undies;
	[SerializeField]
	private GameObject _powerball;
	[SerializeField]
	private GameObject _powerballPop;
	[SerializeField]
	private GameObject _clothes;

	private bool _isDead = false, _godModeJumping = false;
	private bool _firstRun;

	private int _stuckCounter;
	[SerializeField]
	private int _stuckCounterThreshold = 5;
	private int _pointCounter;
	[SerializeField]
	private bool _useQueueFall = true;

	private Renderer _renderer;
	private Rigidbody2D _rigidbody;
	private Transform _transform;

	private Vector3 _lastPosition;

	private CameraRunnerScript _cameraRunner;		//the camera object at the back of the run

	[SerializeField]
	private AnimationCurve _deathVibrateProfile = AnimationCurve.Linear(0, 0, 1, 0.1f);
	private int _landInvulnDelay;

	// Animations and Sounds
	private bool _grounded = false;
	private bool _jumping = false;
	private float _jumpTime = 0.0f;

	private tk2dSpriteAnimator _spriteAnimator;		// The Animator instance that plays Willie.
	private tk2dSpriteAnimator _goatAnimator;		// The Animator instance that plays Willie-goat.
	private tk2dSpriteAnimator _undiesAnimator;		// The Animator instance that plays Underwear Willie.
	private tk2dSpriteAnimator _powerballAnimator;	// The Animator instance that plays Willie's transitional powerball.
	private tk2dSprite _powerballSprite;			// The sprite that represents Willie's transitional powerball.

	// End Animations and Sounds

	private ContactPoint2D[] _currentContactPoints;

	[SerializeField]
	private float _yFall = -10f;
	[SerializeField]
	private float _gracePeriod = 1f;

	private float _higherYFall = 10f;
	[SerializeField]
	private LayerMask jumpMask;
	[SerializeField]
	private LayerMask whatIsGround;

	[SerializeField]
	private ParticleSystem[] _sparkles;

	private YDirection _currentYDirection = YDirection.Constant;

	private float _jumpYOffset = -.5f;
	private string _nextLevelComponent;

	public bool Grounded { get { return _grounded; } private set { _grounded = value; } }

	public bool IsDead { get { return _isDead; } }

	public bool Jumping { get { return _jumping; } }

	/// <summary>
	/// The animator that belongs to the current player state.
	/// </summary>
	public tk2dSpriteAnimator Animator {
		get
		{
			switch (CurrentPlayerState)
			{
				case PlayerState.Normal:
					return _spriteAnimator;
				case PlayerState.PowerSuit:
					return _goatAnimator;
				case PlayerState.Transition:
				case PlayerState.Undies:
					return _undiesAnimator;
				default:
					return _spriteAnimator;
			}
		}
	}

	/// <summary>
	/// The current form of Wil. Setting it swaps the visible body and starts the related effects.
	/// </summary>
	public PlayerState CurrentPlayerState
	{
		get { return _currentPlayerState; }
		set
		{
			_currentPlayerState = value;
			switch (_currentPlayerState)
			{
				case PlayerState.Normal:
					_renderer = _normal.renderer;
					_goat.SetActive(false);
					break;
				case PlayerState.PowerSuit:
					if (!IsDead)
					{
						_renderer = _goat.renderer;
						foreach (ParticleSystem sparkle in _sparkles)
						{
							sparkle.Play();
						}
						_normal.SetActive(false);
						_goat.SetActive(true);
					}
					break;
				case PlayerState.Undies:
					break;
				case PlayerState.Transition:
					_renderer = _normal.renderer;
					_goat.transform.parent = null;
					_normal.SetActive(true);
					StartCoroutine(SpawnGraceBubble());
					break;
				case PlayerState.Stopped:
					_spriteAnimator.Stop();
					_rigidbody.velocity = Vector2.zero;
					_firstRun = false;
					break;
			}
		}
	}

	public static string CauseOfDeath { get; set; }
	public static string[] DeathComponent {	get; set; }

	/// <summary>
	/// Called to set Wil to go.
	/// </summary>
	/// <param name="jump">If <c>true</c>, Wil will jump at the start.</param>
	public void Begin(bool jump)
	{
		if (jump)
		{
			CheckStatePlayAnimation("WilJump");
			DoTheJump(Time.time);
		}

		_rigidbody.velocity = new Vector2(maxSpeed, rigidbody2D.velocity.y);
		
		Grounded = true;
		Grounded = false;

		_ungroundedCounter = 0;
	}
	public PointComboLevel AwardPoint()
	{
		if (!_isDead)
		{
			Interface.Instance.AwardPoint();
			PointComboLevel levelResult = _comboLevels[Mathf.Clamp(_pointCounter, 0, _comboLevels.Length - 1)];
			++_pointCounter;
			return levelResult;
		}
		else
		{
			return null;
		}
	}
	// Use this for initialization
	void Awake ()
	{
		_transform = transform;
		_lastPosition = _transform.position;

		_rigidbody = rigidbody2D;
		_renderer = _normal.GetComponent<Renderer> ();
		
		// Animations and Sounds
		_spriteAnimator = _normal.GetComponent<tk2dSpriteAnimator>();
		_goatAnimator = _goat.GetComponent<tk2dSpriteAnimator>();
		_undiesAnimator = _undies.GetComponent<tk2dSpriteAnimator>();
		_powerballAnimator = _powerball.GetComponent<tk2dSpriteAnimator>();
		_powerballSprite = _powerball.GetComponent<tk2dSprite>();
		// End Animations and Sounds

		DeathComponent = new string[2];
	}

	/// <summary>
	/// Checks for the first run and gets the camera runner from the main camera
	/// </summary>
	void Start()
	{
		_firstRun = Interface.Instance.TotalRuns == 1;
		_cameraRunner = Camera.main.GetComponent<CameraRunnerScript>();
	}

	void Update()
	{
		_landInvulnDelay--;
		if (Interface.Instance.CurrentGameState == GameState.InSession)		// If Wil is dead, none of this is important
		{
			if (!_firstRun)
			{
				HandleJumpInput();
			}

			DetectFall();

			SetCorrectAnimation();

			AreWeStuck();

			GetYDirection();

			_lastPosition = _transform.position;
		}
		else if (Interface.Instance.CurrentGameState == GameState.Dead)
		{
			WillBodyShake();
		}
	}

    /// <summary>
    /// Fixed update is used for physics//not used for anything else so don't worry
    /// </summary>
	void FixedUpdate()
	{
		if (Interface.Instance.CurrentGameState == GameState.InSession)
		{
			_ungroundedCounter--;
			if (_ungroundedCounter <= 0)
			{
				Grounded = false;
			}

			_rigidbody.velocity = new Vector2(maxSpeed, rigidbody2D.velocity.y);
			
			DoTheJump(_jumpTime);
		}
	}

    /// <summary>
	/// Makes the players body shake as he gets killed
    /// </summary>
	void WillBodyShake()
	{
		_deathVibrateTimer -= Time.deltaTime / _deathVibrateDuration;

		Vector3 deathModifier = Vector3.zero;

		if (_deathVibrateTimer > 0.0f)
		{
			float vibrateAmount = _deathVibrateProfile.Evaluate(_deathVibrateTimer) * UnityEngine.Random.value;
			float angle = UnityEngine.Random.value * Mathf.PI * 2.0f;
			deathModifier.x += Mathf.Cos(angle) * vibrateAmount;
			deathModifier.y += Mathf.Sin(angle) * vibrateAmount;
		}

		// Apply shake
		_spriteAnimator.transform.localPosition = deathModifier;
	}

    /// <summary>
	/// changes the animation based on if wil is grounded or not
    /// </summary>
	private void SetCorrectAnimation()
	{
		tk2dSpriteAnimator shown = _currentPlayerState == PlayerState.PowerSuit ? _goatAnimator : _spriteAnimator;
		if (Grounded && !_isDead && shown.CurrentClip.name != "WilRun")
		{
			CheckStatePlayAnimation("WilRun");
		}
		else if (!Grounded && !_isDead && shown.CurrentClip.name != "WilJump" && CurrentPlayerState != PlayerState.Transition)		// On the cusp, we don't want animated sprite going bonko
		{
			CheckStatePlayAnimation("WilJump");
		}
	}

    /// <summary>
    /// This is used to find what type of animation wil can play
    /// </summary>
    /// <param name="clipName">the clip name that is going to be checked with the current player state</param>
	private void CheckStatePlayAnimation(string clipName)
	{
		switch (_currentPlayerState)
		{
			case PlayerState.Normal:
				_spriteAnimator.Play(clipName);
				break;
			case PlayerState.PowerSuit:
				_goatAnimator.Play(clipName);
				break;
			case PlayerState.Undies:
				_spriteAnimator.Play(clipName);
				break;
			case PlayerState.Transition:
				// Run, Jump are special, since Wil-goat isn't animated.
				if (clipName != "WilRun" && clipName != "WilJump")
				{
					_goatAnimator.Play(clipName);
					_spriteAnimator.Play("WilJump");
				}
				else
				{
					_spriteAnimator.Play(clipName);
				}
				break;
			case PlayerState.Stopped:
				_spriteAnimator.Stop();
				break;
		}
	}

    /// <summary>
	/// Remembers when the jump button was pressed
    /// </summary>
	private void HandleJumpInput() {
		if(Input.GetMouseButtonDown(0)) {
			_jumpTime = Time.time;
		}
	}

    /// <summary>
	/// lets wil jump if he is on the ground and if he is not jumping
    /// </summary>
    /// <param name="jumpTime">the time the jump was requested</param>
	private void DoTheJump(float jumpTime) {
		if(Grounded) {
			if(!_jumping && Time.time - jumpTime < _jumpTimeBuffer) {
				Grounded = false;
				_jumping = true;

				// Animations and Sounds
				CheckStatePlayAnimation("WilJump");
				Vector2 velocity = rigidbody2D.velocity;
				velocity.y = jumpSpeed;
				rigidbody2D.velocity = velocity;
				audio.Play();
				// End Animations and Sounds
			}
		} else {
			_jumping = false;
		}
	}

    /// <summary>
	/// is used for when wil gets stuck not moving forward, causing him to die
    /// </summary>
	private void AreWeStuck()
	{
		// Used Hacker(cough cough) Round method because FP errors were messing this up
		if (Round(_transform.position.x, 2) == Round(_lastPosition.x, 2))		// Identical x position, don't know 'bout you, but looks like we're stuck.
		{
			++_stuckCounter;
			if (WeAreStuck())
			{
				if (CurrentPlayerState == PlayerState.PowerSuit && _currentYDirection != YDirection.Rising)
				{
					CurrentPlayerState = PlayerState.Transition;
					KillLocal(DeathType.KillStop);
				}
				else
				{
					if (CurrentPlayerState != PlayerState.Transition && _currentYDirection != YDirection.Rising)
					{
						KillLocal(DeathType.KillStop);
					}
				}
			}
		}
		else
		{
			_stuckCounter = 0;
		}
	}

    /// <summary>
    /// Checks whether Wil has stood still for longer than the threshold
    /// </summary>
    /// <returns></returns>
	private bool WeAreStuck()									// for readability
	{
		return _stuckCounter > _stuckCounterThreshold;
	}

	private bool NearTheTop(float distanceToGround)
	{
		if (distanceToGround > 0.75f && distanceToGround <= 1.0f)
		{
			foreach(ContactPoint2D cp in _currentContactPoints)
			{
				print("Normal is " + cp.normal.x);
			}
		}

		return true;
	}

    /// <summary>
    /// Determines whether wil is rising, falling or staying level since the last frame.
    /// </summary>
	private void GetYDirection()
	{
		if (_transform.position.y - _lastPosition.y > 0.02)
		{
			_currentYDirection = YDirection.Rising;
		}
		else if (_transform.position.y - _lastPosition.y < -0.02)
		{
			_currentYDirection = YDirection.Falling;
		}
		else
		{
			_currentYDirection = YDirection.Constant;
		}
	}

    /// <summary>
    /// Kills Wil when he falls below the floor level
    /// </summary>
	private void DetectFall()									// To detect the floor level
	{
		if (_useQueueFall && !_isDead)
		{
			if (_yFall != _higherYFall + _jumpYOffset)
			{
				if(_transform.position.y > _higherYFall)
				{
					_yFall = _higherYFall + _jumpYOffset;
				}
			}

			if(_transform.position.y < _yFall)
			{
				if (CurrentPlayerState == PlayerState.PowerSuit)
				{
					CurrentPlayerState = PlayerState.Transition;
					KillLocal(DeathType.KillFall);
				}
				else if (CurrentPlayerState != PlayerState.Transition)
				{
					KillLocal(DeathType.KillFall);
				}
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "BlockEnd" && _useQueueFall)
		{
			GetNextYFall(other);
		}
	}

    /// <summary>
    /// Used for getting the next position of the Y falling level position and the higher base level fall
    /// </summary>
    /// <param name="other">Ths object that it is colliding with</param>
	private void GetNextYFall(Collider2D other)
	{
		for (int i = 0; i < Interface.Instance.BlocksOnScreen.Count; ++i)
		{
			if (Interface.Instance.BlocksOnScreen[i] == other.transform.parent.gameObject)
			{
				if (i + 1 == Interface.Instance.BlocksOnScreen.Count)
				{
					_nextLevelComponent = Interface.Instance.BlocksOnScreen[i].name;
					_yFall = Interface.Instance.BlocksOnScreen[i].transform.position.y + _jumpYOffset;
				}
				else if(Interface.Instance.BlocksOnScreen[i+1].transform.position.y - Interface.Instance.BlocksOnScreen[i].transform.position.y > 0)
				{
					_nextLevelComponent = Interface.Instance.BlocksOnScreen[i].name;
					_higherYFall = Interface.Instance.BlocksOnScreen[i+1].transform.position.y;
					_yFall = Interface.Instance.BlocksOnScreen[i].transform.position.y + _jumpYOffset;
				}
				else
				{
					_nextLevelComponent = Interface.Instance.BlocksOnScreen[i + 1].name;
					_higherYFall = 10f;
					_yFall = Interface.Instance.BlocksOnScreen[i + 1].transform.position.y + _jumpYOffset;
				}
				return;
			}
		}

		_higherYFall = 10f;
	}

    /// <summary>
    /// Detects whether wil is standing on the floor and records what he has run into
    /// </summary>
    /// <param name="col">The object that wil is colliding with</param>
	private void OnCollisionStay2D(Collision2D col)
	{
		if (!collider2D.isTrigger)
		{
			_currentContactPoints = col.contacts;
			if (!_jumping
				&& IsFloor(_currentContactPoints))
			{
				if (!Grounded)
				{
					_landInvulnDelay = 2;
				}

				Grounded = true;
				_ungroundedCounter = 15;

				_pointCounter = 0;
			}

			foreach (ContactPoint2D cp in _currentContactPoints)
			{
				if (cp.normal.x < -0.75f)	// looser than < -0.95f because otherwise Wil still bounces some
				{
					DeathComponent[0] = cp.collider.name;
					break;
				}
			}
		}
	}

	private bool IsFloor(ContactPoint2D[] contacts)
	{
		foreach (ContactPoint2D cp in contacts)
		{
			if (cp.normal.y > 0.95f)
			{
				return true;
			}
		}

		return false;
	}

	/* Coroutines */

	/// <summary>
    /// Shows the powerball while wil is in transition and pops it afterwards
    /// </summary>
	private IEnumerator SpawnGraceBubble()
	{
		_powerball.SetActive(true);
		SoundManager.Instance.Play(_bubbleActivate);

		while (CurrentPlayerState == PlayerState.Transition)
		{
			yield return null;
		}

		_powerball.SetActive(false);
		Instantiate(_powerballPop, new Vector3(_transform.position.x, _transform.position.y + _renderer.bounds.extents.y, _transform.position.z - 0.2f), Quaternion.identity);
		SoundManager.Instance.Play(_bubblePop);
		yield return null;
	}

	/// <summary>
    /// Makes wil invulnerable for a few seconds to give the user a chance to save himself 
    /// </summary>
    /// <param name="type">the type of death that wil will be killed by</param>
	private IEnumerator GodModeJump(DeathType type = DeathType.None)
	{
		bool alreadyJumping = _godModeJumping;
		bool needToJump = !(type == DeathType.KillCeiling || type == DeathType.KillZombieArmCeiling);
		_godModeJumping = true;

		collider2D.isTrigger = true;
		Grounded = false;

		if (alreadyJumping)
		{
			CheckStatePlayAnimation("WilJump");
		}

		ForceJump(type, needToJump);

		yield return null;

		if (needToJump)
		{
			yield return StartCoroutine(WaitWhileGoingY(YDirection.Constant, YDirection.Falling));
			yield return StartCoroutine(WaitWhileGoingY(YDirection.Rising));
		}

		collider2D.isTrigger = false;

		yield return StartCoroutine(SurviveUntilGround());

		if (!alreadyJumping)
		{
			yield return StartCoroutine(SurviveGracePeriod());
			CurrentPlayerState = PlayerState.Undies;
		}
	}

    /// <summary>
    /// This makes wil jump upwards when he is invulnerable
    /// </summary>
    /// <param name="type">the type of hazard that will kill wil</param>
    /// <param name="needToJump">does wil need a force to jump</param>
	private void ForceJump(DeathType type, bool needToJump)
	{
		if (needToJump)
		{
			_jumping = true;
			Vector2 velocity = rigidbody2D.velocity;
			velocity.y = jumpSpeed;
			rigidbody2D.velocity = velocity;
			audio.Play();
		}
		else
		{
			Vector2 velocity = rigidbody2D.velocity;
			velocity.y = 0;
			rigidbody2D.velocity = velocity;
		}
	}

    /// <summary>
	/// waits while the player is moving in one of the given directions
    /// </summary>
    /// <param name="directions">the directions to wait through</param>
	private IEnumerator WaitWhileGoingY(params YDirection[] directions)
	{
		while(GoingTheseDirections(directions))
		{
			yield return null;
		}
	}

	private bool GoingTheseDirections(params YDirection[] directions)
	{
		foreach (YDirection direction in directions)
		{
			if (_currentYDirection == direction)
			{ 
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// Waits until the player has touched the ground.
	/// </summary>
	private IEnumerator SurviveUntilGround()
	{
		while (!Grounded)
		{
			yield return null;

			if (WeAreStuck())
			{
				yield return StartCoroutine(GodModeJump());
			}

			if (!_renderer.isVisible)
			{
				yield return StartCoroutine(SpawnAboveTheScene());
			}
		}
	}

    /// <summary>
	/// puts wil above the game scene and waits until he gets into the screen
    /// </summary>
	private IEnumerator SpawnAboveTheScene()
	{
		Vector2 vel = _rigidbody.velocity;
		vel.y = 0f;
		_rigidbody.velocity = vel;
		
		_transform.position = new Vector3(_transform.position.x, Camera.main.ViewportToWorldPoint(Vector3.one).y + _renderer.bounds.extents.y, _transform.position.z);
		while(!_renderer.isVisible)
		{
			yield return null;
		}
	}

    /// <summary>
    /// This makes wil invulnerable before he becomes undies
    /// </summary>
	private IEnumerator SurviveGracePeriod()
	{
		float timer = 0f;
		Color originalColor = _powerballSprite.color;

		while (timer <= 1f)
		{
			_powerballSprite.color = Colorx.Slerp(originalColor, Color.red, timer);
			if (WeAreStuck())
			{
				yield return StartCoroutine(GodModeJump());
			}

			if (!_renderer.isVisible)
			{
				yield return StartCoroutine(SurviveUntilGround());
			}

			timer += Time.deltaTime / _gracePeriod;
			yield return null;
		}
	}

    /// <summary>
    /// Creates a rigidbody for the goat suit
    /// </summary>
    /// <param name="suit">what suit the rigidbody will be attached to</param>
    /// <param name="enableCollider">Determines if collider will be on or off</param>
    /// <returns></returns>
	private Rigidbody2D GiveSuitRigidbody(GameObject suit, bool enableCollider = false)
	{
		var rigidbody = suit.AddComponent<Rigidbody2D>();
		rigidbody.gravityScale = 6f;
		_goat.collider2D.enabled = enableCollider;
		
		return rigidbody;
	}

    /// <summary>
    /// This checks to see if wil is invulnerable while he is going up from a jump
    /// </summary>
    /// <returns></returns>
	private bool JumpUpInvulnerable()
	{
		if (_landInvulnDelay <= 0)
		{
			if (rigidbody2D.velocity.y > 5f)
			{
				SoundManager.Instance.Play(_closeCall);
				SocialMediaManager.Instance.UnlockAchievement(Achievement.TheyAlmostGoatMe);
				return true;
			}
		}

		return false;
	}

    /// <summary>
    /// Is wil inVunerable If he is falling down
    /// </summary>
    /// <returns></returns>
	private bool FallDownInvulnerable()
	{
		if (_jumping || !Grounded)
		{
			if (_transform.position.y < _lastPosition.y)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The big daddy method. Handles determining how Wil has died and calling all the other methods to 
	/// make it possible. This would be the object we'd modify if we wanted to add something that was
	/// way out of the ordinary.
	/// </summary>
	/// <param name="death">Death.</param>
	/// <param name="killer">Killer.</param>
	private void KillLocal(DeathType death = DeathType.None, DeadlyObstacle killer = null)
	{
		DeathType type = DetermineDeathType(death, killer);
		if (type == DeathType.None) return;

		PlayDeathSounds(type, killer);
		_deathVibrateTimer = killer != null && killer.ZType != ZombieType.Eater ? 0f : 1f;
		SetPosition(type, killer);
		StopPlayer(type, killer);
		SetAnimation(type, killer);
		HandlePhysics(type);
		SetCauseOfDeath(type);
		UnlockAchievements(type, killer);
		MiscCleanupMethods(type);

		if (CurrentPlayerState == PlayerState.Transition)
		{
			StartCoroutine(GodModeJump(type));
		}
		else if (!_isDead)
		{
			BecomeDead(type); // Don't call Die to avoid infinite loop
		}
	}

	/// <summary>
	/// Called to kill Wil externally.
	/// </summary>
	/// <param name="killer">If called from an obstacle's OnTriggerEnter, this should be the obstacle.</param>
	private void Kill(DeadlyObstacle killer)
	{
		KillLocal(DeathType.None, killer);
	}

	/// <summary>
	/// Simple method that determines whether a death shall finish, and returns which type it is.
	/// </summary>
	/// <returns>The death type.</returns>
	/// <param name="death">Death.</param>
	/// <param name="killer">Killer.</param>
	private DeathType DetermineDeathType(DeathType death, DeadlyObstacle killer)
	{
		if (death != DeathType.None)
		{
			switch (death)
			{
				case DeathType.KillStop:
					float distanceToGround = DistanceToGround();
					if (distanceToGround <= 0.75f)
					{
						return DeathType.KillSmackWall;
					}
					else
					{
						return DeathType.KillJumpSmackWall;
					}
			}
			return death;
		}
		else
		{
			switch (killer.ObstacleDeathType)
			{
				case DeathType.KillCeiling:
					return DeathType.KillCeiling;
				case DeathType.KillFloor:
					if (!JumpUpInvulnerable())
					{
						float distanceToGround = DistanceToGround();
						if (!_isDead)
						{
							if (_currentYDirection == YDirection.Constant || (distanceToGround <= 0.5f && _currentYDirection == YDirection.Rising))
							{
								return DeathType.KillSmackSpike;
							}
							else
							{
								return DeathType.KillFloor;
							}
						}
						else
						{
							if (!_rigidbody.isKinematic)
							{
								return DeathType.KillSpikeInBack;
							}
						}

					}
					else
					{
						return DeathType.None;
					}
					break;
				case DeathType.KillLeft:
				case DeathType.KillZombieArm:
				case DeathType.KillZombieArmCeiling:
				case DeathType.KillZombieTorso:
				case DeathType.KillZombieInvisible:
					return killer.ObstacleDeathType;
			}
		}

		return DeathType.None;
	}

	/// <summary>
	/// Plays the sounds that belong to the death type.
	/// </summary>
	/// <param name="type">Death type.</param>
	/// <param name="killer">Killer.</param>
	private void PlayDeathSounds(DeathType type, DeadlyObstacle killer)
	{
		switch (type)
		{
			case DeathType.KillFloor:
			case DeathType.KillCeiling:
			case DeathType.KillLeft:
			case DeathType.KillSmackSpike:
				SoundManager.Instance.Play(_splat);
				break;
			case DeathType.KillSmackWall:
			case DeathType.KillJumpSmackWall:
				SoundManager.Instance.Play(_splat);
				if (CurrentPlayerState != PlayerState.Transition) SoundManager.Instance.Play(_goatSmackWall);
				break;
			case DeathType.KillFall:
				if (CurrentPlayerState != PlayerState.Transition)
					SoundManager.Instance.Play(_yell);
				else
					SoundManager.Instance.Play(_goatFall);
				break;
			case DeathType.KillSpikeInBack:
				SoundManager.Instance.Play(_spikeInBack[UnityEngine.Random.Range(0, _spikeInBack.Length)]);
				break;
			case DeathType.KillZombieArm:
			case DeathType.KillZombieArmCeiling:
				if (!killer.PAward.IsSpent || !_isDead)
				{
					if (CurrentPlayerState != PlayerState.Transition)
						SoundManager.Instance.Play(_zombieDrag);
					else
						SoundManager.Instance.Play(_goatZombiePullDown);
				}
				else
				{
					SoundManager.Instance.Play(_boneCrumble);
				}
				break;
			case DeathType.KillZombieTorso:
			case DeathType.KillZombieInvisible:
				if (!killer.PAward.IsSpent || !_isDead)
				{
					if (CurrentPlayerState != PlayerState.Transition)
						SoundManager.Instance.Play(_zombieEat);
					else
						SoundManager.Instance.Play(_goatZombieEat);
				}
				else
				{
					SoundManager.Instance.Play(_boneCrumble);
				}
				break;
		}
	}

	/// <summary>
	/// Sets wil's position depending on how he died. This handles that one glitch, where if the collider is registered
	/// underneath the floor, Wil will visually appear to be augering.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="killer">Killer.</param>
	private void SetPosition(DeathType type, DeadlyObstacle killer)
	{
		switch (type)
		{
			case DeathType.KillCeiling:
			case DeathType.KillZombieArmCeiling:
				AlignWilToDeath(killer.transform.position, -0.08f, -1.04f);
				break;
			case DeathType.KillZombieArm:
			case DeathType.KillZombieTorso:
			case DeathType.KillSmackSpike:
				AlignWilToDeath(killer.transform.position);
				break;
			case DeathType.KillFloor:
			case DeathType.KillSpikeInBack:
				AlignWilToDeath(killer.transform.position, 0f, 0.3f);
				break;
			case DeathType.KillLeft:
				AlignWilToDeath(killer.transform.position, 0f, -0.5f);
				break;
			case DeathType.KillZombieInvisible:
				AlignWilToDeath(killer.transform.position, 1f);
				break;
		}
	}

	/// <summary>
	/// Stops Wil during the cases where the character is snagged by an obstacle.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="killer">Killer.</param>
	private void StopPlayer(DeathType type, DeadlyObstacle killer)
	{
		switch (type)
		{
			case DeathType.KillFloor:
			case DeathType.KillCeiling:
			case DeathType.KillLeft:
			case DeathType.KillSmackSpike:
			case DeathType.KillSpikeInBack:
				_rigidbody.isKinematic = CurrentPlayerState != PlayerState.Transition;
				break;
			case DeathType.KillZombieArm:
			case DeathType.KillZombieArmCeiling:
			case DeathType.KillZombieTorso:
			case DeathType.KillZombieInvisible:
				if (!killer.PAward.IsSpent || !_isDead)
				{
					_rigidbody.isKinematic = CurrentPlayerState != PlayerState.Transition;
				}
				break;
			case DeathType.KillSmackWall:
			case DeathType.KillJumpSmackWall:
				if (CurrentPlayerState != PlayerState.Transition)
				{
					_rigidbody.velocity = Vector2.zero;
					_rigidbody.angularVelocity = 0f;
				}
				break;
		}
	}

	/// <summary>
	/// Plays Wil's typical, or not so typical, death animation.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="killer">Killer.</param>
	private void SetAnimation(DeathType type, DeadlyObstacle killer)
	{
		switch (type)
		{
			case DeathType.KillCeiling:
				CheckStatePlayAnimation("WilHang");
				break;
			case DeathType.KillFall:
				CheckStatePlayAnimation("WilFall");
				break;
			case DeathType.KillFloor:
				CheckStatePlayAnimation("WilFloorSpike");
				break;
			case DeathType.KillSmackSpike:
				CheckStatePlayAnimation("WilSplat");
				break;
			case DeathType.KillLeft:
				CheckStatePlayAnimation("WilSideSpike");
				break;
			case DeathType.KillSmackWall:
				CheckStatePlayAnimation("WilSplatFall");
				switch (CurrentPlayerState)
				{
					case PlayerState.Normal:
						StartCoroutine(PlayAfterAnimationEnd("WilSplatFall", "WilFaceUpOffset", _spriteAnimator));
						break;
					case PlayerState.Transition:
						GiveSuitRigidbody(_goat, true);
						StartCoroutine(PlayAfterAnimationEnd("WilSplatFall", "WilFaceUpOffset", _goatAnimator));
						break;
					case PlayerState.Undies:
						StartCoroutine(PlayAfterAnimationEnd("WilSplatFall", "WilFaceUpOffset", _undiesAnimator));
						break;
				}
				break;
			case DeathType.KillJumpSmackWall:
				CheckStatePlayAnimation("WilFallBack");
				break;
			case DeathType.KillSpikeInBack:
				CheckStatePlayAnimation("WilSplashUpsideDown");
				break;
			case DeathType.KillZombieArm: // This is a weird one, all zombies have their own little animation script.
			case DeathType.KillZombieArmCeiling:
			case DeathType.KillZombieTorso:
			case DeathType.KillZombieInvisible:
				if (!killer.PAward.IsSpent || !_isDead)
				{
					if (CurrentPlayerState != PlayerState.Transition)
					{
						_renderer.enabled = false;
					}
				}
				killer.ZombieDeathAnimation(this);
				break;
		}
	}

	/// <summary>
	/// Changes between player's rigidbody types for special occasions, like swapping to get powerups.
	/// </summary>
	/// <param name="type">Type.</param>
	private void HandlePhysics(DeathType type)
	{
		switch (type)
		{
			case DeathType.KillFall:
				if (CurrentPlayerState == PlayerState.Transition)
				{
					GiveSuitRigidbody(_goat);
				}
				break;
			case DeathType.KillJumpSmackWall:
				if (CurrentPlayerState != PlayerState.Transition)
				{
					_cameraRunner.Follow = false;							// Should be handled by interface, but whatever
					//knock wil back from the wall
					_rigidbody.AddForce(new Vector2(-1000.0f, 0.0f));
					StartCoroutine(WaitForGround());
				}
				else
				{
					Rigidbody2D goatRigidbody = GiveSuitRigidbody(_goat, true);
					//knock the goat suit back from the wall
					goatRigidbody.AddForce(new Vector2(-1000.0f, 0.0f));
				}
				break;
		}
	}

	/// <summary>
	/// Records the cause of death and the level component involved.
	/// </summary>
	/// <param name="type">Type.</param>
	private void SetCauseOfDeath(DeathType type)
	{
		if (CurrentPlayerState != PlayerState.Transition)
		{
			switch (type)
			{
				case DeathType.KillFall:
					CauseOfDeath = "Fall";
					DeathComponent[0] = _nextLevelComponent;
					DeathComponent[1] = null;
					break;
				case DeathType.KillSmackWall:
					CauseOfDeath = "Smack_Wall";
					DeathComponent[1] = null;
					break;
				case DeathType.KillJumpSmackWall:
					CauseOfDeath = "Jump_Smack_Wall";
					DeathComponent[1] = null;
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Unlocks the achievements.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="killer">Killer.</param>
	private void UnlockAchievements(DeathType type, DeadlyObstacle killer)
	{
		switch (type)
		{
			case DeathType.KillZombieArm:
			case DeathType.KillZombieTorso:
				if (killer.PAward.IsSpent)
				{
					SocialMediaManager.Instance.UnlockAchievement(Achievement.BrokebackMountainGoat);
				}
				if (CurrentPlayerState != PlayerState.Transition)
				{
					SocialMediaManager.Instance.CheckForDeathTypeAchievement(type);
				}
				break;
			default:
				if (CurrentPlayerState != PlayerState.Transition)
				{
					SocialMediaManager.Instance.CheckForDeathTypeAchievement(type);
				}
				break;
		}
	}

	/// <summary>
	/// Miscellaneous tasks, most visual, that just need to happen.
	/// </summary>
	/// <param name="type">Type.</param>
	private void MiscCleanupMethods(DeathType type)
	{
		switch (type)
		{
			case DeathType.KillZombieArm:
			case DeathType.KillZombieArmCeiling:
			case DeathType.KillZombieTorso:
			case DeathType.KillZombieInvisible:
				if (CurrentPlayerState == PlayerState.Transition)
				{
					_goat.SetActive(false);
					_undiesAnimator.Play("WilSplat_Suit");
				}
				break;
		}
	}

	/// <summary>
	/// Defined as a method, so its less ambigious what's going on if you extend this method.
	/// </summary>
	/// <param name="type">Type.</param>
	private void BecomeDead(DeathType type)
	{
		_isDead = true;
		StartCoroutine(Interface.Instance.HandleDeath());
	}

	/// <summary>
	/// Aligns Wil to an object's position, depending on how he died
	/// </summary>
	/// <param name="colliderPosition">Collider position.</param>
	/// <param name="xOffset">X offset.</param>
	/// <param name="yOffset">Y offset.</param>
	private void AlignWilToDeath(Vector3 colliderPosition, float xOffset = 0f, float yOffset = 0f)
	{
		Vector3 deathPosition = _transform.position;
		deathPosition.x = colliderPosition.x + xOffset;
		deathPosition.y = colliderPosition.y + yOffset;
		switch (CurrentPlayerState)
		{
			case PlayerState.Normal:
			case PlayerState.Undies:
				_transform.position = deathPosition;
				break;
			case PlayerState.Transition:
				_goat.transform.position = deathPosition;
				break;
		}
	}

	/// <summary>
	/// Coroutine that waits until Wil is on the ground, then lays him on his back.
	/// </summary>
	private IEnumerator WaitForGround()
    {
		float waitCounter = 2.5f;

		if (Grounded)
		{
			while (Grounded)
			{
				waitCounter -= Time.deltaTime;
				if (waitCounter < 0f) yield break;

				yield return null;
			}
		}

		while (!Grounded)
		{
			waitCounter -= Time.deltaTime;
			if (waitCounter < 0f) yield break;

			yield return null;
		}

		_rigidbody.velocity = Vector2.zero;
		_rigidbody.angularVelocity = 0f;
		CheckStatePlayAnimation("WilFaceUp");
		StartCoroutine(PlayPausePlay(_landOnBack, 0.1f));
	}

	/// <summary>
	/// Waits until the current animation has finished, then plays the landing sounds and the next animation.
	/// </summary>
	/// <param name="currentAnimation">Current animation.</param>
	/// <param name="nextAnimation">Next animation.</param>
	/// <param name="anim">Animation.</param>
	private IEnumerator PlayAfterAnimationEnd(string currentAnimation, string nextAnimation, tk2dSpriteAnimator anim)
	{
		while(anim.IsPlaying(currentAnimation))
		{
			yield return null;
		}

		StartCoroutine(PlayPausePlay(_landOnBack, 0.1f));
		anim.Play(nextAnimation);
	}

	/// <summary>
	/// Plays the clips one after another, waiting the given pause after each.
	/// </summary>
	/// <param name="clips">Clips.</param>
	/// <param name="pause">Pause.</param>
	private IEnumerator PlayPausePlay(AudioClip[] clips, float pause = 0)
	{
		foreach (AudioClip clip in clips)
		{
			SoundManager.Instance.Play(clip);
			yield return new WaitForSeconds(pause);
		}
	}

	/// <summary>
	/// Vertical distance from Wil to the ground below him.
	/// </summary>
	/// <returns>The distance to ground, or infinity if there is none.</returns>
	private float DistanceToGround()
	{
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(_transform.position.x, _transform.position.y), new Vector2(0.0f, -1.0f), float.PositiveInfinity, whatIsGround);
		if (hit)
		{
			return _transform.position.y - hit.collider.transform.position.y;
		}
		
		return float.PositiveInfinity;
	}

	/// <summary>
	/// Rounds a value to the given number of digits, to avoid floating point errors when comparing positions.
	/// </summary>
	/// <returns>The round.</returns>
	/// <param name="value">Value.</param>
	/// <param name="digits">Digits.</param>
	private float Round(float value, int digits)
	{
		float factor = Mathf.Pow(10.0f, digits);
		return Mathf.Round(value * factor) / factor;
	}
}
