/*
 * Prepares one sector of a stage at startup. It stamps its SectorID on every child enemy and gate
 * and names the object after it. When the user setting is off, it hides enemies outside the first
 * sector until ShowInitNPC re-enables them; StartAI broadcasts the enemy-activation message
 * through the sector's hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;

public class SectorController : MonoBehaviour {

	public const string SECTOR = "Sector ";
	public const string WAVE = "Wave ";
	public GameObject WavePrefab;
	public int SectorID;
	public List<StageData.WaveData> WaveList = new List<StageData.WaveData>();

	private List<EnemyController> initEnemyArray = new List<EnemyController>();
	
	void Start () {
		this.gameObject.tag = "Sector";
        bool showNPCInOtherSector = true;
            showNPCInOtherSector = SingletonMonoBehaviour<UserSettingManager>.Instance.showNPCInOtherSector;


        EnemyController[] enemies = GetComponentsInChildren<EnemyController>(true);
        foreach (EnemyController enemy in enemies)
        {
            enemy.SectorID = SectorID;
            // Only enemies that were active are hidden and remembered, so ShowInitNPC never
            // enables an enemy that started inactive; sectors 0 and 1 are left untouched.
            if (SectorID > 1 && enemy.gameObject.activeSelf && showNPCInOtherSector == false)
            {
                enemy.gameObject.SetActive(false);
                initEnemyArray.Add(enemy);
            }
        }


        GateController[] gates = GetComponentsInChildren<GateController>(true);
		foreach(GateController gate in gates){
			gate.SectorID = SectorID;
		}
		
		gameObject.name = SECTOR + SectorID;
    }

	public void ShowInitNPC(){
        foreach (EnemyController enemy in initEnemyArray)
        {
            enemy.gameObject.SetActive(true);
        }

    }

	public void StartAI(){
		gameObject.QuietBroadcastMessage(MessageConstants.ACTIVATE_ENEMY);
	}
}
