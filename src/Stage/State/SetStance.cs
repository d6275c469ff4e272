/*
 * Sets the owner's stance to the configured value when the state is added, unless the owner is
 * already DEAD, so this state never revives an object. Remove leaves the stance as it is.
 */
using StaticData;
using UnityEngine;

namespace Stage.State
{
	public class SetStance : IState
	{
		public StaticData.SetStance.StanceType StanceName;
		
		public SetStance(GameObject owner, string actionId, StateBase stateData) : base(owner, actionId, stateData)
		{
			this.StanceName = (stateData as StaticData.SetStance).StanceName;
		}
		
		public override void Add()
		{
			if (Owner.GetComponent<ObjectBase>().Stance != StaticData.SetStance.StanceType.DEAD)
			{
				Owner.GetComponent<ObjectBase>().Stance = this.StanceName;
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
