/// <summary>
/// Callback contract for a guild-war attacker list: one member receives a GuildMember, the other
/// receives a name.
/// </summary>
public interface GuildWarSelectAttackerEventHandler
{
	void OnClick(GuildMember content);
	void OnClickDetailInfo(string name);
}
