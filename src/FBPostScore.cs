/*
 * Handles a button that logs the player into FB with basic_info and publish_actions when needed,
 * waits for the login screen to hand focus back, and then starts the screenshot post if the player
 * is logged in. Whether publish permissions were ever requested is stored in PlayerPrefs, so an
 * already logged-in player goes through login again only if they were never requested.
 */
using UnityEngine;
using System.Collections;
using Facebook; 
using System.Collections.Generic;

public class FBPostScore : UIButton
{
	public override void ClickEvent ()
	{
		transform.parent.audio.Play ();
		
		if (FB.IsLoggedIn)
		{
			List<string> permissions = new List<string> {"basic_info", "publish_actions"};
			StartCoroutine (TryToPostScreenshot (permissions, !_requestedPublishActions));
		}
		else
		{
			List<string> permissions = new List<string> {"basic_info", "publish_actions"};
			StartCoroutine (TryToPostScreenshot (permissions, true));
		}
	}
	
	private bool _requestedPublishActions
	{
		get
		{
			return PlayerPrefs.GetInt ("requestedPublishActions", 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt ("requestedPublishActions", value?1:0);
		}
	}
	
	private IEnumerator TryToPostScreenshot (List<string> requestedPermissions, bool loginFirst = false) 
	{
		if (loginFirst)
		{
			if (!_requestedPublishActions)
			{
				_requestedPublishActions = true;
			}
			
			UpsightManager.CustomEvent("Begin_Share_Button", "Social_Media", null, "Facebook", "Login");
			
			// Joins the list into one comma-separated string, so {basic_info, publish_actions}
			// becomes basic_info,publish_actions. The list must hold at least one entry.
			string permissions = requestedPermissions[0];
			for (int i = 1; i < requestedPermissions.Count; i++)
			{
				permissions += "," + requestedPermissions[i];
			}
			SocialMediaManager.Instance.FBLogin(permissions, false);
			// Holds this coroutine until OtherAppFocus clears, so the IsLoggedIn check below sees
			// the result of the login.
			yield return StartCoroutine(WaitForFocus());
		}
		
		if (FB.IsLoggedIn)
		{
			UpsightManager.CustomEvent("Begin", "Social_Media", null, "Facebook", "Share");

			StartCoroutine(SocialMediaManager.Instance.FBPostScreenshot());
		}
	}
	
	private IEnumerator WaitForFocus ()
	{
        yield return null;
		while (SocialMediaManager.Instance.OtherAppFocus)
		{
			yield return null;
		}
	}

	private bool HasThesePermissions (List<string> requestedPermissions)
	{
		if (SocialMediaManager.Instance.GrantedPermissions != null)
		{
			int grantedPerms = 0;
			foreach (KeyValuePair<string, object> grantedPermission in SocialMediaManager.Instance.GrantedPermissions)
			{
				foreach (string requestedPermission in requestedPermissions)
				{
					Debug.Log ("Requested Permission = " + requestedPermission + 
					           " granted permission " + grantedPermission.Key + ".  Is it granted? " + 
							   (grantedPermission.Value.ToString() == "granted"));
				
					// Counts a match only when the key equals the requested name and the value
					// prints as granted. It returns true as soon as the count reaches the number
					// of requested permissions.
					if (grantedPermission.Key == requestedPermission && grantedPermission.Value.ToString() == "granted")
					{
						grantedPerms++;
					}
				
					if (grantedPerms == requestedPermissions.Count)
					{
						return true;
					}
				}
			}
		}
		return false;
	}
}
