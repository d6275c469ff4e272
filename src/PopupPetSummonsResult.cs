/*
 * Runs the pet-summon result popup from the shaking egg to the revealed pets. Init resets state,
 * picks the egg sprite for the summon type and starts a chain of rotation tweens. A click then
 * calls OnSetResult, which shows the first pet's name, model and abilities. For a multi-summon it
 * also starts the ShowItems coroutine, which reveals the getItems slots one by one at preset
 * layout positions. The shared flags isOnceSummon, isEndDirecting, isEndSummons, isSkip,
 * isCompleteShowItemsAni and isShowRareGradeOverPet decide what each click does. When ShowItems
 * meets a pet above High grade, it stores a resume index and hands that pet to
 * PetSummonsController; the two-argument OnSetResult and ContinueShowItems pick the row back up
 * from there.
 */
using Common;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Result popup for pet summoning. It shakes the egg, reveals one pet or a row of up to ten, pauses
/// on pets above High grade, and offers a "summon more" button.
/// </summary>
public class PopupPetSummonsResult : PopupWindow, IBackKeyResponse
{
    #region Inspector

    public GameObject resultInfo;
    public GameObject oneMoreButton;
    public EnhanceChangeAbillityInfo EnhanceChangeAbillityInfo;
    public GameObject egg;
    public GameObject nest;
    public GameObject ManyNest;
    public GameObject eggLight;
    public GameObject ing;
    public GameObject success;
    public GameObject successTxt;
    public GameObject bgResultinfo;
    public GameObject lineResultinfo;
    public GameObject resultEffect;
    public UILabel labelSummonsPetName;
    public UI3DEffectController EnhanceEffect;
    public UI3DEffectController EnhanceEffectSuccess;
    public List<UILabel> specialAbilityLabel;
    /// <summary>
    /// Slot i shows pet i of resultPetList and petDataList, so there must be at least as many slots
    /// as summoned pets.
    /// </summary>
    public List<GameObject> getItems = new List<GameObject>();
    public UITexture petTexture;
    /// <summary>
    /// OnSetResult points this camera at exPetTexture with a field of view of 8. Clear puts it back
    /// on normalTexture with 5.
    /// </summary>
    public Camera exPetCamera;
    public RenderTexture exPetTexture;
    public RenderTexture normalTexture;

    #endregion Inspector

    #region Members

    /// <summary>
    /// Set one second after a result appears, by the ShowSummonsResult coroutine. Once it is true,
    /// the next plain click closes the popup.
    /// </summary>
    private bool isEndSummons = false;
    /// <summary>
    /// Set at the end of OnSetResult. While it is true, a multi-summon cannot run OnSetResult
    /// again.
    /// </summary>
    private bool isEndDirecting = false;
    /// <summary>
    /// Parallel to petDataList: both are filled in Init in the same order, and ShowItems indexes
    /// them together.
    /// </summary>
    private List<SlotData> resultPetList = new List<SlotData>();
    private List<Lobby.GambleBox.UIStruct.ResultOfGambleBox> petDataList = new List<Lobby.GambleBox.UIStruct.ResultOfGambleBox>();
    private bool isOnceSummon = false;
    /// <summary>
    /// The pet shown in detail, meaning name label, model and abilities. It is always element 0 of
    /// the list passed in.
    /// </summary>
    private SlotData resultSlotData;
    private PetSummonsController.SummonsType summonsType;
    /// <summary>
    /// Shared by every label built here. Each use sets Length to 0 first, so no text carries over.
    /// </summary>
    private StringBuilder builder = new StringBuilder();
    private TweenRotation twRotation;
    private TweenScale twScale;
    /// <summary>
    /// Keyed by "pos" plus the pet count, so layouts exist only for counts 2 through 10.
    /// </summary>
    private Dictionary<string, string[]> dicPos;
    /// <summary>
    /// This is true while a single pet above High grade is shown in the middle of a multi-summon.
    /// The next click resumes the row through ContinueShowItems.
    /// </summary>
    private bool isShowRareGradeOverPet = false;
    /// <summary>
    /// The slot ShowItems starts from. A high-grade pause sets it to the next index so the row can
    /// resume.
    /// </summary>
    private int startShowItemIndex = 0;
    /// <summary>
    /// Starts true and turns false while ShowItems runs. While it is false, a click only sets
    /// isSkip.
    /// </summary>
    private bool isCompleteShowItemsAni = true;
    /// <summary>
    /// When true, ShowItems drops its 0.2 s waits and the high-grade pause. It queues the system
    /// messages instead.
    /// </summary>
    private bool isSkip = false;

