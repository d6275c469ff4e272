/*
 * Drives a pooled projectile from Init to removal. Init sets its identity, layer, transform,
 * lifetime, collider size and hit handling from static projectile data, and loads an optional
 * model and animation. Update moves it along its direction until lifeTime runs out or its hit
 * budget, timeToLive, reaches zero, then calls the subclass Destory. Trigger callbacks spend one
 * unit of that budget per accepted collision, and LateUpdate advances hit actions. All timing uses
 * the stage delta scaled by the owner's action speed.
 */
using UnityEngine;

abstract public class ProjectileController : MonoBehaviour 
{
	Transform tr;

	GameObject owner;
	GameObject firstHitTarget;
	string baseActionId; 
	Transform ownerTr;
	Vector3 direction; 
	public float startTime;
	public float lifeTime;
	protected HitActionController hitActionController;
	CollisionObjectController collisionObjectController;
	ActionController actionController;
	EffectControllerV2 effectControllerV2;
	StateController stateController;
	
	public bool isPlayer;

	public float totalTime;

	bool isFriend;

	public GameObject Owner {
		get {
			return owner;
		}
	}

	public string BaseActionId {
		get {
			return baseActionId; 
		}
	}

	/// <summary>
	/// The setter writes only while the field is null, so the first successful hit sticks until
	/// Init clears it.
	/// </summary>
	public GameObject FirstHitTarget {
		get {
			return this.firstHitTarget;
		}
		set {
			if(this.firstHitTarget == null) {
				this.firstHitTarget = value;
			}
		}
	}

	/// <summary>
	/// Awake creates the collision and hit controllers once per instance, and Init reinitialises
	/// them on each reuse. effectControllerV2 stays null when the component already exists, so
	/// SetIdentity skips it in that case.
	/// </summary>
	public void Awake() {
		this.tr = transform;
		this.collisionObjectController = new CollisionObjectController();
		this.hitActionController = new HitActionController();

		if(!GetComponent<EffectControllerV2>()) {
			this.effectControllerV2 = this.gameObject.AddComponent<EffectControllerV2>();
		}

		this.stateController = GetComponent<StateController>();
	}

	AnimationController animationController;
	/// <summary>
	/// LoadMesh calls this with false for skinned models, and ProjectileManager calls it with true
	/// when the projectile goes back to its pool.
	/// </summary>
	public void SetAnimationController(bool isRemove){
		this.animationController = GetComponent<AnimationController>();
		if(isRemove) {
			if(this.animationController) {
				Object.Destroy(this.animationController);
			}
		} else {
			if(!this.animationController) {
				this.animationController = this.gameObject.AddComponent<AnimationController>();
			}
		}
	}

	/// <summary>
	/// Runs after the layer check and LoadMesh in Init, so a freshly added AnimationController also
	/// receives isPlayer.
	/// </summary>
	void SetIdentity() {
		if(this.effectControllerV2) {
			this.effectControllerV2.isPlayer = this.isPlayer;
		}

		if(this.stateController) {
			this.stateController.isPlayer = this.isPlayer;
		}

		if(this.animationController) {
			this.animationController.isPlayer = this.isPlayer;
		}
	}

