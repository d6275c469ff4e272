/*
 * Triggers the owner's ex skill at most once per state instance, and only for owners that have
 * both player and skill controllers. Arena, rival battle and team arena stages fire the skill
 * immediately via StartSkillForce toward the owner's facing. Other stages that allow it just fill
 * the ex gauge to 100.
 */
using UnityEngine;

namespace Stage.State
{
    public class UseExSkill : IState
    {
        private float hpRate;
        private bool used;

        private SkillController skillController;
        private PlayerController playerController;

        public UseExSkill(GameObject owner, string actionId, StaticData.StateBase stateData) : base(owner, actionId, stateData)
        {
            StaticData.UseExSkill state = stateData as StaticData.UseExSkill;

            hpRate = state.HpRate;
            used = false;

            skillController = owner.GetComponent<SkillController>();
            playerController = owner.GetComponent<PlayerController>();
        }

        public override void Add()
        {
            // used stays false when neither stage branch applies, so a later Add on the same
            // instance can still fire the skill.
            if (used || !playerController || !skillController)
            {
                return;
            }
            
            // 팀대전, 라이벌 매치는 오토모드라서 바로 ex스킬 사용
            if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.ARENA ||
                SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.RIVAL_BATTLE ||
                SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
            {
                var exSkillId = playerController.GetSkill(99);
                skillController.StartSkillForce(exSkillId, Owner.transform.forward);
                used = true;
            }
            else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.CanUseExSkillState())
            {
                playerController.exGauge = 100f;
                used = true;
            }
        }

        public override void Remove(float dt)
        {
        }

        public override void Update(float dt)
        {
        }
    }
}
