/*
 * Serializable start data for a team-arena match, pairing both sides' war log ids and point values
 * with the updated character, the opponent and the allies.
 */
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class TeamArenaStartInfoModel
    {
        public long warLogId;
        public long opponentWarLogId;
        public long opponentAccountId;
        public int winPoint;
        public int losePoint;
        public int opponentWinPoint;
        public int opponentLosePoint;
        public int state;
        public CharacterModel updatedCharacterInfo;
        public TeamArenaOpponentsModel.TeamArenaOpponent opponent;
        /// <summary>
        /// allyMembers starts empty, while the pet list below has no initializer and may be null.
        /// </summary>
        public List<TeamArenaOpponentsModel.TeamArenaOpponent> allyMembers = new List<TeamArenaOpponentsModel.TeamArenaOpponent>();
        public List<InventoryModel> opponentRankTeamPetList;
    }
}
