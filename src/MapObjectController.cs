/*
 * A trigger object on the map that shows its model at its own origin and hands a list of states to
 * the player. On the first Player contact, every StateController on the player gets the object's
 * StateList under this object's name. The object is then destroyed, but only if it has a state
 * list.
 */
using UnityEngine;
using System.Collections;
using StaticData;
using System;

public class MapObjectController : MonoBehaviour
{
    public string ObjectId;

    private bool isTriggered = false;

    private MapObjectData mapObjectData;

    public MapObjectController()
    {
    }

    void Start()
    {
        // ObjectId has to be a key in the map object table, because Start looks it up before
        // loading the model.
        mapObjectData = StaticDataManager.Instance.mapObjectInfo[ObjectId];

        GameObject body = AssetBundleManagerInternal.Instance.LoadResource<GameObject>(mapObjectData.ModelPath + ".FBX");
        GameObject obj = UnityEngine.Object.Instantiate(body) as GameObject;
        obj.transform.GetComponentInChildren<SkinnedMeshRenderer>().useLightProbes = true;
        obj.transform.parent = gameObject.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
    }

    void OnTriggerEnter(Collider triggerMaker)
    {
        // isTriggered is set before the state list check, so the object reacts only once even when
        // it has no state list.
        if (isTriggered == false && triggerMaker.tag == "Player")
        {
            isTriggered = true;

            if (mapObjectData.StateList != null)
            {
                StateController[] list = triggerMaker.gameObject.GetComponents<StateController>();
                for (int i = 0, imax = list.Length; i < imax; i++)
                {
                    list[i].AddState(base.gameObject.name, mapObjectData.StateList);
                }

                Destroy(base.gameObject);
            }
        }
    }

    private IEnumerator Destroy()
    {
        yield return null;
    }

}
