/*
 * Displays one episode icon on the world list. OnSetData records the episode id and styles the
 * icon as cleared, open or locked, where cleared means every stage counts toward
 * WorldMapProcessCount. The label uses the index field, which the caller sets. Clicking asks
 * UISelectStageModeManager to switch to this episode.
 */
using UnityEngine;
using StaticData;

public class WorldListIconContents : MonoBehaviour {
    public UISprite iconWorld;
    public UISprite checkMark;

    public GameObject selected;
    public GameObject iconClear;

    public UILabel labelIndex;

    /// <summary>
    /// 0-based position; it must be set before OnSetData, which labels the icon index+1.
    /// </summary>
    public int index;
    public string epId;

    public void OnSetData(EpisodeStaticData _data, bool _isOpen) {
        epId = _data.Id;

        selected.SetActive(false);

        if (_isOpen) {
            // The icon counts as cleared when the progress count equals the episode's stage count.
            iconClear.SetActive(WorldMapProcessCount(_data.Id) == _data.stageList.Count ? true : false);
            iconWorld.spriteName = WorldMapProcessCount(_data.Id) == _data.stageList.Count ? "icon_world_clear" : "icon_world_open";            
        }
        else {
            iconClear.SetActive(false);
            iconWorld.spriteName = "icon_world_lock";
			// Locked icons restyle the check mark's sprite, size and offset.
			checkMark.spriteName = "bg_select_stamina";
			checkMark.width = 65;
			checkMark.height = 63;
			checkMark.gameObject.transform.localPosition = new Vector3(0, 5, 0);
		}

        // Example: index 0 gives "Ep.01", and index 11 gives "Ep.12".
        labelIndex.text = "Ep." + GetAddZero(index + 1);
    }

    /// <summary>
    /// Counts the stages that are done. Stages needing no license always count, and licensed stages
    /// without a StageLicenseDic entry never count. Other stages count only when every difficulty
    /// they list is cleared; for example, a stage listing EASY and NORMAL with only clearEasy set
    /// is not counted.
    /// </summary>
    int WorldMapProcessCount(string episodeId) {
        int progress = 0;
		string stageId = string.Empty;

		for(int i = 0 ; i < SingletonMonoBehaviour<StaticDataManager>.Instance.episodeInfo[episodeId].stageList.Count ; i++)	{			
			stageId = SingletonMonoBehaviour<StaticDataManager>.Instance.episodeInfo[episodeId].stageList[i];

			if(!SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[stageId].IsRequireLicense) {
				progress++;
				continue;
			}
			if(!SingletonMonoBehaviour<PlayerManager>.Instance.StageLicenseDic.ContainsKey(stageId))
				continue;

			StageStaticData stageData = SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[stageId];
			StageData.StageDifficultyType difficultyType = StageData.StageDifficultyType.NULL;
			bool isClear = true;

			for(int ii = 0 ; ii < stageData.stageDifficultyList.Count;ii++){
				difficultyType = stageData.stageDifficultyList[ii];

				switch(difficultyType) {
				case StageData.StageDifficultyType.EASY:
					if(!SingletonMonoBehaviour<PlayerManager>.Instance.StageLicenseDic[stageId].clearEasy) {
						isClear = false;
					}
					break;
				case StageData.StageDifficultyType.NORMAL:
					if(!SingletonMonoBehaviour<PlayerManager>.Instance.StageLicenseDic[stageId].clearNormal) {
						isClear = false;
					}
					break;
				case StageData.StageDifficultyType.HARD:
					if(!SingletonMonoBehaviour<PlayerManager>.Instance.StageLicenseDic[stageId].clearHard) {
						isClear = false;
					}
					break;
				case StageData.StageDifficultyType.HELL:
					if(!SingletonMonoBehaviour<PlayerManager>.Instance.StageLicenseDic[stageId].clearHell) {
						isClear = false;
					}
					break;
				// Difficulty types other than the four listed do not affect the result.
				default:
					break;
				}
			}				
			if(isClear) progress++;
		}
       
        return progress;
    }

    string GetAddZero(int _num) {
        string retval = "";

        // Pads single digits to two: 7 becomes "07", and 10 and above stay as they are.
        if (_num < 10) {
            retval = "0" + _num.ToString();
        } else {
            retval = _num.ToString();
        }

        return retval;
    }

    public void OnSelectIcon(bool _isSelect) {
        selected.SetActive(_isSelect);
    }

    void OnClick() {
        SingletonMonoBehaviour<UISelectStageModeManager>.Instance.OnChangeEpsode(epId);
    }
}
