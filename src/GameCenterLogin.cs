using UnityEngine;

public class GameCenterLogin : UIButton 
{
	private void Awake ()
	{
		#if UNITY_ANDROID
		gameObject.SetActive (false);
		#endif
	}
	
	public override void ClickEvent ()
	{
		Interface.Instance.LastLeaderboardLoaded = "gameCenter";
	}
}
