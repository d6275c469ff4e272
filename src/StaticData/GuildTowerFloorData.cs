using System;

namespace StaticData
{
    /// <summary>
    /// 길드 거탑의 한 층. FloorList[층 - 1] 로 읽는다.
    /// </summary>
    [Serializable]
    public class GuildTowerFloorData
    {
        public string SceneName;

        public string ItemDropRule;

        public int MonsterLevel;

        public float StatusValue;

        // 건설 시간(시간 단위)
        public int BuildTowerTime;

        public int BuildTowerVP;

        public int BuildTowerSupplies;

        public int BuildTowerAP;

        public int RepeatClearAP;
    }
}
