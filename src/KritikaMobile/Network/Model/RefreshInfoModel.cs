/*
 * Serializable pair of refreshed account and character data.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class RefreshInfoModel
    {
        public AccountModel accountModel;   //계정 정보
        public CharacterModel characterModel; //캐릭터 정보
    }
}
