/*
 * While the state is active, disables physics contacts between the owner's layer and a configured
 * named layer, and re-enables them on Remove. Physics.IgnoreLayerCollision acts on the layer pair,
 * so every object on either layer is affected, not only the owner.
 */
using StaticData;
using UnityEngine;

namespace Stage.State
{
	/// <summary>
	/// 指定レイヤーとの衝突判定を無視する
	/// </summary>
	public class IgnoreCollision : IState
	{
		//*********************************************************
		// MemberVariables
		//*********************************************************
	
		/// <summary>Layer</summary>
		private int targetLayer;
		
		
		
		//*********************************************************
		// Constructor
		//*********************************************************
		public IgnoreCollision(GameObject owner, string actionId, StateBase stateData) : base(owner, actionId, stateData)
		{
			this.targetLayer = LayerMask.NameToLayer((stateData as StaticData.IgnoreCollision).layerName);
		}
		
				
		//*********************************************************
		// Processes
		//*********************************************************
		public override void Add()
		{
			// Nothing is changed when the owner already sits on the target layer.
			if(Owner.layer != targetLayer)
			{
				Physics.IgnoreLayerCollision(Owner.layer, targetLayer, true);
			}
		}
		
		public override void Remove(float dt)
		{
			// Owner.layer is read again here, so the owner must stay on the same layer for the
			// same pair to be restored.
			if(Owner.layer != targetLayer)
			{
				Physics.IgnoreLayerCollision(Owner.layer, targetLayer, false);
			}
		}
		
		public override void Update(float dt)
		{
			
		}
		
	}
}
