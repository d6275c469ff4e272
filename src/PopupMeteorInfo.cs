/*
 * Shows the detail popup for one meteor and forwards equip, unequip, sell, evolve and reidentify
 * requests to UIMeteorManager, hiding after each. Set chooses which buttons in buttonArr appear
 * from the slot's set state, K coin value, grade and lock, then repositions the left grid with
 * inactive buttons skipped. The collider helpers switch the touch area between a large box at the
 * origin and a smaller enhance-mode region.
 */
using UnityEngine;
using KritikaMobile;
using Lobby;
using StaticData;

public class PopupMeteorInfo : PopupWindow, IBackKeyResponse
{
	public ItemSlot itemSlot;
	public GameObject topTitle;
	public UILabel labelTopTitle;
	public MeteorDetailInfo detailInfo;
	public UILabel sellLabel;
	public UILabel sellLabelKCoin;
	public UISprite sprLeftMenu;
	public UIGrid leftGrid;
	public GameObject LeftMenu;
	public GameObject[] buttonArr;
	public GameObject lockMenu;
	public GameObject buttonLock;

	public Inventory.SlotData slotData {get;set;}

	private int[] leftMenuHArr = new int[]{542, 650};
	private int[] leftMenuYArr = new int[]{198, 281};

	void Awake()
	{
		sprLeftMenu = LeftMenu.GetComponent<UISprite>();
	}

	public void SetLock(bool value)
	{
		lockMenu.SetActive(value);
	}

	public void ShowMenu(bool value)
	{
		LeftMenu.SetActive(value);
	}

	public void Set(Inventory.SlotData _slotData)
	{
		slotData = _slotData;

		// The sell price is indexed by the grade's enum value, so MeteorSellPriceList needs an
		// entry for each grade reached.
		sellLabel.text = StaticDataManager.Instance.constants.MeteorSellPriceList[(int)slotData.itemData.Grade].ToString();
		detailInfo.SetData(_slotData, true, true);

		// Meteors in the current set show index 1 instead of 0 and hide 5 and 6.
		if(slotData.IsMeteorCurrentSet)
		{
			buttonArr[0].SetActive(false);
			buttonArr[1].SetActive(true);
			buttonArr[5].SetActive(false);
			buttonArr[6].SetActive(false);

			labelTopTitle.text = Locale.Locale.Localize("UI.Inven.EquippedItem");
		}
		else
		{
			// A value of "0" shows index 5 unless the current character has the meteor equipped.
			// Any other value shows index 6 with that value in sellLabelKCoin.
			string value = InventoryManager.Instance.getKCoinCount(slotData.UniqueId);
			if(value == "0")
			{
				buttonArr[5].SetActive(slotData.MeteorEquippedCharacterId != PlayerManager.Instance.currentCharacterInfo.id);
				buttonArr[6].SetActive(false);
			}
			else
			{
				buttonArr[5].SetActive(false);
				sellLabelKCoin.text = value;
				buttonArr[6].SetActive(true);
			}
			buttonArr[0].gameObject.SetActive(true);
			buttonArr[1].gameObject.SetActive(false);
			topTitle.SetActive(false);
		}

		// Superior meteors hide indexes 3 and 4 and show 7. Every other grade does the reverse.
		bool activeMoveBtn = _slotData.itemData.Grade == ItemData.ItemGrade.Superior ? false : true;
		bool activeEvolveBtn = activeMoveBtn;

		buttonArr[3].SetActive(activeMoveBtn);
		buttonArr[4].SetActive(activeEvolveBtn);
		buttonArr[7].SetActive(!activeEvolveBtn);

		// Lock Button
		buttonLock.SetActive(true);
		// The toggle state is the inverse of isLock.
		buttonLock.GetComponent<LockButtonToggle>().SetState(!_slotData.isLock);
		SetLock(false);
		// hideInactive makes Reposition skip the buttons hidden above.
		leftGrid.hideInactive = true;
		leftGrid.Reposition();
	}

	public void RequestEquip()
	{
		UIMeteorManager.Instance.RequestEquipMeteor(slotData);
		Hide();
	}

	public void RequestUnequip()
	{
		UIMeteorManager.Instance.RequestUnequipMeteor(slotData.UniqueId);
		Hide();
	}

	public void RequestSell()
	{
		// A locked meteor is not sold. A one-button popup shows instead, and this popup stays
		// open.
		if(slotData.isLock == true)
		{
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize("UI.Meteor.Enhance.PopupDisableMessage4"), 20);
			return;
		}

		UIMeteorManager.Instance.RequestSell(slotData);
		Hide();
	}

	public void RequestEvolve()
	{
		if(slotData.isLock == true)
		{
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize("UI.Meteor.Enhance.PopupDisableMessage3"), 20);
			return;
		}

		UIMeteorManager.Instance.RequestEvolveMeteor(slotData);
		Hide();
	}

	public void RequestReidentify()
	{
		UIMeteorManager.Instance.RequestReidentifyMeteor(slotData);
		Hide();
	}

	public void EnableCollider(bool enabled)
	{
		GetComponent<BoxCollider>().enabled = enabled;
		if (enabled)
		{
			// Enabling resets the box to 1400x1400 at the origin. SetColliderEnhanceMode changes
			// it to 550x530 centred at (-265, -75).
			GetComponent<BoxCollider>().size = new Vector3(1400, 1400, 1);
			GetComponent<BoxCollider>().center = new Vector3(0, 0, 0);
		}
	}

	public void SetColliderEnhanceMode()
	{
		GetComponent<BoxCollider>().size = new Vector3(550, 530, 1);
		GetComponent<BoxCollider>().center = new Vector3(-265, -75, 0);
	}

	public void UpdateMeteorInfo(Inventory.SlotData data)
	{
		detailInfo.UpdateMeteorInfo(data);
	}

	void OnHide()
	{
		Hide();
	}

	/// <summary>
	/// These empty overrides keep the base class's OnEnable and OnDisable bodies from running.
	/// </summary>
	protected override void OnEnable()
	{
	}

	protected override void OnDisable()
	{
	}

	#region IBackKeyResponse
	public void PushStack()
	{
	}

	public void RemoveStack()
	{
	}

	public void BackKeyResponse()
	{
	}
	#endregion
}
