/*
 * On enable, shows the new mark for a new socket item or socket key, shows the event badge during
 * a socket enhancement event, and shows the enhancement stone level label only while at least one
 * stone ticket is held.
 */
using UnityEngine;

public class ShortCutButtonSocket : ShortCutButton
{
	public UILabel labelEnhancementStone;

	void OnEnable()
	{
		objectNew.SetActive( InventoryManager.Instance.HaveNewItem( StaticData.ItemData.InventoryTabType.SOCKET_TAB ) || PlayerManager.Instance.IsNewSocketkey );

		if( CheckEvent( GameEvent.GameEventType.SOCKET_ENHANCEMENT_SUCCESS_RATE ) )
		{
			objectEvent.SetActive(true);
		}

		if( InventoryManager.Instance.GetCharacterTicketCount("SOCKET_ENHANCEMENT_STONE") > 0 )
		{
			labelEnhancementStone.gameObject.SetActive(true);
			labelEnhancementStone.text = InventoryManager.Instance.GetCharacterTicketLevel("SOCKET_ENHANCEMENT_STONE").ToString();
		}
		else
		{
			labelEnhancementStone.gameObject.SetActive(false);
		}
	}
}
