using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 전투자 정보
    /// </summary>
    [Serializable]
    public class GuildWarPlayerModel : CharacterInfoModel
    {
        /// <summary>
        /// This id is added beside the fields inherited from CharacterInfoModel.
        /// </summary>
        public string id;               //캐릭터 식별자
        public int maxHp;               //최대체력
        public int hp;                  //체력
        /// <summary>
        /// Skill ids in slot order.
        /// </summary>
        public List<string> skillSlots; //스킬 정보
    }
}
