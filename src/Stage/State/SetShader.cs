using StaticData;
using UnityEngine;

namespace Stage.State
{
	public class SetShader : IState
	{
		private GameObject	owner;
		private Shader		originalShader;
		private string		shaderPath;
		private string		buffEndActionId;

		public SetShader(GameObject owner, string actionId, StaticData.SetShader shaderData) : base(owner, actionId, shaderData)
		{
			this.owner	= owner;
			this.shaderPath = shaderData.ShaderPath;
			this.buffEndActionId = shaderData.SuperAwakenBuffEndActionId;

		}

		public override void Add()
		{
			SkinnedMeshRenderer[] sMeshs = owner.GetComponentsInChildren<SkinnedMeshRenderer>();

			if(sMeshs.Length > 0){
				foreach(SkinnedMeshRenderer mesh in sMeshs){
					// Only the last mesh's shader is remembered, and Remove applies it to every
					// mesh.
					originalShader	= mesh.material.shader;
					mesh.material.shader = Shader.Find(shaderPath);
				}
			}
		}

		public override void Update(float dt)
		{

		}

		public override void Remove(float dt)
		{
			ActionController ac = owner.GetComponent<ActionController>();
			if(ac != null && !string.IsNullOrEmpty(buffEndActionId))
			{
				// If a follow-up action is configured, it starts before the shader is restored.
				ac.StartAction(buffEndActionId, Vector3.zero);
			}
			SkinnedMeshRenderer[] sMeshs = owner.GetComponentsInChildren<SkinnedMeshRenderer>();
			
			if(sMeshs.Length > 0){
				foreach(SkinnedMeshRenderer mesh in sMeshs){
					mesh.material.shader = originalShader;
				}
			}
		}
	}
}
