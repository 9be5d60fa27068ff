/*
 * Shows friends' profile pictures, names and high scores in fixed picture slots. A click plays a
 * sound and swaps this leaderboard for another assigned one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One leaderboard row. isPlayer marks the local user's row for highlighting.
/// </summary>
[System.Serializable]
public class Frenemy
{
	public string name = string.Empty;
	public Texture profilePic;
	public int highScore;
	public bool isPlayer = false;
}

public class SocialLeaderboard : UIButton
{
	[SerializeField] private AudioClip _click;
	
	//Other leaderboard to toggle active when pressed
	[SerializeField] private GameObject _enableThisLeaderboard;
	
	[SerializeField] private GameObject _nameScorePrefab;
	/// <summary>
	/// Each slot's child 0 must hold the name text and child 1 the score text; Awake caches both.
	/// </summary>
	[SerializeField] private GameObject[] _picture;
	GameObject[] _name;
	GameObject[] _score;
	
	List<Frenemy> _frenemies = new List<Frenemy>();
	
	[SerializeField] private Color _userNameColor;
	
	public List<Frenemy> Frenemies
	{
		get { return _frenemies; }
		set { _frenemies = value; }
	}
	
	public virtual void Awake()
	{
		Debug.Log( "SocialLeaderboard.Awake()  Begin" );
		
		_name = new GameObject[_picture.Length];
		_score = new GameObject[_picture.Length];
		for( int i = 0; i < _picture.Length; i++ )
		{
			_name[i] = _picture[i].transform.GetChild(0).gameObject;
			_score[i] = _picture[i].transform.GetChild(1).gameObject;
		}
		Debug.Log( "SocialLeaderboard.Awake()  End" );
	}
	
	/// <summary>
	/// Fills slots in list order, so frenemies must have no more entries than _picture has slots.
	/// Slots past the list end keep their old contents. A null profilePic leaves the slot's current
	/// texture.
	/// </summary>
	public virtual void RefreshFrenemies( List<Frenemy> frenemies )
	{
		for( int i = 0; i < frenemies.Count; i++ )
		{
			if( frenemies[i].profilePic != null )
				_picture[i].renderer.material.mainTexture = frenemies[i].profilePic;
			
			_name[i].GetComponent<tk2dTextMesh>().text = frenemies[i].name;
			if( frenemies[i].isPlayer )
				_name[i].GetComponent<tk2dTextMesh>().color = _userNameColor;
			else
				_name[i].GetComponent<tk2dTextMesh>().color = Color.white;
			// Commit applies the text and colour changes to the mesh.
			_name[i].GetComponent<tk2dTextMesh>().Commit();
			
			_score[i].GetComponent<tk2dTextMesh>().text = frenemies[i].highScore.ToString();
			_score[i].GetComponent<tk2dTextMesh>().Commit();
		}
	}
	
	public override void ClickEvent ()
	{
		SoundManager.Instance.Play( _click );

		if( _enableThisLeaderboard != null )
		{
			_enableThisLeaderboard.SetActive(true);
			// This object is deactivated after the other one is activated, so exactly one of the
			// two is shown.
			gameObject.SetActive(false);
		}
		else
		{
			Debug.LogError( "Other leaderboard not assigned" );
		}
	}
}
