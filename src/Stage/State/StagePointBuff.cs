/*
 * While the state is active, adds BonusPointRate to the pointBuff of the controller that matches
 * the current stage, and subtracts it again on Remove. Scenes whose name starts with MW are
 * skipped. Arena and rival battles use the current arena controller, team arenas the team arena
 * controller, and any other stage the current stage.
 */
using StaticData;
using UnityEngine;

namespace Stage.State
{
	public class StagePointBuff : IState
	{
		private float bonusPointRate;
		
		public StagePointBuff(GameObject owner, string actionId, StateBase stateData) : base(owner, actionId, stateData)
		{
			var param = stateData as StaticData.StagePointBuff;
			bonusPointRate = param.BonusPointRate;
			
		}
		
		public override void Add()
		{
			// minigame
			if (Application.loadedLevelName.StartsWith("MW"))
			{
			}
			// arena
			else if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.ARENA || SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.RIVAL_BATTLE)
			{
				SingletonMonoBehaviour<ArenaManager>.Instance.CurrentArenaController.pointBuff += bonusPointRate;
			}
			// TeamArena
			else if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
			{
				SingletonMonoBehaviour<ArenaManager>.Instance.CurrentTeamArenaController.pointBuff += bonusPointRate;
			}
			else
			{
				SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.pointBuff += bonusPointRate;
			}
		}
		
		public override void Remove(float dt)
		{
			// minigame
			if (Application.loadedLevelName.StartsWith("MW"))
			{
			}
			// arena
			else if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.ARENA || SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.RIVAL_BATTLE)
			{
				// Remove chooses the arena-side controller by ArenaManager.arenaType, not by stage
				// type. Arena and Revenge undo the bonus on the arena controller, TeamArena on the
				// team arena controller, and any other type undoes nothing.
				if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena || SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge)
				{
					SingletonMonoBehaviour<ArenaManager>.Instance.CurrentArenaController.pointBuff -= bonusPointRate;
				}
				else if(SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.TeamArena)
				{
					SingletonMonoBehaviour<ArenaManager>.Instance.CurrentTeamArenaController.pointBuff -= bonusPointRate;
				}
				
			}
			// TeamArena
			else if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
			{
				SingletonMonoBehaviour<ArenaManager>.Instance.CurrentTeamArenaController.pointBuff -= bonusPointRate;
			}
			
			else
			{
				// Add and Remove must see the same stage type for the bonus to cancel; for
				// example, 0.2 added to 1.0 gives 1.2, and the matching Remove returns it to 1.0.
				SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.pointBuff -= bonusPointRate;
			}
		}
		
		public override void Update(float dt)
		{
			
		}
	}
}
