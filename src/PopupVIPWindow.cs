/*
 * VIP level window. ShowPopupVIPWindow creates it from Resources or reuses the one found by name,
 * then Init reads the level count and the account's level and draws the level pages plus the
 * player's own level and progress gauge. currentVipLevel is the browsed level: the two info panels
 * show it and the next level, and the prev and next buttons move it. Enabling the window pushes it
 * onto the back-key stack and disabling removes it, so the back key closes it.
 */
using UnityEngine;
using Locale;
using StaticData;
using System.Text;

public class PopupVIPWindow : MonoBehaviour, IBackKeyResponse
{
    public enum ButtonType
	{
		Button_ChargeCash,
	}
	public GameObject buttonPrev;
	public GameObject buttonNext;
	public IncreaseprogressBar myVipLevelGauge;

	public UILabel labelMyVipLevel;
	public UILabel labelMyVipGauge;

	public VipLevelInfoController VipLevelInfo_0;
	public VipLevelInfoController VipLevelInfo_1;

	//TotalVipLevel
    private int totalLevel;
	//MyVipLevel
	private int myVipLevel;
	//CurrentVipLevelInfoWindow
	private int currentVipLevel;

	System.Text.StringBuilder builder = new System.Text.StringBuilder();

    void Start()
	{
	}

	void Update()
	{
	}

	/// <summary>
	/// The fixed name "PopupVIPWindow" is what later Find calls and the static Hide look up. A new
	/// instance is named, parented and initialised only when parent names an existing object; it is
	/// always placed at the origin with unit scale.
	/// </summary>
	public static void ShowPopupVIPWindow(string parent)
	{
		if (GameObject.Find("PopupVIPWindow") == null)
		{
			GameObject vipGo = (GameObject)GameObject.Instantiate(Resources.Load("UI/PopupVIPWindow"));
			if (!string.IsNullOrEmpty(parent)) 
			{
				GameObject parentGo = GameObject.Find(parent);
				if (parentGo != null) 
				{
					vipGo.name = "PopupVIPWindow";
					vipGo.transform.parent = parentGo.transform;
					vipGo.GetComponent<PopupVIPWindow>().Init();
				}
			}
			vipGo.transform.localScale = Vector3.one;
			vipGo.transform.localPosition = Vector3.zero;
		}
		else
		{
			GameObject 
			vipGo = GameObject.Find("PopupVIPWindow");
			vipGo.GetComponent<PopupVIPWindow>().Init();
		}
	}

	/// <summary>
	/// GameObject.Find only sees an active window with that name. Deactivating first runs OnDisable
	/// at once, leaving the back-key stack before Destroy takes effect at the end of the frame;
	/// HideWindow does the same for this instance.
	/// </summary>
	public static void Hide()
	{
		GameObject go = GameObject.Find("PopupVIPWindow");
		go.SetActive(false);
		Destroy(go);
	}

    public void HideWindow()
    {
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    public void Init()
    {
		// totalLevel is the number of VIP data entries; both the browsed level and the player's
		// level start at the account's level.
		totalLevel = StaticDataManager.Instance.vipStaticData.VipDataList.Count;
        myVipLevel = (int)AccountManager.Instance.vipLevel;
		currentVipLevel = myVipLevel;

		OnSetVipLevel(currentVipLevel);
		OnSetMyVipLevel();
    }

    void OnClickEvent(GameObject _go)
    {
        ButtonType type = (ButtonType)(System.Enum.Parse(typeof(ButtonType), _go.name));
        switch (type)
        {
            case ButtonType.Button_ChargeCash:
                {
                    // Opens the cash shop list under "Root Panel", then closes this window.
                    PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100);
                    HideWindow();
                    break;
                }
        }
    }

    /// <summary>
    /// The first panel shows the browsed level, the second the one after it. Prev hides at level 0.
    /// Next uses the count rounded down to even: 15 levels give 14, so Next shows while the level
    /// is under 13; 16 levels keep it up to level 14.
    /// </summary>
    private void OnSetVipLevel(int currentVipLevel)
    {
		VipLevelInfo_0.OnSetVipLevel(myVipLevel, currentVipLevel);
		VipLevelInfo_1.OnSetVipLevel(myVipLevel, currentVipLevel + 1);
	
		if (buttonPrev && buttonNext)
		{
			buttonPrev.SetActive(currentVipLevel != 0);


	        int totalLevel2 = totalLevel % 2 == 0 ? totalLevel : totalLevel - 1;

	        buttonNext.SetActive(currentVipLevel < totalLevel2 - 1);
		}
    }

