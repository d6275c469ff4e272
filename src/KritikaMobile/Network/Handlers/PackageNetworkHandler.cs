/*
 * Connects package and reward request names to URL templates under account/{0}/character/{1}/, and
 * each method returns data.ToHashTable() unchanged. The class holds two key groups:
 * Package/Get/... keys for package/get/ paths, and Reward/... keys for reward/ paths. Path
 * segments are all lower case, while keys use capitals. Some method names add words that are not
 * in the key or path, so search by key or path when looking for an entry.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    public class PackageNetworkHandler : NetworkHandler
    {
        /// <summary>
        /// Levelup in the key keeps a lower-case u, and the method is LevelUpInfo; the path uses
        /// levelup.
        /// </summary>
        [NetworkHandlerMapping("Package/Get/Levelup/Info", "account/{0}/character/{1}/package/get/levelup/info")]
        public System.Collections.Hashtable LevelUpInfo(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Package/Get/Levelup/Reward", "account/{0}/character/{1}/package/get/levelup/reward")]
        public System.Collections.Hashtable LevelUpReward(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Package/Get/Powerup/Info", "account/{0}/character/{1}/package/get/powerup/info")]
        public System.Collections.Hashtable PowerUpInfo(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Package/Get/Powerup/Reward", "account/{0}/character/{1}/package/get/powerup/reward")]
        public System.Collections.Hashtable PowerUpReward(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// TimeEvent in the key becomes the single lower-case segment timeevent in the path.
        /// </summary>
        [NetworkHandlerMapping("Reward/Get/TimeEvent", "account/{0}/character/{1}/reward/get/timeevent")]
        public System.Collections.Hashtable TimeEventReward(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// The method is StageRewardInfo, but the key and path say only Reward/Info and
        /// reward/info.
        /// </summary>
        [NetworkHandlerMapping("Reward/Info", "account/{0}/character/{1}/reward/info")]
        public System.Collections.Hashtable StageRewardInfo(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Reward/Get/Arena", "account/{0}/character/{1}/reward/get/arena")]
        public System.Collections.Hashtable ArenaReward(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Reward/Get/GuildWar", "account/{0}/character/{1}/reward/get/guildwar")]
        public System.Collections.Hashtable GuildWarReward(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// The key spells out MonsterWave, but the path shortens it to mw.
        /// </summary>
        [NetworkHandlerMapping("Reward/Get/MonsterWave", "account/{0}/character/{1}/reward/get/mw")]
        public System.Collections.Hashtable MonsterWaveReward(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Reward/Get/TeamArena", "account/{0}/character/{1}/reward/get/teamarena")]
        public System.Collections.Hashtable TeamArenaReward(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Reward/Get/WorldRaid", "account/{0}/character/{1}/reward/get/worldraid")]
        public System.Collections.Hashtable WorldRaidReward(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// The method adds EventReward, while the key and path end in StaminaConsumption and
        /// staminaconsumption.
        /// </summary>
        [NetworkHandlerMapping("Reward/Get/StaminaConsumption", "account/{0}/character/{1}/reward/get/staminaconsumption")]
        public System.Collections.Hashtable StaminaConsumptionEventReward(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
