/*
 * Scales enemy or player time while the state is bound: Add applies the slow and Remove undoes it,
 * with every path going through the current stage from StageManager. Scenes whose name starts with
 * "test", rival battles and team arenas are skipped entirely. In the arena both fighters can own
 * this state, so the stage keeps a shared counter, and Add and Remove must be called in pairs for
 * that counter to stay balanced.
 */
using UnityEngine;

namespace Stage.State
{
		public class AllEnemySpeed : IState
		{
				/// <summary>
				/// Enemy time scale applied outside the arena, read once from the state data.
				/// </summary>
				private float speed;

				public AllEnemySpeed(GameObject owner, string actionId, StaticData.StateBase stateData) : base(owner, actionId, stateData)
				{
						StaticData.AllEnemySpeed speedData = stateData as StaticData.AllEnemySpeed;
						speed = speedData.Speed;
				}

				public override void Add()
				{
						if (Application.loadedLevelName.StartsWith("test")
							|| SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.RIVAL_BATTLE
							|| SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA) {
							return;
						}

						// 竞技场专用代码
						if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.ARENA) {
							// A player owner slows the enemies to 0.1 and an opponent owner slows
							// the player to 0.1; any other tag only bumps the counter.
							if (Owner.tag == "Player") {
								SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.SetEnemyTimeScale(0.1f);
							} else if (Owner.tag == "ArenaOpponent") {
								SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.playerTimeScale = 0.1f;

							}
							SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.EX_timeScaleCount++;
							// When a second slow lands while the first is active (count 2), both
							// sides are reset to normal speed, so neither is slowed.
							if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.EX_timeScaleCount > 1) {
								SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.playerTimeScale = 1;
								SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.RemoveEnemyTimeScale();
							}
							return;
						}


                        SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.SetEnemyTimeScale(speed);
				}

				public override void Remove(float dt)
				{
                    if (Application.loadedLevelName.StartsWith("test")
								|| SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.RIVAL_BATTLE
								|| SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA) {
							return;
						}

						// 竞技场专用代码
						if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.ARENA) {
							// Undoes only this owner's side and lowers the counter; a reset made
							// in Add is not reapplied here.
							if (Owner.tag == "Player") {
								SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.RemoveEnemyTimeScale();
							} else if (Owner.tag == "ArenaOpponent") {
								SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.playerTimeScale = 1;

							}
							SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.EX_timeScaleCount--;
							return;
						}

                        // Outside the arena, ends the enemy slow whatever speed was set.
                        SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.RemoveEnemyTimeScale();
				}

				public override void Update(float dt)
				{
				}
		}
}
