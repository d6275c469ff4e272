/*
 * Edit-mode helper for a tower wave that sits under a floor object. It sets the wave's
 * deadEnemyCount from enemy counts on the floor and renames the wave with its order and enemy
 * count. Mimic waves and normal waves are counted differently. Nothing runs during play or when
 * the wave has no parent.
 */
using Stage;
using UnityEngine;

/// <summary>
/// 타워 wave를 에디터상에서 적군 카운트를 계산하기 위해 작성된 클래스 
/// </summary>
public class TowerWaveEditHelper
{
    const string WaveName = "Wave ";

    TowerWaveController wave;

    public TowerWaveEditHelper(TowerWaveController wave)
    {
        this.wave = wave;
    }

    /// <summary>
    /// The wave's parent, treated as the floor that holds every wave.
    /// </summary>
    GameObject floor
    {
        get { return wave.transform.parent.gameObject; }
    }

    public void Check()
    {
        if (Application.isPlaying) return;
        if (!wave || !wave.transform.parent) return;

        CheckInternal();
    }

    void CheckInternal()
    {
        // Wave 중에 엄비도 들어 있다.
        // 엄비면 다른 방식으로 처리한다.
        var mimic = wave.GetComponentInChildren<MimicController>();
        if (mimic)
        {
            CheckMimicWave();
        }
        else
        {
            CheckNormalWave();
        }
        
        // 이름에 넣을 적군 숫자
        var enemies = wave.GetComponentsInChildren<EnemyController>(true);
        int enemyCount = 0;
        if (enemies != null)
        {
            enemyCount = enemies.Length;
        }
        // The name count includes inactive enemies, unlike the floor counts below, which skip
        // them; for example, order 2 with 5 enemies gives "Wave 2 (5)".
        wave.name = WaveName + wave.order + " (" + enemyCount + ")";
    }

    void CheckMimicWave()
    {
        var allEnemies = floor.GetComponentsInChildren<EnemyController>();
        var allMimics = floor.GetComponentsInChildren<MimicController>();
        
        int totalEnemiesCount = 0;
        if (allEnemies != null)
        {
            totalEnemiesCount = allEnemies.Length;
        }
        
        int totalMimicCount = 0;
        if (allMimics != null)
        {
            totalMimicCount = allMimics.Length;
        }

        // Floor enemies minus floor mimics, floored at 0; for example, 9 enemies and 3 mimics give
        // 6.
        int deadEnemyCount = 0;
        if (totalEnemiesCount > totalMimicCount)
        {
            deadEnemyCount = totalEnemiesCount - totalMimicCount;
        }
        else
        {
            deadEnemyCount = 0;    
        }
        
        wave.deadEnemyCount = deadEnemyCount;
    }

    void CheckNormalWave()
    {
        var allEnemies = floor.GetComponentsInChildren<EnemyController>();
        var waveEnemies = wave.GetComponentsInChildren<EnemyController>();
        
        int totalEnemiesCount = 0;
        if (allEnemies != null)
        {
            totalEnemiesCount = allEnemies.Length;
        }
        
        int waveEnemiesCount = 0;
        if (waveEnemies != null)
        {
            waveEnemiesCount = waveEnemies.Length;
        }

        // Floor enemies minus this wave's enemies; for example, 12 and 4 give 8.
        int deadEnemyCount = totalEnemiesCount - waveEnemiesCount;
        // This method only lowers the stored count, never raises it: a stored 10 becomes 8, while
        // a stored 5 stays 5.
        if (wave.deadEnemyCount > deadEnemyCount)
        {
            wave.deadEnemyCount = deadEnemyCount;
        }
    }
}
