/*
 * Returns an active box-shaped projectile to the manager's cube pool after resetting its hits and
 * announcing removal.
 */
using UnityEngine;

public class CubeProjectile : ProjectileController 
{
	public override void Destory() {
		if(!this.gameObject.activeSelf) {
			return;
		}

		this.hitActionController.Reset();
		this.gameObject.QuietSendMessage(MessageConstants.ON_REMOVE_PROJECTILE);

		SingletonMonoBehaviour<ProjectileManager>.Instance.DestroyCube(this);
	}
}
