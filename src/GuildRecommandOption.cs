/// <summary>
/// Guild recommendation options with an explicit int base; declaration order fixes the values from
/// zero for MemberCount0109 to six for AutoAccept.
/// </summary>
public enum GuildRecommandOption : int
{
	MemberCount0109,
	MemberCount1025,
	MemberCountMany,
	Level1029,
	Level3050,
	LevelHigh,
	AutoAccept
}
