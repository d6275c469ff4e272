/*
 * Moves the assigned camera by one unit up, down, left or right on each public call. Each call
 * passes a fixed unit vector to MoveScreen.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class ScreenMover : MonoBehaviour {
	public GameObject cam;

	private Vector3 up = new Vector3(0, 1, 0);
	private Vector3 down = new Vector3(0, -1, 0);
	private Vector3 left = new Vector3(-1, 0, 0);
	private Vector3 right = new Vector3(1, 0, 0);
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	void MoveScreen(Vector3 dir)
	{
		// Translate defaults to the camera's local space, so the directions follow its rotation.
		this.cam.transform.Translate(dir);
	}

	public void MoveUp()
	{
		MoveScreen(up);
	}

	public void MoveDown()
	{
		MoveScreen(down);
	}

	public void MoveLeft()
	{
		MoveScreen(left);
	}

	public void MoveRight()
	{
		MoveScreen(right);
	}
}
