/*
 * On wake, flips the sprite on each axis with even odds and rotates it to a random angle between 0
 * and 360 degrees.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class SpriteRandomizer : MonoBehaviour
{
    private void Awake()
    {
        var thisSprite = GetComponent<tk2dSprite>();
        thisSprite.FlipX = UnityEngine.Random.value > 0.5f;
        thisSprite.FlipY = UnityEngine.Random.value > 0.5f;
        thisSprite.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0f, 360f));
    }
}