    #region skiplocation
    /// <summary>
    /// Each entry is an "x,y" local position, with one entry per pet for that count. Rows hold up
    /// to five pets. For example, seven pets put four on the top row at y 246 and three below at y
    /// 85.
    /// </summary>
    private string[] pos2 = { "-135,200", "135,200" };
    private string[] pos3 = { "-210,200", "0,200", "210,200" };
    private string[] pos4 = { "-360,200", "-120,200", "120,200", "360,200" };
    private string[] pos5 = { "-210,246", "0,246", "210,246", "-135,85", "135,85" };
    private string[] pos6 = { "-210,246", "0,246", "210,246", "-210,85", "0,85", "210,85" };
    private string[] pos7 = { "-360,246", "-120,246", "120,246", "360,246", "-210,85", "0,85", "210,85" };
    private string[] pos8 = { "-360,246", "-120,246", "120,246", "360,246", "-360,85", "-120,85", "120,85", "360,85" };
    private string[] pos9 = { "-425,246", "-210,246", "0,246", "210,246", "425,246", "-360,85", "-120,85", "120,85", "360,85" };
    private string[] pos10 = { "-425,246", "-210,246", "0,246", "210,246", "425,246", "-425,85", "-210,85", "0,85", "210,85", "425,85" };
    #endregion

    #endregion Members

    #region Instance Methods

    /// <summary>
    /// Builds dicPos here, because the position arrays are instance fields and a field initializer
    /// could not refer to them.
    /// </summary>
    private void Start()
    {
        dicPos = new Dictionary<string, string[]>
            {
                { "pos2", pos2 },
                { "pos3", pos3 },
                { "pos4", pos4 },
                { "pos5", pos5 },
                { "pos6", pos6 },
                { "pos7", pos7 },
                { "pos8", pos8 },
                { "pos9", pos9 },
                { "pos10", pos10 },
            };
    }

    void Update()
    {

    }

