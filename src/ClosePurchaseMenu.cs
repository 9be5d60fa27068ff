/*
 * Logs the hide event and deactivates the assigned purchase menu object when clicked.
 */
using UnityEngine;

public class ClosePurchaseMenu : UIButton
{
	[SerializeField] private GameObject _purchaseMenu;
	
	public override void ClickEvent()
	{
		FlurryCombo.Instance.LogEvent( "PowerUp_Menu_Hide" );
		UpsightManager.CustomEvent( "Hide", "Power_Up_Menu" );
		_purchaseMenu.SetActive( false ); 
	}
}
