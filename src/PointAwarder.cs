/*
 * Lives as a child trigger on a DeadlyObstacle and pays out once, when the player passes through
 * it. A plain spike flashes a pulse in the combo level's colour, plays the level's sound and takes
 * on that colour. Zombie arms and bodies swap to bone sprites and burst into blood. Reset restores
 * the colour, clears IsSpent and destroys the blood, so the obstacle can be reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(tk2dSpriteAnimator))]
public class PointAwarder : MonoBehaviour 
{
	#region SERIALIZABLE VARIABLES
	[SerializeField] private tk2dSprite _spikeSprite;
	[SerializeField] private tk2dSprite _pulseSprite;
	[SerializeField] private tk2dSpriteAnimator _pulseAnim;

	[SerializeField] private GameObject _blood;

    /// <summary>
    /// Serialized but not read in this class.
    /// </summary>
    [SerializeField] private Color _spentColor = new Color(0.333f, 0.333f, 0.333f, 1);
	#endregion

    /// <summary>
    /// Static and shared by all instances: the position of the awarder most recently entered while
    /// not yet spent.
    /// </summary>
    public static Vector3 CurrentPosition { get; private set; }
    public bool IsSpent { get; set; }
	#region PRIVATE VARIABLES
    private List<GameObject> _bloodParticles = new List<GameObject>();
    private Color _origColor;
    private DeadlyObstacle _obstacle;
    private int minObjects = 10;
    private int maxObjects = 15;
    private float minYForce = 800;
    private float maxXForce = 100;
    private float maxYForce = 1300;
	#endregion
	
	#region METHODS
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (!IsSpent)
        {
            // Keeps the colour from before any recolouring so Reset can restore it.
            _origColor = _spikeSprite.color;
            CurrentPosition = transform.position;
            if ((_obstacle = transform.parent.GetComponent<DeadlyObstacle>()) != null)
            {
                var player = other.gameObject.GetComponent<Player>();
                PointComboLevel level = null;
                // A player in Transition is breaking the obstacle instead, so no point is awarded.
                if (player != null && player.CurrentPlayerState != PlayerState.Transition)
                {
                    // When AwardPoint returns null, nothing happens and IsSpent stays false, so a
                    // later contact can still pay out.
                    if ((level = player.AwardPoint()) != null)
                    {
                        switch (_obstacle.ZType)
                        {
                            case ZombieType.None:
                                _pulseSprite.color = level.Color;
                                _pulseSprite.renderer.enabled = true;
                                // Removing the handler before adding it keeps exactly one
                                // OnClipEnd subscription however often the awarder fires.
                                _pulseAnim.AnimationCompleted -= OnClipEnd;
                                _pulseAnim.AnimationCompleted += OnClipEnd;
                                _pulseAnim.Play();

                                audio.clip = level.Sound;
                                audio.Play();
                                _spikeSprite.color = level.Color;
                                if (level.Level > 5)
                                {
                                    SocialMediaManager.Instance.UnlockAchievement(Achievement.WhateverFloatsYourGoat, true, false);
                                }
                                break;

                            case ZombieType.Arm:
                                _obstacle.Anim.Stop();
                                _obstacle.ObstacleSprite.SetSprite("zombieArmBone");
                                StartCoroutine(SpawnBlood(_obstacle.ObstacleDeathType == DeathType.KillZombieArmCeiling));
                                SoundManager.Instance.Play(level.ZombieSound, false);
                                break;
                            
                            case ZombieType.Body:
                                _obstacle.Anim.Stop();
                                _obstacle.ObstacleSprite.SetSprite("zombieBone");
                                StartCoroutine(SpawnBlood());
                                SoundManager.Instance.Play(level.ZombieSound, false);
                                break;
                            
                            case ZombieType.Invisible:
                                SoundManager.Instance.Play(level.ZombieSound, false);
                                break;
                        }

                        // Set only after a successful award, so each obstacle pays out at most
                        // once until Reset.
                        IsSpent = true;
                    }
                }
            }
        }
	}

    public IEnumerator SpawnBlood(bool onCeiling = false)
    {
        // The int overload excludes its maximum, giving 10–14 particles.
        int bloodCount = UnityEngine.Random.Range(minObjects, maxObjects);

        _bloodParticles = new List<GameObject>(bloodCount);

        for (int i = 0; i < bloodCount; i++)
        {
            Vector3 pos = transform.position;
            // Ceiling blood starts 0.3–0.5 below the awarder and is pushed down with a fixed −400;
            // floor blood starts 0.3–0.5 above and is pushed up by 800–1300. Either way, sideways
            // force is ±100.
            pos.y += onCeiling ? UnityEngine.Random.Range(-0.3f, -0.5f) : UnityEngine.Random.Range(0.3f, 0.5f);
            pos.x += UnityEngine.Random.Range(-0.2f, 0.2f);
            _bloodParticles.Add(Instantiate(_blood, pos, Quaternion.identity) as GameObject);
            _bloodParticles[i].rigidbody2D.AddForce(new Vector2(UnityEngine.Random.Range(-maxXForce, maxXForce), UnityEngine.Random.Range(onCeiling ? -minYForce * 0.5f : minYForce, onCeiling ? -minYForce * 0.5f : maxYForce)));
            _bloodParticles[i].layer = LayerMask.NameToLayer("Blood");
            // Particles are parented to the awarder and also kept in _bloodParticles, so Reset can
            // destroy the latest batch.
            _bloodParticles[i].transform.parent = transform;
            var col = _bloodParticles[i].GetComponent<tk2dSprite>().color;
            col.a = UnityEngine.Random.Range(0.5f, 1);
            _bloodParticles[i].GetComponent<tk2dSprite>().color = col;
            // Yields after each odd index, spawning two particles per frame; for example, 12
            // particles take six frames.
            if (i % 2 == 1)
            {
                yield return null;
            }
        }
    }

    void OnClipEnd(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
    {
        // Hides the pulse once its clip ends, so the flash shows only during the animation.
        _pulseSprite.renderer.enabled = false;
    }

    public void Reset()
    {
        // Restores the colour only when spent, since _origColor is captured only on trigger.
        if (IsSpent)
        {
            _spikeSprite.color = _origColor;
        }
        IsSpent = false;

        if (_bloodParticles.Count > 0)
        {
            foreach (var blood in _bloodParticles)
            {
                Destroy(blood);
            }
        }
    }
	#endregion
}
