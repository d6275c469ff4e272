using System;
using KritikaMobile.Network.Model;

/// <summary>
/// 친구 정보. 스트라이커로 쓰일 때를 위해 캐릭터 상세 정보를 함께 받는다.
/// </summary>
[Serializable]
public class FriendModel : CharacterInfoModel
{
    /// <summary>
    /// 스태미나를 보낸 뒤 다시 보낼 수 있을 때까지의 시간 (ms). Private: LitJson writes public
    /// constants and then fails reading them back.
    /// </summary>
    private const long STAMINA_SEND_INTERVAL = 24L * 60 * 60 * 1000;

    public string id;                   //친구 캐릭터 식별자
    public int power;                   //전투력
    public bool deleted;                //삭제된 캐릭터 여부
    public long lastAccessTime;         //마지막 접속 시간
    public long staminaAvlTime;         //스태미나를 다시 보낼 수 있는 시간
    public int arenaRanking;            //아레나 순위
    public int waveRanking;             //몬스터 웨이브 순위
    public string weaponMesh;           //무기 메쉬 경로

    /// <summary>
    /// Same value as name, under the name the friend list rows read.
    /// </summary>
    public string characterName
    {
        get { return name; }
        set { name = value; }
    }

    /// <summary>
    /// Same value as level.
    /// </summary>
    public int characterLevel
    {
        get { return level; }
        set { level = value; }
    }

    /// <summary>
    /// Records a stamina gift sent at sendTime (ms), so the next one is possible one day later.
    /// </summary>
    public void SetStaminaSendTime(long sendTime)
    {
        staminaAvlTime = sendTime + STAMINA_SEND_INTERVAL;
    }
}
