/*
 * One expedition turn: attacker, defender, skill index, damage, and whether it was critical.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class ExpeditionTurnModel
    {
        public int attackerIndex;
        public int defenderIndex;
        public int skillIndex;
        public int damage;
        public bool critical;
    }
}
