/*
 * Turns a spike into a deadly obstacle and, at night, reskins floor and ceiling spikes as zombies.
 * Each instance waits in AreWeZombies until AllSpikesInstantiated is called. Ceiling spikes then
 * become arms. Floor spikes raycast for neighbours and pick arm, torso or invisible from their
 * place in the row and from their left neighbour's choice. Touching the player either kills the
 * player and records a cause of death, or, while the player is in Transition, knocks the obstacle
 * away. ZombieDeathAnimation picks the zombie's reaction clip from the death type and the player's
 * state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DeadlyObstacle : MonoBehaviour 
{
    /// <summary>
    /// Current kill type; night conversion overwrites it with a zombie type, and DeathType.None
    /// turns off all collision handling.
    /// </summary>
    [SerializeField] private DeathType _deathType;
    [SerializeField] private GameObject _zombieHead;

    private bool _allDoneInstantiating;
    /// <summary>
    /// Bounds for the random force that kicks the obstacle, or the spawned zombie head, away in
    /// KillObstacle.
    /// </summary>
    private float minYForce = 1500;
    private float minXForce = 50;
    private float maxXForce = 75;
    private float maxYForce = 2000;

    /// <summary>
    /// Maps each kill type to the cause-of-death string that DetermineCauseOfDeath stores; looking
    /// up a type not listed here throws KeyNotFoundException.
    /// </summary>
    private Dictionary<DeathType, string> _deathDict = new Dictionary<DeathType, string>
    {
        {DeathType.KillFloor, "Spike_Floor"},
        {DeathType.KillCeiling, "Spike_Ceiling"},
        {DeathType.KillLeft, "Spike_Side"},
        {DeathType.KillZombieArm, "Zombie_Arm_Floor"},
        {DeathType.KillZombieArmCeiling, "Zombie_Arm_Ceiling"},
        {DeathType.KillZombieTorso, "Zombie_Torso"},
        {DeathType.KillZombieInvisible, "Zombie_Torso_Invisible_Half"}
    };

    private LayerMask _spikes;
    private Transform _transform;
    private SpikeClusterPosition _clusterPosition;
    private ZombieType _zType;
    private tk2dSprite _sprite;
    private tk2dSpriteAnimator _anim;
    private DeadlyObstacle _left, _right;
    private PointAwarder _pAward;
    private DeathType _origType;
    private Color _spikeColor;

    public SpikeClusterPosition ClusterPosition { get { return _clusterPosition; } }
    public ZombieType ZType { get { return _zType; } }
    public tk2dSprite ObstacleSprite { get { return _sprite; } set { _sprite = value; } }
    public tk2dSpriteAnimator Anim { get { return _anim; } set { _anim = value; } }
    public PointAwarder PAward { get { return _pAward; } }
    public Transform ObstacleTransform { get { return _transform; } }
    public DeathType ObstacleDeathType { get { return _deathType; } }

    private void Awake()
    {
        _origType = _deathType;
        _transform = transform;
        _pAward = GetComponentInChildren<PointAwarder>();
        _anim = GetComponent<tk2dSpriteAnimator>();
        // Builds a mask holding only the "Spikes" layer, so CloseSpike's raycasts see only other
        // spikes.
        _spikes.value |= 1 << LayerMask.NameToLayer("Spikes");
        _sprite = GetComponent<tk2dSprite>();
    }

    private void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        StartCoroutine(AreWeZombies());
    }

    /// <summary>
    /// Waits frame by frame for AllSpikesInstantiated, so that neighbour raycasts run only once
    /// every spike in the row exists.
    /// </summary>
    IEnumerator AreWeZombies()
    {
        while (!_allDoneInstantiating)
        {
            yield return null;
        }

        if (_deathType == DeathType.KillFloor || _deathType == DeathType.KillCeiling)
        {
            if (DayTimeTracker.Instance != null && DayTimeTracker.Instance.MoonIsOut())
            {
				// Ceiling spikes skip the neighbour logic and always become ceiling arms; floor
				// spikes get a pattern from DetermineSprite.
				if (_deathType == DeathType.KillCeiling)
				{
					SpikeToArm();
				}
				else
				{
                	DetermineSprite();
				}
            }
        }
    }

    /// <summary>
    /// Must be called on every spike after a row is built; until then AreWeZombies keeps waiting
    /// and no zombie conversion happens.
    /// </summary>
    public void AllSpikesInstantiated()
    {
        _allDoneInstantiating = true;
    }

    void SpikeToArm()
    {
        _zType = ZombieType.Arm;
        // The same routine serves both sides: a KillFloor spike becomes KillZombieArm, and
        // anything else (only KillCeiling reaches here first) becomes KillZombieArmCeiling.
        _deathType = _deathType == DeathType.KillFloor ? DeathType.KillZombieArm : DeathType.KillZombieArmCeiling;
        _sprite.SetSprite("zombieArm_01");
        _sprite.color = Color.white;
        	var origpos = transform.localPosition;
        	transform.localPosition = new Vector3(origpos.x, origpos.y, -0.1f);
        // Starts the grab loop after a random 0–1 second delay, so adjacent arms are not in step.
        StartCoroutine(GrabAnimationOffset(Random.value, "zombieHandGrab"));
    }

    void SpikeToTorso()
    {
        _zType = ZombieType.Body;
        _deathType = DeathType.KillZombieTorso;
        _sprite.SetSprite("zombie_01");
        _sprite.color = Color.white;
        var origpos = transform.localPosition;
        transform.localPosition = new Vector3(origpos.x, origpos.y, -0.1f);
        StartCoroutine(GrabAnimationOffset(Random.value, "zombieGrab"));
    }

    void SpikeToInvisible()
    {
        _zType = ZombieType.Invisible;
        _deathType = DeathType.KillZombieInvisible;
        // Only the renderer is hidden; the collider and the zombie death type stay, and
        // ZombieDeathAnimation plays this spike's reaction on its right neighbour.
        renderer.enabled = false;
    }

    /// <summary>
    /// Sorts the spike by whether spikes lie within reach on each side. An isolated spike becomes
    /// an arm and a left end becomes invisible. Middle and right-end spikes defer to
    /// WhoAreMyNeighbours. For a row of three the result is invisible, torso, arm; for a row of two
    /// it is invisible, torso.
    /// </summary>
    void DetermineSprite()
    {
        _left = CloseSpike(-Vector2.right);
        _right = CloseSpike(Vector2.right);

        if (_left == null && _right == null)
        {
            _clusterPosition = SpikeClusterPosition.Alone;
            SpikeToArm();
        }
        else if (_left == null && _right != null)
        {
            _clusterPosition = SpikeClusterPosition.LeftEnd;
            SpikeToInvisible();
        }
        else if (_left != null && _right != null)
        {
            _clusterPosition = SpikeClusterPosition.Middle;
            StartCoroutine(WhoAreMyNeighbours());
        }
        else if (_left != null && _right == null)
        {
            _clusterPosition = SpikeClusterPosition.RightEnd;
            StartCoroutine(WhoAreMyNeighbours());
        }
    }

    /// <summary>
    /// Yields one frame so that neighbours which ran DetermineSprite in the same frame have set
    /// their ClusterPosition before it is read. A left neighbour at the left end means this spike
    /// is the torso beside it; a middle left neighbour means waiting for that neighbour's zombie
    /// type.
    /// </summary>
    IEnumerator WhoAreMyNeighbours()
    {
        yield return null;
        if (_clusterPosition == SpikeClusterPosition.Middle)
        {
            if (_left.ClusterPosition == SpikeClusterPosition.LeftEnd)
            {
                SpikeToTorso();
            }

            else if (_left.ClusterPosition == SpikeClusterPosition.Middle)
            {
                StartCoroutine(WaitForNeighborZType());
            }
        }

        else if (_clusterPosition == SpikeClusterPosition.RightEnd)
        {
            if (_left.ClusterPosition == SpikeClusterPosition.LeftEnd)
            {
                SpikeToTorso();
            }

            else if (_left.ClusterPosition == SpikeClusterPosition.Middle)
            {
                StartCoroutine(WaitForNeighborZType());
            }
        }
    }

    /// <summary>
    /// Polls until the left neighbour has picked a zombie type, so choices ripple left to right.
    /// After a Body, a middle spike goes invisible and a right end becomes an arm; after an
    /// Invisible, the spike becomes a torso, giving invisible–torso pairs along the row.
    /// </summary>
    IEnumerator WaitForNeighborZType()
    {
        while (_left.ZType == ZombieType.None)
        {
            yield return null;
        }

        if (_left.ZType == ZombieType.Body)
        {
            if (_clusterPosition == SpikeClusterPosition.Middle)
            {
                SpikeToInvisible();
            }

            else if (_clusterPosition == SpikeClusterPosition.RightEnd)
            {
                SpikeToArm();
            }
        }

        else if (_left.ZType == ZombieType.Invisible)
        {
            SpikeToTorso();
        }
    }

    /// <summary>
    /// Casts two units from half a unit beside this spike's centre, 0.1 up, against the spike layer
    /// only, and returns the DeadlyObstacle it hits, or null.
    /// </summary>
    DeadlyObstacle CloseSpike(Vector2 direction)
    {
        var x = _transform.position.x;
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(_transform.position.x + (direction.x * 0.5f), _transform.position.y + 0.1f), direction, 2, _spikes.value);
        var dist = Mathf.Abs(hit.point.x - x);
        // Rejects hits more than 1.01 units from this spike's centre, so only directly adjacent
        // spikes count; a ray that hits nothing is then caught by the null-transform check.
        if (dist > 1.01f) return null;
        if (hit.transform == null || hit.transform.gameObject == null) return null;
        return hit.transform.gameObject.GetComponent<DeadlyObstacle>();
    }

    IEnumerator GrabAnimationOffset(float offset, string animation)  
    {
        yield return new WaitForSeconds(offset);
        _anim.Play(animation);
    }

    /// <summary>
    /// PowerSuit absorbs one hit: the player moves to Transition, this collider is disabled so the
    /// hit is not repeated, and Kill is still sent. Normal and Undies record the cause, then kill.
    /// Transition breaks the obstacle instead of harming the player.
    /// </summary>
    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (_deathType != DeathType.None)
        {
            Player player;
            if ((player = other.GetComponent<Player>()) != null)
            {
                switch (player.CurrentPlayerState)
                {
                    case PlayerState.PowerSuit:
                        player.CurrentPlayerState = PlayerState.Transition;
                        collider2D.enabled = false;
                        other.transform.SendMessage("Kill", this);
                        break;
                    case PlayerState.Normal:
                    case PlayerState.Undies:
                        DetermineCauseOfDeath(player);
                        other.transform.SendMessage("Kill", this);
                        break;
                    case PlayerState.Transition:
                        KillObstacle(player);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Disables this collider and the first child's collider, so neither the kill trigger nor a
    /// child trigger fires again.
    /// </summary>
    public void KillObstacle(Player player)
    {
        collider2D.enabled = false;
        transform.GetChild(0).collider2D.enabled = false;
        if (ZType == ZombieType.Invisible)
        {
            // Invisible zombies stop here: no sound, no head and no launch.
            return;
        }

        SoundManager.Instance.Play(player.KillObstacle, false);

        Rigidbody2D rigid;
        
        // A plain spike gets a Rigidbody2D of its own and is launched whole; a zombie stays in
        // place, bleeds and launches a spawned head.
        if (ZType == ZombieType.None)
        {
            rigid = gameObject.AddComponent<Rigidbody2D>();
        }

        else
        {
            StartCoroutine(_pAward.SpawnBlood(ObstacleDeathType == DeathType.KillZombieArmCeiling));

            var h = Instantiate(_zombieHead, transform.position, Quaternion.identity) as GameObject;
            h.transform.parent = transform;
            rigid = h.GetComponent<Rigidbody2D>();

            switch (_zType)
            {
                case ZombieType.Arm:
                    _anim.Play("zombieKickArm");
                    h.GetComponent<tk2dSprite>().SetSprite("zombie_kick_arm");
                    break;
                case ZombieType.Body:
                    _anim.Play("zombieKickBody");
                    break;
            }
        }

        rigid.gravityScale = 5;
        // Pushes with a vertical force of 1500–2000 and a small sideways force from the x range,
        // applied 0.7 units right of centre so the body also spins; a gravity scale of 5 brings it
        // back down quickly.
        rigid.AddForceAtPosition(new Vector2(Random.Range(-minXForce, -maxXForce), Random.Range(minYForce, maxYForce)), new Vector2(transform.position.x + 0.7f, transform.position.y));
    }

    /// <summary>
    /// Runs only for the first fatal hit; once the player is dead, the first recorded cause is
    /// kept.
    /// </summary>
    private void DetermineCauseOfDeath(Player player)
    {
        if (!player.IsDead)
        {
            var cause = _deathDict[_deathType];
            var locale = transform.root.name;
            var spikeID = name;
            if (locale != "_StartPlatform")
            {
                // Off the start platform, removes the last seven characters of both the root name
                // and the spike name, so both must be at least seven characters long or Remove
                // throws.
                locale = locale.Remove(locale.Length - 7);
                spikeID = spikeID.Remove(spikeID.Length - 7);
            }

            // Appends the local x to tell spikes within the same piece apart; for example, a
            // trimmed name "Spike" at local x 3 gives "Spike3".
            spikeID += _transform.localPosition.x;
            Player.DeathComponent[0] = locale;
            Player.DeathComponent[1] = spikeID;
            Player.CauseOfDeath = cause;
        }
    }

    /// <summary>
    /// Bone death plays only when this obstacle's PointAwarder has already paid out and the player
    /// is dead. Otherwise a clip chosen by player state plays, and arm clips then chain into their
    /// loop variant.
    /// </summary>
    public void ZombieDeathAnimation(Player player)
    {
        switch (_deathType)
        {
            case DeathType.KillZombieArm:
                if (_pAward.IsSpent && player.IsDead)
                {
                    _anim.Play("zombieBoneDeath");
                }
                else
                {
                    var clipName = GetAnimationClip("zombieHandDeath", player.CurrentPlayerState);
                    var animName = GetAnimationClip("zombieHandDeathLoop", player.CurrentPlayerState);
                    _anim.Play(clipName);
                    StartCoroutine(PlayAfterAnimationEnd(clipName, animName));
                }
                break;
            case DeathType.KillZombieArmCeiling:
                if (_pAward.IsSpent && player.IsDead)
                {
                    _anim.Play("zombieBoneDeath");
                }
                else
                {
                    var clipName = GetAnimationClip("zombieHandDeathUpside", player.CurrentPlayerState);
                    var animName = GetAnimationClip("zombieHandDeathUpsideLoop", player.CurrentPlayerState);
                    _anim.Play(clipName);
                    StartCoroutine(PlayAfterAnimationEnd(clipName, animName));
                }
                break;
            case DeathType.KillZombieTorso:
                if (_pAward.IsSpent && player.IsDead)
                {
                    _anim.Play("zombieBoneDeath");
                }
                else
                {
                    _anim.Play(GetAnimationClip("zombieDeathTorso", player.CurrentPlayerState));
                }
                break;
            case DeathType.KillZombieInvisible:
                // An invisible zombie has no visible sprite, so its reaction plays on the
                // right-hand neighbour's animator; _right is set only when DetermineSprite ran.
                if (_pAward.IsSpent && player.IsDead)
                {
                    _right.Anim.Play("zombieBoneDeath");
                }
                else
                {
                    _right.Anim.Play(GetAnimationClip("zombieDeath", player.CurrentPlayerState));
                }
                break;
        }
    }

    /// <summary>
    /// Waits one frame before polling, so the clip that was just started counts as playing;
    /// otherwise the loop clip could replace it at once.
    /// </summary>
    IEnumerator PlayAfterAnimationEnd(string currentAnimation, string nextAnimation)
    {
        yield return null;
        while (_anim.IsPlaying(currentAnimation))
        {
            yield return null;
        }

        _anim.Play(nextAnimation);
    }

    /// <summary>
    /// Adds the suffix for the player's current state; for example, "zombieDeath" in Undies gives
    /// "zombieDeath_undies". Other states log an error and fall back to the bare name.
    /// </summary>
    string GetAnimationClip(string baseClipName, PlayerState state)
    {
        switch (state)
        {
            case PlayerState.Normal:
                return baseClipName;

            case PlayerState.Transition:
                return baseClipName + "_suit";

            case PlayerState.Undies:
                return baseClipName + "_undies";

            default:
                Debug.LogError("PlayerState is not Normal, Transition, or Undies when colliding with " + name);
                return baseClipName;
        }
    }
}
