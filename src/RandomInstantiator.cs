/*
 * Holds serializable prefab-and-position entries, weighted options, and a component that picks one
 * option by difficulty. SetToDifficulty sums the curve weights, scales the sum by Random.value,
 * and subtracts weights in order until it reaches zero. It then passes the chosen targets to the
 * LevelComponent on the same object, which instantiates them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GoPosition
{
	public GameObject GObj;
	public Vector3 Position;
}

[System.Serializable]
public class InstantiateOption
{
	public GoPosition[] Targets;
	public AnimationCurve ChanceProfile = AnimationCurve.Linear(0, 1, 1, 1);
	
	public float Chance(float difficulty)
	{
		return ChanceProfile.Evaluate(difficulty);
	}

	/// <summary>
	/// Instantiates each target under parent after 0 to 2 random frames and records each clone in
	/// addedObjects.
	/// </summary>
	public IEnumerator Spawn(Transform parent, List<GameObject> addedObjects)
	{
		if(Targets != null && Targets.Length > 0){
			foreach(GoPosition g in Targets){
				int timer = Random.Range(0, 3);				
				while(timer > 0){
					yield return null;
					timer--;
				}

				GameObject clone = Object.Instantiate(g.GObj) as GameObject;
                clone.transform.parent = parent;
                clone.transform.localPosition = g.Position;


                addedObjects.Add(clone);
			}
		}
	}
}

public class RandomInstantiator : MonoBehaviour {
	[SerializeField]
	InstantiateOption[] _InstantiateOptions = new InstantiateOption[]{ new InstantiateOption() };

	List<GameObject> _destroyUponDisable = new List<GameObject>();

	public void SetToDifficulty(float difficulty)
	{
		float chanceDenominator = 0;

		foreach (InstantiateOption option in _InstantiateOptions) {
			chanceDenominator += option.Chance(difficulty);
		}		
		
		chanceDenominator *= Random.value;
		
		InstantiateOption selectedEntry = null;
		
		foreach (InstantiateOption option in _InstantiateOptions) {
			selectedEntry = option;
			chanceDenominator -= option.Chance(difficulty);
			
			// If all weights are zero, the scaled sum is zero and the first option is picked at
			// once.
			if(chanceDenominator <= 0)
				break;
		}

		if(selectedEntry != null)
		{
			GetComponent<LevelComponent>().AddToSpawn(selectedEntry.Targets);
		}
	}

	/// <summary>
	/// Clearing the list after destroying its objects stops a later disable from destroying them
	/// again.
	/// </summary>
	void OnDisable()
	{
		foreach(GameObject o in _destroyUponDisable)
		{
			GameObject.Destroy(o);
		}

		_destroyUponDisable.Clear();
	}
}
