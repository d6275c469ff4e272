/*
 * Every frameInterval frames, casts a ray from the main camera toward this object and sets its
 * skinned mesh to trans when the nearest enabled renderer hit, ignoring NPC-tagged objects, is not
 * tagged Player; otherwise it restores the material cached at pickup. PickRenderer must find the
 * renderer first, since it caches everything Update uses.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CheckSee : MonoBehaviour {

	public Material trans;
	public LayerMask ignoreLayer;
	//默认的材质贴图
	private Material original;
	//玩家身上的SkinnedMeshRenderer组件
	private SkinnedMeshRenderer smRender;

	//控制检测频率
	public int frameInterval = 20; //20
	//当前帧数
	private int lastFrame;
	//主相机的方位
	private Transform mainCameraTr;
	//自身的方位
	private Transform selfTr;
	void Awake() {
		lastFrame = 0;
	}

	void Update() {
		//获取玩家SkinnedMeshRender组件
		PickRenderer();

		if (!smRender) {
			return;
		}

		var frameCount = Time.frameCount;
		//控制检查的频率，每frameInterval帧执行一次
		if (frameCount - lastFrame < frameInterval)
			return;

		lastFrame = frameCount;

		var material = original;

		// Aims one unit above the pivot, e.g. pivot y=0 gives target y=1, so the ray heads toward
		// the body rather than the feet.
		var destination = selfTr.position + Vector3.up;
		//发出射线
		var raycastResult = Physics.RaycastAll(mainCameraTr.position, destination - mainCameraTr.position);
		if (raycastResult != null) {
			var raycastHits = new List<RaycastHit>();
			Renderer renderer = null;
			foreach (var raycastHit in raycastResult) {
				renderer = raycastHit.transform.GetComponentInChildren<Renderer>();
				//检测碰撞目标
				if (renderer && renderer.enabled && raycastHit.transform.gameObject.tag != "NPC") {
					raycastHits.Add(raycastHit);
				}
			}

			if (!raycastHits.IsNullOrEmpty()) {
				// RaycastAll hits come in no guaranteed order, so sorting by distance is needed to
				// find the nearest.
				var sortResult = raycastHits.OrderBy(obj => obj.distance);
				var closestHit = sortResult.FirstOrDefault();
				if (closestHit.transform.gameObject.tag != "Player") {
					material = trans;
				}
			}
		}
		
		//设置SkinnedMeshRender组件
		smRender.material = material;
	}

	void PickRenderer() {
		// Until a SkinnedMeshRenderer is found, this search repeats every frame.
		if (!smRender) {
			smRender = GetComponentInChildren<SkinnedMeshRenderer>();
			if (smRender) {
				mainCameraTr = Camera.main.transform;
				original = smRender.material;
				selfTr = transform;
			}
		}
	}
}
