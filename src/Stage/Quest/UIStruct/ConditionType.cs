namespace Stage.Quest.UIStruct
{
    /// <summary>
    /// 일일 퀘스트 조건의 종류: 퀘스트 목록의 바로가기와 진행 갱신(PlayerManager.UpdateDailyQuestList)이 쓴다.
    /// </summary>
    public enum ConditionType
    {
        None,
        StageClear,
        DailyStage,
        MonsterWave,
        MonsterKill,
        KillNpc,
        Combo,
        TimeAttack,
        WinOfArena,
        AttendTeamArena,
        AttendTowerTrial,
        AttendGuild,
        Enchant,
        Gamble,
        Making,
        LevelupMeteor,
        SummonPet,
        PlayWorldRaid,
        SendStaminaToFriends,
        FinalDailyQuest,
    }
}
