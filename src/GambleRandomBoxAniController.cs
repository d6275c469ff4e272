/*
 * Plays the gamble box opening popup as a chain of timed steps. Init sets the box sprite, hides
 * the effects and starts at Pop, and each step schedules the next through the NextStep coroutine
 * until Shine. At Shine it asks a manager to open the box and then waits. Either OnSetData
 * overload stores the results and resumes the chain once Shine is reached, moving into Open, where
 * the rewards are laid out and tweened in. A click before Shine sets isSkip and jumps straight to
 * Shine, which cuts waits and fades; a click in Open after a skip hides the popup.
 */
#region

using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lobby.GambleBox.UIStruct;


#endregion

public class GambleRandomBoxAniController : PopupWindow, IBackKeyResponse 
{
	#region STATIC_FIELDS

	private const string RANDOM_BOX = "randombox_";
	private const string BRONZE		= "bronze";
	private const string SILVER		= "silver";
	private const string GOLD		= "gold";
	private const string PLATINUM	= "platinum";
	private const string LEGENDARY	= "legendary";
	private const string SPECIAL	= "special";
	private static readonly float timeLimit = 8f;
	#endregion

	#region PUBLIC_FIELDS

	private UIGambleManager manager;

	public UIGambleManager Manager
	{
		get { return manager; }
		set { manager = value; }
	}

	/// <summary>
	/// Steps run in declaration order because GoNextStep increments the value, and OnSetData,
	/// OnHide and OnClick compare against Shine and Open by that order, so reordering members
	/// changes the whole sequence.
	/// </summary>
	public enum StepIndex
	{
		None,			// 0
		Pop,			// 1
		Shrink,			// 2
		BounceOut,		// 3
		EffectLight,	// 4
		Shine,			// 5
		Open,			// 6
		OpenStop,		// 7
		Complete,		// 8
	}
	public GameObject anibox;			public GameObject openBox;
	public GameObject items;			public GameObject item;
	public GameObject iconBox;			public GameObject iconBoxLight;
	public GameObject iconBackLight;

	public GameObject fieldLight1;		public GameObject effectLight1;
	public GameObject fieldLight2;		public GameObject effectLight2;
	public GameObject fieldLight3;		public GameObject effectLight3;

	public UILabel labelLevel;
	public UILabel labelGrade;

	/// <summary>
	/// Slots used when there is more than one result; slot i shows result i, so there must be at
	/// least as many entries as results shown.
	/// </summary>
	public List<GameObject> getItems = new List<GameObject>();
	private List<ResultOfGambleBox> getItemList;

	/// <summary>
	/// Layout offsets per result count, as "x,y" strings parsed in ShowItems; up to four results
	/// share one row at y 200, while five or more split into a top row at y 246 and a bottom row at
	/// y 85.
	/// </summary>
	private string[] pos2 = new string[2] { "-135,200",  "135,200" };
	private string[] pos3 = new string[3] { "-210,200",    "0,200",  "210,200" };
	private string[] pos4 = new string[4] { "-360,200", "-120,200", "120,200", "360,200" };
	private string[] pos5 = new string[5] { "-210,246",    "0,246",  "210,246", "-135,85", "135,85" };
	private string[] pos6 = new string[6] { "-210,246",    "0,246",  "210,246", "-210,85", "0,85", "210,85" };
	private string[] pos7 = new string[7] { "-360,246", "-120,246",  "120,246", "360,246", "-210,85", "0,85", "210,85" };
	private string[] pos8 = new string[8] { "-360,246", "-120,246",  "120,246", "360,246", "-360,85", "-120,85", "120,85", "360,85" };
	private string[] pos9 = new string[9] { "-425,246", "-210,246",  "0,246",   "210,246", "425,246", "-360,85", "-120,85", "120,85", "360,85" };
	private string[] pos10 = new string[10] { "-425,246", "-210,246",  "0,246",   "210,246", "425,246", "-425,85", "-210,85", "0,85", "210,85", "425,85" };

	/// <summary>
	/// Built in Init and read by ShowItems under the key "pos" followed by the result count, such
	/// as "pos3".
	/// </summary>
	private Dictionary<string, string[]> dicPos;

