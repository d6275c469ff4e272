/*
 * Drives the result popup for equipment enhancement, socket and gem work, and pet enhancement or
 * combining. The scene name captured in Init selects the layout and data to show. Init puts the
 * popup in its in-progress state and clears the active manager's isSetResult flag. OnSetResult,
 * OnSetPetCombineResult or OnSetPetCombineAllResult then switch to the result view, play sound and
 * effects, and fill the labels. OnSetResult raises isSetResult and a coroutine lowers it one
 * second later, and SkipEffect2 only hides the result while the flag is low. Init must run before
 * OnSetResult or the Skip methods, because sceneName is only set there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using StaticData;
using Lobby;
using System;
using Locale;

public class PopupEnhanceResult : PopupWindow, IBackKeyResponse
{
	
	/// <summary>
	/// Shows the item whose result is displayed. It is filled through the SelectedItemData setter,
	/// and OnSetResult updates its enhance level or gemcrafting count.
	/// </summary>
	public ItemSlot itemSlot;
	public GameObject resultInfo;
	public EnhanceChangeAbillityInfo EnhanceChangeAbillityInfo;
	public EnhanceSocketInfo enhanceeSocketInfo;

	/// <summary>
	/// Moved and scaled between two poses: y 18 at scale 1.5 while in progress (Init), and y 60 at
	/// scale 1.2 once a result is shown.
	/// </summary>
	public GameObject scaleUp;
	public GameObject ing;
	public GameObject success;
	public GameObject successTxt;

	public GameObject fail;

	public UILabel failTxt;
	public UILabel labelResult;
	public UILabel labelItemNameNext;
	public UILabel labelRemainNumberNext;
	
	public GameObject bgResultinfo;
	public GameObject lineResultinfo;

	public PopupPetCombineSuccess resultPetCombineSuccess;
	public PopupPetCombineFail resultPetCombineFail;
	public PopupPetCombineAllResult resultPetCombineAll;

	/// <summary>
	/// Fields rather than locals, so a branch that skips setting them leaves the values from the
	/// previous call. Every branch of OnSetResult that skips them also disables
	/// labelRemainNumberNext.
	/// </summary>
	int RemainNumber;
	int RemainMaxNumber;

	public GameObject 		slotLight;
	public GameObject 		resultEffect;
	// 강화 효과
	public UI3DEffectController EnhanceEffect;
	public UI3DEffectController EnhanceEffectSuccess;
	public List<UILabel> specialAbilityLabel;
	public UILabel labelSuccess;

    /// <summary>
    /// Set true only when OnSetResult starts the success effect; nothing in this class clears it.
    /// </summary>
    public bool isDoingEnhanceSuccessEffect = false;

	/// <summary>
	/// Captured from Application.loadedLevelName in Init; the three scene properties below compare
	/// it against scene constants.
	/// </summary>
	string sceneName;
	/// <summary>
	/// Set through SetPetEnhance. On a pet-scene success it chooses between showing the stat change
	/// and showing reidentify data for the selected pet.
	/// </summary>
	bool isPetEnhance;
	bool isSocketEnhance
	{
		get
		{
			return sceneName == StaticData.StaticdataConstants.SCENE_SOCKET;
		}
	}
	bool isEquipmentEnhanceScene
	{
		get
		{
			return sceneName == StaticData.StaticdataConstants.SCENE_ENHANCE;
		}
	}
	bool isPetScene
	{
		get
		{
			return sceneName == StaticData.StaticdataConstants.SCENE_PET;
		}
	}
	Lobby.Inventory.SlotData selectedItemData;
	/// <summary>
	/// The setter pushes the data into itemSlot and clears both equip markers, so the result slot
	/// is never drawn as equipped.
	/// </summary>
	public Lobby.Inventory.SlotData SelectedItemData
	{
		get { return selectedItemData; }
		set
		{
			this.selectedItemData = value;

			this.itemSlot.SetItemSlotInfo(value);
			this.itemSlot.SetEquip(false);
			this.itemSlot.SetIsEquip(false);
		}
	}

	/// <summary>
	/// Resets the popup to its in-progress look: the "ing" object is shown, and the result,
	/// success, fail and pet combine panels are hidden.
	/// </summary>
	public virtual void Init()
	{

		// 계약 하는 다이얼로그가 뜰때 가끔 이펙트가 남는 버그가 있어 무조건 꺼준다
		if(EnhanceEffectSuccess != null)
		{
			EnhanceEffectSuccess.gameObject.SetActive(false);
		}


		// Only the first initialized manager, checked in the order enhance, socket, pet, is
		// touched. OnSetResult and HideEnhancementResultPopup use the same order, so all three act
		// on the same manager.
		if(SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.isSetResult = false;
		else if(SingletonMonoBehaviour<UISocketManager>.IsInit)
			SingletonMonoBehaviour<UISocketManager>.Instance.isSetResult = false;
		else if(SingletonMonoBehaviour<UIPetManager>.IsInit)
			SingletonMonoBehaviour<UIPetManager>.Instance.isSetResult = false;

		ing.SetActive(true);
		resultInfo.SetActive(false);
		success.SetActive(false);
		fail.SetActive(false);
		bgResultinfo.SetActive(false);
		slotLight.SetActive(false);

		if(resultPetCombineSuccess != null)
			resultPetCombineSuccess.gameObject.SetActive(false);
		if(resultPetCombineFail != null)
			resultPetCombineFail.gameObject.SetActive(false);
		if(resultPetCombineAll != null)
			resultPetCombineAll.gameObject.SetActive(false);

		// Every later branch on isSocketEnhance, isEquipmentEnhanceScene or isPetScene reads this
		// value.
		sceneName = Application.loadedLevelName;

		// In-progress placement. OnSetResult and the pet combine methods move scaleUp, and the
		// failure path moves lineResultinfo.
		scaleUp.transform.localPosition = new Vector3(0, 18, 0);
		scaleUp.transform.localScale = new Vector3(1.5f, 1.5f, 0);
		lineResultinfo.transform.localPosition = new Vector3(250, -97, 0);
	}

	/// <summary>
	/// _currentStatus and _nextStatus are forwarded to EnhanceChangeAbillityInfo. result is only
	/// read on a successful SocketCarve tab. The method shows the outcome panel, then builds the
	/// item name label and the remaining-count label for the current scene.
	/// </summary>
	public void OnSetResult(bool _isSuccess, StaticData.ClassData.Status _currentStatus, StaticData.ClassData.Status _nextStatus, Lobby.Inventory.SlotData result = null)
	{
		// 결과창이 열리면 강화 이펙트를 정지해준다.
		if(EnhanceEffect != null){
			EnhanceEffect.FinishEffect();
			EnhanceEffect.gameObject.SetActive(false);
		}

		scaleUp.transform.localPosition = new Vector3(0, 60, 0);
		scaleUp.transform.localScale = new Vector3(1.2f, 1.2f, 0);

		// The slot light, success effect and result effect are all on only for a success.
		slotLight.SetActive (_isSuccess);
		if (labelResult != null){
			labelResult.text = _isSuccess ? Locale.Locale.Localize ("UI.Enhance.Success") : Locale.Locale.Localize ("UI.Enhance.Fail");
		}
		ing.SetActive (false);
		resultInfo.SetActive (true);
		bgResultinfo.SetActive (true);
		if(EnhanceEffectSuccess != null)
			EnhanceEffectSuccess.gameObject.SetActive(_isSuccess);
		if(resultEffect != null)
		{
			resultEffect.gameObject.SetActive(_isSuccess);
		}

		// Deactivating and reactivating fires OnDisable and OnEnable on scaleUp and its children,
		// so anything that starts on enable plays again for the result.
		scaleUp.SetActive (false);
		scaleUp.SetActive (true);

		// While isSetResult is true, SkipEffect2 will not hide the result, so a tap in the first
		// second cannot close it.
		if(SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
		{
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.isSetResult = true;
			StartCoroutine("HideEnhancementResultPopup");
		}
		else if(SingletonMonoBehaviour<UISocketManager>.IsInit)
		{
			SingletonMonoBehaviour<UISocketManager>.Instance.isSetResult = true;
			StartCoroutine("HideEnhancementResultPopup");
		}
		else if(SingletonMonoBehaviour<UIPetManager>.IsInit)
		{
			SingletonMonoBehaviour<UIPetManager>.Instance.isSetResult = true;
			StartCoroutine("HideEnhancementResultPopup");
		}

		
		if (_isSuccess)
		{
			// The success sound controller lives on resultInfo and is added on first use. The
			// failure branch uses a controller on the popup's own gameObject instead.
			if (!resultInfo.GetComponent<UISoundController>()) { resultInfo.AddComponent<UISoundController>(); }
			resultInfo.GetComponent<UISoundController>().prefabName = _isSuccess ? "Sound/Prefab/UI/Menu_Enhance_Success" : "Sound/Prefab/UI/Menu_Enhance_Success";
			resultInfo.GetComponent<UISoundController>().Play();
			success.SetActive (true);

			//성공 글자에 이펙트 처리
			successTxt.GetComponent<UIWidget>().alpha = 0;
			TweenAlpha.Begin(successTxt, 0.5f, 1)
				.method = UITweener.Method.EaseIn;

			successTxt.transform.localScale = new Vector3(5f, 5f, 1f);
			TweenScale.Begin(successTxt, 0.6f, new Vector3(1.2f, 1.2f, 1f))
				.method = UITweener.Method.BounceIn;

            // The in-progress effect is stopped and hidden before the success effect starts, so
            // the two never play together.
            if(EnhanceEffectSuccess != null){
                if(EnhanceEffect != null && EnhanceEffect.gameObject.activeSelf){
                    EnhanceEffect.FinishEffect();
                    EnhanceEffect.gameObject.SetActive(false);
                }

                if(EnhanceEffect != null)
                    EnhanceEffect.gameObject.SetActive(false);
                
                this.isDoingEnhanceSuccessEffect = true;
                EnhanceEffectSuccess.StartEffect();
            }



			bgResultinfo.transform.localPosition = new Vector3(-260, -25, 0);
			UIWidget widthInfo = bgResultinfo.GetComponent<UIWidget> ();
			widthInfo.width = 500;

			UIWidget succeslineResultinfo = lineResultinfo.GetComponent<UIWidget>();
			succeslineResultinfo.width = 450;

			// Which ability view is shown depends on the enhance tab. Enhance shows the NEXT
			// stats, EnhanceSuccession shows the CURRENT stats, Reidentify and Revaluation show
			// the manager's reidentify result, and SocketCarve shows the result slot passed in.
			if( isEquipmentEnhanceScene )
			{
				if( SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.Enhance )
				{
					EnhanceChangeAbillityInfo.OnSetChangeAbillityData ( null, _currentStatus, _nextStatus, global::EnhanceChangeAbillityInfo.DisplayType.NEXT );
					// Refreshes the level badge on the slot from selectedItemData, which is read
					// as already holding the new level.
					itemSlot.SetEnhance ( (int)selectedItemData.enhanceLevel);
				}
				else if( SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.Reidentify || 
				         SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.Revaluation )
				{
					EnhanceChangeAbillityInfo.OnSetChangeReidentifyData( SingletonMonoBehaviour<UIEnhanceManager>.Instance.resultReidentifyItemData );
				}	
                else if(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.EnhanceSuccession)
                {
                    EnhanceChangeAbillityInfo.OnSetChangeAbillityData(null, _currentStatus, _nextStatus, global::EnhanceChangeAbillityInfo.DisplayType.CURRENT);
                }
				else if( SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.SocketCarve )
				{
					EnhanceChangeAbillityInfo.OnSetSocketCarvingData(result);
				}
				itemSlot.SetIsEnhance(false);
			}

			// For gemcrafting, the slot also shows reidentifyCount below it; the socket info panel
			// is filled in both cases.
			if( isSocketEnhance )
			{
				// Gemcrafting 결과는 Capacity와 RemainEnhanceNumber를 미출력시킨다.
				if( SingletonMonoBehaviour<UISocketManager>.Instance.isGemcrafting )
				{
					// Additional Grinding 사용한 경우 item slot하단에 Enhance Count 표시
					itemSlot.SetGemcrafting(selectedItemData.reidentifyCount);
				}

				enhanceeSocketInfo.OnSetEnhanceSocketData(selectedItemData);
			}

			if( isPetScene )
			{
				// Pet enhancement shows the stat change for the selected pet; otherwise the pet's
				// reidentify data is shown.
				if( isPetEnhance )
				{
					EnhanceChangeAbillityInfo.OnSetChangeAbillityData ( SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet, _currentStatus, _nextStatus, global::EnhanceChangeAbillityInfo.DisplayType.CURRENT );
				}
				else
				{
					EnhanceChangeAbillityInfo.OnSetChangeReidentifyData( SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet );
				}
			}
		}
		else
		{
            if (!base.gameObject.GetComponent<UISoundController>()) { base.gameObject.AddComponent<UISoundController>(); }
            base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Enhance_Failed";
            base.gameObject.GetComponent<UISoundController>().Play();
			fail.SetActive (true);

			// Failure layout: the socket scene keeps the wide 500 background at x -260, and other
			// scenes use a 360 wide background at x -150.
			if( isSocketEnhance ) {
				bgResultinfo.transform.localPosition = new Vector3(-260, -25, 0);
				UIWidget widthInfo1 = bgResultinfo.GetComponent<UIWidget>();
				widthInfo1.width = 500;
			}else{
				bgResultinfo.transform.localPosition = new Vector3(-150, -25, 0);
				UIWidget widthInfo = bgResultinfo.GetComponent<UIWidget> ();
				widthInfo.width = 360;
			}

			// Divider position on failure: pet uses (180, -100) and socket (250, -97). Equipment
			// enhancement goes through setCashEnhanceDiscount so a subclass can change this step.
			if( isPetScene )
			{
				lineResultinfo.transform.localPosition = new Vector3( 180, -100, 0 );
			}
			else if( isSocketEnhance )
			{
				lineResultinfo.transform.localPosition = new Vector3( 250, -97, 0 );
			}
			else
			{
				setCashEnhanceDiscount();
			}
			
			if( isSocketEnhance )
			{
				UIWidget succeslineResultinfo = lineResultinfo.GetComponent<UIWidget>();
				succeslineResultinfo.width = 450;
			}
			else
			{
				UIWidget succeslineResultinfo = lineResultinfo.GetComponent<UIWidget>();
				succeslineResultinfo.width = 320;
			}

			if( isEquipmentEnhanceScene && SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.Enhance )
			{
				EnhanceChangeAbillityInfo.OnSetChangeAbillityData ( null, _currentStatus, _nextStatus, global::EnhanceChangeAbillityInfo.DisplayType.CURRENT );
				// When enhanceCount has reached the number of entries in discountRate, the
				// "discount full" message is queued and shown with no delay. For example, with 5
				// rates, an enhanceCount of 5 or more triggers it.
				if( ( SelectedItemData.enhanceCount ) >= SingletonMonoBehaviour<StaticDataManager>.Instance.itemEnhancement.enhancementFailList.discountRate.Count )
				{
					SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage( Locale.Locale.Localize( "UI.Enhance.Discount.Full" ) );
					StartCoroutine( SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage( 0f ) );
				}	
			}
			if( isSocketEnhance )
			{
				enhanceeSocketInfo.OnSetEnhanceSocketData( selectedItemData );
			}
			if( isPetScene )
			{
				EnhanceChangeAbillityInfo.OnSetChangeAbillityData ( SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet, _currentStatus, _nextStatus, global::EnhanceChangeAbillityInfo.DisplayType.CURRENT );
			}
		}
		
		// A single builder is reused throughout; setting Length to 0 empties it before each new
		// string.
		StringBuilder builder = new StringBuilder();
		string tempLocalString = string.Empty;
		if( isEquipmentEnhanceScene )
		{
			switch( SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType )
			{
				case UIEnhanceManager.TabMenuType.Enhance:
					{
						// The remaining count is max minus used. For example, enhanceCountMax 10
						// and enhanceCount 3 print as "7 / 10", although the label is disabled on
						// this tab.
						RemainNumber = selectedItemData.enhanceCountMax - selectedItemData.enhanceCount;
						RemainMaxNumber = selectedItemData.enhanceCountMax;
						
						builder.Length = 0;
						builder.Append( StaticFunctions.GetColorItemGrade(selectedItemData.itemData.Grade) );
						builder.Append( selectedItemData.itemData.Name );
						builder.Append( " +" );
						// The builder already ends with " +". On success the level is always
						// appended, so level 3 gives "Name +3". On failure the number is left off
						// when the level is 0.
						labelItemNameNext.text = builder.ToString() + ( _isSuccess ? ( selectedItemData.enhanceLevel).ToString() : ( selectedItemData.enhanceLevel == 0 ? string.Empty : ( selectedItemData.enhanceLevel ).ToString() ) );
						
						labelRemainNumberNext.enabled = false;
						break;
					}
				case UIEnhanceManager.TabMenuType.Reidentify:
				{	
					RemainNumber = selectedItemData.reidentifyCountMax - selectedItemData.reidentifyCount;
					RemainMaxNumber = selectedItemData.reidentifyCountMax;
					
					builder.Length = 0;
					builder.Append( StaticFunctions.GetColorItemGrade(selectedItemData.itemData.Grade) );
					builder.Append( selectedItemData.itemData.Name );
					// Here the " +" is added only for a nonzero level, so level 0 gives just the
					// name and level 2 gives "Name +2".
					labelItemNameNext.text = builder.ToString() + ( selectedItemData.enhanceLevel == 0 ? string.Empty : " +" + ( selectedItemData.enhanceLevel ).ToString() );
					
					labelRemainNumberNext.enabled = true;
					break;
				}
				case UIEnhanceManager.TabMenuType.Revaluation:
				{
					RemainNumber = selectedItemData.revaluationCountMax - selectedItemData.revaluationCount;
					RemainMaxNumber = selectedItemData.revaluationCountMax;

					builder.Length = 0;
					builder.Append( StaticFunctions.GetColorItemGrade(selectedItemData.itemData.Grade) );
					builder.Append( selectedItemData.itemData.Name );
					labelItemNameNext.text = builder.ToString() + ( selectedItemData.enhanceLevel == 0 ? string.Empty : " +" + ( selectedItemData.enhanceLevel ).ToString() );
					
					labelRemainNumberNext.enabled = true;
					break;
				}
				case UIEnhanceManager.TabMenuType.EnhanceSuccession:
				{
					RemainNumber 	= selectedItemData.enhanceCountMax 		- 	selectedItemData.enhanceCount;
					// In EnhanceSuccession both the remaining count and the maximum come from the
					// enhance counters.
					RemainMaxNumber = selectedItemData.enhanceCountMax;

					builder.Length = 0;
					builder.Append( StaticFunctions.GetColorItemGrade(selectedItemData.itemData.Grade) );
					builder.Append( selectedItemData.itemData.Name );
					labelItemNameNext.text = builder.ToString() + ( selectedItemData.enhanceLevel == 0 ? string.Empty : " +" + ( selectedItemData.enhanceLevel ).ToString() );
					
					labelRemainNumberNext.enabled = true;
					break;
				}
				case UIEnhanceManager.TabMenuType.SocketCarve:
					{
						builder.Length = 0;
						builder.Append( StaticFunctions.GetColorItemGrade(selectedItemData.itemData.Grade) );
						builder.Append( selectedItemData.itemData.Name );
						builder.Append( " +" );
						labelItemNameNext.text = builder.ToString() + ( _isSuccess ? ( selectedItemData.enhanceLevel).ToString() : ( selectedItemData.enhanceLevel == 0 ? string.Empty : ( selectedItemData.enhanceLevel ).ToString() ) );

						labelRemainNumberNext.enabled = false;
						break;
					}
			}
			// The key is built from the enum's name. For example, the Reidentify tab gives
			// "UI.Enhance.RemainReidentifyNumber", and Enhance gives
			// "UI.Enhance.RemainEnhanceNumber".
			builder.Length = 0;
			builder.Append( "UI.Enhance." );
			builder.Append( "Remain" );
			builder.Append( SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType );
			builder.Append( "Number" );
			tempLocalString = builder.ToString();
		}
		else if( isSocketEnhance )
		{
			// GemCrafting 결과 출력
			if( SingletonMonoBehaviour<UISocketManager>.Instance.isGemcrafting )
			{
				builder.Length = 0;
				builder.Append( StaticFunctions.GetColorItemGrade(selectedItemData.itemData.Grade) );
				builder.Append( selectedItemData.itemData.Name );
				builder.Append( " Lv." );
				// Gemcrafting shows the level as " Lv." followed by reidentifyCount, rather than a
				// "+" enhance level.
				labelItemNameNext.text = builder.ToString() + selectedItemData.reidentifyCount.ToString();
		
				tempLocalString = "UI.Enhance.RemainEnhanceNumber";
				labelRemainNumberNext.enabled = false;
			}
			else	// 강화 결과 출력
			{
				// Socket enhancement counts its remaining tries with the reidentify counters.
				RemainNumber = selectedItemData.reidentifyCountMax - selectedItemData.reidentifyCount;
				RemainMaxNumber = selectedItemData.reidentifyCountMax;

				builder.Length = 0;
				builder.Append( StaticFunctions.GetColorItemGrade(selectedItemData.itemData.Grade) );
				builder.Append( selectedItemData.itemData.Name );
				builder.Append( " +" );
				labelItemNameNext.text = builder.ToString() + ( _isSuccess ? ( selectedItemData.enhanceLevel).ToString() : ( selectedItemData.enhanceLevel == 0 ? string.Empty : ( selectedItemData.enhanceLevel ).ToString() ) );
				
				tempLocalString = "UI.Enhance.RemainEnhanceNumber";
				labelRemainNumberNext.enabled = false;
			}
		}
		else if( isPetScene )
		{
			// Every special ability label is cleared first. Each is sized 455 wide on success and
			// 260 on failure to fit the layout chosen above.
			foreach( UILabel label in specialAbilityLabel ) 
			{
				label.text = string.Empty;
				if(_isSuccess)
					label.SetDimensions(455, 28);
				else
					label.SetDimensions(260, 28);
			} 
			// Exupesior 펫 데이터가 특수할 경우
			if( selectedItemData.itemData.Grade == ItemData.ItemGrade.ExSuperior )
			{
				// ExSuperior pets read skills from the slot's own itemSkillId strings in
				// "id#level" form. Only entries that split into exactly two parts fill the label
				// at the same index; any other entry leaves its label empty.
				if( !selectedItemData.itemSkillId.IsNullOrEmpty() )
				{
					for( int i=0; i < selectedItemData.itemSkillId.Count; i++ )
					{
						string[] split = selectedItemData.itemSkillId[ i ].Split( new char[]{ '#' } );
						// split은 [0] -> ItemSkillID [1] -> Level
                        if( split.Length == 2 )
						{
							builder.Length = 0;
							// Wraps the skill name in an NGUI color tag; the "[-]" appended after
							// it restores the previous color.
							builder.Append( "[980606]" );
							// nameId is a Locale, which turns into its localized text when appended.
							builder.Append( SingletonMonoBehaviour<StaticDataManager>.Instance.skill[ "Item" ][ split[ 0 ] ].nameId );
							builder.Append( "[-]" );
							specialAbilityLabel[ i ].text = builder.ToString();
						}
					}
				}
			}
			else
			{
				if( !selectedItemData.itemData.ItemSkillList.IsNullOrEmpty() )
				{
					// Other grades use the item's static skill list, looked up in the "Item" skill
					// set. Unknown skills are skipped without using up a label, and the loop stops
					// once every label is filled.
					SkillData skillSet = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[ "Item" ];
					if( skillSet != null && !skillSet.empty )
					{
						int index = 0;
						foreach(ItemData.ItemSkill itemSkill in selectedItemData.itemData.ItemSkillList)
						{
							StaticData.Skill skill = skillSet[itemSkill.skillId];
							if( skill != null )
							{
								builder.Length = 0;
								builder.Append( "[980606]" );
								builder.Append( Locale.Locale.Localize( skill.nameId ) );
								builder.Append( "[-]" );
								
								specialAbilityLabel[ index ].text = builder.ToString();
								index++;
							}
							if( index >= specialAbilityLabel.Count )
								break;
						}
					}
				}
			}
			
			labelRemainNumberNext.enabled = false;

			builder.Length = 0;
			builder.Append( StaticFunctions.GetColorItemGrade(selectedItemData.itemData.Grade) );
			builder.Append( selectedItemData.itemData.Name );
			labelItemNameNext.text = builder.ToString() + ( selectedItemData.enhanceLevel == 0 ? string.Empty : " +" + ( selectedItemData.enhanceLevel ).ToString() );
		}


		// The remaining-count label is built in every scene: the localized key in a green tag,
		// then "remain / max". Whether it shows depends on the enabled flag set above.
		builder.Length = 0;
		builder.Append( "[66cc66]" );
		builder.Append( Locale.Locale.Localize( tempLocalString ) );
		builder.Append( " " );
		builder.Append( RemainNumber );
		builder.Append( " / " );
		builder.Append( RemainMaxNumber );
		labelRemainNumberNext.text = builder.ToString();
	}
	
	/// <summary>
	/// Waits one second, then lowers isSetResult on the same manager that OnSetResult raised it on,
	/// which allows SkipEffect2 to hide the result again.
	/// </summary>
	IEnumerator HideEnhancementResultPopup()
	{
		yield return new WaitForSeconds( 1f );
		if(SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.isSetResult = false;
		else if(SingletonMonoBehaviour<UISocketManager>.IsInit)
			SingletonMonoBehaviour<UISocketManager>.Instance.isSetResult = false;
		else if(SingletonMonoBehaviour<UIPetManager>.IsInit)
			SingletonMonoBehaviour<UIPetManager>.Instance.isSetResult = false;
	}

	/// <summary>
	/// Returns the sound controller on resultInfo, adding one the first time.
	/// </summary>
	UISoundController GetSoundController()
	{
		UISoundController sc = resultInfo.GetComponent<UISoundController>();
		if( sc == null ) { sc = resultInfo.AddComponent<UISoundController>(); }
		return sc;
	}
	/// <summary>
	/// Always shows a success presentation for a batch combine and passes the totals to
	/// resultPetCombineAll, which must be assigned because it is used without a null check. Unlike
	/// OnSetResult, it leaves isSetResult and bgResultinfo unchanged.
	/// </summary>
	public void OnSetPetCombineAllResult( int totalCount, ItemData.ItemGrade targetGrade, int acquiredPet, int spentGold, int acquiredGold, string ticketId, int acquiredTicketCount )
	{
		// 결과창이 열리면 강화 이펙트를 정지해준다.
		if(EnhanceEffect != null){
			EnhanceEffect.FinishEffect();
			EnhanceEffect.gameObject.SetActive(false);
		}

		scaleUp.transform.localPosition = new Vector3(0, 60, 0);
		scaleUp.transform.localScale = new Vector3(1.2f, 1.2f, 0);
		
		slotLight.SetActive (true);
		if (labelResult != null){
			labelResult.text = Locale.Locale.Localize ("UI.Enhance.Success");
		}
		ing.SetActive (false);
		resultInfo.SetActive (true);
		
		// The sound controller comes from resultInfo through GetSoundController.
		UISoundController sc = GetSoundController();
		sc.prefabName = "Sound/Prefab/UI/Menu_Enhance_Success" ;
		sc.Play();
		// 이펙트 추가 해준다.
		if(EnhanceEffectSuccess != null)
			EnhanceEffectSuccess.gameObject.SetActive(true);
		if(resultEffect != null)
		{
			resultEffect.gameObject.SetActive(true);
		}
		
		scaleUp.SetActive (false);
		scaleUp.SetActive (true);

		resultPetCombineAll.gameObject.SetActive(true);
		resultPetCombineAll.Init(totalCount, targetGrade, acquiredPet, spentGold, acquiredGold, ticketId, acquiredTicketCount);
		
		success.SetActive (true);
		
		//성공 글자에 이펙트 처리
		successTxt.GetComponent<UIWidget>().alpha = 0;
		TweenAlpha.Begin(successTxt, 0.5f, 1)
			.method = UITweener.Method.EaseIn;

		successTxt.transform.localScale = new Vector3(5f, 5f, 1f);
		TweenScale.Begin(successTxt, 0.6f, new Vector3(1.2f, 1.2f, 1f))
			.method = UITweener.Method.BounceIn;
		
		// 이펙트 관련 처리.
		if(EnhanceEffectSuccess != null){
			EnhanceEffectSuccess.StartEffect();
		}
		if(labelSuccess != null){
			labelSuccess.text = "result";
		}
	}

	/// <summary>
	/// On success, the combined pet's slot becomes SelectedItemData, which refreshes itemSlot, and
	/// it seeds the success panel. On failure the slot seeds the fail panel. Both outcomes play
	/// their sound through resultInfo's controller.
	/// </summary>
	public void OnSetPetCombineResult( bool _isSuccess, Lobby.Inventory.SlotData slot )
	{
		// 결과창이 열리면 강화 이펙트를 정지해준다.
		if(EnhanceEffect != null){
			EnhanceEffect.FinishEffect();
			EnhanceEffect.gameObject.SetActive(false);
		}

		scaleUp.transform.localPosition = new Vector3(0, 60, 0);
		scaleUp.transform.localScale = new Vector3(1.2f, 1.2f, 0);
		
		slotLight.SetActive (_isSuccess);
		if (labelResult != null){
			labelResult.text = _isSuccess ? Locale.Locale.Localize ("UI.Enhance.Success") : Locale.Locale.Localize ("UI.Enhance.Fail");
		}
		ing.SetActive (false);
		resultInfo.SetActive (true);
		
		UISoundController sc = GetSoundController();
		sc.prefabName = _isSuccess ? "Sound/Prefab/UI/Menu_Enhance_Success" : "Sound/Prefab/UI/Menu_Enhance_Failed";
		sc.Play();

		if(EnhanceEffectSuccess != null)
			EnhanceEffectSuccess.gameObject.SetActive(_isSuccess);
		if(resultEffect != null)
		{
			resultEffect.gameObject.SetActive(_isSuccess);
		}
		
		scaleUp.SetActive (false);
		scaleUp.SetActive (true);


		if (_isSuccess)
		{
			// Setting the property rather than the field also redraws itemSlot and clears its
			// equip markers.
			SelectedItemData = slot;
            resultPetCombineSuccess.gameObject.SetActive(true);
			resultPetCombineSuccess.Init(slot);

			success.SetActive (true);
			
			//성공 글자에 이펙트 처리
			successTxt.GetComponent<UIWidget>().alpha = 0;
			TweenAlpha.Begin(successTxt, 0.5f, 1)
				.method = UITweener.Method.EaseIn;
			
			successTxt.transform.localScale = new Vector3(5f, 5f, 1f);
			TweenScale.Begin(successTxt, 0.6f, new Vector3(1.2f, 1.2f, 1f))
				.method = UITweener.Method.BounceIn;
			
			// 이펙트 관련 처리.
			
			// 이펙트 추가 해준다.
			if(EnhanceEffectSuccess != null){
				EnhanceEffectSuccess.StartEffect();
			}
			if(labelSuccess != null){
				labelSuccess.text = "success!";
			}

			
		}
		else
		{
			resultPetCombineFail.gameObject.SetActive(true);
			resultPetCombineFail.Init(slot);
			fail.SetActive (true);
		}
	}

	/// <summary>
	/// Must be called before OnSetResult in the pet scene, because OnSetResult only reads
	/// isPetEnhance on success there.
	/// </summary>
	public void SetPetEnhance( bool isEnhance )
	{
		this.isPetEnhance = isEnhance;
	}

	/// <summary>
	/// Asks the current scene's manager to show the result at once. SocketCarve uses its own result
	/// method. Pet Combine is forwarded only outside the pet combine tutorial and while enhance
	/// directing is on. Pet tabs other than Combine and Management do nothing.
	/// </summary>
	public void SkipEffect1()
	{
		if( isSocketEnhance )
		{
			SingletonMonoBehaviour<UISocketManager>.Instance.OnShowEnhanceResult();
		}
		else if( isEquipmentEnhanceScene )
		{
			if( SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType != UIEnhanceManager.TabMenuType.SocketCarve )
			{	
				SingletonMonoBehaviour<UIEnhanceManager>.Instance.OnShowEnhanceResult();
			}
			else
			{
				SingletonMonoBehaviour<UIEnhanceManager>.Instance.OnShowSocketCarveResult();
			}
		}
		else if( isPetScene )
		{
			switch( SingletonMonoBehaviour<UIPetManager>.Instance.selectedType )
			{
			case UIPetManager.TabMenuType.Combine:
				if( !SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.PetCombineTutorial)
					&& SingletonMonoBehaviour<UIPetManager>.Instance.isEnhanceDirectingOn)
				{
					SingletonMonoBehaviour<UIPetManager>.Instance.OnShowCombineResult();
				}
				break;
			case UIPetManager.TabMenuType.Management:
				SingletonMonoBehaviour<UIPetManager>.Instance.OnShowEnhanceResult();
				break;
			}
			
		}
	}
	
	/// <summary>
	/// Hides the result only while isSetResult is false: after Init, or once the one-second wait in
	/// HideEnhancementResultPopup has passed.
	/// </summary>
	public void SkipEffect2()
	{
		if( isEquipmentEnhanceScene )
		{
			if(!SingletonMonoBehaviour<UIEnhanceManager>.Instance.isSetResult)
				SingletonMonoBehaviour<UIEnhanceManager>.Instance.HideEnhanceResult();
		}
		else if(isSocketEnhance)
		{
			if(!SingletonMonoBehaviour<UISocketManager>.Instance.isSetResult)
				SingletonMonoBehaviour<UISocketManager>.Instance.HideEnhanceResultNow();
		}
		else if(isPetScene)
		{
			if(!SingletonMonoBehaviour<UIPetManager>.Instance.isSetResult)
				SingletonMonoBehaviour<UIPetManager>.Instance.HideEnhanceResultNow();
		}
	}

	/// <summary>
	/// Called only on failure outside the pet and socket scenes. The base version just places the
	/// divider at (180, -100).
	/// </summary>
	protected virtual void setCashEnhanceDiscount()
	{
		lineResultinfo.transform.localPosition = new Vector3( 180, -100, 0 );
	}

	/// <summary>
	/// The back-key interface members are empty, so the back key has no effect on this popup.
	/// </summary>
	public void PushStack(){}
	public void RemoveStack(){}
	public void BackKeyResponse(){} 
}
