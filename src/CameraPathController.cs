/*
 * Moves this camera along a list of path nodes placed in the player's local space, then hands
 * control back to the player's camera. TurnOnPath finds the player and starts the path, which
 * disables PlayerCamera. Update then blends between the current and next node each frame and steps
 * to later nodes as time passes. After the last node it calls TurnOffPath, which re-enables
 * PlayerCamera.
 */
using UnityEngine;

public class CameraPathController : MonoBehaviour
{
	private StaticData.CameraPath path;
	private float currentTime;
	
	private bool isActive;
	
	private Transform tr;
	private Transform playerTr;
	
	private NodeInfo currentNode;
	private NodeInfo nextNode;
	
	private ActionController actionController;
	
	// Use this for initialization
	void Awake()
	{
		tr = transform;
	}
		
	// Update is called once per frame
	void Update()
	{
		if (!isActive)
			return;
	
		// A missing next node or one at the local origin means hold at the current node's point.
		if (nextNode.node == null ||  nextNode.node.position.V3 == Vector3.zero)
		{
			transform.position = playerTr.TransformPoint(currentNode.node.position.V3);
		}
		else
		{
			// Fraction example: nodes at times 1 and 3 with currentTime 1.5 give 0.25.
			transform.position = Vector3.Slerp(playerTr.TransformPoint(currentNode.node.position.V3), playerTr.TransformPoint(nextNode.node.position.V3), (currentTime - currentNode.node.time) / (nextNode.node.time - currentNode.node.time));
		}
		
		if (currentNode.node.lookPlayer)
		{
			transform.LookAt(playerTr.position);
		}
		else
		{
			transform.rotation = playerTr.rotation * Quaternion.Euler(currentNode.node.rotation.V3);
		}
		
		// Advancing happens after placement, so the camera is drawn on the old segment for this
		// frame.
		if (currentTime >= nextNode.node.time)
		{
			currentNode.index = nextNode.index;
			currentNode.node = nextNode.node;
			
			if (nextNode.index < path.pathNodeList.Count - 1)
			{
				nextNode.index = nextNode.index + 1;
				nextNode.node = path.pathNodeList[nextNode.index];
			}
			else
				TurnOffPath();
		}
		
		// Path time scales with the player's speedRate, so the path slows or speeds with the
		// action.
		if (actionController)
			currentTime += Time.deltaTime * actionController.speedRate;
		else
			currentTime += Time.deltaTime;
	}
	
	public void TurnOffPath()
	{
		if (!isActive)
			return;
		
		isActive = false;
		
		playerTr.GetComponent<PlayerCamera>().isActive = true;
	}
	
	public void TurnOnPath(MessageData data)
	{
		// The player lookup runs only once and is then cached.
		if (!playerTr)
		{
			playerTr = GameObject.FindGameObjectWithTag("Player").transform;
			actionController = playerTr.GetComponent<ActionController>();
		}
		
		path = data.Get("path") as StaticData.CameraPath;
		TurnOnInternal();
	}
	
	private void TurnOnInternal()
	{
		// Fewer than two nodes starts nothing, and PlayerCamera stays active.
		if (!playerTr || path == null || path.pathNodeList == null || path.pathNodeList.Count < 2)
			return;
		
		isActive = true;
		currentTime = 0.0f;
		
		currentNode.index = 0;
		currentNode.node = path.pathNodeList[0];
		
		nextNode.index = 1;
		nextNode.node = path.pathNodeList[1];
		
		playerTr.GetComponent<PlayerCamera>().isActive = false;
	}
	
	private struct NodeInfo
	{
		public int index;
		public StaticData.CameraPathNode node;
	}
}