	/// <summary>
	/// Label texts shown when the box opens; only the OnSetData overload that takes a type and
	/// level sets them.
	/// </summary>
	private string boxLevel = string.Empty;
	private string boxType = string.Empty;

	public StepIndex currentStep;
	/// <summary>
	/// Set by the first click and shortens what follows: the screen flash skips the glow fade-in,
	/// and Open skips the item reset, the glow fade-out and the next-step wait.
	/// </summary>
	public bool isSkip;

	private float timeElapsed;

	private StringBuilder builder = new StringBuilder();
	#endregion

	#region MONOBEHAVIOUR_METHODS
	/// <summary>
	/// Must run before results arrive, as it builds dicPos and resets currentStep to None; the call
	/// to GoNextStep moves straight to Pop and starts its tween.
	/// </summary>
	public void Init (string boxId)
	{
		dicPos = new Dictionary<string, string[]>();
		dicPos.Add("pos2", pos2);dicPos.Add("pos3", pos3);
		dicPos.Add("pos4", pos4);dicPos.Add("pos5", pos5);
		dicPos.Add("pos6", pos6);dicPos.Add("pos7", pos7);
		dicPos.Add("pos8", pos8);dicPos.Add("pos9", pos9);
		dicPos.Add("pos10", pos10);
		// Clears any lights still running from an earlier opening before the box is shown again.
		OnEffectHide();

		// Puts the multi-item slots back at their small, transparent start pose.
		OnResetGetItems();
		anibox.gameObject.SetActive(true);
        // This also recentres the box, which the Open step moves down to y -160.
        setAniboxSprite(boxId);
		openBox.SetActive(false); items.SetActive(false); item.SetActive(false);
        iconBox.SetActive(false); iconBoxLight.SetActive(false); iconBackLight.SetActive(false);

        currentStep = StepIndex.None;
        isSkip = false;

		GoNextStep();
        timeElapsed = 0f;
	}

    /// <summary>
    /// Picks the closed box sprite by comparing the id with BoxId names; for example SilverBox
    /// gives "randombox_silver", socket boxes use fixed "jewal_" names, Combine uses
    /// "icon_combine", and any unmatched id falls back to "randombox_special".
    /// </summary>
    private void setAniboxSprite(string boxId)
    {
        anibox.transform.localPosition = Vector3.zero;
        UISprite sprite = anibox.GetComponent<UISprite>();
        // builder is shared across methods, so its length is cleared before each use.
        builder.Length = 0;
        if ( boxId.Equals(GambleBoxController.BoxId.BronzeBox.ToString()) )
        {
            builder.Append(RANDOM_BOX);
            builder.Append(BRONZE);
            sprite.spriteName = builder.ToString();
        }
        else if ( boxId.Equals(GambleBoxController.BoxId.SilverBox.ToString()) )
        {
            builder.Append(RANDOM_BOX);
            builder.Append(SILVER);
            sprite.spriteName = builder.ToString();
        }
        else if ( boxId.Equals(GambleBoxController.BoxId.GoldenBox.ToString()) )
        {
            builder.Append(RANDOM_BOX);
            builder.Append(GOLD);
            sprite.spriteName = builder.ToString();
        }
        else if ( boxId.Equals(GambleBoxController.BoxId.PlatinumBox.ToString()) )
        {
            builder.Append(RANDOM_BOX);
            builder.Append(PLATINUM);
            sprite.spriteName = builder.ToString();
        }
        else if ( boxId.Equals(GambleBoxController.BoxId.SocketBronzeBox.ToString()) )
        {
            sprite.spriteName = "jewal_bronzebox";
        }
        else if ( boxId.Equals(GambleBoxController.BoxId.SocketSilverBox.ToString()) )
        {
            sprite.spriteName = "jewal_silverbox";
        }
        else if ( boxId.Equals(GambleBoxController.BoxId.SocketGoldenBox.ToString()) )
        {
            sprite.spriteName = "jewal_goldbox";
        }
        else if ( boxId.Equals(GambleBoxController.BoxId.SocketLegendaryBox.ToString()) )
        {
            sprite.spriteName = "jewal_legendarybox";
        }
        // 레플리카 직조기.
        else if ( boxId.Equals(GambleBoxController.BoxId.Combine.ToString()) )
        {
            sprite.spriteName = "icon_combine";
        }
        else
        {
            builder.Append(RANDOM_BOX);
            builder.Append(SPECIAL);
            sprite.spriteName = builder.ToString();
        }
    }

