using UnityEngine;

/// <summary>
/// Keeps an effect on a bone of a character model: every frame after animation it takes the
/// bone's position (plus offset) and rotation.
/// </summary>
public class AttachBoneController : MonoBehaviour
{
	[System.Serializable]
	public class BoneTarget
	{
		// 이펙트를 단 캐릭터 모델과 그 안의 뼈
		public GameObject model;
		public GameObject bone;
	}

	public BoneTarget bone = new BoneTarget();
	public Vector3 offset = Vector3.zero;
	public bool followRotation = true;

	void LateUpdate()
	{
		if (bone == null || bone.bone == null)
			return;

		Transform boneTr = bone.bone.transform;
		transform.position = boneTr.TransformPoint(offset);
		if (followRotation)
			transform.rotation = boneTr.rotation;
	}
}
