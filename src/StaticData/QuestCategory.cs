namespace StaticData
{
    /// <summary>
    /// 퀘스트 분류 (MAIN: 메인 퀘스트, SUB: 일일 퀘스트)
    /// </summary>
    public enum QuestCategory
    {
        MAIN,
        SUB,
    }
}