    /// <summary>
    /// Swaps the closed sprite for its open one by substring, tested in this order; e.g.
    /// "jewal_goldbox" contains "gold" and becomes "box_open", while "icon_combine" matches nothing
    /// and keeps its sprite.
    /// </summary>
    private void setOpenBoxSprite()
    {
        UISprite sprite = anibox.GetComponent<UISprite>();
        if ( sprite.spriteName.Contains(BRONZE) )
        {
            sprite.spriteName = "bronzebox_open";
        }
        else if ( sprite.spriteName.Contains(SILVER) )
        {
            sprite.spriteName = "silverbox_open";
        }
        else if ( sprite.spriteName.Contains(GOLD) )
        {
            sprite.spriteName = "box_open";
        }
        else if ( sprite.spriteName.Contains(PLATINUM) )
        {
            sprite.spriteName = "platinumbox_open";
        }
        else if ( sprite.spriteName.Contains(LEGENDARY) )
        {
            sprite.spriteName = "legendarybox_open";
        }
        else if ( sprite.spriteName.Contains(SPECIAL) )
        {
            sprite.spriteName = "specialbox_open";
        }
    }

	/// <summary>
	/// While skipping, switches the icon glows off each frame, guarded on iconBackLight being
	/// active, so glows shown before the skip do not stay on.
	/// </summary>
	private void Update ()
	{
        if ( isSkip == true )
        {
            if ( iconBackLight.activeSelf == true )
            {
                iconBoxLight.SetActive(false);
            }
            if ( iconBackLight.activeSelf == true )
            {
                iconBackLight.SetActive(false);
            }
        }
	}
	#endregion

	#region GETTER/SETTER_METHODS
	
	#endregion

