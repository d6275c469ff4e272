/*
 * Applies a stun unless the owner is exempt. It swaps the owner's Stand action for Stun through
 * the action replacer, can interrupt the current action, and pauses AI for owners without player
 * control. Remove undoes the swap, and resumes AI only while the stage is playing. isActivated
 * links the two calls, so Remove does nothing when Add rejected the stun.
 */
using UnityEngine;

namespace Stage.State
{
    public class Stun : IState
    {
        const string StandAction = "Stand";
        const string StunAction = "Stun";
        
        private StaticData.Stun stunData;
        
        private ActionController actionController;
        private PlayerController playerController;
        private EnemyController enemyController;

        /// <summary>
        /// Set by Add; tells Remove whether there is anything to undo.
        /// </summary>
        private bool isActivated;
        
        public Stun(GameObject owner, string actionId, StaticData.StateBase stateData) : base(owner, actionId, stateData)
        {
            actionController = owner.GetComponent<ActionController>();
            playerController = owner.GetComponent<PlayerController>();
            enemyController = owner.GetComponent<EnemyController>();

            stunData = stateData as StaticData.Stun;
        }
        
        public override void Add()
        {
            // && binds tighter than ||, so the stun is rejected in two cases. The first is a
            // player outside the world raid, guild war, tower trial and team arena stages. The
            // second is an enemy whose shield state is above the data's AvailableShieldType. A
            // player in team arena therefore falls through and can be stunned.
            if (playerController && SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.WORLD_RAID
                && SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.GUILD_WAR
                && SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.TOWER_TRIAL
                && SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.TEAM_ARENA
                || (enemyController && enemyController.ShieldState > stunData.AvailableShieldType))
            {
                isActivated = false;
                return;
            }
            
            // Stages that allow only pet stuns reject any stun whose action id does not start with
            // PetStun.
            if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.OnlyUsePetStun()
                && !actionId.StartsWith("PetStun"))
            {
                isActivated = false;
                return;
            }

            isActivated = true;
            
            // HACK Stun중에 Action 변경이 일어나는 방식으로 처리됨. 즉 특정 Action이 Stun 상태에서 불림.
            if (actionController)
            {
                actionController.actionInfoContainer.replacer.SetAction(StandAction, StunAction);
                // Without stopCurrentAction the replacement takes effect only the next time Stand
                // would start; with it, Stun starts at once.
                if (stunData.stopCurrentAction)
                {
                    actionController.StartAction(StunAction);
                }
            }
            
            // Owners with no PlayerController, doppelgangers and guild war opponents have their AI
            // switched off for the stun; Remove uses the same test to switch it back on.
            if (playerController == null || playerController is DoppelgangerController || playerController is GuildWarOpponentController)
            {
                Owner.QuietSendMessage(MessageConstants.DEACTIVATEAI);
            }
        }

        public override void Remove(float dt)
        {
            if (!isActivated)
            {
                return;
            }
            
            if (actionController)
            {
                actionController.actionInfoContainer.replacer.RemoveAction(StandAction);
            }
            // AI is not reactivated when the stun ends after the stage has stopped playing.
            if (SingletonMonoBehaviour<StageManager>.Instance.IsPlaying())
            {
                if (playerController == null || playerController is DoppelgangerController || playerController is GuildWarOpponentController)
                {
                    Owner.QuietSendMessage(MessageConstants.ACTIVATEAI);
                }
            }
        }

        public override void Update(float dt)
        {
        }
    }
}
