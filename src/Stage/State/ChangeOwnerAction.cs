/*
 * Switches the owning character to another action, either when the state is added or, if
 * whenOnUnbind is set, when it is removed. When the owner is a projectile the message goes to the
 * character that fired it. An empty target action id turns both hooks into no-ops.
 */
using UnityEngine;

namespace Stage.State
{
		public class ChangeOwnerAction : IState
		{
				public ChangeOwnerAction(GameObject owner, string actionId, StaticData.StateBase stateData) :
						base(owner, actionId, stateData)
				{
				}

				public override void Add()
				{
						StaticData.ChangeOwnerAction changeActionData = StateBase as StaticData.ChangeOwnerAction;
						// Exactly one of Add and Remove acts for a given data entry, chosen by
						// whenOnUnbind.
						if (changeActionData.whenOnUnbind || string.IsNullOrEmpty(changeActionData.actionId)) {
								return;
						}
						ChangeActionInternal(changeActionData);
				}

				public override void Remove(float dt)
				{
						StaticData.ChangeOwnerAction changeActionData = StateBase as StaticData.ChangeOwnerAction;
						if (!changeActionData.whenOnUnbind || string.IsNullOrEmpty(changeActionData.actionId)) {
								return;
						}
						ChangeActionInternal(changeActionData);
				}

				private void ChangeActionInternal(StaticData.ChangeOwnerAction changeActionData)
				{
						ProjectileController pc = Owner.GetComponent<ProjectileController>();
						GameObject dest = null;
						if (!pc) {
								dest = Owner;
						} else {
								dest = pc.Owner;
						}

						// A projectile whose shooter is gone changes nothing.
						if (!dest) {
								return;
						}


						ActionController oc = dest.GetComponent<ActionController>();
						SkillController skillController = dest.GetComponent<SkillController>();
						if (oc != null && skillController != null) {
								// While the character is running any action of its EX skill the
								// switch is refused, so the EX skill is not interrupted.
								if (skillController.hasExSkill) {
										string currentActionId = oc.CurrentActionId;
										string[] exActionIds = skillController.exSkill.SkillData.actionIdList;

										if (exActionIds != null) {
												foreach (string exActionId in exActionIds) {
														if (exActionId.Equals(currentActionId)) {
																return;
														}
												}
										}
								}
						}
						// With baseAction set, the switch happens only while the character is in
						// that action; a missing ActionController also blocks it.
						if (!string.IsNullOrEmpty(changeActionData.baseAction)) {
								if (!oc || oc.CurrentActionId != changeActionData.baseAction) {
										return;
								}
						}
						dest.QuietSendMessage(MessageConstants.START_ACTION, MessageData.Data(new object[] { "action", changeActionData.actionId }));
				}

				public override void Update(float dt)
				{
				}
		}
}
