/*
 * Plays the guild tower build popup. Init stores the tower model, starts the optional build
 * effect, shows the in-progress view with its start sound, enlarges the tower icon and starts a
 * 2.6 second coroutine. After the wait, the Raid_TW_ADD tower hides the popup and hands over to
 * UIGuildTowerManager's result screen. Any other tower switches in place to the success view with
 * the floor raised by one. The skip, back key and stack methods do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Locale;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;

public class PopupBuildGuildTowerStart : PopupWindow, IBackKeyResponse
{
    public GuildTowerListIcon towerIcon;
    public GameObject resultInfo;
    public GameObject scaleUp;
    public GameObject ing;
    public GameObject success;
    public GameObject successTxt;
    public UI3DEffectController BuildEffect;
    public UI3DEffectController BuildEffectSuccess;

    private GuildTowerModel info;

    public void Init(GuildTowerModel _info)
    {
        info = _info;
        
        // Both effects are optional and are used only when assigned.
        if(BuildEffect != null)
        {
            BuildEffect.gameObject.SetActive(true);
            BuildEffect.StartEffect();
        }

        if (BuildEffectSuccess != null)
        {
            BuildEffectSuccess.gameObject.SetActive(false);
        }

        towerIcon.OnSetData(info);
        ing.SetActive(true);
        resultInfo.SetActive(false);
        success.SetActive(false);

        if (!ing.GetComponent<UISoundController>())
        {
            ing.AddComponent<UISoundController>();
        }
        ing.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/GuildTower_Build_Start";
        ing.GetComponent<UISoundController>().Play();

        // During the build the icon sits higher and larger, at y 140 and scale 1.5. OnSetResult
        // later moves it to y 60 and scale 1.2.
        scaleUp.transform.localPosition = new Vector3(0, 140, 0);
        scaleUp.transform.localScale = new Vector3(1.5f, 1.5f, 0);
        StartCoroutine(HideScaleUP(2.6f));
    }

    private IEnumerator HideScaleUP(float _delay)
    {
        yield return new WaitForSeconds(_delay);

        // 길드전 추가 탑인 경우에는。。 연출 없이 바로 결과를 표시함..
        if (info.strTowerId == UIGuildTowerManager.TowerType.Raid_TW_ADD.ToString())
        {
            // The popup closes before the manager shows the result.
            OnHide();
            UIGuildTowerManager.Instance.UI_ShowBuildGuildTowerResult(true, info);
        }
        else 
        {
            OnSetResult();
        }
    }

    public void OnSetResult()
    {
        if (BuildEffect != null)
        {
            BuildEffect.FinishEffect();
        }

        // The icon is refreshed from info's Clone with finishFloor raised by one, so a tower at
        // floor 4 is shown at 5.
        GuildTowerModel model = info.Clone();
        model.finishFloor++;
        towerIcon.OnSetData(model);
        scaleUp.transform.localPosition = new Vector3(0, 60, 0);
        scaleUp.transform.localScale = new Vector3(1.2f, 1.2f, 0);
        ing.SetActive(false);
        resultInfo.SetActive(true);

        success.SetActive(true);
        // The success text fades from alpha 0 to 1 over 0.5 s while shrinking from scale 5 to 1.2
        // over 0.6 s with a bounce.
        successTxt.GetComponent<UIWidget>().alpha = 0;
        TweenAlpha.Begin(successTxt, 0.5f, 1f).method = UITweener.Method.EaseIn;
        successTxt.transform.localScale = new Vector3(5, 5, 1);
        TweenScale.Begin(successTxt, 0.6f, new Vector3(1.2f, 1.2f, 1)).method = UITweener.Method.BounceIn;
        
        if (BuildEffectSuccess != null)
        {
            BuildEffectSuccess.gameObject.SetActive(true);
            BuildEffectSuccess.StartEffect();
        }
    }

    private UISoundController GetSoundController()
    {
        // The sound controller lives on resultInfo and is added only if it is not there yet.
        UISoundController soundController = resultInfo.GetComponent<UISoundController>();

        if (soundController == null)
        {
            soundController = resultInfo.AddComponent<UISoundController>();
        }

        return soundController;
    }

    public void OnSkip()
    {

    }

    public void OnHide()
    {
        Hide();
    }
    
    public void PushStack()
    {
    }

    public void RemoveStack()
    {
    }

    public void BackKeyResponse()
    {
    }

}
