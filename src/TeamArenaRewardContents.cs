/*
 * Holds the ranking, reward and cash labels of one team-arena reward row and has no behaviour of
 * its own.
 */
using UnityEngine;

public class TeamArenaRewardContents : MonoBehaviour
{
	public UILabel rankingLabel;
	public UILabel rewardLabel;
	public UILabel cashLabel;
}
