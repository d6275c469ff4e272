/*
 * Tracks, once per frame, what a character near this object can see. It gathers NPC, Player and
 * ArenaOpponent colliders within a radius, then picks the closest enemy and an "unhit" enemy from
 * the stage's enemy list. Callers read currentView, which refreshes the data and returns a copy.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyViewController : MonoBehaviour
{
	/// <summary>
	/// 가장 최근 view정보입니다.
	/// </summary>
	public class ViewInfo : ICloneable
	{
		public ViewInfo()
		{
			goList = null;
			closest = null;
			unhit = null;
		}
		
		public List<GameObject> goList { get; set; }
		/// <summary>
		/// Reports 0 when no list has been gathered yet.
		/// </summary>
		public int count { get { return goList == null ? 0 : goList.Count; } }
		public GameObject closest { get; set; }
		public GameObject unhit { get; set; }
		
		public object Clone()
		{
			return new ViewInfo
			{
				goList = new List<GameObject>(goList),
				closest = this.closest,
				unhit = this.unhit
			};
		}
	}

    private ViewInfo viewInfo;
    public int layer { get; set; }
    public float radius = 8f;

    private int lastFrame = -1;
    private Transform trSelf;
    private Queue<ObjectBase> hitEnemyQueue;
    private readonly int HIT_ENEMY_CHECK_COUNT = 5;
    
    void Awake()
    {
        radius = 8f;
        viewInfo = new ViewInfo();
        layer = LayerMask.NameToLayer("Enemy");
        trSelf = transform;
        hitEnemyQueue = new Queue<ObjectBase>();
    }

    public ViewInfo currentView
    {
        get
        {
            UpdateView();
            // Returns a clone so that each caller holds a snapshot that a later frame's refresh
            // won't overwrite.
            return viewInfo.Clone() as ViewInfo;
        }
    }
    
    /// <summary>
    /// 길잡이는 매프레임마다 갱신해야하고, 여러대상이 갱신할 정보는 동일합니다.
    /// 따라서 여러 controller가 갱신을 시도하여도, 첫번째 갱신을 제외하고는 무시합니다.
    /// 따라서 갱신은 매프레임마다 단한번만 수행됩니다.
    /// </summary>
    public void UpdateView()
    {
        if (lastFrame == Time.frameCount)
            return;
        lastFrame = Time.frameCount;

        var colArray = Physics.OverlapSphere(trSelf.position, radius);
        UpdateViewInternal(colArray);
    }

    private void UpdateViewInternal(Collider[] colArray)
    {
        if (colArray == null)
            return;

        var goList = new List<GameObject>();
        foreach (var col in colArray)
        {
            // Only these three tags are kept in goList. The closest and unhit choices below come
            // from the stage's enemy list, not from this sphere result.
            if (col.tag == "NPC" || col.tag == "Player" || col.tag == "ArenaOpponent")
            {
                goList.Add(col.gameObject);
            }
        }

        this.viewInfo.goList = goList;
        SetEnemyView();
    }

    private void SetEnemyView() {
		ObjectBase nearest = null;
		ObjectBase unhitNearest = null;

		float minDist = float.MaxValue;
		float minUnhitDist = float.MaxValue;
		EnemyController enemyController;
		
		int currentSectorId = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.CurrentSectorId();
			foreach (ObjectBase enemy in SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.enemyList)
			{
				// Skips dead or inactive enemies and any that share this object's tag.
				if (enemy != null && !enemy.isDead && enemy.gameObject.activeSelf && enemy.gameObject.tag != gameObject.tag)
				{
					enemyController = enemy as EnemyController;
					var distance = GetDistance(enemy.transform.position);
					// A boss within 15 units wins outright: it becomes both results and the search
					// stops, ignoring sectors.
					if (enemyController && enemyController.npcData != null && StaticData.NpcData.IsBossType(enemyController.npcData.Rank) && distance < 15)
					{
						nearest = enemy;
						unhitNearest = enemy;
						break;
					}

					// Enemies in other sectors are skipped for the distance picks below; only
					// non-EnemyController objects pass regardless of sector.
					if (enemyController && enemyController.SectorID != currentSectorId)
						continue;

					// The unhit pick ignores EnemyControllers within 2 units. For example, enemies
					// at 1.5 and 4 units give closest at 1.5 and unhit at 4.
					if (enemyController && (distance > 2 && distance < minUnhitDist)) {
						minUnhitDist = distance;
						unhitNearest = enemy;
					}

					if (distance < minDist) {
						minDist = distance;
						nearest = enemy;
					}
				}
			}

		viewInfo.closest = nearest == null ? null : nearest.gameObject;
		viewInfo.unhit = unhitNearest == null ? null : unhitNearest.gameObject;
    }

    private void EnqueueHitEnemy(ObjectBase enemy)
    {
        hitEnemyQueue.Enqueue(enemy);
        if (hitEnemyQueue.Count > HIT_ENEMY_CHECK_COUNT)
        {
            hitEnemyQueue.Dequeue();
        }
    }

    private bool IsHitEnemy(ObjectBase enemy)
    {
        foreach (var e in hitEnemyQueue)
        {
            if (enemy == e)
            {
                return true;
            }
        }
        return false;
    }
    
    private float GetDistance(Vector3 position)
    {
        return Vector3.Distance(trSelf.position, position);
    }
}
