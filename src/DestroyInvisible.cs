/*
 * Destroys this game object once no camera renders it any longer.
 */
using UnityEngine;

public class DestroyInvisible : MonoBehaviour {
        
	void OnBecameInvisible() {
		// Destroys the whole object, not just this component.
		Destroy(gameObject);
	}
}
