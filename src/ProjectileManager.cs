/*
 * Keeps two object pools of projectile bodies, one for spheres and one for cubes, which Init must
 * set up before Create is used. Create picks the pool from the data's collision shape and
 * registers the projectile with its owner when it should die on an action change. It then
 * initialises the projectile. The Destroy methods strip the loaded model and return the object to
 * its pool.
 */
using UnityEngine;

public class ProjectileManager : SingletonMonoBehaviour<ProjectileManager> 
{
	public GameObject SphereProjectilePrefab;
	public GameObject CubeProjectilePrefab;
	public bool IsDebugMode;

	GameObjectPool spherePool = new GameObjectPool();
	GameObjectPool cubePool = new GameObjectPool();

	public override void Init() {
		this.spherePool.Init("SphereProjectiles", this.SphereProjectilePrefab, 100);
		this.cubePool.Init("CubeProjectiles", this.CubeProjectilePrefab, 100);
	}
		
	public void Create(GameObject owner, string baseActionId, string actionId, string projectileId, Vector3 position, Vector3 direction, GameObject hitTarget, float startTime, float currentTime) {
		var projectileData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.projectile[projectileId];
		GameObject projectileObject;

		// Every collision shape other than BOX uses the sphere pool.
		if(projectileData.collisionShape.type == CollisionShapeType.BOX) {
			projectileObject = this.cubePool.Get();
		}
		else {
			projectileObject = this.spherePool.Get();
		}

		// The pooled body's own mesh is shown only in debug mode, while the visible model is the
		// child that LoadMesh adds.
		if(this.IsDebugMode) {
			projectileObject.GetComponent<MeshRenderer>().enabled = true;
		} else {
			projectileObject.GetComponent<MeshRenderer>().enabled = false;
		}

		if(projectileData.destroyWhenActionChanged) {
			owner.QuietSendMessage(MessageConstants.ON_CREATE_PROJECTILE, MessageData.Data("actionId", actionId, "projectile", projectileObject));
		}

		projectileObject.GetComponent<ProjectileController>().Init(owner, baseActionId, projectileData, position, direction, hitTarget, startTime, currentTime);
	}

	public void DestroySphere(ProjectileController projectile) {
		this.DetachModel(projectile);
		this.spherePool.Remove(projectile.gameObject);
	}

	public void DestroyCube(ProjectileController projectile) {
		this.DetachModel(projectile);
		this.cubePool.Remove(projectile.gameObject);
	}

	/// <summary>
	/// Children are detached as well as destroyed because Unity defers Destroy to the end of the
	/// frame, and the pooled object must not still hold them when reused.
	/// </summary>
	void DetachModel(ProjectileController projectile) {
		projectile.SetAnimationController(true);

		Transform tr = projectile.transform;
		foreach(Transform child in tr) {
			Destroy(child.gameObject);
		}

		tr.DetachChildren();
	}
}
