/*
 * Tints the owner's first skinned mesh with a configured colour while the state is active, using a
 * TweenColor component on the mesh object. On Remove, it destroys the tween and resets the colour
 * to white.
 */
using StaticData;
using UnityEngine;

namespace Stage.State
{
	public class SetMaterialColor : IState
	{
		private Color materialColor;
		private GameObject owner;
		private TweenColor tweenColor = null;
		private Renderer myRenderer;
		
		public SetMaterialColor(GameObject owner, string actionId, StateBase stateData) : base(owner, actionId, stateData)
		{
			this.owner = owner;
			var setMaterialColor = stateData as StaticData.SetMaterialColor;
			materialColor = setMaterialColor.MaterialColor.UnityColor;
			myRenderer = owner.GetComponentInChildren<SkinnedMeshRenderer>() as Renderer;
		}

		public override void Add()
		{
			if(myRenderer == null)
			{
				return;
			}
			// Only the first UITweener in the children is destroyed, immediately, so at most one
			// earlier tweener is cleared before the new one starts.
			if (owner.GetComponentInChildren<UITweener>() != null ) {
				MonoBehaviour.DestroyImmediate (owner.GetComponentInChildren<UITweener> ());
			}
			// White tweens once over 0.5 s; any other colour ping-pongs with a 0.3 s duration
			// until Remove.
			if (materialColor == Color.white) {
				tweenColor = TweenColor.Begin(myRenderer.gameObject, 0.5f, materialColor);
			} else {
				tweenColor = TweenColor.Begin(myRenderer.gameObject, 0.3f, materialColor);
				tweenColor.style = UITweener.Style.PingPong;
			}
			
		}

		public override void Remove(float dt)
		{
			if (tweenColor != null) {
				tweenColor.enabled = false;
				MonoBehaviour.Destroy(tweenColor);
				
			}
			if(myRenderer != null)
			{
				myRenderer.material.color = Color.white;
			}
		}
		
		public override void Update(float dt)
		{

		}
	}
}
