/*
 * Shows one result slot in the result popup: OnSetData fills the icon, the name and the rare pet
 * effect, and OnShowLigght flashes the light sprite that Start hid by zeroing its scale and alpha.
 */
using System.Collections;
using UnityEngine;
using Lobby.Inventory;
using Lobby.GambleBox.UIStruct;

public class GambleGetItemContents : MonoBehaviour
{
	public UILabel      itemName;
	public ItemSlot     itemSlot;
    public GameObject   itemLight;
	public GameObject RareSummonEffect;

	private void Start()
	{
		itemLight.transform.localScale = Vector3.zero;
		itemLight.GetComponent<UIWidget>().alpha = 0;
	}

	public void OnSetData(ResultOfGambleBox _data)
	{
		SlotData slotData = new SlotData(new KritikaMobile.Network.Model.InventoryModel { itemId = _data.ItemId, enhanceLevel = _data.EnhanceLevel, count = _data.Count });
		slotData.Part = StaticData.ItemData.Equip.PartType.NONE;

		itemSlot.SetItemSlotInfo(slotData);

		itemName.text   = _data.Name;

		// For gold results, the name label shows the localized gold text with the count instead of
		// the item name.
		if (_data.ItemId == StaticData.StaticdataConstants.GOLD)
			itemName.text = string.Format(Locale.Locale.Localize("UI.GambleBox.Item.GetGold"), _data.Count.ToString());	
		
		// For every other result the effect is switched off explicitly, so a slot reused for a
		// later result does not stay lit.
		if(RareSummonEffect != null)
		{	
			if(slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.PET)	
			{
				if(slotData.itemData.Grade == StaticData.ItemData.ItemGrade.Rare ||
					slotData.itemData.Grade == StaticData.ItemData.ItemGrade.Legendary ||
					slotData.itemData.Grade == StaticData.ItemData.ItemGrade.Superior)
				{
					RareSummonEffect.SetActive(true);
				}
				else
				{
					RareSummonEffect.SetActive(false);
				}
			}
			else
			{
				RareSummonEffect.SetActive(false);
			}
		}
	}

	public void OnShowLigght()
	{
		StartCoroutine(LightOn(0.2f));
	}

	/// <summary>
	/// The light rises to alpha 0.6 and scale 1.2 over 0.2 s; LightOff then waits 0.3 s and fades
	/// it to alpha 0 at scale 1 over 0.4 s.
	/// </summary>
	IEnumerator LightOn(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		TweenAlpha.Begin(itemLight, 0.2f, 0.6f).method = UITweener.Method.BounceOut;
		TweenScale.Begin(itemLight, 0.2f, new Vector3(1.2f,1.2f,1f)).method = UITweener.Method.EaseInOut;
		StartCoroutine(LightOff(0.3f));
	}
	IEnumerator LightOff(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		TweenAlpha.Begin(itemLight, 0.4f, 0f).method = UITweener.Method.EaseIn;
		TweenScale.Begin(itemLight, 0.4f, Vector3.one).method = UITweener.Method.EaseIn;
	}
}
