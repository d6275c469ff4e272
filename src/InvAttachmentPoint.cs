using UnityEngine;

/// <summary>
/// Attachment point for the InvEquipment script. Spawns attachments and binds them to the bone.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Replace the attachment with another one.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// The same prefab is a no-op that returns the current child. A null prefab removes the
		// child and spawns nothing.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null) Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform ct = mChild.transform;
				// Local values are reset after parenting so the child sits exactly on the bone at
				// unit scale.
				ct.parent = t;
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
