/*
 * An enemy that stops the tower trial sector timer when it spawns in a tower trial stage. It also
 * replaces the base AI setup with a lookup of the IAiScript component.
 */
using System;
using UnityEngine;
using StaticData;

public class MimicController : EnemyController
{
    public MimicController()
    {
    }

    protected override void SpawnPreprocess()
    {
        if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL)
        {
            SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector.RemoveTimer();
        }
    }

    protected override void InitAi()
    {
        aiScript = gameObject.GetComponent(typeof(Stage.NPC.IAiScript)) as Stage.NPC.IAiScript;

        if (!(aiScript as UnityEngine.Object))
        {
            Destroy(aiScript as UnityEngine.Object);
        }
    }
}
