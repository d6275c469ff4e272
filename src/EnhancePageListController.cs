/*
 * Base page list for the enhance screens. It fills the visible slots from slotDataList for the
 * current page and marks slots whose data is disabled as equipped. In the Enhance tab it also
 * flags fully enhanced items, and in the combine scene it then tells UICombineManager that the
 * list changed.
 */
using UnityEngine;

/// <summary>
/// Enhance Page 关联
/// 接收或发送Page相关信息
/// </summary>
public class EnhancePageListController : PageListController
{
	public EnhancePageListController()
	{
	}

	protected override void setItemSlotList()
	{
		bool isMaxEnhanced = true;

		for (int i = 0; i < itemList.Count; i++)
		{
			int dataPos = ((currentPage - 1) * (Column * Row)) + i;
			if (dataPos >= slotDataList.Count)
				itemList[i].GetComponent<ItemSlot>().SetItemNull();
			else
			{
				ItemSlot itemSlot = itemList[i].GetComponent<ItemSlot>();
				itemSlot.SetItemSlotInfo(slotDataList[dataPos]);
				itemSlot.SetIsEquip(!slotDataList[dataPos].IsEnable);
				if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit && SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.Enhance)
				{
					// isMaxEnhanced is always true, so this is just the item's own max-enhance
					// result.
					bool isEnhanced = slotDataList[dataPos].isMaxEnhanced() == isMaxEnhanced;
					itemSlot.SetIsEnhance(isEnhanced);
				}
			}
		}

		if(Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_COMBINE){
			SingletonMonoBehaviour<UICombineManager>.Instance.OnSetNewItemList();
		}
	}

	/// <summary>
	/// A page past totalPage is clamped to it, so page 9 of 5 shows page 5, before the contents are
	/// rebuilt.
	/// </summary>
	public void SetPage(int page)
	{
		currentPage = page;
		if (currentPage > totalPage)
			currentPage = totalPage;
		setPageContents();
	}
}
