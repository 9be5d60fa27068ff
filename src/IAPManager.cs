using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class IAPManager : MonoBehaviour {
	public const string GOATSUIT = "net.obmelor.letitgoat.bearsuit";
	public static IAPManager Instance;
#if UNITY_ANDROID

	private const string _androidPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
#endif

	void Awake()
	{		
		DontDestroyOnLoad(gameObject);
		Instance = this;
		
		// since iOS purchases dont require any public key to run, we can skip the choose relevant IAP UI.
		// In Android based tech, there is a need for public key and hence need to choosethe IAP UI.
		
#if UNITY_ANDROID
		
		IAP.init(_androidPublicKey);
		
#endif
	}

	public void PurchaseCompletion(bool didSucceed, string error)
	{
		Debug.Log(didSucceed ? "Purchase was successful" : "Purchase was not successful");

		if (didSucceed)
		{
			Interface.Instance.PowerSuitCount += 5;
			FlurryCombo.Instance.LogEvent("Purchase_Completed", false);
			UpsightManager.CustomEvent("Completed", "Power_Up_Menu", null, "Buy_Suit_Dollars");
		}
		else if(error != null)
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add("Error", error);
			FlurryCombo.Instance.LogEventWithParameters("Purchase_Error", dict);
			UpsightManager.CustomEvent(error,"Power_Up_Menu", null,"Buy_Suit_Dollars", "Error");
			Debug.LogError("Purchase error: " + error);
		}
		
		SocialMediaManager.Instance.OtherAppFocus = false;
	}
	
	
	public void ProductRequestCompletion(List<IAPProduct> products)
	{
		Utils.logObject(products);
		

		// immediately buy the first product if we got one
		if(products.Count > 0)
		{
#if UNITY_ANDROID
			IAP.purchaseConsumableProduct(GOATSUIT, PurchaseCompletion);
#endif
		}else{
			Debug.Log("No Products!");
			SocialMediaManager.Instance.OtherAppFocus = false;
		}
	}
}
