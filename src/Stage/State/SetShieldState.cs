/*
 * Raises one of the owner's protection counters while the state is active and lowers it on Remove.
 * Counters, not booleans, let states overlap: two SUPERARMOR states give SuperArmorFlag 2, and one
 * Remove leaves it at 1.
 */
using StaticData;
using UnityEngine;

namespace Stage.State
{
	public class SetShieldState : IState
	{
		private StaticData.SetShieldState.ShieldType shieldState;
		
		public SetShieldState(GameObject owner, string actionId, StateBase stateData) : base(owner, actionId, stateData)
		{
			this.shieldState = (stateData as StaticData.SetShieldState).ShieldState;
		}
		
		public override void Add()
		{
			// The owner must carry an ObjectBase; the component is fetched again in Remove.
			var ownerController = this.Owner.GetComponent<ObjectBase>();
			if (this.shieldState == StaticData.SetShieldState.ShieldType.UNHITABLE)
			{
				ownerController.UnhitableFlag++;
			}
			else if(this.shieldState == StaticData.SetShieldState.ShieldType.SUPERARMOR)
			{
				ownerController.SuperArmorFlag++;
			}
			else if(this.shieldState == StaticData.SetShieldState.ShieldType.SSUPERARMOR)
			{
				ownerController.SSuperArmorFlag++;
			}
			else if(this.shieldState == StaticData.SetShieldState.ShieldType.SSSUPERARMOR)
			{
				ownerController.SSSuperArmorFlag++;
			}
			else if(this.shieldState == StaticData.SetShieldState.ShieldType.HIT_NODAMANGE)
			{
				ownerController.HitNoDamage++;
			}
			else
			{
				// Any other shield type clears SuperArmorFlag outright instead of counting, and
				// Remove has no matching branch, so the flag is not restored.
				ownerController.SuperArmorFlag = 0;
			}
		}
		
		public override void Remove(float dt)
		{
			var ownerController = this.Owner.GetComponent<ObjectBase>();
			if (this.shieldState == StaticData.SetShieldState.ShieldType.UNHITABLE)
			{
				ownerController.UnhitableFlag--;
				// Each decrement is clamped at 0, so a counter that was cleared in the meantime,
				// for example by the reset in Add, does not go negative.
				if(ownerController.UnhitableFlag < 0)ownerController.UnhitableFlag = 0;
			}
			else if(this.shieldState == StaticData.SetShieldState.ShieldType.SUPERARMOR)
			{
				ownerController.SuperArmorFlag--;
				if(ownerController.SuperArmorFlag < 0)ownerController.SuperArmorFlag = 0;
			}
			else if(this.shieldState == StaticData.SetShieldState.ShieldType.SSUPERARMOR)
			{
				ownerController.SSuperArmorFlag--;
				if(ownerController.SSuperArmorFlag < 0)ownerController.SSuperArmorFlag = 0;
			}
			else if(this.shieldState == StaticData.SetShieldState.ShieldType.SSSUPERARMOR)
			{
				ownerController.SSSuperArmorFlag--;
				if(ownerController.SSSuperArmorFlag < 0)ownerController.SSSuperArmorFlag = 0;
			}
			else if(this.shieldState == StaticData.SetShieldState.ShieldType.HIT_NODAMANGE)
			{
				ownerController.HitNoDamage--;
				if(ownerController.HitNoDamage < 0)ownerController.HitNoDamage = 0;
			}
		}
		
		public override void Update(float dt)
		{
			
		}
	}
}
