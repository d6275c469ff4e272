/*
 * Hands each name to the slot with the same position in top3List; more names than slots throws an
 * out-of-range error.
 */
using UnityEngine;
using System.Collections.Generic;

public class Top3RankingList : MonoBehaviour {

	public List<GameObject> top3List = new List<GameObject> ();

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void Init (List<string> top3NameList)
	{
		for (int i =0; i <  top3NameList.Count; i ++) {

			top3List[i].GetComponent<Top3RankingContents>().Init(top3NameList[i]);

		}
	}
}
