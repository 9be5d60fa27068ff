/*
 * Starts buying the single listed product. It logs the start, begins the interface's focus wait,
 * and requests product data; the result is passed to IAPManager's completion handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPGoats : UIButton
{
	string[] products = new string[] { IAPManager.GOATSUIT };
	
	public override void ClickEvent()
	{
		FlurryCombo.Instance.LogEvent( "Begin_Purchase" );
		UpsightManager.CustomEvent( "Begin", "Power_Up_Menu", null, "Buy_Suit_Dollars" );
	
		// The focus wait is started before the request, so it is already running when the store
		// takes focus.
		StartCoroutine(Interface.Instance.WaitForFocus());
		IAP.requestProductData(products, products, new System.Action<List<IAPProduct>>( IAPManager.Instance.ProductRequestCompletion ));
	}
}
