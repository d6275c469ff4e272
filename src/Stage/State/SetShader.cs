/*
 * While the state is active, swaps the shader of every skinned mesh under the owner for one looked
 * up by path. Remove first starts a configured follow-up action and then restores the previous
 * shaders. Originals are kept per mesh in originalShaders, and originalShader holds the last one
 * seen.
 */
using StaticData;
using UnityEngine;
using System.Collections.Generic;

namespace Stage.State
{
	public class SetShader : IState
	{
		private GameObject	owner;
		private Shader		originalShader;
		private Dictionary<SkinnedMeshRenderer, Shader> originalShaders = new Dictionary<SkinnedMeshRenderer, Shader>();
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
					// Each mesh's shader is remembered so that Remove can restore it.
					originalShader	= mesh.material.shader;
					originalShaders[mesh] = originalShader;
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
				// The end action starts before the shaders are restored, and only when an id is
				// configured and an ActionController exists.
				ac.StartAction(buffEndActionId, Vector3.zero);
			}
			SkinnedMeshRenderer[] sMeshs = owner.GetComponentsInChildren<SkinnedMeshRenderer>();
			
			if(sMeshs.Length > 0){
				foreach(SkinnedMeshRenderer mesh in sMeshs){
					Shader shader;
					// Meshes not seen in Add fall back to originalShader.
					mesh.material.shader = originalShaders.TryGetValue(mesh, out shader) ? shader : originalShader;
				}
			}
		}
	}
}