    /// <summary>
    /// Resets the end flags and stops the one-second end timer, so a click will not close the popup
    /// early. It also moves the pet tutorial on when that tutorial is current.
    /// </summary>
    public void Restart()
    {

        isEndSummons = false;
        isEndDirecting = false;
        // Stopping by name works because OnSetResult starts this coroutine with the same string.
        StopCoroutine("ShowSummonsResult");
        if (EnhanceEffectSuccess != null)
        {
            EnhanceEffectSuccess.gameObject.SetActive(false);
        }
        //tutorial
        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.PetTutorial))
            SingletonMonoBehaviour<TutorialManager>.Instance.NextStep();
    }

    public void Clear()
    {
        isEndSummons = false;
        isEndDirecting = false;
        StopCoroutine("ShowSummonsResult");
        // Returns the slots to their blank start state, so the next summon begins from an empty
        // nest.
        OnResetGetItems();
        SingletonMonoBehaviour<UIPetManager>.Instance.UpdateSaleEvent();
        Hide();
        if (exPetCamera != null)
        {
            exPetCamera.fieldOfView = 5f;
            exPetCamera.targetTexture = normalTexture;
        }

        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.PetTutorial))
            SingletonMonoBehaviour<TutorialManager>.Instance.NextStep();
    }

    /// <summary>
    /// The checks run in a fixed order. First, an unfinished row reveal turns the click into a
    /// skip. Next, a paused high-grade pet resumes the row through the first page's controller
    /// popup, then this popup clears. Next, a finished result closes. Otherwise the result is
    /// revealed. For a single summon, clicks in the second after the reveal do nothing.
    /// </summary>
    private void OnClick()
    {
        if (!isCompleteShowItemsAni)
        {
            isSkip = true;
        }
        else if (isShowRareGradeOverPet)
        {
            PetSummonsController petSummonsController = SingletonMonoBehaviour<UIPetManager>.Instance.pageList[0] as PetSummonsController;
            petSummonsController.popupPetSummonsResult.ContinueShowItems();
            Clear();
        }
        else if (isEndSummons)
        {
            Clear();
        }
        else if (!isEndDirecting)
        {
            // For multi-summons, a click during the egg shake also skips the staged reveal. The
            // whole row then appears without waits or pauses.
            if (!isOnceSummon)
                isSkip = true;
            OnSetResult(summonsType);

        }
    }

    /// <summary>
    /// Delays the close-on-click by one second after a result is shown.
    /// </summary>
    private IEnumerator ShowSummonsResult()
    {
        yield return new WaitForSeconds(1.0f);
        isEndSummons = true;
    }

    /// <summary>
    /// petList must hold at least one pet, because element 0 is read straight away.
    /// </summary>
    public void Init(PetSummonsController.SummonsType _summonsType, List<SlotData> petList)
    {
        isShowRareGradeOverPet = false;

        resultSlotData = petList[0];
        summonsType = _summonsType;
        resultPetList = petList;

        petDataList.Clear();

        foreach (SlotData slotData in resultPetList)
        {
            // Each entry copies the item id, stack count and enhance level, which are what the row
            // slots and the grade check read.
            petDataList.Add(new Lobby.GambleBox.UIStruct.ResultOfGambleBox(slotData.itemData.Id, (int)slotData.StackCount, (int)slotData.enhanceLevel));
        }
        OnResetGetItems();

        // Only exactly one pet counts as a single summon. Two to ten pets use the row layout.
        isOnceSummon = petList.Count == 1 ? true : false;

        ing.SetActive(true);
        resultInfo.SetActive(false);
        oneMoreButton.SetActive(false);
        success.SetActive(false);

        egg.SetActive(true);
        // Middle, Rare and High each get their own egg sprite, and all four Highest types share
        // one. Any other type falls back to the first sprite.
        if (summonsType == PetSummonsController.SummonsType.Middle)
        {
            egg.GetComponent<UISprite>().spriteName = "icon_egg_02";
        }
        else if (summonsType == PetSummonsController.SummonsType.Rare)
        {
            egg.GetComponent<UISprite>().spriteName = "icon_egg_03";
        }
        else if (summonsType == PetSummonsController.SummonsType.High)
        {
            egg.GetComponent<UISprite>().spriteName = "icon_egg_04";
        }
        else if (summonsType == PetSummonsController.SummonsType.Highest)
        {
            egg.GetComponent<UISprite>().spriteName = "icon_egg_05";
        }
        else if (summonsType == PetSummonsController.SummonsType.HighestAttack)
        {
            egg.GetComponent<UISprite>().spriteName = "icon_egg_05";
        }
        else if (summonsType == PetSummonsController.SummonsType.HighestAbility)
        {
            egg.GetComponent<UISprite>().spriteName = "icon_egg_05";
        }
        else if (summonsType == PetSummonsController.SummonsType.HighestDefense)
        {
            egg.GetComponent<UISprite>().spriteName = "icon_egg_05";
        }
        else
        {
            egg.GetComponent<UISprite>().spriteName = "icon_egg_01";
        }
        // The sprite is first sized to its pixels, then forced to 182 by 204, so every egg sprite
        // shows at the same size.
        egg.GetComponent<UISprite>().MakePixelPerfect();
        egg.GetComponent<UIWidget>().SetDimensions(182, 204);

        nest.SetActive(true);
        eggLight.SetActive(true);

        if (EnhanceEffectSuccess != null)
        {
            EnhanceEffectSuccess.gameObject.SetActive(true);
            EnhanceEffectSuccess.StartEffect();
            resultEffect.transform.localPosition = new Vector3(0, 125f, 0);

        }

        // 만약 새알 뽑고난뒤 "술자" 버튼을 연타하면 OnSetResult()전 상태에서 DestroyImmediate()가 실행되어 에러발생. 연타만 안하면 이상없이 돌아가므로 방어코드로 처리.
        if (twRotation != null)
        {
            DestroyImmediate(twRotation);
            DestroyImmediate(twScale);
        }

        StartEggRotation();
    }

    /// <summary>
    /// Starts the egg shake. Each tween's finish callback starts the next one. The angles run 0, 5,
    /// -5, 8, -8, 15, -20, 25 and back to 0 over 1.9 s in total.
    /// </summary>
    private void StartEggRotation()
    {
        egg.transform.localRotation = default(Quaternion);
        twRotation = egg.AddComponent<TweenRotation>();
        twRotation.from = new Vector3(0, 0, 0);
        twRotation.to = new Vector3(0, 0, 5f);
        twRotation.duration = 0.2f;
        twRotation.method = UITweener.Method.EaseIn;
        twRotation.Play(true);
        twRotation.AddOnFinished(EggRotation1);
    }

    /// <summary>
    /// Called at the start of every step, so the egg never holds more than one TweenRotation at a
    /// time.
    /// </summary>
    private void DestroyTweenRotation()
    {
        TweenRotation rotation = egg.GetComponent<TweenRotation>();
        if (rotation != null)
        {
            DestroyImmediate(rotation);
        }
    }

    private void EggRotation1()
    {
        DestroyTweenRotation();
        twRotation = egg.AddComponent<TweenRotation>();
        twRotation.from = new Vector3(0, 0, 5f);
        twRotation.to = new Vector3(0, 0, -5f);
        twRotation.duration = 0.4f;
        twRotation.method = UITweener.Method.EaseInOut;
        twRotation.Play(true);
        twRotation.AddOnFinished(EggRotation2);
    }

    private void EggRotation2()
    {
        DestroyTweenRotation();
        twRotation = egg.AddComponent<TweenRotation>();
        twRotation.from = new Vector3(0, 0, -5f);
        twRotation.to = new Vector3(0, 0, 8f);
        twRotation.duration = 0.3f;
        twRotation.method = UITweener.Method.EaseInOut;
        twRotation.Play(true);
        twRotation.AddOnFinished(EggRotation3);
    }

    private void EggRotation3()
    {
        DestroyTweenRotation();
        twRotation = egg.AddComponent<TweenRotation>();
        twRotation.from = new Vector3(0, 0, 8f);
        twRotation.to = new Vector3(0, 0, -8f);
        twRotation.duration = 0.2f;
        twRotation.method = UITweener.Method.EaseInOut;
        twRotation.Play(true);
        twRotation.AddOnFinished(EggRotation4);
    }

    private void EggRotation4()
    {
        DestroyTweenRotation();
        twRotation = egg.AddComponent<TweenRotation>();
        twRotation.from = new Vector3(0, 0, -8f);
        twRotation.to = new Vector3(0, 0, 15f);
        twRotation.duration = 0.2f;
        twRotation.method = UITweener.Method.EaseOut;
        twRotation.Play(true);
        twRotation.AddOnFinished(EggRotation5);
    }

    private void EggRotation5()
    {
        DestroyTweenRotation();
        twRotation = egg.AddComponent<TweenRotation>();
        twRotation.from = new Vector3(0, 0, 15f);
        twRotation.to = new Vector3(0, 0, -20f);
        twRotation.duration = 0.2f;
        twRotation.method = UITweener.Method.EaseOut;
        twRotation.Play(true);
        twRotation.AddOnFinished(EggRotation6);
    }    

    private void EggRotation6()
    {
        DestroyTweenRotation();
        twRotation = egg.AddComponent<TweenRotation>();
        twRotation.from = new Vector3(0, 0, -20f);
        twRotation.to = new Vector3(0, 0, 25f);
        twRotation.duration = 0.2f;
        twRotation.method = UITweener.Method.EaseOut;
        twRotation.Play(true);
        twRotation.AddOnFinished(EggEndRotation);
    }

    /// <summary>
    /// The last step has no finish callback, so the egg rests upright until a click reveals the
    /// result.
    /// </summary>
    private void EggEndRotation()
    {
        DestroyTweenRotation();
        twRotation = egg.AddComponent<TweenRotation>();
        twRotation.from = new Vector3(0, 0, 25f);
        twRotation.to = new Vector3(0, 0, 0);
        twRotation.duration = 0.2f;
        twRotation.method = UITweener.Method.EaseInOut;
        twRotation.Play(true);
    }

    /// <summary>
    /// Shows one pet on its own, the way a single summon is shown, and marks it so the next click
    /// resumes a row. It leaves resultPetList, petDataList and startShowItemIndex alone. It clears
    /// isEndDirecting so the guard in the other overload lets it through.
    /// </summary>
    public void OnSetResult(PetSummonsController.SummonsType _summonsType, List<SlotData> _petList)
    {
        isShowRareGradeOverPet = true;
        isOnceSummon = true; // ContinueShowItems에서의 시작은 1개 씩만...
        isEndDirecting = false;
        resultSlotData = _petList[0];
        summonsType = _summonsType;
        OnResetGetItems();
        OnSetResult(summonsType);
    }

    public void OnSetResult(PetSummonsController.SummonsType summonsType)
    {
        // After the result is shown, a multi-summon returns here. A single summon may run again.
        if (isEndDirecting)
        {
            if (isOnceSummon != true)
            {
                return;
            }
        }

        // 1회뽑기
        if (isOnceSummon && resultSlotData.itemData.Grade >= StaticData.ItemData.ItemGrade.Legendary)
        {
            SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(resultSlotData);
            StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());
        }

        if (EnhanceEffect != null)
            EnhanceEffect.FinishEffect();
        if (exPetCamera != null)
        {
            exPetCamera.fieldOfView = 8f;
            exPetCamera.targetTexture = exPetTexture;
        }
        StartCoroutine("ShowSummonsResult");

        ing.SetActive(false);

        // Builds the name label: the grade colour prefix, then the localised grade in brackets,
        // the pet name and the closing "[-]" tag.
        builder.Length = 0;
        builder.Append(StaticFunctions.GetColorItemGrade(resultSlotData.itemData.Grade));
        builder.Append("[");
        builder.Append(Locale.Locale.Localize("UI.ItemGrade." + resultSlotData.itemData.Grade.ToString()));
        builder.Append("] ");
        builder.Append(resultSlotData.itemData.Name);
        builder.Append("[-]");
        labelSummonsPetName.text = builder.ToString();
        // Looks up the "SummonsPet" object by name on every call.
        SingletonMonoBehaviour<UIPetManager>.Instance.petMeshController.ShowPetModel(resultSlotData, GameObject.Find("SummonsPet"), SingletonMonoBehaviour<UIPetManager>.Instance.modelDragPanel);
        egg.transform.localRotation = Quaternion.identity;
        egg.SetActive(false);
        nest.SetActive(false);
        eggLight.SetActive(false);

        // Adds the sound controller only if it is missing, so repeat results reuse one component.
        if (!resultInfo.GetComponent<UISoundController>())
        {
            resultInfo.AddComponent<UISoundController>();
        }
        resultInfo.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Enhance_Success";
        resultInfo.GetComponent<UISoundController>().Play();
        // The detail widgets appear only for a single summon. The success banner appears for both
        // kinds.
        resultInfo.SetActive(isOnceSummon);
        petTexture.gameObject.SetActive(isOnceSummon);
        successTxt.SetActive(isOnceSummon);
        success.SetActive(true);

        // The banner fades from 0 to 1 over 0.5 s while its scale drops from 5 to 1.2 over 0.6 s.
        // Then LoopScale takes over.
        successTxt.GetComponent<UIWidget>().alpha = 0;
        TweenAlpha.Begin(successTxt, 0.5f, 1f).method = UITweener.Method.EaseIn;
        successTxt.transform.localScale = new Vector3(5, 5, 1);
        twScale = successTxt.AddComponent<TweenScale>();
        twScale.from = new Vector3(5f, 5f, 1f);
        twScale.to = new Vector3(1.2f, 1.2f, 1.2f);
        twScale.duration = 0.6f;
        twScale.method = UITweener.Method.BounceIn;
        twScale.Play();
        twScale.AddOnFinished(LoopScale);

        // 상위 옵션 표시.
        EnhanceChangeAbillityInfo.OnSetChangeReidentifyData(resultSlotData);

        // 특수능력.
        foreach (var label in specialAbilityLabel)
        {
            // Labels are emptied first, so a pet with fewer abilities leaves none of the last
            // pet's text behind.
            label.text = string.Empty;
        }

        // ExSuperior pets list their skills as "id#value" strings on the slot. Only entries that
        // split into exactly two parts are shown. The label index follows the list position, so
        // there must be at least as many labels as entries.
        if (resultSlotData.itemData.Grade == ItemData.ItemGrade.ExSuperior)
        {
            if (resultSlotData.itemSkillId.IsNullOrEmpty() == false)
            {
                for (int i = 0; i < resultSlotData.itemSkillId.Count; i++)
                {
                    string[] itemSkillIdSplit = resultSlotData.itemSkillId[i].Split('#');

                    if (itemSkillIdSplit.Length == 2)
                    {
                        builder.Length = 0;
                        builder.Append("[980606]");
                        builder.Append(SingletonMonoBehaviour<StaticDataManager>.Instance.skill[StaticData.SkillData.TargetSkillPosition.Item][itemSkillIdSplit[0]].nameId);
                        builder.Append("[-]");
                        specialAbilityLabel[i].text = builder.ToString();
                    }
                }
            }
        }
        else
        {
            if (resultSlotData.itemData.ItemSkillList.IsNullOrEmpty() == false)
            {
                // Other grades read the item's static skill list. Skills missing from the table
                // are skipped without using up a label, and the loop stops once every label is
                // filled. For example, with three skills, the second missing and two labels, the
                // labels get the first and third skills.
                SkillData skillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[SkillData.TargetSkillPosition.Item];

                if (skillData != null && skillData.empty == false)
                {
                    int index = 0;

                    foreach (ItemData.ItemSkill itemSkill in resultSlotData.itemData.ItemSkillList)
                    {
                        StaticData.Skill skill = skillData[itemSkill.skillId];

                        if (skill != null)
                        {
                            builder.Length = 0;
                            builder.Append("[980606]");
                            builder.Append(Locale.Locale.Localize(skill.nameId));
                            builder.Append("[-]");
                            specialAbilityLabel[index].text = builder.ToString();
                            ++index;
                        }

                        if (index >= specialAbilityLabel.Count)
                        {
                            break;
                        }
                    }
                }
            }
        }

        if (!isOnceSummon)
        {
            // Multi-summons open the nest, move the effect down to y -122, and reveal the row from
            // slot 0.
            ManyNest.SetActive(true);
            resultEffect.SetActive(true);
            resultEffect.transform.localPosition = new Vector3(0, -122, 0);
            this.startShowItemIndex = 0;
            StartCoroutine(ShowItems());
        }
        else
        {
            resultEffect.transform.localPosition = new Vector3(0, 125f, 0);
            showOneMoreButton();
        }

        isEndDirecting = true;
    }

    /// <summary>
    /// Loops the banner scale between 1.2 and 1.3 for as long as it is shown.
    /// </summary>
    private void LoopScale()
    {
        TweenScale tween = successTxt.AddComponent<TweenScale>();
        tween.from = new Vector3(1.2f, 1.2f, 1f);
        tween.to = new Vector3(1.3f, 1.3f, 1f);
        tween.style = UITweener.Style.PingPong;
        tween.method = UITweener.Method.Linear;
        tween.Play(true);
    }

    /// <summary>
    /// The button shows only for Low summons, or for Middle ones unless tickets are in use and none
    /// are left. Its label gives a count only when the last summon was a multiple and
    /// getSummonCount is not 0.
    /// </summary>
    private void showOneMoreButton()
    {
        bool isMiddleWithoutTicket = summonsType == PetSummonsController.SummonsType.Middle && SingletonMonoBehaviour<UIPetManager>.Instance.useTicket && SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Middle_Ticket") <= 0;
        oneMoreButton.SetActive(summonsType == PetSummonsController.SummonsType.Low || (summonsType == PetSummonsController.SummonsType.Middle && isMiddleWithoutTicket != true));

        if (oneMoreButton.activeSelf == true)
        {
            UILabel buttonLabel = oneMoreButton.GetComponentInChildren<UILabel>();

            if ((SingletonMonoBehaviour<UIPetManager>.Instance.SummonCount > 1) && (getSummonCount() != 0))
            {
                buttonLabel.text = string.Format(Locale.Locale.Localize("UI.Pet.Summons.ManyMore"), getSummonCount());
            }
            else
            {
                buttonLabel.text = Locale.Locale.Localize("UI.Pet.Summons.OneMore");
            }
        }
    }

    /// <summary>
    /// Counts how many more summons are affordable, capped at 10. Tickets are counted first; with
    /// no tickets, currency is divided by the box price. For example, with no Low tickets, 2500
    /// gold and a price of 300, integer division gives 8. With 35 tickets the result is 10, and any
    /// other type gives 0.
    /// </summary>
    int getSummonCount()
    {
        if (summonsType == PetSummonsController.SummonsType.Low)
        {
            // The box must be in the table and have a non-zero price, because it is dereferenced
            // and divided by without checks.
            GambleBox summonBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(delegate(GambleBox obj) { return (obj.Id == "PetSummonBox_Low"); });

            int count = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Low_Ticket");

            if (count > 0)
            {
                return count >= 10 ? 10 : count;
            }
            else
            {
                return SingletonMonoBehaviour<PlayerManager>.Instance.gold / (int)summonBox.RequiredGold >= 10 ? 10 : SingletonMonoBehaviour<PlayerManager>.Instance.gold / (int)summonBox.RequiredGold;
            }
        }
        if (summonsType == PetSummonsController.SummonsType.Middle)
        {
            GambleBox summonBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(delegate(GambleBox obj) { return (obj.Id == "PetSummonBox_Middle"); });

            int count = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Middle_Ticket");

            if (count > 0)
            {
                return count >= 10 ? 10 : count;
            }
            else
            {
                return SingletonMonoBehaviour<AccountManager>.Instance.Cash / (int)summonBox.RequiredCash >= 10 ? 10 : SingletonMonoBehaviour<AccountManager>.Instance.Cash / (int)summonBox.RequiredCash;
            }
        }
        return 0;
    }

    /// <summary>
    /// Reveals slots from startShowItemIndex to the end of the list. fisnishIndex records the last
    /// slot reached without a pause, and skipMessageList collects pets announced after the row.
    /// </summary>
    IEnumerator ShowItems()
    {
        this.isCompleteShowItemsAni = false;
        int fisnishIndex = -1;
        List<SlotData> skipMessageList = new List<SlotData>();
        for (int i = startShowItemIndex; i < resultPetList.Count; i++)
        {
            // 한개씩 나오는 디렉팅
            if (!isSkip)
                yield return new WaitForSeconds(0.2f);
            getItems[i].SetActive(true);
            getItems[i].GetComponent<GambleGetItemContents>().OnShowLigght();
            getItems[i].GetComponent<GambleGetItemContents>().OnSetData(petDataList[i]);

            // The layout is chosen by total pet count, not by the slot index. For example, with
            // three pets, slot 2 reads "210,200" and moves to (210, 200).
            string posIndex = "pos" + resultPetList.Count.ToString();

            string[] indexArr = dicPos[posIndex][i].ToString().Split(',');

            // Each slot moves from the centre to its spot over 0.5 s, fades in over 0.5 s and
            // grows to full scale over 0.6 s.
            TweenPosition.Begin(getItems[i], 0.5f, new Vector3(Convert.ToSingle(indexArr[0]), Convert.ToSingle(indexArr[1]))).method = UITweener.Method.EaseOut;
            TweenAlpha.Begin(getItems[i], 0.5f, 1f).method = UITweener.Method.EaseOut;
            TweenScale.Begin(getItems[i], 0.6f, Vector3.one).method = UITweener.Method.EaseOut;

            // 하나의 결과에 대해 스킵처리가 되지 않은 경우 연출.
            if (!isSkip && (GetIsShowRareGradeOverPetAni(petDataList[i])))
            {
                this.startShowItemIndex = i + 1;
                var petSummonsController = SingletonMonoBehaviour<UIPetManager>.Instance.pageList[0] as PetSummonsController;
                petSummonsController.ShowRareGradeOverPetAni(resultPetList[i]);
                break;
            }
            // When skipping, pets with a grade value of 3 or more are queued for the messages
            // below.
            if (isSkip && (int)resultPetList[i].itemData.Grade >= 3)
            {
                skipMessageList.Add(resultPetList[i]);
            }

            fisnishIndex = i;
        }
        // The code after the loop also runs after a pause. It waits 0.5 s, then sends the queued
        // messages 0.1 s apart.
        yield return new WaitForSeconds(0.5f);
        if (skipMessageList.Count > 0)
        {
            for (int i = 0; i < skipMessageList.Count; i++)
            {
                 SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(skipMessageList[i]);
                 StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());
                yield return new WaitForSeconds(0.1f);
            }
        }
        
        showOneMoreButton();
        // The reveal counts as complete only if no slot was recorded or the last slot was. Only
        // then is skipping turned off for the next run.
        isCompleteShowItemsAni = (fisnishIndex == -1 || fisnishIndex == resultPetList.Count - 1);
        if (isCompleteShowItemsAni)
        {
            isSkip = false;
        }
    }

    /// <summary>
    /// Builds a temporary SlotData from the result's id, enhance level and count, just to read its
    /// grade. The check is strictly above High.
    /// </summary>
    bool GetIsShowRareGradeOverPetAni(Lobby.GambleBox.UIStruct.ResultOfGambleBox _data)
    {
        var slotData = new Lobby.Inventory.SlotData(new InventoryModel { itemId = _data.ItemId, enhanceLevel = _data.EnhanceLevel, count = _data.Count });
        if (slotData.itemData.Grade > StaticData.ItemData.ItemGrade.High)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Restarts ShowItems from the saved index. The effects are turned back on only when
    /// EnhanceEffectSuccess is assigned.
    /// </summary>
    public void ContinueShowItems()
    {
        if (EnhanceEffectSuccess != null)
        {
            EnhanceEffectSuccess.gameObject.SetActive(true);
            resultEffect.SetActive(true);
        }
        StartCoroutine(ShowItems());
    }

    /// <summary>
    /// Puts every slot back at the centre, at half scale and fully transparent. ShowItems tweens
    /// from this state. The slots stay active here.
    /// </summary>
    private void OnResetGetItems()
    {
        ManyNest.SetActive(false);
        for (int i = 0, imax = getItems.Count; i < imax; i++)
        {
            getItems[i].transform.localScale = new Vector3(0.5f, 0.5f, 1f);
            getItems[i].transform.localPosition = Vector3.zero;
            getItems[i].GetComponent<UIWidget>().alpha = 0;
        }
    }

    #endregion Instance Methods

    #region BackKeyResponse implementation

    public void PushStack()
    {
    }

    public void RemoveStack()
    {
    }

    public void BackKeyResponse()
    {
    }

    #endregion BackKeyResponse implementation

}
