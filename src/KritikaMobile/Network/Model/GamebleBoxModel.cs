/*
 * Serializable gamble box state: gold, box level and box experience.
 */
using UnityEngine;

namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class GamebleBoxModel
    {
        public int gold;
        public int gambleBoxLevel;
        public int gambleBoxExp;
    }
}
