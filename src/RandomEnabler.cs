/*
 * Activates the targets of one option, picked by weighted chance at a difficulty. The first pass
 * turns every target off and sums the curve weights. The second pass subtracts weights from the
 * sum scaled by Random.value until it reaches zero.
 */
using UnityEngine;

public class RandomEnabler : MonoBehaviour {
	[SerializeField]
	EnableOption[] _enableOptions = new EnableOption[]{ new EnableOption() };

	public void SetToDifficulty(float difficulty)
	{
		float chanceDenominator = 0;

		foreach (EnableOption option in _enableOptions) {
			option.Toggle(false);
			chanceDenominator += option.Chance(difficulty);
		}		
		
		chanceDenominator *= Random.value;
		
		EnableOption selectedEntry = null;
		
		foreach (EnableOption option in _enableOptions) {
			selectedEntry = option;
			chanceDenominator -= option.Chance(difficulty);
			
			// For example, weights 1 and 3 with Random.value 0.5 give 2; subtracting 1 leaves 1,
			// subtracting 3 goes negative, so the second option wins.
			if(chanceDenominator <= 0)
				break;
		}

		if(selectedEntry != null)
			selectedEntry.Toggle(true);
	}

	[System.Serializable]
	public class EnableOption
	{
		public GameObject[] Targets;
		public AnimationCurve ChanceProfile = AnimationCurve.Linear(0, 1, 1, 1);

		public float Chance(float difficulty)
		{
			return ChanceProfile.Evaluate(difficulty);
		}

		public void Toggle(bool active)
		{
			if(Targets != null && Targets.Length > 0){
				foreach(GameObject g in Targets){
					g.SetActive(active);
				}
			}	
		}
	}
}
