/*
 * Places a follow camera around the character's animation-driven camera position each frame,
 * orbiting at cameraAngle with the current Distance and Height, aiming at the center and pitching
 * so the center stays below a screen-height mark. Distance, Height and field of view change
 * through LinearValue tweens, which Zoom and the Set*View methods start and UpdateToValue advances
 * before placement. zoomTick acts as a hold timer: while it is positive the zoomed view stays, and
 * once it drops below zero Update snaps Height and Distance back to the stage's battle values.
 * Shake adds decaying random offsets, and SetExFog can restore the fog settings captured in Awake.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour{
	public enum State
	{
		MOVE,
		BATTLE,
		BOSS
	}

	public float yOffset;
	public float xOffset;
	/// <summary>
	/// Live orbit values read each frame. Tweens, SetCameraPosition and the zoom reset write them.
	/// </summary>
	public float Height = 4.9f;
	public float Distance = 4.9f;
	public int CameraRotateSpeed = 2;
	/// <summary>
	/// Orbit angle in degrees around the center, set by SetCameraRotation.
	/// </summary>
	public int cameraAngle;
	public bool isActive = true;

	/// <summary>
	/// Move-view values for normal and tower trial stages; elite normal stages use the elite pair.
	/// </summary>
	private const float NORMAL_MOVE_HEIGHT = 6f;
	private const float NORMAL_MOVE_DISTANCE = 6.5f;

	private const float NORMAL_ELITE_MOVE_HEIGHT = 6f;
	private const float NORMAL_ELITE_MOVE_DISTANCE = 6f;
	
	/// <summary>
	/// The action-id Zoom acts only in BATTLE.
	/// </summary>
	private State currentState = State.BATTLE;
	private float BossHeight			= 7f;
	private float BossDistance			= 6.5f;	

	private float TowerBossHeight 		= 9f;
	private float TowerBossDistance 	= 9f;	

	private float EliteBattleHeight			= 6f;
	private float EliteBattleDistance		= 6f;
	
	private float EliteBossHeight			= 9f;
	private float EliteBossDistance			= 8.5f;	

	private float MoveFov				= 65;
	private float BattleFov				= 60f;	
	private float BossFov				= 60f;
	
	/// <summary>
	/// Tweens whose values are copied into Distance, Height and the camera FOV while they run.
	/// </summary>
	private LinearValue zoomDistance = new LinearValue();
	private LinearValue zoomHeight = new LinearValue();
	private LinearValue zoomFov = new LinearValue();

	/// <summary>
	/// Extra yaw applied after the orbit offset; Start sets it to 0.
	/// </summary>
	private int currentAngle;
	private Transform camTransform;
	private Camera mainCamera;

	private Vector3 controllerPos;

    // If the node is not visible in a quarter of the screen from the top, it is assumed to be fascing the camera
    public float clampHeadPositionScreenSpace = 0.75f;
	
	private float shake_decay;
	/// <summary>
	/// Shake amplitude. Shaking runs while it is above zero, and it falls by shake_decay times 40
	/// per second of stage time.
	/// </summary>
	private float shake_intensity;
	private bool isVertical;
	/// <summary>
	/// Seconds left before Update restores the battle height and distance. 99999 holds a view; 1
	/// gives a one-second hold.
	/// </summary>
	private float zoomTick;
	private string lastActionId;		// Camera Zoom 을 중복해서 처리하지 않도록 해주기 위해

	public bool effectActive { get; set; }
	/// <summary>
	/// Battle values copied from Height and Distance in SyncCamera; the zoom reset returns to them.
	/// </summary>
	private float BattleHeight;
	private float BattleDistance;
	private float MoveHeight;
	private float MoveDistance;

	/// <summary>
	/// Fog settings captured in Awake for SetExFog(true).
	/// </summary>
	private float originalStartFog;
	private float originalEndFog;
	private Color originalFogColor;
	private FogMode originalFogMode;
	private AnimationController animationController;

	private bool animationDrivenCamera
	{
		get
		{
			if(animationController)
			{
				return animationController.animationDrivenCamera;
			}

			return false;
		}
	}
	
	private StaticData.ClassData ClassInfo;
	
	/// <summary>
	/// Captures the current Height and Distance as the battle values. Normal and tower trial stages
	/// pick move values (elite normal stages use the elite pair), tween to them over 0.01 seconds
	/// and hold. Other stage types take the current values as the move values without zooming.
	/// </summary>
	public void SyncCamera()
	{
		BattleHeight = Height;
		BattleDistance = Distance;

		if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL || SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL)
		{
			if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL)
			{
				var stageController = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as StageController;
				if (stageController.IsEliteStage)
				{
					MoveHeight = NORMAL_ELITE_MOVE_HEIGHT;
					MoveDistance = NORMAL_ELITE_MOVE_DISTANCE;
				}
				else
				{
					MoveHeight = NORMAL_MOVE_HEIGHT;
					MoveDistance = NORMAL_MOVE_DISTANCE;
				}
			}
			else
			{
				MoveHeight = NORMAL_MOVE_HEIGHT;
				MoveDistance = NORMAL_MOVE_DISTANCE;
			}

			Zoom (MoveDistance, MoveHeight, 0.01f, MoveFov, 0f);
			zoomTick = 99999f;
		}
		else
		{
			MoveHeight = Height;
			MoveDistance = Distance;	
		}
	}

	/// <summary>
	/// Starts a shake in all directions; ignored while effectActive is false. ShakeVertical runs
	/// regardless of effectActive.
	/// </summary>
	public void Shake(float _shake_intensity, float _shake_decay)
	{
		if(!effectActive)
		{
			return;
		}

		isVertical = false;

		shake_intensity = _shake_intensity;
		shake_decay = _shake_decay;
	}
	
	public void ShakeVertical(float _shake_intensity, float _shake_decay)
	{
		isVertical = true;

		shake_intensity = _shake_intensity;
		shake_decay = _shake_decay;
	}

	/// <summary>
	/// Tweens distance and height for a skill, in BATTLE only. Each new action id extends zoomTick
	/// by that action's PlayTime from static data, so repeated calls with the same id add nothing.
	/// A negative timer is reset to 0 first: zoomTick -0.2 with PlayTime 1.5 gives 1.5.
	/// </summary>
	public void Zoom(float distance, float height, float time, string actionId)
	{
		if(!effectActive)
		{
			return;
		}

		// BATTLE 상태에서만 시야를 넓혀주고, 스킬 조작 한번 하고 잠시후에 다시 시야를 돌려 주도록 한다
		if(currentState != State.BATTLE)
		{
			return;
		}
		
		if(zoomTick < 0) 
		{
			zoomTick = 0;
		}
		
		if(lastActionId != actionId)
		{
			zoomTick += SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.Action[ClassInfo.ActionListId][actionId].PlayTime;
			lastActionId = actionId;
		}
		
		// A StartAction that would pull the camera out goes to the move view instead. On normal
		// stages it also switches to MOVE, so later skill zooms are ignored.
		if(actionId == "StartAction" && distance > Distance) // get away of camera
		{
			zoomDistance.Start(Distance, MoveDistance, time);
			zoomHeight.Start(Height, MoveHeight, time);

			// 곤지로 시작하는 것으로 확실해 질 때만 처리하자
			if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL)
			{
				currentState = State.MOVE;
			}
		}
		else
		{
			zoomDistance.Start(Distance, distance, time);
			zoomHeight.Start(Height, height, time);
		}
	}
	
	public void Zoom(float distance, float height, float time, float fov, float delay)
	{
		if(!effectActive)
		{
			return;
		}

		// Starts all three tweens from the current values after the given delay.
		zoomDistance.Start(Distance, distance, time, delay);
		zoomHeight.Start(Height, height, time, delay);
		zoomFov.Start(mainCamera.fieldOfView, fov, time, delay);
	}
	
	private void onZoomDistance(float distance)
	{
		Distance = distance;
	}
	
	private void onZoomHeight(float height)
	{
		Height = height;
	}
	
	private void onZoomFov(float fov)
	{
		// Looks up the MainCamera-tagged camera on each call rather than using the cached
		// mainCamera.
		Camera mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		mainCamera.fieldOfView = fov;
	}
	
	/// <summary>
	/// 지정된 행동의 위해서 카메라를 이동
	/// </summary>
	public void SetMoveView()
	{
		// Tweens to the move values over 0.3 seconds and holds them with the long timer.
		Zoom(MoveDistance, MoveHeight, 0.3f, MoveFov, 0f);
		zoomTick = 99999f;
		
		currentState = State.MOVE;
	}

	public void SetBattleView()
	{
		// Tweens back after a 0.3 second delay. About one second later the timer lets Update set
		// Height and Distance outright.
		Zoom(BattleDistance, BattleHeight, 0.2f, BattleFov, 0.3f);
		zoomTick = 1f;

		currentState = State.BATTLE;
	}

	public void SetBossView()
	{
		SetBossView(0.3f);
	}

	public void SetBossView(float _delay)
	{
		// Entering BOSS makes action zooms ignored, and the long timer keeps the boss framing.
		Zoom(BossDistance, BossHeight, 0.2f, BossFov, _delay);
		zoomTick = 99999f;

		currentState = State.BOSS;
	}

	public void SetTowerBossView(float _delay)
	{
		Zoom(TowerBossDistance, TowerBossHeight, 0.2f, BossFov, _delay);
		zoomTick = 99999f;

		currentState = State.BOSS;
	}
	
	public void SetEliteBattleView()
	{
		Zoom(EliteBattleDistance, EliteBattleHeight, 0.2f, BattleFov, 0.3f);
		zoomTick = 1f;

		currentState = State.BATTLE;
	}

	public void SetEliteBossView()
	{
		Zoom(EliteBossDistance, EliteBossHeight, 0.2f, BossFov, 0.3f);
		zoomTick = 99999f;
		
		currentState = State.BOSS;
	}

	public void SetCameraPosition(int angle, float distance, float height, float fov)
	{
		// Applies angle, distance, height and FOV at once without tweens and holds them with the
		// long timer. A tween still running will overwrite them on later frames.
		zoomTick = 99999f;

		SetCameraRotation (angle);
		
		Distance = distance;
		Height = height;
		
		mainCamera.fieldOfView = fov;
	}

	public void SetExFog(MessageData data)
	{
		SetExFog((bool)data.Get("isOriginal"));
    }
	
	// 임시 코드
	public void SetExFog(bool isOriginal)
	{
		// true restores the fog captured in Awake; false applies linear black fog from 15 to 55
		// units.
		if(isOriginal)
		{
			RenderSettings.fogMode = originalFogMode;
			RenderSettings.fogColor = originalFogColor;
			RenderSettings.fogStartDistance = originalStartFog;
			RenderSettings.fogEndDistance = originalEndFog;
		}
		else
		{
			RenderSettings.fogMode = FogMode.Linear;
			RenderSettings.fogColor = Color.black;
			RenderSettings.fogStartDistance = 15f;
			RenderSettings.fogEndDistance = 55f;
		}
	}

	public void SetCameraRotation(int _cameraAngle)
	{
		cameraAngle = _cameraAngle;
	}
	
	public void SetCameraRotation(MessageData message)
	{
		int _cameraAngl = (int)message.Get("cameraRotation");
		
		cameraAngle = _cameraAngl;
	}

	void Start()
	{
		// Requires a PlayerController on the same object. Its ClassInfo is used by the action-id
		// Zoom to look up play times.
		ClassInfo = GetComponent<PlayerController>().ClassInfo;
		currentAngle = 0;
		
		SyncCamera();
	}

	void Awake()
	{
		// Captures the scene fog before any SetExFog change. It then finds the camera rig by its
		// CameraController tag; that transform is what Update moves.
		originalStartFog = RenderSettings.fogStartDistance;
		originalEndFog = RenderSettings.fogEndDistance;
		originalFogColor = RenderSettings.fogColor;
		originalFogMode = RenderSettings.fogMode;

		effectActive = true;
		animationController = GetComponent<AnimationController>();
		camTransform = GameObject.FindGameObjectWithTag("CameraController").transform;
		mainCamera = camTransform.gameObject.GetComponent<CameraController>().mainCamera;

	}
	
	public void setClassInfo(StaticData.ClassData data)
	{
		ClassInfo = data;
	}
	
	private Vector3 RotateVector(Vector3 source, float angle)
	{
		return Quaternion.Euler(0, angle, 0) * source;
	}

	public void ActivateAnalogStick(bool _activated)
	{
		// Turning the stick off sets a fixed distance of 9 and height of 5; turning it on changes
		// nothing.
		if(_activated == false)
		{
			Distance = 9f;
			Height = 5f;
		}
	}

	/// <summary>
	/// Advances each tween by Unity's Time.deltaTime rather than the stage delta time. A value is
	/// copied only when its Update returns true.
	/// </summary>
	void UpdateToValue()
	{
		if(zoomDistance.Update(Time.deltaTime))
		{
			onZoomDistance(zoomDistance.value);
		}

		if(zoomHeight.Update(Time.deltaTime))
		{
			onZoomHeight(zoomHeight.value);
		}
		
		if(zoomFov.Update(Time.deltaTime))
		{
			onZoomFov(zoomFov.value);
		}
	}
	
	void Update ()
	{
		UpdateToValue();
		
		if(isActive)
		{
			float deltaTime = SingletonMonoBehaviour<StageManager>.Instance.GetDeltaTime(true);

	        
			Vector3 centerPos = animationController.cameraPosition;


			centerPos.y += yOffset;
			centerPos.x += xOffset;
			
			// Counts the hold down with the player-side stage delta time.
			zoomTick -= deltaTime;
			
	        // camera position 을 계산한 후 실제 위치는 격동 처리 후에 지정되기 때문에 
	        // mainCamera.ViewportPointToRay 로 trace 하기전 위치 지정을 해 줬다
	        float cameraAngleRad = cameraAngle * Mathf.Deg2Rad;
	        // Orbit offset. For cameraAngle 0, Distance 6.5 and Height 6, the camera sits at (6.5,
	        // 6, 0) from the center before the currentAngle yaw.
	        Vector3 position = new Vector3(Mathf.Cos(cameraAngleRad), 0, Mathf.Sin(cameraAngleRad)) * Distance;
	        position.y += Height;
	        position = RotateVector(position, currentAngle);
	        position = position + centerPos;
	        camTransform.position = position;

			LookAtTarget(centerPos);
			
			if(shake_intensity > 0)
			{
				if(isVertical) 
				{
					camTransform.position += new Vector3(0, UnityEngine.Random.Range(-1f * shake_intensity, shake_intensity));
				} 
				else 
				{
					camTransform.position += UnityEngine.Random.insideUnitSphere * shake_intensity;	
				}
				
				// Decay scales with frame time: shake_decay 0.01 over a 0.025 second frame removes
				// 0.01.
				shake_intensity -= shake_decay * (deltaTime * 40);
			}
			
			// camera zoom check
			if(zoomTick < 0)
			{
				// Clearing lastActionId lets the next action zoom add its play time again, even
				// for the same action.
				lastActionId = string.Empty;
				
				if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL)
				{
					var stage = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as StageController;
					if(stage.IsEliteStage)
					{
						if(Height != EliteBattleHeight)
						{
							Height = EliteBattleHeight;
						}
						
						if(Distance != EliteBattleDistance)
						{
							Distance = EliteBattleDistance;
						}
					}
					else
					{
						if(Height != BattleHeight)
						{
							Height = BattleHeight;
						}
						
						if(Distance != BattleDistance)
						{
							Distance = BattleDistance;
						}
					}
				}
				else
				{
					if(Height != BattleHeight)
					{
						Height = BattleHeight;
					}
					
					if(Distance != BattleDistance)
					{
						Distance = BattleDistance;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Yaws the rig toward the center, then pitches down by the angle of the (Distance, -Height)
	/// offset. It then casts rays through the screen center and through the
	/// clampHeadPositionScreenSpace height, takes their points at Distance, and converts the
	/// center's height into an angle. If that angle exceeds the angle between the rays, the camera
	/// pitches up by the excess.
	/// </summary>
	private void LookAtTarget(Vector3 centerPos)
	{
		Vector3 position = camTransform.position;
		Vector3 dir = centerPos - position;
		Quaternion targetRotation = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));
	
		Vector3 offset = Vector3.forward * Distance + Vector3.down * Height;
		camTransform.rotation = targetRotation * Quaternion.LookRotation(offset);


		Ray rayForClampPosition = mainCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 1f));
		Ray rayForCurrentHeadPosition = mainCamera.ViewportPointToRay(new Vector3(0.5f, clampHeadPositionScreenSpace, 1f));

		Vector3 destPointFromClampPosition = rayForClampPosition.GetPoint(Distance);
		Vector3 destPointFromCurrentHeadPosition = rayForCurrentHeadPosition.GetPoint(Distance);
		
		float angle = Vector3.Angle(rayForClampPosition.direction, rayForCurrentHeadPosition.direction);
		// Degrees per unit of height between the two ray points. The head ray lies above the
		// center ray, so the denominator is negative, and a center above the screen-center point
		// gives a positive angle.
		float cotangentTheta = angle / (destPointFromClampPosition.y - destPointFromCurrentHeadPosition.y);
		float deltaCameraAngle = cotangentTheta * (destPointFromClampPosition.y - centerPos.y);

		if(deltaCameraAngle < angle)
		{
			deltaCameraAngle = 0f;
		}
		else
		{
			deltaCameraAngle = deltaCameraAngle - angle;
			camTransform.rotation *= Quaternion.Euler(-(deltaCameraAngle), 0 ,0);
		}
	}
}
