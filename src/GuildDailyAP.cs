/// <summary>
/// Holds a guild's daily AP count with its ids and timestamp.
/// </summary>
public class GuildDailyAP
{
  private long guildId;
  private long guildDailyAPId;
  public int dailyAP;
  private long dailyAPTime;
}