	#region PUBLIC_METHODS
	public void GoNextStep ()
	{
		// Pre-increment advances currentStep in place; past Complete the value leaves the enum
		// range and no case runs, so extra calls do nothing.
		currentStep = (StepIndex)((int)(++currentStep));
		switch(currentStep)
		{
			// 상자 등장.
			case StepIndex.Pop :
				// Pop starts from zero scale and overshoots to 1.5, Shrink drops to 0.8 and
				// BounceOut settles at 1, giving 0.2 + 0.2 + 0.3 seconds before EffectLight.
				anibox.transform.localScale = Vector3.zero;
				TweenScale.Begin(anibox.gameObject, 0.2f, Vector3.one * 1.5f);
				StartCoroutine(NextStep(0.2f));
				break;

			// 상자 줄어듬.
			case StepIndex.Shrink :
				TweenScale.Begin(anibox.gameObject, 0.2f, Vector3.one * 0.8f);
				StartCoroutine(NextStep(0.2f));
				break;

			// 상자 튕김.
			case StepIndex.BounceOut :
				TweenScale.Begin(anibox.gameObject, 0.15f, Vector3.one * 1f);
				// The 0.3 second wait outlasts the 0.15 second tween, so the box rests at full
				// size before the lights start.
				StartCoroutine(NextStep(0.3f));
				break;

			// 1차 반짝임.
			case StepIndex.EffectLight :
				anibox.transform.localScale = Vector3.one;

				OnEffectHide();

				fieldLight1.SetActive(true);
				effectLight1.SetActive(true);
				effectLight1.GetComponentInChildren<UI3DEffectController>().StartEffect();
				// ScreenWhite switches to the second light after 0.6 seconds, while Shine follows
				// after 1.8 seconds, so the second light starts 1.2 seconds before Shine.
				StartCoroutine(ScreenWhite(0.6f));
				StartCoroutine(NextStep(1.4f + 0.4f));
				break;

			// Shine schedules no next step; the chain waits here until OnSetData brings the
			// results and calls GoNextStep.
			case StepIndex.Shine :
				anibox.transform.localScale = Vector3.one;

				// On a skip the lights started by EffectLight are cleared at once.
				if ( isSkip == true )
				{
					OnEffectHide();
				}

                // Only Manager if set, else the first manager that is initialised, gets the
                // request, in this fixed priority.
                if ( manager != null )
                {
                    manager.UI_OpenMotionEnd_RequestOpen();
                }
                else if ( SingletonMonoBehaviour<UIGambleBoxManager>.IsInit == true )
                {
                    SingletonMonoBehaviour<UIGambleBoxManager>.Instance.UI_OpenMotionEnd_RequestOpen();
                }
                else if ( SingletonMonoBehaviour<UISelectStageModeManager>.IsInit == true )
                {
                    SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UI_OpenMotionEnd_RequestOpen();
                }
                else if ( SingletonMonoBehaviour<UICombineManager>.IsInit == true )
                {
                    SingletonMonoBehaviour<UICombineManager>.Instance.UI_OpenMotionEnd_RequestOpen();
                }
				break;

			// Reached from OnSetData or from OnHide; clears the earlier lights, shows the third
			// one and places the opened box below the rewards.
			case StepIndex.Open :
				OnEffectHide();
				fieldLight3.SetActive(true);
				effectLight3.SetActive(true);
				effectLight3.GetComponentInChildren<UI3DEffectController>().StartEffect();

				anibox.gameObject.SetActive(true);
				anibox.transform.localPosition = new Vector3(0, -160);
				anibox.transform.localScale = Vector3.one;
				setOpenBoxSprite();
				iconBox.SetActive(false);

				OnShowGetItems();
				// The glows fade out only on the normal path; on a skip Update turns them off
				// instead.
				if ( isSkip == false )
				{
					TweenAlpha.Begin(iconBoxLight, 0.5f, 0f);
					TweenAlpha.Begin(iconBackLight, 0.5f, 0f);
				}
				break;
			case StepIndex.OpenStop :
				anibox.transform.localScale = Vector3.one;

				// OpenStop holds for one second, then Complete schedules nothing further.
				StartCoroutine(NextStep(1f));
				break;

			case StepIndex.Complete :
				anibox.transform.localScale = Vector3.one;
				break;
		}
	}

	/// <summary>
	/// Every timed transition goes through this coroutine, so StopAllCoroutines in OnClick cancels
	/// pending advances along with the light and item coroutines.
	/// </summary>
	IEnumerator NextStep(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		
		GoNextStep();
	}

	IEnumerator ScreenWhite(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		
		fieldLight1.SetActive(false);
		fieldLight2.SetActive(true);
		effectLight2.SetActive(true);
		effectLight2.GetComponentInChildren<UI3DEffectController>().StartEffect();

		// On a skip the glow fade-in is never started.
		if ( isSkip == false )
		{
			StartCoroutine(ScreenWhiteUI(0.4f));
		}
	}

	IEnumerator ScreenWhiteUI(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		
		// Alpha is zeroed before activation so the glow starts invisible and the tween fades it in
		// from 0 to 1.
		iconBoxLight.GetComponent<UIWidget>().alpha = 0f;
		iconBoxLight.SetActive(true);
		TweenAlpha.Begin(iconBoxLight, 0.6f, 1f).method = UITweener.Method.EaseOut;

		iconBackLight.GetComponent<UIWidget>().alpha = 0f;
		iconBackLight.SetActive(true);
		TweenAlpha.Begin(iconBackLight, 0.6f, 1f).method = UITweener.Method.EaseOut;
	}

	/// <summary>
	/// Stores the results without touching the level and grade texts; if currentStep is before
	/// Shine, only the list is stored and nothing advances.
	/// </summary>
	public void OnSetData (GambleBoxController.BoxId _boxId, List<ResultOfGambleBox> _resultOfGambleBox)
	{
		getItemList = _resultOfGambleBox;

		if ( (int)currentStep >= (int)StepIndex.Shine )
		{
			GoNextStep();
		}
	}

