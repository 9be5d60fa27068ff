/*
 * Picks a random gem colour on enable and passes it to the child effects. The first player contact
 * then counts the gem once, keeps a lifetime total in PlayerPrefs, checks gem achievements and
 * plays the collect effects.
 */
using System;
using UnityEngine;

public class GemCollect : MonoBehaviour
{
    [SerializeField] private string[] _gemColors;

    private Transform _transform;
    private bool _triggered;
    private GemEffect[] _collectEffects;
    private GameObject _sparkleEffect;
    private float _animDuration = 1f;

    /// <summary>
    /// The lifetime total is kept in PlayerPrefs under "GemsCollected", so it survives between
    /// sessions; each increment reads and then writes the stored value.
    /// </summary>
    private int _totalGemsCollected
    {
        get { return PlayerPrefs.GetInt("GemsCollected", 0); }
        set { PlayerPrefs.SetInt("GemsCollected", value); }
    }

    private void Awake()
    {
        _transform = transform;
        _collectEffects = GetComponentsInChildren<GemEffect>();
        _sparkleEffect = GetComponentInChildren<SpriteRandomizer>().gameObject;
    }

    private void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        // The int overload of Random.Range excludes its maximum, so every index is valid;
        // _gemColors must not be empty, or the index is out of range.
        var color = _gemColors[UnityEngine.Random.Range(0,_gemColors.Length)];

        GetComponent<tk2dSprite>().SetSprite(color);

        foreach (var collectEffect in _collectEffects)
        {
            collectEffect.SetGemColor(color, gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // _triggered stops one gem from counting twice when several player colliders, or repeated
        // contacts, enter the trigger.
        if (other.tag == "Player" && !_triggered)
        {
            _triggered = true;
            SoundManager.Instance.Play(other.GetComponent<Player>().GetGem, false);
            Interface.Instance.GemScore++;
            Interface.Instance.GemCollectThisRun++;
            _totalGemsCollected++;
            SocialMediaManager.Instance.CheckForGemCollectAchievement(_totalGemsCollected);
            StartEffect();
        }

        // Runs on every trigger contact, including non-player ones, and holds the shared gem score
        // at zero or above.
        if (Interface.Instance.GemScore <= 0)
        {
            Interface.Instance.GemScore = 0;
        }
    }

    private void StartEffect()
    {
        // Hides the idle sparkle before the child effects explode.
        _sparkleEffect.renderer.enabled = false;

        foreach (var collectEffect in _collectEffects)
        {
            StartCoroutine(collectEffect.Explode());
        }
    }
}
