/*
 * When the state is added, finds a scene object by name and calls the configured method on it
 * through Unity's SendMessage. This happens only for player owners, unless AllowNotPlayer is set.
 */
using StaticData;
using UnityEngine;

namespace Stage.State
{
	public class SendTargetMessage : IState
	{
		private string targetName;
		private string methodName;
		private bool allowNotplayer;
		
		public SendTargetMessage(GameObject owner, string actionId, StateBase stateData) : base(owner, actionId, stateData)
		{
			var param = stateData as StaticData.SendTargetMessage; 
			this.targetName = param.TargetName;
			this.methodName = param.MethodName;
			allowNotplayer = param.AllowNotPlayer;
		}
		
		public override void Add()
		{
			var controller = Owner.GetComponent<PlayerController>();
			// GameObject.Find only sees active objects; a missing target is skipped.
			var go = GameObject.Find(targetName);
			if(go != null)
			{
				if(allowNotplayer || (controller != null && controller.ObjectBaseType() == ObjectBase.ObjectType.Player))
				{
					go.SendMessage(methodName);
				}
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