	public void OnSetData (StaticData.GambleBox.GambleBoxType _type, int _level, GambleBoxController.BoxId _boxId, List<ResultOfGambleBox> _resultOfGambleBox)
	{
		// Example: with level 5 the localized level template receives "5", and the grade key
		// becomes "UI.GambleBox.LevelType." plus the type name, a dot and the level type from
		// GetBoxLevelType.
		boxLevel = string.Format(Locale.Locale.Localize("UI.Common.Level"), _level.ToString());
		StaticData.GambleBox.GambleBoxLevel levelType = GambleBoxController.GetBoxLevelType(_level);
		builder.Length = 0;
		builder.Append("UI.GambleBox.LevelType.");
		builder.Append(_type);
		builder.Append(".");
		builder.Append(levelType);
		boxType = Locale.Locale.Localize(builder.ToString());

		getItemList = _resultOfGambleBox;

		if ( (int)currentStep >= (int)StepIndex.Shine )
		{
			GoNextStep();
		}
	}

	/// <summary>
	/// Shows the open panel and labels, then either lays out several results through ShowItems or
	/// animates a single result up to y 290; with no results it stops after the labels and
	/// schedules no next step.
	/// </summary>
	private void OnShowGetItems ()
	{
		openBox.SetActive(true);
		item.SetActive(false); items.SetActive(false);

		labelLevel.text = boxLevel;
		labelGrade.text = boxType;

		if ( getItemList == null || getItemList.Count < 1 ) { return; }
		// More than one result uses the getItems slots; a single result uses the separate item
		// object.
		if ( getItemList.Count > 1 )
		{
			items.SetActive(true);

			for ( int i = 0, imax = getItemList.Count; i < imax; ++i )
			{
				OnSetGetItemData(getItems[i], getItemList[i]);
			}
			
			// On a skip this reset is left out, so the slots tween from their current pose.
			if ( isSkip == false )
			{
				OnResetGetItems();
			}
			StartCoroutine(ShowItems());
		}
		else
		{
			item.SetActive(true);
			OnSetGetItemData(item, getItemList[0]);
			// On a skip the item starts from its current pose, but the tweens still run and the
			// chain moves on after 0.6 seconds to OpenStop and Complete.
			if ( isSkip == false )
			{
				item.transform.localScale    = new Vector3(0.5f, 0.5f, 1f);
				item.transform.localPosition = Vector3.zero;
				item.GetComponent<UIWidget>().alpha = 0f;
			}
			
			TweenAlpha.Begin(item, 0.6f, 1f).method = UITweener.Method.EaseOut;
			TweenPosition.Begin(item, 0.6f, new Vector3(0f, 290f, 0f)).method = UITweener.Method.EaseOut;
			TweenScale.Begin(item, 0.6f, Vector3.one).method = UITweener.Method.EaseOut;

			StartCoroutine(NextStep(0.6f));
		}
	}

	/// <summary>
	/// Fills one slot's contents, then, unless the result is a monster wave ticket while the stage
	/// mode manager is initialised, reports the item id to the overflow message list when
	/// StaticFunctions.Overflow returns true for its count.
	/// </summary>
	private void OnSetGetItemData (GameObject _item, ResultOfGambleBox _data)
	{
        _item.GetComponent<GambleGetItemContents>().OnSetData(_data);

        if ( SingletonMonoBehaviour<UISelectStageModeManager>.IsInit == true && _data.ItemId == StaticData.Constants.ITEM_MONSTERWAVE_TICKET_STRING )
        {
            // 몬스터웨이브 티켓
            return;
        }

        if ( StaticFunctions.Overflow(_data.ItemId, _data.Count) == true )
        {
            // 인벤토리 부족 처리.
            List<string> arrList = new List<string> ();
            arrList.Add(_data.ItemId);
            UISystemMessage.UI_OnSetOverflowItemList("Root Panel", arrList);
        }
	}

