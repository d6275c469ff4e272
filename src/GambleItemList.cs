/*
 * Holds references to item slot objects. The enum names six slots, numbered 0 to 5.
 */
using UnityEngine;
using System.Collections.Generic;
//Desc:     GambleItemList.cs 아이템 랜덤 뽑기 리스트 스크립트

public class GambleItemList : MonoBehaviour {
    public List<GameObject> items = new List<GameObject>();
    
	void Start () {
	
	}
    public enum ButtonType
    { 
        item0   = 0,
        item1   = 1,
        item2   = 2,
        item3   = 3,
        item4   = 4,
        item5   = 5,
    }
}
