/*
 * Buys one power suit with gems when clicked.
 */
using UnityEngine;

public class GemPurchasePowerUp : UIButton
{
	private int _powerUpPrice = 100;
	
	public override void ClickEvent()
	{
		// With too few gems the click does nothing. With 150 gems it leaves 50 and adds one suit.
		if( Interface.Instance.GemScore >= _powerUpPrice )
		{
			FlurryCombo.Instance.LogEvent( "Buy_Suit_Gems" );
			UpsightManager.CustomEvent( "Buy_Suit_Gems", "Power_Up_Menu" );
			Interface.Instance.GemScore -= _powerUpPrice;
			Interface.Instance.PowerSuitCount ++;
		}
	}
}
