using System.Collections;
using UnityEngine;

/// <summary>
/// One shard of a gem's collect burst, a hidden child of the gem. It takes the gem's colour, flies
/// out from the gem while it fades, and the gem is gone once the burst is over.
/// </summary>
[RequireComponent(typeof(tk2dSprite))]
public class GemEffect : MonoBehaviour
{
	[SerializeField] private float _duration = 0.5f;
	[SerializeField] private float _distance = 1.5f;

	private GameObject _gem;

	private void Awake()
	{
		renderer.enabled = false;
	}

	/// <summary>
	/// Called by the gem as it comes alive, which may be before this shard's own Awake.
	/// </summary>
	public void SetGemColor(string color, GameObject gem)
	{
		GetComponent<tk2dSprite>().SetSprite(color);
		_gem = gem;
	}

	public IEnumerator Explode()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		_gem.renderer.enabled = false;
		renderer.enabled = true;
		Vector3 start = transform.localPosition;
		Vector3 direction = start == Vector3.zero ? Vector3.up : start.normalized;
		Color color = sprite.color;
		for (float timer = 0; timer < 1f; timer += Time.deltaTime / _duration)
		{
			transform.localPosition = start + direction * (_distance * timer);
			color.a = 1f - timer;
			sprite.color = color;
			yield return null;
		}
		Destroy(_gem);
	}
}
