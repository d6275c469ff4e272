using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 랭킹에 표시되는 캐릭터 기본 정보
    /// </summary>
    [Serializable]
    public class RankingDefaultModel : CharacterInfoModel
    {
        public int power;                   //전투력
    }
}
