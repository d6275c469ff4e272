/*
 * Lays out and animates the episode icons. Init fills each icon from the static episode list and
 * stacks them all at the start point. OnShow tweens the icons into a ten-per-row grid or back to
 * the start. A coroutine then hides the object or re-applies the remembered selection, and
 * isMoving stays true throughout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StaticData;

public class WorldListIconController : MonoBehaviour {
    private string selectedepId;
    
    [HideInInspector]
    public bool isMoving;
    /// <summary>
    /// The point where every icon gathers when hidden.
    /// </summary>
    float startX = 910;
    float startY = -175;

    /// <summary>
    /// The top-left grid slot; gapX and gapY step per column and per row.
    /// </summary>
    float moveX = 50;
    float moveY = -165;

    float gapX = 88;
    float gapY = -76;

    /// <summary>
    /// Icons per grid row.
    /// </summary>
    float groupNum = 10;
    float duration = 0.2f;

    int epLen;

    public List<WorldListIconContents> worldIconList = new List<WorldListIconContents>();

    void Start() {
        Init();
    }

    void Update() {

    }

    public void OnShow(bool _isShow) {
        isMoving = true;
        // The object is activated before tweening so the tweens and the coroutine can run.
        if (_isShow) {
            gameObject.SetActive(true);
        }
        StartCoroutine(Hide(_isShow));


        epLen = SingletonMonoBehaviour<StaticDataManager>.Instance.episodeInfo.Values.Count;
        for (int i = 0, max = epLen; i < max; i++) {
            // Example for icon 13: column 3 and row 1, so x = 88*3 + 50 = 314 and y = -76*1 - 165
            // = -241.
            float moveX = _isShow ? (gapX * (i % groupNum)) + this.moveX : startX;
            float moveY = _isShow ? (gapY * Mathf.FloorToInt((int)(i / 10))) + this.moveY : startY;

            TweenPosition.Begin(worldIconList[i].gameObject, duration, new Vector3(moveX, moveY, 0)).method = UITweener.Method.EaseIn;
            TweenAlpha.Begin(worldIconList[i].gameObject, duration, _isShow ? 1 : 0.1f).method = UITweener.Method.EaseIn;
        }
    }

    IEnumerator Hide(bool _isShow) {
        // Waits for the tweens before hiding the object or re-selecting the remembered episode.
        yield return new WaitForSeconds(duration);
        if (!_isShow) {
            gameObject.SetActive(false);
        }
        else {
            OnSelectWorldList(selectedepId);
        }
        isMoving = false;
    }

    public void Init() {
        // Pairs icons with episodes by their position in the dictionary's value order, so
        // worldIconList needs at least one icon per episode.
        epLen = SingletonMonoBehaviour<StaticDataManager>.Instance.episodeInfo.Values.Count;

        for (int i = 0, max = epLen; i < max; i++) {
            EpisodeStaticData epData = SingletonMonoBehaviour<StaticDataManager>.Instance.episodeInfo.Values.ElementAt(i);

            worldIconList[i].OnSetData(epData, IsWorldMapUnlocked(epData.Id));
            worldIconList[i].gameObject.transform.localPosition = new Vector3(startX, startY, 0);
        }
    }

    private bool IsWorldMapUnlocked(string episodeId) {
        // An episode is unlocked once any of its stages needs no license or has a license entry.
        foreach (string stageId in SingletonMonoBehaviour<StaticDataManager>.Instance.episodeInfo[episodeId].stageList) {
            if (!SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[stageId].IsRequireLicense
                || SingletonMonoBehaviour<PlayerManager>.Instance.StageLicenseDic.ContainsKey(stageId)) {
                return true;
            }
        }

        return false;
    }

    public void OnSelectWorldList(string _id) {
        // Kept so the coroutine can re-highlight this episode after the next show.
        selectedepId = _id;
        for (int i = 0, max = epLen; i < max; i++) {
            EpisodeStaticData epData = SingletonMonoBehaviour<StaticDataManager>.Instance.episodeInfo.Values.ElementAt(i);

            worldIconList[i].OnSelectIcon((epData.Id == _id) ? true : false);
        }
    }
}
