/// <summary>
/// Data record for one guild member: identity, display data, grade, status, points and timestamps.
/// It also holds the grade, status and authority enums and an attendance flag derived from
/// attendTime.
/// </summary>
public class GuildMember
{
  public const int GUILDMEMBER_GRADE_COMMON = 0;
  public const int GUILDMEMBER_GRADE_MANAGER = 1;
  public const int GUILDMEMBER_GRADE_MASTER = 2;
  /// <summary>
  /// Hour of day at which attendance resets; isAttend passes the same value 6 as a literal.
  /// </summary>
  public const int ATTENDANCE_RESET_TIME = 6;
  public long guildId;
  public long guildMemberId;
  public string characterId;
  public string name;
  public string guildName;
  public StaticData.ClassData.ClassType classType;
  public int level;
  public long lastAccessTime;
  public long createdTime;
  public long attendTime;
  public int grade;
  public GuildMember.StatusType status;
  public int guildStorePoint;
  public int activityPoint;
  public int dailyActivityPoint;
  public long dailyActivityPointTime;
  public int authority;
  public int supplies;
  public int power;
  public bool isAttend
  {
    get
    {
      // The member counts as attended only while local time is before the time NextHourOfDay gives
      // for attendTime and hour 6.
      return TimeUtil.GetCurrentLocalTime() < TimeUtil.NextHourOfDay(this.attendTime, 6);
    }
  }

  public enum StatusType
  {
    /// <summary>
    /// ERROR sits below the 0 to 3 lifecycle values.
    /// </summary>
    ERROR = -1,
    REQUEST = 0,
    ACCEPT = 1,
    LEAVE = 2,
    BAN = 3,
    UNKNOWN = 4,    // 가입 신청 중: 신청한 길드의 결과를 아직 모름
  }

  /// <summary>
  /// grade 값 (GUILDMEMBER_GRADE_*).
  /// </summary>
  public enum GradeType
  {
    COMMON = GUILDMEMBER_GRADE_COMMON,
    /// <summary>
    /// COMMANDER shares the value 1 with the MANAGER constant, so grade 1 casts to COMMANDER.
    /// </summary>
    COMMANDER = GUILDMEMBER_GRADE_MANAGER,
    MASTER = GUILDMEMBER_GRADE_MASTER,
  }

  /// <summary>
  /// 부길드장(COMMANDER)의 권한 (authority): 0 전체 관리, 1 길드 타워만.
  /// </summary>
  public enum AuthorityType
  {
    ADMIN = 0,
    GUILD_TOWER = 1,
  }
}