	public void Init(GameObject owner, string baseActionId, StaticData.Projectile projectileData, Vector3 position, Vector3 direction, GameObject hitTarget, float startTime, float currentTime) {
		this.owner = owner;
		this.ownerTr = owner.transform;

		var playerController = owner.GetComponent<PlayerController>();
		if (playerController) {
			this.isFriend = playerController.ObjectBaseType() == ObjectBase.ObjectType.STRIKER;
		} else {
			this.isFriend = false;
		}

		this.actionController = owner.GetComponent<ActionController>();

		// An owner on neither layer leaves isPlayer and the layer as an earlier use of this pooled
		// object set them.
		if (owner.layer == LayerMask.NameToLayer("Player")) {
			this.isPlayer = true;
			gameObject.layer = LayerMask.NameToLayer("PlayerProjectile");
		}
		else if (owner.layer == LayerMask.NameToLayer("Enemy")) {
			this.isPlayer = false;
			gameObject.layer = LayerMask.NameToLayer("EnemyProjectile");
		}

		this.baseActionId = actionController.CurrentActionId;
		this.tr.position = position;
		// The given direction is in the owner's local space, so (0,0,1) becomes the owner's
		// facing.
		this.direction = this.ownerTr.TransformDirection(direction);
		this.tr.localScale = projectileData.scale.V3;
		this.tr.forward = this.direction;
		this.LoadMesh(projectileData.modelPath, projectileData.animationPath);
		this.SetIdentity();

		// Cleared on each reuse because the FirstHitTarget setter ignores writes while a target is
		// already set.
		this.firstHitTarget = null;
		this.startTime = startTime;

		this.speed = projectileData.speed;

		if(projectileData.useActionTime) {
			// Example: duration 2, startTime 0.5 and currentTime 0.8 give lifeTime 1.7. A negative
			// startTime counts elapsed time from zero, so currentTime 0.8 gives 1.2.
			if(startTime >= 0.0f && currentTime > startTime) {
				this.lifeTime = projectileData.duration - (currentTime - startTime);
			}
			else if(startTime < 0.0f) {
				this.lifeTime = projectileData.duration - currentTime;
			}
			else {
				this.lifeTime = projectileData.duration;
			}

		}
		else {
			this.lifeTime = projectileData.duration;
		}

		this.totalTime = projectileData.duration;

		this.timeToLive = projectileData.timeToLive;

		// A box collider takes the full shape scale as its size. A sphere collider takes half of
		// the shape's radius value, so a radius of 2 gives 1.
		if(GetComponent<Collider>()) {
			if(GetComponent<Collider>().GetType() == typeof(BoxCollider)) {
				(GetComponent<Collider>() as BoxCollider).size = projectileData.collisionShape.scale.V3;
			}
			else if(GetComponent<Collider>().GetType() == typeof(SphereCollider)) {
				(GetComponent<Collider>() as SphereCollider).radius = projectileData.collisionShape.radius * 0.5f;
			}
		}

		this.gameObject.QuietSendMessage(MessageConstants.SET_ACTIONGROUP_MESSAGE, MessageData.Data("actionListId", projectileData.actionListId, "startActionId", projectileData.defaultActionId, "direction", Vector3.zero));

		if(!string.IsNullOrEmpty(projectileData.attachVisualEffectId) || projectileData.effectPath.Count > 0) {
			this.gameObject.QuietSendMessage(MessageConstants.ON_ATTACH_VISUAL_EFFECT_TO_PROJECTILE, MessageData.Data("attachVisualEffectId", projectileData.attachVisualEffectId, "effectPath", projectileData.effectPath));
		}

		// HandleTrigger consults the collision controller, set up with reHitInterval and the
		// optional hitTarget, before any hit is attempted.
		this.collisionObjectController.Init(projectileData.reHitInterval,hitTarget);
		this.hitActionController.Init(owner, this.gameObject, this.baseActionId, projectileData, this.isPlayer, this.isFriend);
	}

	/// <summary>
	/// Clones the model prefab under the projectile at zero local offset, keeping the prefab's own
	/// scale. Shadows are turned off on the first mesh and skinned mesh renderers found. Only
	/// skinned models get an AnimationController and animation clips.
	/// </summary>
	void LoadMesh(string modelPath, string animationPath) {
		if(string.IsNullOrEmpty(modelPath)) {
			return;
		}

		GameObject modelPrefab = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(modelPath+".prefab");
		if(!modelPrefab) {
			return;
		}
		GameObject clone = Object.Instantiate<GameObject>(modelPrefab);
		MeshRenderer meshRenderer = clone.transform.GetComponentInChildren<MeshRenderer>();
		if(meshRenderer) {
			meshRenderer.useLightProbes = true;
			meshRenderer.castShadows = false;
			meshRenderer.receiveShadows = false;
		}

		SkinnedMeshRenderer skinnedMeshRenderer = clone.transform.GetComponentInChildren<SkinnedMeshRenderer>();
		if(skinnedMeshRenderer) {
			skinnedMeshRenderer.useLightProbes = true;		
			skinnedMeshRenderer.castShadows = false;
			skinnedMeshRenderer.receiveShadows = false;

			this.SetAnimationController(false);
			this.SetAnimationPack(clone, animationPath);

		}

		clone.transform.parent = this.gameObject.transform;
		clone.transform.localPosition = Vector3.zero;
		clone.transform.localRotation = Quaternion.identity;
		clone.transform.localScale = modelPrefab.transform.localScale;
	}

