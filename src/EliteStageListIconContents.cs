/*
 * Builds one entry of the elite stage list from a list position, which comes either from the
 * caller or from the number after the first underscore in the object's name. OnSetData fills the
 * boss sprite, the "Ep." label and the drop-part icon from the static elite stage list. It also
 * sets the selection highlight from the saved stage id and the lock icon from the player's
 * license. A click plays a click sound and passes the position and stage data to the stage mode
 * manager.
 */
using UnityEngine;
using StaticData;

public class EliteStageListIconContents : MonoBehaviour
{
    public GameObject iconSelected;
    public GameObject iconLock;
    public UISprite iconBoss;
    public UISprite iconPart;
    public UILabel labelEpIndex;

    private int index = 0;
    private bool selectFlag = false;
    private string stageId;
    private string stageName;
    private StageEliteStaticData eliteStageData;
    /// <summary>
    /// Maps a list position to the number used in the boss sprite name; position 2 reads 12, giving
    /// "world_stage_12".
    /// </summary>
    private int[] sprIdxArr = new int[] { 1, 2, 12, 3, 4, 13, 5, 6, 14, 7, 8, 9, 10, 11 };

    /// <summary>
    /// The setter also toggles iconSelected, so the flag and the highlight object stay in step.
    /// </summary>
    public bool IsSelected
    {
        get { return this.selectFlag; }
        set 
        { 
            this.selectFlag = value;
            iconSelected.SetActive(selectFlag);
        }
    }

    void Start()
    {
        // Passing -1 makes OnSetData take the position from the object name.
        OnSetData(-1);
    }

    void Update() { }

    public void OnSetData(int _index)
    {        
        string[] obj = this.name.Split('_');
        // A name such as "Icon_3" gives position 3 and turns the highlight on for now; the check
        // further down decides whether it stays on. Without an underscore the position stays
        // negative.
        if (_index < 0 && obj.Length > 1)
        {
            this.index = System.Convert.ToInt32(obj[1]);
            iconSelected.SetActive(true);
        }
        else
        {
            this.index = _index;
            iconSelected.SetActive(false);
        }
        
        // A negative position leaves every icon and label as it was.
        if (this.index < 0)
        {
            return;
        }

        if (iconBoss != null)
        {
            iconBoss.spriteName = "world_stage_" + GetAddZero(sprIdxArr[this.index]);
            iconBoss.MakePixelPerfect();
        }

        // The label is one-based, so position 0 shows "Ep.01" and position 11 shows "Ep.12".
        labelEpIndex.text = "Ep." + GetAddZero(this.index + 1);

        // If the position is past the end of the static list, eliteStageData and the part icon are
        // left unchanged.
        if (this.index < StaticDataManager.Instance.stageInfo.GetEliteStageList().Count)
        {
            eliteStageData = StaticDataManager.Instance.stageInfo.GetEliteStageList()[this.index];
            iconPart.spriteName = "icon_" + eliteStageData.dropPart.ToString();
            iconPart.MakePixelPerfect();
        }

        if(iconSelected.activeSelf)
        {
            string curStageId = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetString("SelectedEliteStageId", string.Empty);
            // && binds tighter than ||. The entry stays highlighted if nothing is saved and this
            // is position 0, or if the saved id matches this stage.
            iconSelected.SetActive(string.IsNullOrEmpty(curStageId) && this.index == 0 || (eliteStageData != null && curStageId == eliteStageData.Id));            
        }
        iconLock.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.HasEliteStageLicense() == false);
    }

    string GetAddZero(int _num)
    {
        // Pads to two digits: 7 gives "07" and 12 stays "12".
        if(_num < 10)
        {
            return "0" + _num.ToString();
        }
        return _num.ToString();
    }

    void OnClick() 
    {
        // The sound controller is added on the first click and reused on later clicks.
        if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

        UISelectStageModeManager.Instance.OnShowEliteStagePopup(index, eliteStageData);
    }
}
