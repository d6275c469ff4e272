/*
 * Holds the current and maximum counts of one functional consumable, copied once at construction
 * from game constants and the current character's info; the values are not refreshed afterwards.
 */
using System;
using StaticData;
using Locale;

namespace Lobby.Shop.UIStruct
{
    public class FunctionallyItem
    {
        public enum ItemType
        {
            Stamina ,
            MonsterWave,
            Arena,
        }

        public ItemType Type;
        public int Count;
        public int MaxCount;

        public FunctionallyItem(ItemType type)
        {
            Type = type;
            // For Stamina and MonsterWave, Count and MaxCount are taken from the character's
            // current value and the matching constant at this moment.
            switch (type)
            {
                case ItemType.Stamina:
                    MaxCount = StaticData.Constants.MAX_STAMINA;
                    Count = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina;
                    break;

                case ItemType.MonsterWave:
                    MaxCount = StaticData.Constants.MAX_MONSTER_WAVE_TICKET;
                    Count = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount;
                    break;
            }
        }
    }
}
