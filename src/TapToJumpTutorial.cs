/*
 * On the first run, a Player entering the trigger is frozen and the game state is set to Hidden
 * while a hand animation plays. A click or tap then destroys the tutorial and restarts the player
 * in session.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TapToJumpTutorial : MonoBehaviour 
{
	[SerializeField] private GameObject _tutHand;
	[SerializeField] private GameObject _tutText;
	[SerializeField] private GameObject _tutOverlay;
	[SerializeField] private GameObject _tutParent;
	[SerializeField] private AnimationCurve _curve;
	
	private void OnTriggerEnter2D (Collider2D col)
	{
		if (Interface.Instance.TotalRuns == 1)
		{
			Player p;
			if ((p = col.GetComponent<Player>()) != null)
			{
		        StartCoroutine(TapTutorial(p));
			}
		}
	}

	private IEnumerator TapTutorial (Player player)
	{
		_tutHand.SetActive(true);
		_tutText.SetActive(true);
		_tutOverlay.SetActive(true);
		StartCoroutine(HandTap());
		player.CurrentPlayerState = PlayerState.Stopped;
		Interface.Instance.CurrentGameState = GameState.Hidden;
		// Presses during the first quarter second are ignored, so the tutorial stays up at least
		// that long.
		yield return new WaitForSeconds(.25f);
		while (!Input.GetMouseButtonDown(0))
		{
			yield return null;
		}
		Destroy(_tutParent);
		player.CurrentPlayerState = PlayerState.Normal;
		player.Begin(true);
		Interface.Instance.CurrentGameState = GameState.InSession;
	}
	
	private IEnumerator HandTap ()
	{
		float timer = 0;
		float duration = .66f;
		Transform trans = _tutHand.transform.GetChild(0);
		Vector3 eul = trans.localEulerAngles;
		// Runs until _tutHand is destroyed and compares as null. Each pass sweeps the child's x
		// angle along _curve from time 0 to 1 over 0.66 s.
		while (_tutHand != null)
		{
			while (_tutHand != null && timer < 1)
			{
				trans.rotation = Quaternion.Euler(new Vector3(_curve.Evaluate (timer), eul.y, eul.z));
				timer += (Time.deltaTime/duration);
				yield return null;
			}
			timer = 0;
			yield return null;
		}
	}
}
