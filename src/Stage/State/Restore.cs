/*
 * Applies a one-off status change to the owner when the state is added, scaling the flat amount by
 * the owner's PotionRate; a Delta of 100 with PotionRate 1.5 passes 150.
 */
using StaticData;
using UnityEngine;

namespace Stage.State
{
	public class Restore : IState
	{
		private StaticData.Restore data;
		
		public Restore(GameObject owner, string actionId, StaticData.StateBase stateData) : base(owner, actionId, stateData)
		{
			data	= stateData as StaticData.Restore;
		}
		
		public override void Add()
		{
			var ownerBase = this.Owner.GetComponent<ObjectBase>();
			ownerBase.ChangeStatus(data.Type, data.Rate, data.Delta * ownerBase.PotionRate);
		}
		
		public override void Remove(float dt)
		{
			
		}
		
		public override void Update(float dt)
		{
			
		}
	}
}
