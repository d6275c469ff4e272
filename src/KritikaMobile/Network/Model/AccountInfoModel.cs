/*
 * Serializable pair of an account vid and its cash.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
	public class AccountInfoModel
    {
        public string vid;
        public int cash;
    }
}
