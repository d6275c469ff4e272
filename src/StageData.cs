/*
 * Describes how one stage is set up: the player's spawn position and rotation, the camera angle,
 * monster levels, fatigue, background music and wave settings, plus enums for difficulty, stage
 * kind and payment.
 */
using UnityEngine;
using SecureTypeForUnity;

[System.Serializable]
public partial class StageData
{
    /// <summary>
    /// 스테이지 난이도 (EASY/ NORMAL/ HARD)
    /// </summary>
    public enum StageDifficultyType      
    {
        /// <summary>
        /// NULL is -1, so the rest count up from 0: EASY 0, NORMAL 1, HARD 2, ALL 3, HELL 4, LA_0
        /// 5, LA_1 6.
        /// </summary>
        NULL = -1,
        EASY,
        NORMAL,
        HARD,
        ALL,
        HELL,
        // 몬스터 웨이브 라이선스: 보유(LA_0), 클리어(LA_1)
        LA_0,
        LA_1
    }

    public enum StageType
    {
        NORMAL,
        ARENA, 
        MONSTER_WAVE,
        RIVAL_BATTLE,
        TEAM_ARENA,
        TOWER_TRIAL,
        GUILD_TOWER,
        WORLD_RAID,
        GUILD_WAR,
        SPECIAL_STAGE
    }

    public enum PaymentType
    {
        KEY_ITEM,
        CASH
    }

    public Vector3 PlayerPosition;
    public float PlayerRotation;
    public int CameraRotation;

    /// <summary>
    /// Both monster levels start at 1 and are held as SecureInt, and the int properties below
    /// convert them on every get and set.
    /// </summary>
    SecureInt _monsterLevel = 1;
    SecureInt _monsterStatusLevel = 1;
    public string NpcDifficultyStatusRatePostFix = string.Empty;

    public int MonsterLevel { get { return _monsterLevel; } set { _monsterLevel = value; } }
    public int MonsterStatusLevel { get { return _monsterStatusLevel; } set { _monsterStatusLevel = value; } }
    public int Fatigue { get; set; }

    public string NormalBGM { get; set; }
    public string BossBGM { get; set; }

    [System.Serializable]
    public class WaveData
    {
        public int StartEnemyCount;
        public float StartSecond;
    }

    [System.Serializable]
    public class MonsterWaveData
    {
        public int MaxEnemyCount;
    }
}
