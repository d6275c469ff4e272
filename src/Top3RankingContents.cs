/*
 * Shows one character name in a top-three ranking slot.
 */
using UnityEngine;

public class Top3RankingContents : MonoBehaviour {

	public UILabel labelCharName;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void Init( string charName )
	{
		labelCharName.text = charName;
	}

}
