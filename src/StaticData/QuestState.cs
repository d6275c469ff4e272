namespace StaticData
{
    /// <summary>
    /// 퀘스트 상태. 서버는 QuestStateModel.questStatus 에 ACCEPTED(0), COMPLETABLE(1), COMPLETED(2) 를
    /// 보내고, 나머지는 클라이언트가 수락 전 상태를 나타낼 때 쓴다.
    /// </summary>
    public enum QuestState
    {
        ACCEPTED = 0,       // 진행 중
        COMPLETABLE = 1,    // 완료 가능
        COMPLETED = 2,      // 완료 (보상 수령)
        ACCEPTABLE = 3,     // 수락 가능
        UnCleared = 4,      // 선행 퀘스트 미완료
        NONE = 5,           // 잠김
    }
}
