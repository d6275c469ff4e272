using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 월드레이드 보스 (다른 플레이어를 복제한 도플갱어) 정보
    /// </summary>
    [Serializable]
    public class WorldBossInfo
    {
        public string name;                                 //이름
        /// <summary>
        /// Unlike the other fields, ClassType is capitalized. JsonMapper matches by name, so
        /// renaming it changes the JSON key.
        /// </summary>
        public StaticData.ClassData.ClassType ClassType;    //직업 타입
        public string bodyMesh;                             //의상 메쉬 경로
        public string weaponMesh;                           //무기 메쉬 경로
        public string accessoryMesh;                        //악세서리 이펙트 경로
        public int weaponEnhanceLevel;                      //무기 강화 수치
        /// <summary>
        /// Holds only equipped items. The mesh paths above are chosen from these entries.
        /// </summary>
        public List<InventoryModel> equipList;              //장착 장비
        public List<string> skillSlots;                     //스킬 슬롯
    }
}
