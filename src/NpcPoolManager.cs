/*
 * Prewarms inactive NPC instances per npc id. Callers register ids with AddNpcId, one call per
 * expected instance, before Init. Init's coroutine then waits for the end of the frame and creates
 * the smaller of the count and MaxPoolSizePerNpc for each id. Each instance is parented here,
 * queued in NpcPool and deactivated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StaticData;
public class NpcPoolManager : SingletonMonoBehaviour<NpcPoolManager> {
	
	/// <summary>
	/// Upper bound on instances created for any one id.
	/// </summary>
	public int MaxPoolSizePerNpc = 20;
	
	/// <summary>
	/// Registration count per id, used as the number of instances wanted.
	/// </summary>
	public Dictionary<string, int> NpcIdDictionary = new Dictionary<string, int>();
	public Dictionary<string, System.Collections.Generic.Queue<GameObject>> NpcPool = new Dictionary<string, Queue<GameObject>>();
	
	public override void Init()
	{
		if (NpcIdDictionary == null)
			NpcIdDictionary = new Dictionary<string, int>();
		StartCoroutine(initPool());
	}
	
	public void AddNpcId(string id)
	{
		if (NpcIdDictionary.ContainsKey(id)) {
			NpcIdDictionary[id] += 1;
		} else {
			NpcIdDictionary.Add (id, 1);
		}
	}
	
	private IEnumerator initPool()
	{
		yield return new WaitForEndOfFrame();
		foreach(string key in NpcIdDictionary.Keys) {
			// 3 registrations create 3 instances; 25 registrations with a cap of 20 create 20.
			if ( NpcIdDictionary[key] < MaxPoolSizePerNpc ) {
				for (int i = 0; i < NpcIdDictionary[key] ; i++  ) {
					loadMeshAnimation (key);
				}
			} else {
				for (int i = 0; i < MaxPoolSizePerNpc ; i++  ) {
					loadMeshAnimation (key);
				}
			}	
		}
	}
	
	private void loadMeshAnimation(string id)
	{
		NpcData npcData = SingletonMonoBehaviour<StaticDataManager>.Instance.npcInfo[id];
		// The model is loaded from the asset bundle manager as the NPC's model path plus ".FBX".
		GameObject npcObject = (GameObject)SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(npcData.ModelPath + ".FBX");
		GameObject npc = Instantiate(npcObject) as GameObject;
		npc.transform.GetComponentInChildren<SkinnedMeshRenderer>().useLightProbes 	= true;
		npc.transform.parent = this.transform;
		
		// The queue is created on the first instance for an id.
		if (NpcPool.ContainsKey(id)) {
			NpcPool[id].Enqueue(npc);			
		} else {
			Queue<GameObject> q = new Queue<GameObject>();
			q.Enqueue (npc);
			NpcPool.Add (id, q);
		}
		npc.SetActive (false);
	}
}
