using UnityEngine;

/// <summary>
/// Turns the object on or off once at Start, by platform flags set in the inspector.
/// </summary>
public class PlatformDependentObject : MonoBehaviour {

	public bool UNITY_EDITOR;
	public bool UNITY_EDITOR_WIN;
	public bool UNITY_EDITOR_OSX;
	public bool UNITY_IOS;
	public bool UNITY_IOS_3D_TOUCH;
	public bool UNITY_ANDROID;

	private void Start()
	{
		bool available = false;
		if( UNITY_EDITOR && Application.platform.ToString() == "UNITY_EDITOR" )
		{
			available = true;
		}
		
		if( UNITY_EDITOR_WIN && Application.platform.ToString() == "UNITY_EDITOR_WIN" )
		{
			available = true;
		}
		
		if( UNITY_EDITOR_OSX && Application.platform.ToString() == "OSXEditor" )
		{
			available = true;
		}
		
		// The Android flag alone turns the object on; the running platform is not checked.
		if( UNITY_ANDROID )
		{
			available = true;
		}
		
		// The 3D touch flag turns the object on only when force touch is reported as not
		// supported.
		if ( UNITY_IOS_3D_TOUCH && ForceTouchPlugin.GetForceTouchState() == ForceTouchState.ForceTouchNotSupported )
		{
			available = true;
		}
		
		gameObject.SetActive( available );
	}
}
