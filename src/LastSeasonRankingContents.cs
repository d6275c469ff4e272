/*
 * Shows one character's name in a ranking row and, on click, plays a button sound and opens the
 * rank manager's character detail popup with that character's data. Init stores the model and
 * fills the label, and Clear empties both.
 */
using KritikaMobile.Network.Model;
using UnityEngine;

/// <summary>
/// 랭킹 컨텐츠 
/// </summary>
public class LastSeasonRankingContents : MonoBehaviour
{
    public UILabel labelCharacterName;

    /// <summary>
    /// Set by Init and reset by Clear; the popup opens only while this is non-null.
    /// </summary>
    private CharacterInfoModel characterInfoModel = null;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(CharacterInfoModel targetModel)
    {
        characterInfoModel = targetModel;

        labelCharacterName.text = targetModel.name;
    }


    public void Clear()
    {
        labelCharacterName.text = string.Empty;
    

        characterInfoModel = null;
    }

    private void OnClickButtonEvent()
    {
        // Added on first click so the lookups below find it.
        if (!gameObject.GetComponent<UISoundController>())
        {
            gameObject.AddComponent<UISoundController>();
        }

        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();

        // A cleared row stops here, after the sound has already played.
        if (this.labelCharacterName.text == string.Empty)
            return;

        if (characterInfoModel != null)
        {
            SingletonMonoBehaviour<UIRankManager>.Instance.popupCharDetailInfo.gameObject.SetActive(true);
            SingletonMonoBehaviour<UIRankManager>.Instance.popupCharDetailInfo.OnSetCharacterStatusInfo(characterInfoModel);
        }

    }
}
