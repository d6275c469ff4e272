/*
 * Drives a legacy Animation component for a character: it plays or cross-fades clips, tracks the
 * current clip and its unscaled speed, and applies the stage time scale each frame. When a clip is
 * played with move set, the root bone's horizontal travel becomes character motion. LateUpdate
 * samples the root bone, adds the rotated displacement to a pending delta and pins the bone back
 * to its starting x and z. FixedUpdate then moves the CharacterController by that delta, notifies
 * moveCallback and clears it. Playing a clip sets needReset, so the next LateUpdate syncs the clip
 * to the action time before measuring motion.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AnimationController : MonoBehaviour {
	/// <summary>
	/// Name of the direct child of the animated transform that is treated as the root bone for root
	/// motion.
	/// </summary>
	public const string RootBone = "Bip01";

	public delegate void AnimationDrivenMoveCallback(Vector3 delta);

	public event AnimationDrivenMoveCallback moveCallback;
	
	// anim components
	private Animation anim;
	public string currentAnim;
	private AnimationCondition condition;

	/// <summary>
	/// Set per clip by ResetMovePosition; when true, LateUpdate and FixedUpdate turn root bone
	/// motion into movement.
	/// </summary>
	private bool needMove;

	private Transform rootBoneTr;
	private CharacterController characterController;

	[HideInInspector]
	public bool isPlayer;

	/// <summary>
	/// Clip speed before the stage time scale; Update multiplies it each frame, and ResumeAnim
	/// restores it.
	/// </summary>
	float prevSpeed = 1;

	private enum AnimationCondition {
		Stop,
		Play,
		Pause,
		PauseReserve,
		SpeedReserve,
	};

	// For root motion
	private Transform tr;
	private SkillController skillController;

	public bool animationDrivenCamera {
		get;
		set;
	}
	public Vector3 cameraPosition {
		get {
			if(animationDrivenCamera) {
				// When the camera follows the animation it tracks the root bone one unit lower;
				// otherwise it tracks the object's own position.
				return rootBoneTr.position - Vector3.up;
			}

			return tr.position;
		}
	}
	
	public bool limitMove;

	Vector3 prevPosition = Vector3.zero;
	Vector3 originPosition = Vector3.zero;
	/// <summary>
	/// Displacement gathered over LateUpdate frames and consumed, then zeroed, by the next
	/// FixedUpdate, so several frames can add up before a physics step.
	/// </summary>
	Vector3 delta = Vector3.zero;
	/// <summary>
	/// Starts true so the first LateUpdate takes its baseline before measuring motion.
	/// </summary>
	bool needReset = true;

	/// <summary>
	/// Local x scale of the animated transform, used to convert root bone local positions into the
	/// parent's units.
	/// </summary>
	float scale = 1.0f;

	List<AdditinalTransform> unknownBoneList = new List<AdditinalTransform>();
	private ActionController actionController;

	public void ClearEvent()
	{
		moveCallback = null;
	}

	void Awake()
	{
		limitMove = false;

		tr = transform;

		ObjectBase objectBase = GetComponent<ObjectBase>();
		if (objectBase) {
			isPlayer = objectBase.IsPlayer ();
		}

		skillController = GetComponent<SkillController>();

		actionController = GetComponent<ActionController> ();
	}

	public void SetAnimation(Animation anim)
	{
		this.anim = anim;
	}

	public void Init()
	{
		// Retrieve animation clips
		if (!anim) {
			// An Animation is adopted only if exactly one is found among the children; otherwise
			// anim stays unset and TestAnim retries Init later.
			Animation[] animations = GetComponentsInChildren<Animation>();
			if( animations != null && animations.Length == 1 ) {
				anim = animations[0];
			}
		}
		condition     = AnimationCondition.Play;

		InitChildBone();

		characterController = GetComponent<CharacterController>();
		if (anim) {
			scale = anim.transform.localScale.x;
		}
	}

	// sub bone is like weapon which have almost real rotation except x-axis
	private void InitChildBone()
	{
		unknownBoneList.Clear();
		
		if(anim == null) { 
			return;
		}
		
		foreach (Transform tr in anim.transform) {
			if (tr.name == RootBone) {
				rootBoneTr = tr;
				originPosition = rootBoneTr.localPosition;
			} else if (tr.GetComponent<SkinnedMeshRenderer>() == false) {
				unknownBoneList.Add(new AdditinalTransform(tr));
			}
		}
	}

	public Transform realTransform {
		get {
			return rootBoneTr;
		}
	}

	public float currentSpeed {
		get {
			// Returns 1 when there is no current clip or Animation; otherwise returns the clip's
			// speed, which includes the time scale applied in Update.
			if (string.IsNullOrEmpty(currentAnim)) {
				return 1;
			}
			
			if (anim == false) {
				return 1;
			}
			
			return anim[currentAnim].speed;
		}
	}
	
	void Update() {
		// Skipped while paused so the zero speed set by PauseAnim is not overwritten.
		if (anim && anim.GetClip(currentAnim) && condition != AnimationCondition.Pause) {

			anim[currentAnim].speed = prevSpeed * SingletonMonoBehaviour<StageManager>.Instance.GetTimeScale(isPlayer);
		}
	}

	void LateUpdate() {
		if (!rootBoneTr) {
			return;
		}

		if (needReset) {
			// Eliminate "w" and set to zero at the beginning of the command
			if (anim && actionController && anim[currentAnim].time != actionController.CurrentActionTime) {
				anim[currentAnim].time = actionController.CurrentActionTime;
				anim.Sample();
			}

			needReset = false;
			prevPosition = GetScaledLocalPosition();
		}

		if(needMove) {
			var currentPosition = GetScaledLocalPosition();
			
			// Eliminate to put some value at the end of the command
			if (anim[currentAnim].normalizedTime != 0) {
				var d = currentPosition - prevPosition;
				// The step is accumulated onto the pending delta and may be clipped by
				// LimitedMove.
				delta = LimitedMove(d);
				prevPosition = currentPosition;
			}

			// Runs every frame, even when no step was taken, keeping the root bone at its starting
			// x and z.
			MoveBone();
		}
	}

	private Vector3 LimitedMove(Vector3 currentDelta) {
		// The local root bone step is rotated into world space by the object's rotation and added
		// to the pending delta.
		var d = delta + tr.rotation * currentDelta; 
		if (limitMove == false) {
			return d;
		}

		// Limiting applies only to players with a living previous target.
		if (skillController == null || isPlayer == false) {
			return d;
		}

		var target = skillController.prevTarget;
		if (target == null) {
			return d;
		}

		var c = target.GetComponent<ObjectBase>();
		if (c && c.isDead) {
			return d;
		}

		var targetTr = target.transform;
		// The stop distance is 0.5 plus the target's CharacterController radius. Example: a target
		// 2.0 away with radius 0.5 leaves a length of 1.0, so a proposed move of 1.4 is shortened
		// to 1.0.
		var range = 0.5f;

		var cc = target.GetComponent<CharacterController>();
		if (cc) {
			range += cc.radius;
		}

		var rangeVector = targetTr.position - tr.position;
		var length = rangeVector.magnitude - range;

		if (d.magnitude > length) {
			if (length > 0) {
				d = d.normalized * length ;
			} else {
				// Already inside the stop distance: this frame's step is discarded and only the
				// earlier pending delta is kept.
				d = delta;
			}
		}

		return d;
	}

	public void PutOnGround(){
		if (anim) {
			anim.transform.localPosition = Vector3.zero;
		}

	}

	// Bone 
	private void MoveBone() {
		foreach (AdditinalTransform at in unknownBoneList) {
			// Records each extra child relative to the root bone, moves the root bone back to its
			// original x and z while keeping y, then restores the children to the same relative
			// positions.
			at.localPosition = rootBoneTr.InverseTransformPoint(at.transform.position);
		}
		rootBoneTr.localPosition = new Vector3 (originPosition.x, rootBoneTr.localPosition.y, originPosition.z);

		foreach (AdditinalTransform at in unknownBoneList) {
			at.transform.position = rootBoneTr.TransformPoint(at.localPosition);
		}
	}

	Vector3 GetScaledLocalPosition() {
		return rootBoneTr.localPosition * scale;
	}

	void FixedUpdate() {
		if(needMove) {
			if(characterController) {
				// Only the horizontal part of the delta is applied.
				var targetDelta = delta.ToXZ();

				characterController.Move(targetDelta);
				if (moveCallback != null) {
					moveCallback(targetDelta);

				}
			} else if (GetComponent<Rigidbody>()) {
			}
			
			delta = Vector3.zero;
		}
	}

	public void PlayAnim(MessageData data) {
		PlayAnimWithSpeedInternal(data.Get("name") as string , 1.0f , data.Get ("move").ToBoolSafe ()  , data.Get ("camera").ToBoolSafe (),data.Get("limit").ToBoolSafe()  );
	}
	public void PlayAnimWithSpeed(MessageData data) {
		PlayAnimWithSpeedInternal(data.Get("name") as string ,data.Get ("speed").ToFloatSafe () , data.Get ("move").ToBoolSafe ()  , data.Get ("camera").ToBoolSafe (),data.Get("limit").ToBoolSafe());
	}
	public void PlayAnimWithSpeed(string animName , float speed , bool move , bool camera , bool limit) {
		PlayAnimWithSpeedInternal (animName, speed, move, camera, limit);
	}

	private void PlayAnimWithSpeedInternal(string animName, float speed, bool move, bool camera , bool limit) {
		// Skips a replay of the same looping clip already playing unless the speed differs, in
		// which case the clip restarts at the new speed.
		if (IsNotAvailable (animName) && prevSpeed == speed) {
			return;
		}
		
		if(anim) {
			anim.Stop ();
			// State changes only if Play succeeds; on failure the Animation is stopped but
			// currentAnim and the move flags keep their old values.
			if (anim.Play(animName)) {
				ResetMovePosition (move, camera , limit);

				prevSpeed = speed;
				
				currentAnim = animName;
				anim[currentAnim].speed = prevSpeed;
				condition = AnimationCondition.Play;
				
			}
		}

	}

	private void ResetMovePosition(bool move , bool camera , bool limit) {
		needMove = move;
		needReset = true;
		animationDrivenCamera = camera;
		limitMove = limit;
	}
	
	public void PlayAnimCrossFade(MessageData data) {
		PlayAnimCrossFadeWithSpeedInternal(data.Get("name") as string , data.Get("duration").ToFloatSafe () , 1.0f , data.Get ("move").ToBoolSafe () , data.Get ("camera").ToBoolSafe () , data.Get("limit").ToBoolSafe());
	}

	private void PlayAnimCrossFadeWithSpeedInternal(string animName, float duration, float speed, bool move, bool camera , bool limit) {
		// Unlike the play path, a matching looping clip is never restarted here, even at a new
		// speed; the MessageData entry always uses speed 1.
		if (IsNotAvailable (animName)) {
			return;
		}
		
		if(anim && anim.GetClip(animName)) {
			anim.CrossFade(animName, duration);
			ResetMovePosition(move, camera , limit);
			prevSpeed = speed;
			
			currentAnim = animName;
			anim[currentAnim].speed = prevSpeed;
			condition = AnimationCondition.Play;
		}
	} 

	private bool IsNotAvailable(string animName) {
		if (!TestAnim ()) {
			return true;
		}

		AnimationClip clip = anim.GetClip (animName);
		if (clip == null) {
			return true;
		}
		bool loop = clip.wrapMode == WrapMode.Loop;

		// True when there is no Animation, no clip of that name or a null name, or when the same
		// looping clip is already playing.
		return animName == null || condition == AnimationCondition.Play && (loop && animName == currentAnim);
	}

	private bool TestAnim() {
		if (!anim) {
			// Lazily runs Init when no Animation has been set yet.
			Init ();
		}
		
		if (anim) {
			return true;
		}
		return false;
	}
	
	public void StopAnim() {
		prevSpeed = 1;
		anim.Stop();
		condition = AnimationCondition.Stop;
		
		// Turns off root motion, camera following and move limiting.
		ResetMovePosition(false, false , false);
	}
	
	public bool PauseAnim() {
		bool success = false;
		if(condition == AnimationCondition.Play && currentAnim != null) {
			// prevSpeed already holds the unscaled speed, so ResumeAnim can put it back.
			anim[currentAnim].speed = 0;
			condition = AnimationCondition.Pause;
			success = true;
		}
		return success;
	}
	
	public void ResumeAnim() {
		// Restores the unscaled speed; Update applies the time scale again on the next frame.
		if(condition == AnimationCondition.Pause || condition == AnimationCondition.PauseReserve) {
			if(currentAnim != null) {
				anim[currentAnim].speed = prevSpeed;
				condition = AnimationCondition.Play;
			}
		}
	}

	public bool SetAnimSpeed(MessageData data){
		float speed = data.Get ("speed").ToFloatSafe ();
		return SetAnimSpeed(speed);
	}


	// use it to boost animation
	public bool SetAnimSpeed(float speed){
		if (!TestAnim()) {
			return false;
		}

		bool success = false;
		// Only a playing clip can change speed; while paused or stopped this returns false and
		// leaves prevSpeed unchanged.
		if(condition == AnimationCondition.Play && !string.IsNullOrEmpty(currentAnim)) {
			prevSpeed = speed;
			anim[currentAnim].speed = prevSpeed;
			success = true;
		}
		return success;
	}

	// get -all- current animation length
	public float GetCurrentAnimationLength(){
		return anim [currentAnim].length;
	}

	public float GetCurrentAnimationTime(){
		// Returns 0 with no Animation or no valid current clip, which CurrentCommandTime in
		// ActionCommandController treats as having no animation time.
		if(!anim || string.IsNullOrEmpty(currentAnim) || anim.GetClip(currentAnim) == null){
			return 0;
		}
		return anim [currentAnim].time;
	}
} 