    private void OnSetMyVipLevel()
    {
        // myVipLevel must index VipDataList. A negative RequiredExp marks the top level and fills
        // the gauge; otherwise the label reads "exp / required" and the gauge gets a percentage,
        // the float cast keeping the fraction, e.g. 150 of 600 gives 25.
        VipData vipData = StaticDataManager.Instance.vipStaticData.VipDataList[myVipLevel];
        
		string labelMyVipLevelValue = string.Format(Locale.Locale.Localize("UI.Event.VipLevel"), myVipLevel.ToString());
		labelMyVipLevel.text = labelMyVipLevelValue;

		if (vipData.RequiredExp < 0)
        {
            labelMyVipGauge.text = Locale.Locale.Localize("UI.Event.VipLevelMax");
			myVipLevelGauge.OnSetGaugeValue(100f); 
        }
        else
        {
            builder.Length = 0; 
            builder.Append(AccountManager.Instance.vipExp);
            builder.Append(" / ");
            builder.Append(vipData.RequiredExp);

            labelMyVipGauge.text = builder.ToString();
			myVipLevelGauge.OnSetGaugeValue((float)AccountManager.Instance.vipExp / vipData.RequiredExp * 100f); 
        }
    }

	/// <summary>
	/// At level 0 shows a popup giving the experience needed for level 0, wrapped in NGUI colour
	/// tags; otherwise switches the panels to the player's own level.
	/// </summary>
	private void OnShowMyVipLevelInfo()
    {
		if (myVipLevel == 0)
        {
			// The shop opens this window too; there is no lobby to note the popup in, and Instance
			// would make an empty lobby manager.
			if (UILobbyManager.IsInit)
				UILobbyManager.Instance.popupType = UILobbyManager.PopupType.OpenVip;

            builder.Length = 0;
            builder.Append("[7c0000]");
            builder.Append(StaticDataManager.Instance.vipStaticData.VipDataList[0].RequiredExp); 
			string popupValue = string.Format(Locale.Locale.Localize("UI.Event.OpenVipInfo"), builder.ToString()) + "[-]";
			Popup.ShowPopup(Popup.PopupSetType.ZeroButton, "Root Panel", 500, 300, popupValue, 20);
        }
        else
        {
			OnSetVipLevel(myVipLevel == 0 ? 1 : myVipLevel);
        }
    }

	/// <summary>
	/// Closes the level-0 popup if one was shown and returns the panels to the browsed level.
	/// </summary>
	private void OnHideMyVipLevelInfo()
    {
		if (myVipLevel == 0)
        {
            Popup.HidePopup("Popup");
        }
        OnSetVipLevel(currentVipLevel);
    }

    /// <summary>
    /// Plays the click sound, adding the sound component on first use. Only "Button_Next" steps up,
    /// capped at totalLevel; any other name steps down, floored at 0. Panels redraw only when the
    /// level changed.
    /// </summary>
    private void OnChangeVipLevelInfo(GameObject _go)
    {
        if (!gameObject.GetComponent<UISoundController>())
            gameObject.AddComponent<UISoundController>();

        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

		int levelTmp = currentVipLevel;
        if (_go.name == "Button_Next")
        {
			levelTmp = currentVipLevel < totalLevel ? currentVipLevel + 1 : currentVipLevel;
        }
        else
        {
			levelTmp = currentVipLevel > 0 ? currentVipLevel - 1 : currentVipLevel;
        }

		if (levelTmp != currentVipLevel)
        {
            currentVipLevel = levelTmp;
            OnSetVipLevel(currentVipLevel);
        }
    }

    public void OnPressedButtonClosed()
    {
        HideWindow();
    }

	void OnEnable()
	{
		PushStack();
	}

	void OnDisable()
	{
		RemoveStack();
	}

	public void PushStack()
	{
		BackKeyManager.Instance.PushPopup(this);
	}
	
	/// <summary>
	/// Unregisters only while BackKeyManager is initialised, so disabling during teardown does not
	/// touch the manager.
	/// </summary>
	public void RemoveStack()
	{
		if (BackKeyManager.IsInit)
		{
			BackKeyManager.Instance.RemovePopup(this);
		}
	}
	public void BackKeyResponse()
	{
		HideWindow();
	}
}
