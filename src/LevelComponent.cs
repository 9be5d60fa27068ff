/*
 * Places a level piece by its start and end anchors and spawns its child prefabs across frames.
 * Start spawns the permanent set only when no RandomInstantiator is attached. Otherwise AddToSpawn
 * spawns the permanents and then the extra set. When a batch finishes, each DeadlyObstacle below
 * is notified.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class LevelComponent : MonoBehaviour
{
	[SerializeField]
	GoPosition[] _permanents;

	[SerializeField]
	Vector3 _startPoint = new Vector3(0, 0);
	[SerializeField]
	Vector3 _endPoint = new Vector3(1, 0);

	/// <summary>
	/// For example, a start y of 0 and an end y of 2.4 round to 2.
	/// </summary>
	public int ShiftY {
		get{
			return Mathf.RoundToInt(_endPoint.y - _startPoint.y);
		}
	}

	public Vector3 WorldStartPoint {
		get{
			return transform.position + _startPoint;
		}
	}

	public Vector3 WorldEndPoint {
		get{
			return transform.position + _endPoint;
		}
	}

	void Start()
	{
		if(GetComponent<RandomInstantiator>() == null)
		{
			StartCoroutine(Spawn(_permanents));
		}
	}

	public void AddToSpawn(GoPosition[] kids)
	{
		StartCoroutine(Spawn(_permanents, kids));
	}

	IEnumerator Spawn(params GoPosition[][] babies)
	{
		foreach(GoPosition[] gps in babies){
			foreach(GoPosition g in gps)
			{
				// Each object waits one frame plus 0 to 2 more, because the integer Random.Range
				// excludes 3.
				yield return null;
				int timer = Random.Range(0, 3);
				
				while(timer > 0){
					yield return null;
					timer--;
				}
				GameObject clone = Instantiate(g.GObj) as GameObject;
				clone.transform.parent = this.transform;
				clone.transform.localPosition = g.Position;
			}	
		}

		foreach(DeadlyObstacle d in GetComponentsInChildren<DeadlyObstacle>())
		{
			d.AllSpikesInstantiated();
		}
	}

	public void SetToPoint(Vector3 start)
	{
		// Subtracting the local start point puts WorldStartPoint exactly on start.
		transform.position = start - _startPoint;
	}

	public void ResetPointAwarders()
	{
		foreach(PointAwarder p in GetComponentsInChildren<PointAwarder>())
		{
			p.Reset();
		}
	}

	void OnDrawGizmos()
	{
		Vector3 pos = transform.position;
		Gizmos.DrawWireSphere(pos + _startPoint, 0.25f);
		Gizmos.DrawWireSphere(pos + _endPoint, 0.25f);
	}
}
