/*
 * On Add, looks up a buff by name and asks the configured target object to apply it at the set
 * level through an ADD_BUFF message. The target comes from the state data rather than the owner,
 * and when the owner is a projectile its skill level data rides along.
 */
using UnityEngine;

namespace Stage.State
{
		public class DoBuff : IState
		{

				#region field

				private StaticData.DoBuff buffInfo;
				private string buffName;
				private int buffLevel;

				#endregion


				#region	constructor

				public DoBuff(GameObject owner, string actionId, StaticData.StateBase stateData)
						: base(owner, actionId, stateData)
				{
						buffInfo = stateData as StaticData.DoBuff;
						buffName = buffInfo.BuffName;
						buffLevel = buffInfo.BuffLevel;
				}

				#endregion

				#region public

				public override void Add()
				{
						GameObject targetObj = buffInfo.target;

						StaticData.BuffData buffData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.buff[buffName];

						// An unknown buff returns without sending anything.
						if (buffData != null) {
								// The message names the target as the buff's owner, not this
								// state's owner.
								MessageData messageData = MessageData.Data(
										new object[] {
												MessageConstants.BUFF_DATA,
												SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.buff[buffName],
												MessageConstants.BUFF_LEVEL,
												buffLevel,
												MessageConstants.OWNER,
												targetObj,
												MessageConstants.SKILL_INFO_LEVEL,
												GetSkillInfo()
										});
								targetObj.QuietSendMessage(MessageConstants.ADD_BUFF, messageData);
						}
				}

				public override void Remove(float dt)
				{
				}

				public override void Update(float dt)
				{
				}

				private StaticData.SkillInfoPerLevel GetSkillInfo()
				{
						// Returns null when the owner is destroyed or is not a projectile, so the
						// skill level data is sent as null.
						if (!Owner) {
								return null;
						}

						ProjectileController projectileController = Owner.GetComponent<ProjectileController>();
						if (!projectileController) {
								return null;
						}

						return projectileController.projectileSkill;
				}

				#endregion
		}
}
