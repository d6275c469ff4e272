/*
 * Points a ground-level arrow around the player toward either a gate or the closest enemy reported
 * by the sibling EnemyViewController. AwakeInternal builds one "ArrowNavi" holder with red and
 * blue arrow children. ShowLine picks the visible child and the target. UpdateInternal re-aims the
 * holder every frame while it is active. While it is hidden, the monster arrow is re-offered at
 * most once per refreshFrameInterval frames, and only when no enemy is in view.
 */
using System;
using UnityEngine;

public class ArrowNaviLineController : NaviLineController 
{
	private const string LogTag = "[ArrowNaviLineController]";
	private const string MonsterArrowPrefabPath = "UI/Stage/ArrowRed";
	private const string GateArrowPrefabPath = "UI/Stage/ArrowBlue";
	
	// 箭头距离玩家的的距离.
    public float monsterArrowDistance = 3.0f;
	public float gateArrowDistance = 3.0f;

    // 箭头的刷新间隔(帧).
    public int refreshFrameInterval = 30;

    private EnemyViewController _viewController;

    private GameObject arrowGo;
	private Transform arrowTr;
	
	private int lastRefreshFrame = 0;
	
	private Transform selfTr;
	
	private Transform targetTr;
	private GameObject targetGo;

	private GameObject monsterArrowGo;
	private GameObject gateArrowGo;
	
	private LineType currentLineType= LineType.Gate;

	#region internal
	protected override void AwakeInternal() 
	{
		// Both prefabs are instantiated once here; afterwards only their active state changes.
		var arrowPrefab = Resources.Load<UnityEngine.Object>(MonsterArrowPrefabPath);
		this.monsterArrowGo=UnityEngine.Object.Instantiate(arrowPrefab) as GameObject;
		
		 arrowPrefab= Resources.Load<UnityEngine.Object>(GateArrowPrefabPath);
		this.gateArrowGo=UnityEngine.Object.Instantiate(arrowPrefab) as GameObject;
		
		
		this.arrowGo = new GameObject("ArrowNavi");
		this.arrowTr = arrowGo.transform;
		this.arrowTr.localScale = Vector3.one;
		
		this.ParentArrow(this.monsterArrowGo);
		this.ParentArrow(this.gateArrowGo);
		
		// The holder starts hidden, so the first arrow comes from the timed ShowMonsterLine path
		// unless ShowLine is called directly.
		this.arrowGo.SetActive(false);

	    this.selfTr = this.transform;
    }

	private void ParentArrow(GameObject childGo)
	{
		if (childGo)
		{
			Transform tr = childGo.transform;
			tr.parent = this.arrowTr;
			tr.localPosition = Vector3.zero;
			tr.localRotation = Quaternion.identity;
			childGo.SetActive(true);
		}
	}

    protected override void UpdateInternal() 
	{
		if (!this.arrowGo || !viewController) 
		{ 
			return; 
		}

	    if (this.arrowGo.activeSelf)
	    {
	        // 只要箭头图标显示, 就实时调整箭头定位.
	        UpdateLine();
	    }
	    else
	    {
	        // 当没有箭头时, 如果需要 , 则显示怪物的箭头.
	        if (this.needUpdate)
	        {
	            ShowMonsterLine();
	        }
	    }
	}

	private bool needUpdate
	{
		get
		{
			// The comparison is strict: with an interval of 30 and a last refresh at frame 100,
			// the first passing frame is 131.
			return ((Time.frameCount - lastRefreshFrame) > refreshFrameInterval);
		}
	}
    #endregion
	
	#region public interface
	public override void ShowLine(LineType type, GameObject go) 
	{
		if (!this.arrowGo || !viewController) 
		{ 
			return; 
		}
		
		SetTarget(go);
		currentLineType = type;
	    this.arrowGo.SetActive(true);

	    // Any other LineType leaves both children as they were.
	    if (currentLineType==LineType.Gate)
	    {
	        ShowArrow(true);
	    }
	    else if(currentLineType == LineType.Monster)
	    {
	        ShowArrow(false);
	    }

        UpdateLine();
	}

    private void ShowArrow(bool isGate)
    {
        if (gateArrowGo)
        {
            gateArrowGo.SetActive(isGate);
        }
        if (monsterArrowGo)
        {
            monsterArrowGo.SetActive(!isGate);
        }
    }
	
	private bool ExistEnemyInView()
	{
		// 视线内有怪物.
		if(this.viewController.currentView.count>0)
		{
			
			foreach(GameObject tempGo in this.viewController.currentView.goList)
			{
				// Only objects on the "Enemy" layer count, so a non-empty view holding other
				// layers still returns false.
				if(tempGo.layer==LayerMask.NameToLayer("Enemy"))
				{
					return true;
				}
			}
			
		}
		return false;
	}

	private void UpdateLine()
	{
		if (!arrowGo || !viewController) { return; }
		
		// A destroyed or cleared target hides the arrow, which also resets the type to Monster.
		if(!arrowGo.activeSelf || !targetGo)
		{ 
		    if (arrowGo.activeSelf)
		    {
		        HideLine();
		    }
            return; 
		}
		  
		if(currentLineType == LineType.Monster)
		{
			// The monster arrow only guides toward enemies outside the view, so it is hidden as
			// soon as one is visible.
			if(ExistEnemyInView())
			{
				HideLine();
				return;
			}

			if (needUpdate)
			{
				// The target is re-picked at most once per interval; a null closest clears it, and
				// the next frame then hides the arrow.
				SetTarget(this.viewController.currentView.closest);
			}
		}
		
		if (!targetTr)
		{
		    return;
		}

        Vector3 dis = NavMeshUtil.GetDirection(this.selfTr.position, this.targetTr.position);
		dis.y = 0f;
		
		this.arrowTr.rotation = Quaternion.LookRotation(dis);
		
		float distance=currentLineType==LineType.Gate?this.gateArrowDistance:this.monsterArrowDistance;
		// Example: a player at (2,0,5), direction (0,0,1) and distance 3 give (2,0,8), which is
		// then lifted to height 0.5.
		dis = dis * distance + this.selfTr.position;
		dis.y = 0.5f;
		this.arrowTr.position = dis;
	}

    public override void HideLine() 
	{
		if (!arrowGo || !viewController) { return; }
		//重置线的类型
		currentLineType=LineType.Monster;
	    this.arrowGo.SetActive(false);
        SetTarget(null);
	}
	
	
	
	private void SetTarget(GameObject go)
	{
		// The frame is stamped even for null, so every hide or retarget restarts the refresh
		// interval.
		lastRefreshFrame = Time.frameCount;
		
		if(go)
		{
			this.targetGo = go;
			this.targetTr = null;
			if(!this.targetGo)
			{ 
				return; 
			}
			this.targetTr = this.targetGo.transform;
		}
		else
		{
			this.targetGo = null;
			this.targetTr = null;
		}
	}

	private void ShowMonsterLine()
	{
		if (!arrowGo || !viewController) 
		{ 
			return; 
		}
		
		if(currentLineType == LineType.Gate)
		{
			return;
		} 
		if(ExistEnemyInView())
		{
			return;
		}
		GameObject monster= viewController.currentView.closest;
	    if (monster)
		{
			this.ShowLine(LineType.Monster, monster);
		}
	}
    #endregion

	#region internal tool
	private EnemyViewController viewController
	{
		get
		{
			// The lookup repeats only while the cached reference tests false, which includes a
			// destroyed component.
			if (!this._viewController) 
			{
				this._viewController = GetComponent<EnemyViewController>();
			}
			return this._viewController;
		}
	}
    #endregion
}
