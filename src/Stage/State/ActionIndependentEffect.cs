/*
 * Applies a one-shot visual effect to its owner when the state is added: the owner's current
 * effect is cleared and a new one is requested by path. Nothing happens on update or removal.
 */
using UnityEngine;
using StaticData;

using SecureTypeForUnity;
using KritikaMobile.Behavior;

namespace Stage.State
{
	public class ActionIndependentEffect : IState
	{
		private EffectControllerV2 effectController;
		private string effectPath;
		
		public ActionIndependentEffect(GameObject owner, string actionId, StateBase stateData)
			: base(owner, actionId, stateData)
		{
			this.effectController = owner.GetComponent<EffectControllerV2>();
			// If stateData is of another type, the as-cast yields null and this line throws.
			this.effectPath = (stateData as StaticData.ActionIndependentEffect).effectPath;
		}

		public override void Add()
		{
			this.effectController.RemoveCurrentEffect();
			this.Owner.QuietSendMessage(MessageConstants.ADD_EFFECT, MessageData.Data("path", effectPath));
		}

		public override void Remove(float dt) { }
		public override void Update(float dt) { }
	}
}