	/// <summary>
	/// Copies every clip from a separately loaded animation prefab onto the model's Animation
	/// component, takes that prefab's default clip and destroys the temporary clone. AlwaysAnimate
	/// keeps playback running when the model is off-screen.
	/// </summary>
	void SetAnimationPack(GameObject model, string animationPath) {
		if(string.IsNullOrEmpty(animationPath)) {
			return;
		}

		GameObject animationPrefab = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(animationPath+".prefab");
		if(!animationPrefab) {
			return;
		}

		GameObject clone = Object.Instantiate<GameObject>(animationPrefab);

		var anim = clone.GetComponent<Animation>();
		var modelAnim = model.GetComponentInChildren<Animation>();

		if(!anim || !modelAnim) {
			return;
		}

		foreach (AnimationState state in anim) {
			if(state.clip!=null) {
				modelAnim.AddClip(state.clip, state.name);
			}
		}

		modelAnim.clip = anim.clip;
		Destroy(clone);
		modelAnim.Play();
		modelAnim.cullingType = AnimationCullingType.AlwaysAnimate;

		if(this.animationController) {
			this.animationController.SetAnimation(modelAnim);
		}

	}

	public StaticData.SkillInfoPerLevel projectileSkill
	{
		get
		{
			if (this.hitActionController == null)
			{
				return null;
			}
			if (this.hitActionController.skillLevelInfo == null)
			{
				return null;
			}
			return this.hitActionController.skillLevelInfo.levelInfo;
		}
	}

	/// <summary>
	/// Init overwrites both of these, so the defaults matter only before the first Init.
	/// </summary>
	float speed = 1.0f;
	int timeToLive = 1;
	public abstract void Destory();

	/// <summary>
	/// lifeTime is reduced after the check. Example: with lifeTime 0.05 and dt 0.1, the projectile
	/// moves once more, lifeTime drops to -0.05, and the next frame removes its states and calls
	/// Destory.
	/// </summary>
	void Update() {
		float deltaTime = this.GetDt();

		if(this.lifeTime > 0.0f && this.timeToLive > 0) {
			tr.position += this.direction * this.speed * deltaTime;
			this.collisionObjectController.Update(deltaTime);
		} else {		
			this.RemoveProjectileState();
			this.Destory();
		}

		this.lifeTime -= deltaTime;
	}

	/// <summary>
	/// Scales the stage delta for this side by the owner's speedRate, falling back to the
	/// ActionController cached in Init when the owner is null. Example: a delta of 0.02 and a
	/// speedRate of 0.5 give 0.01.
	/// </summary>
	float GetDt() {
		float deltaTime = SingletonMonoBehaviour<StageManager>.Instance.GetDeltaTime(this.isPlayer);
		
		if(this.Owner != null) {
			ActionController actionCtrl = this.Owner.GetComponent<ActionController>();
			if(actionCtrl) {
				deltaTime *= actionCtrl.speedRate;
			}
		} else {
			deltaTime *= this.actionController.speedRate;
		}
		
		return deltaTime;
	}

	void LateUpdate() {
		this.hitActionController.Update(this.GetDt());
	}

	/// <summary>
	/// Enter and Stay both use HandleTrigger, so a target that stays inside can be hit again
	/// whenever the collision controller allows it, each time spending one timeToLive.
	/// </summary>
	public void OnTriggerEnter(Collider otherCollider) {
		GameObject other = otherCollider.gameObject;
		
		bool destory = this.HandleTrigger(other);
		if(destory) {
			this.timeToLive--;
		}
	}

	public void OnTriggerStay(Collider otherCollider) {
		GameObject other = otherCollider.gameObject;

		bool destory = this.HandleTrigger(other);
		if(destory) {
			this.timeToLive--;
		}
	}
	
	/// <summary>
	/// Returns true whenever the collision controller accepts the contact, even if Hit fails, so
	/// that contact still costs timeToLive.
	/// </summary>
	bool HandleTrigger(GameObject other) {
		bool destory = false;

		if(this.timeToLive > 0 && this.collisionObjectController.Collide(other)) {
			if(this.hitActionController.Hit(this.owner, other, this.gameObject)) {
				this.FirstHitTarget = other;
			}
		
			destory = true;
		}

		return destory;
	}

	void RemoveProjectileState() {
		this.gameObject.QuietSendMessage(MessageConstants.REMOVE_STATE_ALL);
	}
}
