/*
 * Close button for the daily prize menu: each time it is enabled it grows from nothing to 1.5
 * times its size over 0.66 seconds along a curve, and a click destroys the whole menu object.
 */
using UnityEngine;
using System.Collections;

public class DailyPrizeExit : UIButton {
    [SerializeField]
    private AnimationCurve   _curve;
    [SerializeField]
    private GameObject       _menuDaily;

    private Transform   _transform;

    public override void OnEnable() {
        // The base call hooks the click events; without it ClickEvent would never fire.
        base.OnEnable();
        _transform = transform;
        StartCoroutine(GrowIntoPlace());
    }

    public override void ClickEvent() {
        Destroy(_menuDaily);
    }
    
    private IEnumerator GrowIntoPlace() {
        float timer     = 0f;
        float duration  = 0.66f;
        while(timer < 1f) {
            _transform.localScale = Vector3.Slerp(Vector3.zero, new Vector3(1.5f, 1.5f, 1f) * _curve.Evaluate(timer), timer);
            timer += Time.deltaTime / duration;
            yield return null;
        }
    }
}
