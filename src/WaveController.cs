/*
 * Stamps this object's Wave number onto every child EnemyController, inactive ones included, when
 * the object wakes. A Wave set later through InitWave is not pushed to them.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveController : MonoBehaviour {
	public int Wave;
	
	// inspactor display
	public List<EnemyController> EnemyList = new List<EnemyController>();
	
	public void InitWave(int wave)
	{
		this.Wave = wave;
	}
	
	void Awake ()
	{
		var enemies = GetComponentsInChildren<EnemyController>(true);
		for(int i=0; i<enemies.Length; i++)
		{
			enemies[i].Wave = this.Wave;
		}
	}

	bool Contains(List<EnemyController> enemyList, EnemyController enemy)
	{
		foreach(var e in enemyList)
		{
			if(e.Equals(enemy))
				return true;
		}
		
		return false;
	}
}
