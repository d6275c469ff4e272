/*
 * Groups the enemies under one GameObject into a wave that spawns once, when its owning floor's
 * dead-enemy count or elapsed time reaches the wave's thresholds. After that, the wave tracks
 * which enemies remain until it is clear.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TowerWaveController : MonoBehaviour
{
    /// <summary>
    /// Enemies still alive, keyed by Unity instance ID; they leave through RemoveEnemy.
    /// </summary>
    private Dictionary<int, EnemyController> enemyDic = new Dictionary<int, EnemyController>();

    public int order = 0;
    public int deadEnemyCount = 0;
    public float startTime = 0.0f;

    private bool isStart = false;

    [HideInInspector]
    public TowerFloorController floorController;

    private TowerWaveEditHelper editHelper;

    private void Awake()
    {
        InitWave();
    }

    private void Update()
    {
    }

    public int CheckAndSpwan()
    {
        int count = 0;

        if( !isStart ) {
            // Fires only once. With both thresholds at zero it spawns on the first check. With
            // deadEnemyCount 5 it waits for five kills on the floor, and with startTime 30 it
            // waits until the floor time reaches 30. Returns the number of enemies spawned,
            // otherwise 0.
            if( ( deadEnemyCount == 0 && startTime == 0.0f ) ||
                ( deadEnemyCount > 0 && floorController.deadEnemyCnt >= deadEnemyCount ) ||
                ( startTime > 0.0f && floorController.currentTime >= startTime ) ) {
                ActivateWave();
                count = enemyDic.Count;
            }
        }

        return count;
    }

    private void InitWave()
    {
        enemyDic.Clear();

        // Passing true includes inactive children, so enemies hidden before spawning are still
        // collected and tagged with this wave's order.
        EnemyController[] enemies = this.GetComponentsInChildren<EnemyController>( true );
        foreach( EnemyController enemy in enemies ) {
            enemy.Wave = order;

            enemyDic.Add( enemy.GetInstanceID(), enemy );
        }
    }

    public void RemoveEnemy( EnemyController enemy )
    {
        if( enemy ) {
            enemyDic.Remove( enemy.GetInstanceID() );
        }
    }

    public List<EnemyController> enemyList
    {
        get {
            // Returns a new list, so callers can iterate it while enemies are removed from the
            // dictionary.
            return enemyDic.Values.ToList();
        }
    }

    private void ActivateWave()
    {
        isStart = true;
        foreach( KeyValuePair<int, EnemyController> kv in enemyDic ) {
            EnemyController enemy = kv.Value;

            StartCoroutine( enemy.SpawnCoroutine() );
        }
    }

    public bool IsClear()
    {
        return enemyDic.Count == 0;
    }

    public void ClearEnemy()
    {
        foreach( KeyValuePair<int, EnemyController> kv in enemyDic ) {
            kv.Value.DieOnClear();
        }
    }
}
