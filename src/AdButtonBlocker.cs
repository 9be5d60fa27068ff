/*
 * Sizes this object as a 320 by 50 banner in world units, scales it by the ad view's reported
 * height over 50, and centres it on the bottom edge of the main camera's view.
 */
using UnityEngine;

public class AdButtonBlocker : MonoBehaviour {
    int adWidth = 320;
    int adHeight = 50;

    void Start () {
        transform.localScale = new Vector3(adWidth / ConversionManager.Instance.PixelsPerUnit, adHeight / ConversionManager.Instance.PixelsPerUnit, 0);
        transform.localScale *= AdMobAndroid.getAdViewHeight() / adHeight;

        Vector3 viewportPos = new Vector3(0.5f, 0, 5);
        transform.position = Camera.main.ViewportToWorldPoint(viewportPos);
    }
}
