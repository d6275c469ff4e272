using System;

namespace StaticData
{
    [Serializable]
    public class MeteorLevelData
    {
        // 다음 레벨까지 필요한 경험치
        public int NextLevelExp;

        // 재료로 쓰였을 때 주는 경험치
        public int MaterialExp;

        // 전체 스테이터스 증가율 (All 타입)
        public float AllStatus;

        public ClassData.Status Status;
    }
}
