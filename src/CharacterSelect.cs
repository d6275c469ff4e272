/*
 * Passes the character list on to the selection list controller, but only when a reload is
 * requested. If the player and inventory managers are ready, the entry matching the current
 * character's id is updated first. Its inventory is rebuilt from equipment except pets, socket
 * gems and meteor equipment, and its stamina is copied from the current character.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSelect : MonoBehaviour 
{
	public CharacterSelectListController selectList;

	public void OnSetData ( List<CharInfo> _listData, string _name, bool isReload )
	{
		if ( !isReload )
			return;

		if(SingletonMonoBehaviour<PlayerManager>.IsInit && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null // 캐릭터 선택 화면에서 castle data를 가져온다.
			&& SingletonMonoBehaviour<InventoryManager>.IsInit	// 더이상 캐릭터 선택화면에서 security validation을 실패하지 않음.
		) {
			for(int i = 0;i < _listData.Count;i++) 
			{
				CharInfo info = _listData[i];
				if(info.id.Equals(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id)) {
					List<Lobby.Inventory.SlotData> rawInventory = new List<Lobby.Inventory.SlotData>();
					SingletonMonoBehaviour<InventoryManager>.Instance.GetEquipmentsExceptPet(ref rawInventory);
					SingletonMonoBehaviour<InventoryManager>.Instance.GetSocketGems(ref rawInventory);
					rawInventory.AddRange(SingletonMonoBehaviour<InventoryManager>.Instance.GetMeteorEquipments(info));
					info.inventory = SingletonMonoBehaviour<GameUtilManager>.Instance.ConvertToInventoryModel(rawInventory);
					info.stamina = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina;
					break;
				}
			}
		}

		// Runs even when no entry matched or the managers were not ready.
		selectList.OnSetListData ( _listData, _name );
	}

	public void OnCharacterListDeselect()
	{
		selectList.OnCharacterListDeselect();
	}

	void SendPopupOk()
	{
		UICharacterManager.Instance.UI_TypeName ();	
	}
}
