/*
 * Attaches an AI component chosen by name, looking the name up only in this namespace of the same
 * assembly, with BasicAiScript as the fallback.
 */
using System;
using UnityEngine;

namespace Stage.NPC
{
	/// <summary>
	/// NPC 데이터의 AiScript 이름으로 AI 컴포넌트를 붙인다. 이름이 비었거나 모르는 이름이면 BasicAiScript.
	/// </summary>
	public static class AiFactory
	{
		public static IAiScript SetAI(GameObject gameObject, string aiScriptName)
		{
			Type type = null;
			if (!string.IsNullOrEmpty(aiScriptName))
			{
				type = typeof(AiFactory).Assembly.GetType(typeof(AiFactory).Namespace + "." + aiScriptName);
				// Unknown names, types not implementing IAiScript and abstract types are logged
				// and replaced by the fallback.
				if (type == null || !typeof(IAiScript).IsAssignableFrom(type) || type.IsAbstract)
				{
					Debug.LogError("AiFactory.SetAI: unknown AI script '" + aiScriptName + "', BasicAiScript is used");
					type = null;
				}
			}
			if (type == null)
				type = typeof(BasicAiScript);

			return gameObject.AddComponent(type) as IAiScript;
		}
	}
}
