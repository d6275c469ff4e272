/*
 * Gives a mission button its own NGUI panel in five scenes and, on click, opens the daily quest
 * popup on its mission tab. The popup is created once from a resource, parented under Root Panel
 * if that object exists, cached here and handed to QuestManager.
 */
using StaticData;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GuideMissionCompleteButtonController : MonoBehaviour
{
    private PopupDailyQuest panelDailyQuest;

    void Start()
    {
        if (SceneManager.GetActiveScene().name == StaticdataConstants.SCENE_ENHANCE 
                || SceneManager.GetActiveScene().name == StaticdataConstants.SCENE_MONSTERWAVE
                || SceneManager.GetActiveScene().name == StaticdataConstants.SCENE_LOBBY
                || SceneManager.GetActiveScene().name == StaticdataConstants.SCENE_GAMBLE
                || SceneManager.GetActiveScene().name == StaticdataConstants.SCENE_MANUFACTURE)
        {
            // A separate panel has its own draw depth: 3 in the lobby and 2 in the other listed
            // scenes.
            UIPanel panel = gameObject.AddComponent<UIPanel>();

            if (SceneManager.GetActiveScene().name == StaticdataConstants.SCENE_LOBBY)
            {
                panel.depth = 3;
            }
            else
            {
                panel.depth = 2;
            }
        }
    }

    void OnClick()
    {
        // Unity's null check is also true after the popup is destroyed, so a new one is built and
        // registered again.
        if (panelDailyQuest == null)
        {
            GameObject retObj = Instantiate(Resources.Load("UI/7.Panel_DailyQuest")) as GameObject;
            GameObject panelObj = GameObject.Find("Root Panel");
            if (panelObj != null)
            {
                retObj.transform.parent = panelObj.transform;
            }
            retObj.transform.localScale = Vector3.one;
            retObj.transform.localPosition = new Vector3(0, 0, 0);
            panelDailyQuest = retObj.GetComponent<PopupDailyQuest>();

            QuestManager.Instance.guideMissionCompletePopup = panelDailyQuest;
        }

        if (panelDailyQuest != null)
        {
            // The tab preference is written before Show.
            PlayerPrefsManager.Instance.SetInt("LastMissionTab", 1);
            panelDailyQuest.Show();
        }
    }
}
