/*
 * Holds the level and cash values that make up a socket open condition.
 */
using System;
using System.Xml.Serialization;

namespace StaticData
{
    [Serializable]
    public class SocketOpenCondition
    {
        public int Level;

        public int Cash;
    }
}
