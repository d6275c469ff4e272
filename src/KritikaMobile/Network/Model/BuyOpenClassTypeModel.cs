/*
 * Cash left and the opened class type after buying one.
 */
using System;
using StaticData;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class BuyOpenClassTypeModel
    {
        public int cash;
        public int openClassType;
    }
}
