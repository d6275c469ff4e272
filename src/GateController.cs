/*
 * Switches one stage gate between open and closed. Init must run first: it stores the current
 * StageController, registers this gate in its gateList and shows the GateOpen object. Open acts
 * only when the stage's lastClearedSector equals SectorID: it closes every registered gate, runs
 * GateOpen's slide effect before hiding it, and raises the child colliders. Close lowers them
 * again, runs GateClose's slide effect and tells the stage the sector changed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StaticData;

public class GateController : MonoBehaviour {

	// エフェクト用ゲート
	public GameObject GateOpen;
	
	// 通行止め用ゲート
	public GameObject GateClose;

	public bool IsBoss;

	private StageController currentStage;

	public bool IsOpen { get; set; }
	public int SectorID { get; set; }
	

	public void Init()
	{
		currentStage = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as StageController;
		currentStage.gateList.Add(gameObject);

		GateOpen.SetActive(true);
		GateClose.SetActive(false);
		IsOpen = false;

		setColliderWallLayer();
	}

	// ゲートオープンした時は移動可能にする
	public void Open() 
	{
		if (currentStage == null || currentStage.Equals(null)) {
			return;
		}

		if (currentStage.lastClearedSector == SectorID)	
		{
			if(!IsOpen)
			{
				//すでに開いているゲートがあるなら全部閉じちゃう
				CloseAll();
				StartCoroutine(hideGate(GateOpen));
				StartCoroutine(moveCollider());
				IsOpen = true;
			}

			if(gameObject.name.Contains("Exit") || gameObject.name.Contains("Boss") ){
				currentStage.ToggleNextGatePath(false, gameObject);
			}
		}
	}

	//鉄格子のコライダーを少し遅れて動かす
	IEnumerator moveCollider()
	{
		yield return new WaitForSeconds(0f);

		BoxCollider[] boxes = GetComponentsInChildren<BoxCollider>();
		foreach( BoxCollider box in boxes ){
			// Raises each child collider 4 units; Close lowers it by the same 4.
			box.transform.localPosition = new Vector3(box.transform.localPosition.x, box.transform.localPosition.y + 4, box.transform.localPosition.z);
		}
		
	}



	// ゲートクローズした場合は移動不可にする
	public void Close() 
	{
		if (currentStage.lastClearedSector == SectorID && IsOpen)
		{
			BoxCollider[] boxes = GetComponentsInChildren<BoxCollider>();
			foreach( BoxCollider box in boxes){
				// Non-boss gates also move their colliders 6 units back along local z.
				if(IsBoss)
					box.transform.localPosition = new Vector3(box.transform.localPosition.x, box.transform.localPosition.y - 4, box.transform.localPosition.z);
				else
					box.transform.localPosition = new Vector3(box.transform.localPosition.x, box.transform.localPosition.y - 4, box.transform.localPosition.z - 6);
			}
			GateClose.SetActive(true);
			StartCoroutine(showGate(GateClose));
			
			IsOpen = false;
			currentStage.OnSectorChange(IsBoss);
		}
	}

	public void CloseAll()
	{
		foreach (GameObject gate in currentStage.gateList) {
			gate.QuietSendMessage("Close");
		}
	}

	//ゲートの鉄格子を消すのコルーチン
	IEnumerator hideGate(GameObject gate)
	{
		// 106 physics steps move _FXSlide from 0 to 3.5 (105 / 30); the object is then
		// deactivated.
		for (var i = 0; i <= 105; i++)
		{
			yield return new WaitForFixedUpdate();
			Renderer rdr = gate.GetComponentInChildren<Renderer>();
			rdr.materials[0].SetFloat("_FXSlide", i / 30f);
		}
		gate.gameObject.SetActive(false);
	}

	//ゲートの鉄格子を現すのコルーチン
	IEnumerator showGate(GameObject gate)
	{
		// Counts down from 3.5 to 1/30, about 0.033, and leaves GateClose active.
		for (var i = 105; i > 0; i--)
		{
			yield return new WaitForFixedUpdate();
			Renderer rdr = gate.GetComponentInChildren<Renderer>();
			rdr.materials[0].SetFloat("_FXSlide", i / 30f);
		}
	}

	private void setColliderWallLayer()
	{
		// 壁レイヤーを設定
		BoxCollider[] boxes = gameObject.GetComponentsInChildren<BoxCollider>();
		if(boxes.IsNullOrEmpty())
			return;

		foreach( BoxCollider box in boxes ) {
			// Only solid colliders get the wall layer; triggers keep theirs.
			if( box.isTrigger == false ) {
				box.gameObject.layer = Constants.WALL_LAYER;
			}
		}
	}
}
