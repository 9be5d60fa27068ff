/*
 * Runs the claim of one day's reward. WeekEnabler adds this component at runtime, hands in the
 * scene objects through SetImportantObjects, then starts GetDailyReward. Until the claim, the glow
 * child pulses. The claim then waits out any zoom, credits gems and power suits, spawns the
 * enlarged reward, sparkle, check mark, text and particle burst, and finally shows the close
 * button. Rewards holds one day's amounts; on a day with gems, any power suits are still added but
 * are never shown.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Rewards {
    public int Gems;
    public int PowerSuits;
}

public class DailyRewardButton : UIButton {
    /// <summary>
    /// Where the check mark sits relative to this button; WeekEnabler uses the same offset for
    /// earlier days.
    /// </summary>
    private Vector3       _checkMarkLocalPlacement    = new Vector3(-.15f, -.7f, -.5f); 
    private Vector3       _bigRewardLocalPlacement    = new Vector3(0, 1.5f, -.2f);
    private float         _bigRewardScaleAmount       = 2f;

    private Rewards _myRewards;
    
    private GameObject      _checkMark;
    private GameObject      _closeButton;
    private GameObject      _gemBurst;
    private GameObject      _goatBurst;
    private GameObject      _anchoredParent;
    private GameObject      _rewardText;
    private GameObject      _sparkle;

    private AudioClip       _click;

    private tk2dSprite _glow;
    private Color transparent;

    private void Awake() {
        // Child 1 must be the glow sprite; child 0 is the reward graphic that GetDailyReward
        // clones.
        _glow = transform.GetChild(1).gameObject.GetComponent<tk2dSprite>();
        // Started by name so that GetDailyReward can stop it with StopCoroutine("Glow").
        StartCoroutine("Glow");
    }

    private IEnumerator Glow() {
        float timer = 0;
        float duration = .5f;
        // The sprite's starting colour is saved so the claim can restore it once the pulse stops.
        transparent = _glow.color;
        Color translucent = new Color(transparent.r, transparent.g, transparent.b, 0.6f);
        // Alpha climbs to 0.6 over half a second, then falls back, with no end; timer overshoots a
        // little past 1 and 0 before each turn.
        while(true) {
            while(timer < 1f) {
                _glow.color = Colorx.Slerp(transparent, translucent, timer);
                timer += Time.deltaTime / duration;
                yield return null;
            }
            while(timer > 0f) {
                _glow.color = Colorx.Slerp(transparent, translucent, timer);
                timer -= Time.deltaTime / duration;
                yield return null;
            }
        }
    }

    public override void ClickEvent() {
    }
    
    public void SetImportantObjects(GameObject anchoredParent, GameObject checkMark, GameObject closeButton, 
                                    GameObject gemBurst, GameObject goatBurst, GameObject rewardText, GameObject sparkle, 
                                    Rewards myRewards, AudioClip click) {
        _anchoredParent     = anchoredParent;
        _checkMark          = checkMark;
        _closeButton        = closeButton;
        _gemBurst           = gemBurst;
        _goatBurst          = goatBurst;
        _rewardText         = rewardText;
        _sparkle            = sparkle;
        _myRewards          = myRewards;

        _click              = click;
    }

    public IEnumerator GetDailyReward() {
        // Yields one frame before checking the zoom flag, then holds until ZoomTransitioner
        // reports no zoom.
        yield return null;
        while(ZoomTransitioner.Instance.Zooming) {
            yield return null;
        }
        StopCoroutine("Glow");
        _glow.color = transparent;
        Interface.Instance.CollectedDailyReward = true;
        // Turning the collider off stops any further clicks on this button.
        collider.enabled                        = false;
        SoundManager.Instance.Play(_click);
        GameObject bigReward        = Instantiate(transform.GetChild(0).gameObject) as GameObject;
        Transform bigTrans          = bigReward.transform;
        Transform anchorTrans       = _anchoredParent.transform;
        bigTrans.parent             = anchorTrans;
        bigTrans.localPosition      = _bigRewardLocalPlacement;
        // The clone is doubled, then multiplied by the anchored parent's x scale, so with a parent
        // at 1.1 it ends at 2.2 times its original scale.
        bigTrans.localScale        *= _bigRewardScaleAmount;
        bigTrans.localScale        *= anchorTrans.localScale.x; 
        // Gem days show the gem count, otherwise the power suit count; for example, Gems 0 and
        // PowerSuits 2 give "x 2".
        _rewardText.GetComponent<tk2dTextMesh>().text  =  "x " + (_myRewards.Gems > 0 ? _myRewards.Gems.ToString() : _myRewards.PowerSuits.ToString());
        _rewardText.SetActive(true);

        GameObject sparkleClone             = Instantiate(_sparkle) as GameObject; 
        sparkleClone.transform.parent       = anchorTrans;
        sparkleClone.transform.localPosition= new Vector3(0, 1.1f, -0.3f);
        sparkleClone.transform.localScale  *= anchorTrans.localScale.x;

        GameObject checkClone               = Instantiate(_checkMark) as GameObject;
        checkClone.transform.parent         = transform;
        checkClone.transform.localPosition  = _checkMarkLocalPlacement;
        checkClone.transform.localScale    *= anchorTrans.localScale.x;

        Interface.Instance.GemScore         += _myRewards.Gems;
        Interface.Instance.PowerSuitCount   += _myRewards.PowerSuits;

        GameObject partClone    = Instantiate((_myRewards.Gems > 0 ? _gemBurst : _goatBurst), 
            new Vector3(bigReward.transform.position.x, bigReward.transform.position.y, gameObject.transform.position.z - 1),
            Quaternion.identity) as GameObject;

        ParticleSystem prt      = partClone.GetComponent<ParticleSystem>();
        // Gem days emit one particle per gem; power suit days emit 40 per suit, so 2 suits emit
        // 80.
        prt.Emit(_myRewards.Gems > 0 ? _myRewards.Gems : _myRewards.PowerSuits * 40);
        // The close button appears only after the burst object has lived one particle lifetime and
        // been destroyed.
        yield return new WaitForSeconds(prt.startLifetime);
        Destroy(partClone);

        _closeButton.SetActive(true);
    }
}
