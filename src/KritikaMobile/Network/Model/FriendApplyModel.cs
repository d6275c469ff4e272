using System;

/// <summary>
/// 친구 신청
/// </summary>
[Serializable]
public class FriendApplyModel
{
    /// <summary>
    /// The fields are public and named as in the server's JSON, because JsonMapper fills fields by
    /// name.
    /// </summary>
    public string id;                                       //친구 신청 식별자
    public string characterName;                            //캐릭터 이름
    public int characterLevel;                              //캐릭터 레벨
    public StaticData.ClassData.ClassType classType;        //직업 타입
    public int power;                                       //전투력
    public bool deleted;                                    //삭제된 캐릭터 여부
    public long lastAccessTime;                             //마지막 접속 시간
}
