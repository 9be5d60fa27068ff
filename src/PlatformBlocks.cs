/*
 * Swaps the ground art at night and keeps the block in Interface's BlocksOnScreen list while it is
 * visible, removing it when it goes off screen or is destroyed; setting _addQueue to false opts
 * the block out of that tracking.
 */
using UnityEngine;

public class PlatformBlocks : MonoBehaviour
{
    [SerializeField] private bool _addQueue = true;
	
    /// <summary>
    /// At night, switches the tiled ground sprite to the zombie ground art.
    /// </summary>
    private void OnEnable()
    {
        if (DayTimeTracker.Instance != null && DayTimeTracker.Instance.MoonIsOut())
        {
            GetComponent<tk2dTiledSprite>().SetSprite("ground_zombie");
        }
    }

    void OnBecameVisible()
    {
        if (_addQueue && Interface.Instance.BlocksOnScreen != null
            && !Interface.Instance.BlocksOnScreen.Contains(gameObject))
        {
            Interface.Instance.AddBlock(gameObject);
        }
    }

    void OnBecameInvisible()
    {
        if (_addQueue && Interface.Instance.BlocksOnScreen != null)
        {
            Interface.Instance.BlocksOnScreen.Remove(gameObject);
        }
    }

    /// <summary>
    /// Also removes the block on destroy, since a destroyed block may never get OnBecameInvisible
    /// and would otherwise linger in the list.
    /// </summary>
    void OnDestroy()
    {
        if (_addQueue && Interface.Instance.BlocksOnScreen != null)
        {
            Interface.Instance.BlocksOnScreen.Remove(gameObject);
        }
    }
}
