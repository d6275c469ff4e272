namespace StaticData.AwakenMission.Condition
{
    /// <summary>
    /// 각성 미션 조건의 종류. 이름은 조건 클래스의 이름과 같다 (진행 갱신 때 조건을 찾는 데 쓴다).
    /// </summary>
    public enum ConditionType
    {
        None,
        StageClear,
        EliteStageClear,
        EliteStageClearCount,
        EliteBoxOpen,
        MonsterKill,
        ExpGain,
        AwakenSkillLevelup,
        AchievePower,
        AchieveStatus,
        ArenaWin,
        TeamArenaWin,
        TowerTrialClear,
        MonsterWaveClear,
        MonsterWavePoint,
        WorldRaidPoint,
        Equipment,
        EquipExSuperiorLevel,
        Gamble,
        GemCrafting,
    }
}
