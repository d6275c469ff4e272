using System;
using System.Collections.Generic;

/// <summary>
/// 메일
/// </summary>
[Serializable]
public class Mail
{
    /// <summary>
    /// 메일 종류 (메일함 탭 순서)
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// The members are sent to the server as ints (MailType), so reordering or inserting
        /// members changes the numbers the server receives.
        /// </summary>
        STRIKER,
        STAMINA,
        ACCOUNT,
        EVENT,
    }

    /// <summary>
    /// 메일에 첨부된 아이템
    /// </summary>
    [Serializable]
    public class MailItem
    {
        public string itemId;           //아이템 아이디
        public int count;               //개수
        public int enhanceLevel;        //강화 수치
    }

    public string mailId;               //메일 아이디
    public Type mailType;               //메일 종류
    public string fromCharacterId;      //보낸 캐릭터 식별자
    public string fromCharacterName;    //보낸 캐릭터 이름
    public string message;              //메시지 (로컬라이즈 키)
    public long sendTime;               //보낸 시간
    public bool read;                   //읽음 여부
    public int value1;                  //골드 / 스태미나 / 열쇠 개수
    /// <summary>
    /// value2 is added as cash only for account and event mail.
    /// </summary>
    public int value2;                  //캐시
    /// <summary>
    /// Starts as an empty list so a mail built without attachments still has a list to walk.
    /// </summary>
    public List<MailItem> mailItemList = new List<MailItem>();  //첨부 아이템
}
