/*
 * A MonoBehaviour with no behaviour beyond its empty constructor.
 */
using UnityEngine;
using StaticData;

public class ObjectNameController : MonoBehaviour {
    

	public ObjectNameController() {
	}
}
