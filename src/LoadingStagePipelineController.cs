/*
 * On Awake, starts the player, stage and arena managers, in that order.
 */
using UnityEngine;

public class LoadingStagePipelineController : MonoBehaviour
{
	void Awake()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.StartStage();
		SingletonMonoBehaviour<StageManager>.Instance.StartStage();
		SingletonMonoBehaviour<ArenaManager>.Instance.StartArena();
	}
}
