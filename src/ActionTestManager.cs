using UnityEngine;

/// <summary>
/// The manager of the action test scene, where a designer plays one object's actions outside a
/// stage. While it exists, runtime code reads the class key from the object's action list instead
/// of the player's class.
/// </summary>
public class ActionTestManager : SingletonMonoBehaviour<ActionTestManager>
{
	public override void Init()
	{
	}
}