	/// <summary>
	/// Reveals the slots one by one, 0.2 seconds apart unless skipping, moving each to its layout
	/// offset while fading and scaling it in.
	/// </summary>
	IEnumerator ShowItems ()
	{
		for ( int i = 0, imax = getItemList.Count; i < imax; ++i )
		{
			if ( isSkip == false )
			{
				yield return new WaitForSeconds(0.2f);
			}

			getItems[i].SetActive(true);
			getItems[i].GetComponent<GambleGetItemContents>().OnShowLigght();
			builder.Length = 0;
			builder.Append("pos");
			builder.Append(getItemList.Count);
			// Example: with three results and i = 1, dicPos["pos3"][1] is "0,200", so that slot
			// tweens to (0, 200, 0).
			string[] indexArr = dicPos[builder.ToString()][i].ToString().Split(new char[] {','});
			TweenPosition.Begin(getItems[i], 0.5f, new Vector3(System.Convert.ToSingle(indexArr[0]), System.Convert.ToSingle(indexArr[1]), 0f)).method = UITweener.Method.EaseOut;
			TweenAlpha.Begin(getItems[i], 0.5f, 1f).method = UITweener.Method.EaseOut;
			TweenScale.Begin(getItems[i], 0.6f, Vector3.one).method = UITweener.Method.EaseOut;
		}
		
		// On a skip no next step is scheduled, so the chain stays at Open until a click hides the
		// popup.
		if ( isSkip == false )
		{
			StartCoroutine(NextStep(0.6f));
		}
	}

	/// <summary>
	/// Start pose for ShowItems: half size, centred and fully transparent.
	/// </summary>
	private void OnResetGetItems ()
	{
		for ( int i = 0, imax = getItems.Count; i < imax; ++i )
		{
			getItems[i].transform.localScale    = new Vector3(0.5f, 0.5f, 1f);
			getItems[i].transform.localPosition = Vector3.zero;
			getItems[i].GetComponent<UIWidget>().alpha = 0f;
		}
	}

	/// <summary>
	/// A skip before Open forces the step to Open and advances from it. Every other state hides
	/// the popup.
	/// </summary>
	private void OnHide ()
	{
		if ( isSkip == false && currentStep == StepIndex.Complete )
		{
			Hide();
		}
		else if ( isSkip == true && currentStep < StepIndex.Open )
		{
			currentStep = StepIndex.Open;
			GoNextStep();
		}
		else
		{
			Hide();
		}
	}

	/// <summary>
	/// FinishEffect is called only on active effects, so hidden ones are not finished again; each
	/// light is then deactivated.
	/// </summary>
	private void OnEffectHide ()
	{
		fieldLight1.SetActive(false);
		if ( effectLight1.activeSelf )
		{
			effectLight1.GetComponentInChildren<UI3DEffectController>().FinishEffect();
		}
		effectLight1.SetActive(false);

		fieldLight2.SetActive(false);
		if ( effectLight2.activeSelf )
		{
			effectLight2.GetComponentInChildren<UI3DEffectController>().FinishEffect();
		}
		effectLight2.SetActive(false);

		fieldLight3.SetActive(false);
		if ( effectLight3.activeSelf )
		{
			effectLight3.GetComponentInChildren<UI3DEffectController>().FinishEffect();
		}
		effectLight3.SetActive(false);
	}

	/// <summary>
	/// A first click before Shine sets isSkip and jumps to Shine; a click at Open after a skip
	/// stops the item reveal and hides the popup; clicks in any other state do nothing.
	/// </summary>
	private void OnClick ()
	{
		if ( isSkip == false && currentStep < StepIndex.Shine )
		{
			StopAllCoroutines();
			isSkip = true;

			// Setting EffectLight first makes GoNextStep land on Shine, skipping the pop and light
			// timing.
			currentStep = StepIndex.EffectLight;
			GoNextStep();
		}
		else if ( isSkip == true && currentStep == StepIndex.Open )
		{
			StopAllCoroutines();
			
			OnHide();
		}
	}
	#endregion

	#region DELEGATE_METHODS
    /// <summary>
    /// These IBackKeyResponse members have empty bodies, so calling them changes nothing here.
    /// </summary>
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
	//================================================================================
	//	PUBLIC_STRUCTS
	//================================================================================
	#region PUBLIC_STRUCTS

	#endregion
}
