/*
 * Starts an escape-skill presentation when the state is added to a player or team-arena character.
 * It walks a fixed list of escape skill ids in priority order, finds the first one the character
 * owns, and asks the matching controller to enter escape mode with the configured additional time.
 */
using StaticData;
using UnityEngine;

namespace Stage.State
{
	/// <summary>
	/// UI側へのイベント発生（現在は2つのパターンのみ）
	/// </summary>
	public class RaiseUiEvent : IState
	{
		private PlayerController pc;
		private StaticData.RaiseUiEvent uiEvent;
		/// <summary>
		/// プレイヤーのIDを直接指定して突進等の脱出技演出を発動できるように、プレイヤー以外からの呼び出しはskipする。
		/// </summary>
		private bool isPlayer = false;
		// 脱出スキル配列
		private string[] escapeList = {
			"EmergencyEscape_SuperAwaken_Ver02", 
			"EmergencyEscape_SuperAwaken_Ver01", 
			"EmergencyEscape_Awaken_Ver02", 
			"EmergencyEscape_Awaken_Ver01", 
			"EmergencyEscape_Awaken", 
			"EmergencyEscape"
		};

		public RaiseUiEvent (GameObject owner, string actionId, StateBase stateData) : base (owner, actionId, stateData)
		{
			uiEvent = stateData as StaticData.RaiseUiEvent;

			// isPlayer covers the local player and both team-arena sides; for any other owner, Add
			// returns at once.
			this.pc = owner.GetComponent<PlayerController> ();
			if (pc) {
				if (pc.IsPlayer()) {
					isPlayer = true;				
				} else if (pc is TeamArenaMateController || pc is TeamArenaOpponentController) {
					isPlayer = true;
				}
			}
	
		}

		public override void Add ()
		{
			if (!isPlayer) {
				return;
			}
			var additionalTime = uiEvent.AdditionalTime;
			CharInfo.Skill matchSkill = null;
			foreach (string escapeId in escapeList) {
				// The skill list and controller come from global managers, not from pc. The local
				// player's team-arena mate reads the stage's Player side, any other local player
				// reads PlayerManager's current character, and an opponent reads the Opponent
				// side. A mate whose IsPlayer() is false matches no branch and gets nothing.
				if (pc.IsPlayer()) {
					if (pc is TeamArenaMateController) {
						matchSkill = SingletonMonoBehaviour<UITeamArenaManager>.Instance.teamArenaStageController.Player.teamArenaCharacterController.GetSkillList().Find ((CharInfo.Skill obj) => {
							return obj.skillId == escapeId;
						});		
						if (matchSkill != null) {
							SingletonMonoBehaviour<UITeamArenaManager>.Instance.teamArenaStageController.Player.teamArenaCharacterController.ActivateEscapeModeTeamArenaOpponent(matchSkill.skillId, additionalTime);
							break;
						}
					} else {
						// エスケープスキル
						matchSkill = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.skillList.Find ((CharInfo.Skill obj) => {
							return obj.skillId == escapeId;
						});
						if (matchSkill != null) {
							SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.ActivateEscapeMode (matchSkill.skillId, additionalTime);
							break;
						}
					}
				} else if (pc is TeamArenaOpponentController) {
					matchSkill = SingletonMonoBehaviour<UITeamArenaManager>.Instance.teamArenaStageController.Opponent.teamArenaCharacterController.GetSkillList().Find ((CharInfo.Skill obj) => {
						return obj.skillId == escapeId;
					});		
					if (matchSkill != null) {					
						SingletonMonoBehaviour<UITeamArenaManager>.Instance.teamArenaStageController.Opponent.teamArenaCharacterController.ActivateEscapeModeTeamArenaOpponent(matchSkill.skillId, additionalTime);
						break;
					}

				}
			}
		}

		public override void Remove (float dt)
		{

		}

		public override void Update (float dt)
		{

		}

	}
}
