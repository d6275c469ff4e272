/*
 * Runs a world raid variant whose boss is a DoppelgangerController taken from enemyList[0]. It
 * reuses the parent's static data, time limit and Update loop, but replaces setup, boss shutdown
 * and boss reporting. Setup here builds and spawns no enemy list, activates the doppelganger after
 * a delay, and any enemy removal clears the stage.
 */
using UnityEngine;

using System.Collections;

using StaticData;
using KritikaMobile.Behavior;

public class WorldRaidDoppelGangerStageController : WorldRaidStageController
{
	private DoppelgangerController doppelGanger;

	public override void InitAfterLoadingComplete()
	{
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage = this;
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = StageData.StageType.WORLD_RAID;
		
		SingletonMonoBehaviour<StageManager>.Instance.canCameraAnimationBeTurnedOff = false;
		
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<ActionCommandController>().enabled = false;
		SetMainCamera();
		
		doppelGanger = enemyList[0] as DoppelgangerController;
		
		AppearAction.Action(doppelGanger.gameObject);
		
		StartCoroutine(startDelay());
		StartCoroutine(startCameraAnimation());
	}
	
	/// <summary>
	/// Hides the parent's private startDelay; it activates the doppelganger instead of the raid
	/// boss and does not advance currentWave.
	/// </summary>
	IEnumerator startDelay()
	{
		yield return new WaitForSeconds(2);
		
		// PC 카메라 이동
		yield return StartCoroutine(StartDelay());
		
		doppelGanger.Activate();
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<ActionCommandController>().enabled = true;
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<AutoPlayerAiScript>().ActivateAggressiveMode();
		isLoadingComplete = true;
	}
	
	public override void RemoveEnemy(GameObject enemyObject)
	{
		// Unlike the parent, clearing here does not check the removed enemy's rank.
		remainEnemyCount--;
		
		killEnemyOnClearExceptBoss();
		
		onSetClear();
	}

	protected override void killEnemyOnClearExceptBoss()
	{
		for (int i = 1; i < enemyList.Count; i++)
		{
			var enemy = enemyList[i] as EnemyController;
			
			if(enemy != null)
			{
				enemy.DieOnClear();
			}
		}
		
		doppelGanger.Deactivate();
	}

	/// <summary>
	/// Reports by the StageManager's WorldBoss name rather than an npcData id.
	/// </summary>
	protected override void ReportBoss()
	{
		SingletonMonoBehaviour<BattleManager>.Instance.DieNpc(doppelGanger.GetInstanceID(), 
		                                                  SingletonMonoBehaviour<StageManager>.Instance.WorldBoss.name, 
		                                                  NpcData.NPCRankType.WORLD_RAID, 
		                                                  doppelGanger.Level);
	}
}
