/*
 * Hosts a set of TooltipWindow children and shows whichever one accepts the item, falling back to
 * defaultTooltip. Both Show and Init run Process, which hides every child and then offers the slot
 * to each non-default window in child order. Show also clamps the tooltip onto the screen and
 * reparents it. Under the panel named Root Panel it also registers with BackKeyManager, so the
 * back key destroys it.
 */
using System;
using Lobby.Inventory;
using StaticData;
using UnityEngine;

public class Tooltip : PopupItemInfo.IPopupItemInfoModule, IBackKeyResponse {
	private const string ROOT_PANEL = "Root Panel";

	public TooltipWindow defaultTooltip;

	private bool isBackKeyObject = false;

	/// <summary> 툴팁 가로 사이즈 1/2 </summary>
	private static float HalfWidth = 203.5f;
	/// <summary> 툴팁 세로 사이즈 1/2 </summary>
	private static float HalfHeight = 203.5f;

	public void Show(string itemId, Transform parent) {
		this.Show (new SlotData(itemId), null, parent);
	}

	public void Show(ItemData itemInfo, Transform parent) {
		SlotData slot = new SlotData ();
		slot.itemData = itemInfo;

		this.Show (slot, null, parent);
	}

	private void Process(SlotData _itemSlotInfo, SlotData _gemInfo, bool enableClick)
	{
		Clear ();

		if (!gameObject.activeSelf)
			gameObject.SetActive (true);

		bool isSelectedTooltipAlready = false;
		// Clear has hidden every child, so only the first window whose Show accepts the slot
		// becomes visible; defaultTooltip is skipped here and used only when none accepts.
		foreach( Transform child in transform ) {
			TooltipWindow obj = child.gameObject.GetComponent<TooltipWindow>();
			if (obj != null) {
				if ((obj != defaultTooltip) && obj.Show (_itemSlotInfo, _gemInfo)) {
					child.gameObject.SetActive (true);
					isSelectedTooltipAlready = true;

					if (!enableClick) {
						BoxCollider boxCollider = child.GetComponent<BoxCollider> ();
						if (boxCollider != null)
							boxCollider.enabled = false;
					}

					break;
				}
			}
		}

		if (!isSelectedTooltipAlready) {
			defaultTooltip.Show (_itemSlotInfo, _gemInfo);
			defaultTooltip.gameObject.SetActive (true);

			if (!enableClick) {
				BoxCollider boxCollider = defaultTooltip.GetComponent<BoxCollider> ();
				if (boxCollider != null)
					boxCollider.enabled = false;
			}
		}
	}

	public void Show(SlotData _itemSlotInfo, SlotData _gemInfo, Transform parent)
	{
		if (_itemSlotInfo == null) {
			return ;
		}

		Process (_itemSlotInfo, _gemInfo, true);

		// 팝업창이 카메라의 보이는 영역안에 들어가도록 위치 조절
		Camera uiCamera = null;
		// Without the UI root or its camera, the parent's own position is used unchanged.
		Vector3 showPosition = parent.position;

		GameObject rootGameObject = GameObject.Find("UI Root (2D)");
		if (rootGameObject) {
			uiCamera = rootGameObject.GetComponentInChildren<Camera> ();
			if (uiCamera != null) {
				// The screen position is clamped so the centre stays at least 203.5 from each
				// edge: on a 1280-wide screen x = 100 becomes 203.5 and x = 1200 becomes 1076.5.
				Vector3 calculatedPosition = uiCamera.WorldToScreenPoint (parent.position);
				float x = calculatedPosition.x;
				x = x < HalfWidth ? HalfWidth : x;
				x = x > Screen.width - HalfWidth ? Screen.width - HalfWidth : x;
				float y = calculatedPosition.y;
				y = y < HalfHeight ? HalfHeight : y;
				y = y > Screen.height - HalfHeight ? Screen.height - HalfHeight : y;

				showPosition = uiCamera.ScreenToWorldPoint (new Vector3(x, y, 0));
			}
		}

		// Process activated the object while isBackKeyObject was still false, so OnEnable pushed
		// nothing; the push is done here instead.
		if (parent.name == Tooltip.ROOT_PANEL) {
			isBackKeyObject = true;
			PushStack ();
		}

		// With a grandparent, the tooltip becomes the parent's sibling at the clamped world
		// position; otherwise it sits at the parent's origin and the clamped value goes unused.
		if (parent.parent != null) {
			transform.parent = parent.parent;
			transform.localScale = Vector3.one;
			transform.position = showPosition;
		} else {
			transform.parent = parent;
			transform.localScale = Vector3.one;
			transform.localPosition = Vector3.zero;
		}
	}

	void Clear()
	{
		foreach( Transform child in transform ) {
			child.gameObject.SetActive(false);
		}
	}
	
	public void CloseTooltip()
	{
		UnityEngine.Object.DestroyImmediate (gameObject);
	}

	/// <summary>
	/// In this path both the tooltip's collider and the chosen window's collider are disabled,
	/// nothing is repositioned, and the back key is ignored.
	/// </summary>
	public override bool Init( SlotData itemSlot )
	{
		if (itemSlot == null)
			return false;

		GetComponent<BoxCollider>().enabled = false;

		Process(itemSlot, null, false);
		return true;
	}

	void OnEnable()
	{
		this.PushStack ();
	}

	void OnDisable()
	{
		this.RemoveStack ();
	}

	public void PushStack() {
		if (this.isBackKeyObject) {
			SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup (this);
		}
	}

	public void RemoveStack() {
		if (this.isBackKeyObject && SingletonMonoBehaviour<BackKeyManager>.IsInit) {
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup (this);
		}
	}

	#region IBackKeyResponse implementation

	public void BackKeyResponse() {
		if (this.isBackKeyObject) {
			CloseTooltip ();
		}
	}

	#endregion
}
