/*
 * Tracks the projectiles its owner creates during each action, keyed by action id, and destroys
 * them when that action is replaced. OnCreateProjectile appends to a per-action list. Both
 * ActionChanged overloads pass the previous action id to OnSetAction, which sends Destory to the
 * owned projectiles and then empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectileContainerController : MonoBehaviour, IActionChanged {
	/// <summary>
	/// Lists are created on first use and are reused after being cleared rather than removed.
	/// </summary>
	Dictionary<string, List<ProjectileController>> projectileContainer = new Dictionary<string, List<ProjectileController>>();

	public void OnCreateProjectile(MessageData data) {
		string actionId = data.Get("actionId") as string;
		GameObject projectile = data.Get("projectile") as GameObject;
		if(string.IsNullOrEmpty(actionId) || !projectile) {
			return;
		}

		ProjectileController projectileCtrl = projectile.GetComponent<ProjectileController>();
		if(!projectileCtrl) {
			return;
		}
		if(!this.projectileContainer.ContainsKey(actionId)) {
			this.projectileContainer.Add(actionId, new List<ProjectileController>());
		}

		this.projectileContainer[actionId].Add(projectileCtrl);
	}

	public void OnSetAction(string actionId) {
		if(string.IsNullOrEmpty(actionId) || !this.projectileContainer.ContainsKey(actionId)) {
			return;
		}
	
		List<ProjectileController> projectiles = this.projectileContainer[actionId];
		foreach(ProjectileController projectile in projectiles) {
			// Only projectiles whose Owner is this object get Destory, but the whole list is
			// cleared either way.
			if(this.gameObject.Equals(projectile.Owner)) {
				projectile.gameObject.QuietSendMessage("Destory");
			}
		}

		projectiles.Clear();
	}

	public void ActionChanged (MessageData data)
	{
		this.OnSetAction(data.Get("prevActionId") as string);
	}

	public void ActionChanged(string actionId, string prevActionId) {
		this.OnSetAction(prevActionId);
	}
}
