/*
 * Speeds up game time with the player's x position during a session and resets it to 1 otherwise;
 * with the default curve, x 0 gives 1 and x 500 gives 1.125.
 */
using UnityEngine;

public class TimeScaleManager : MonoBehaviour {
	private Transform _target;
	
	[SerializeField]
	private AnimationCurve	_timeScaleProfile	= AnimationCurve.Linear(0f, 1f, 1000f, 1.25f);

	private void LateUpdate() {
		if (_target == null) {
				_target = GameObject.FindWithTag("Player").transform;
		}

		if (Interface.Instance.CurrentGameState.Equals(GameState.InSession)) {
			Time.timeScale = _timeScaleProfile.Evaluate(_target.position.x);
		}
		else {
			Time.timeScale = 1f;
		}
	}

}
