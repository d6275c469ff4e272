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
		if( UNITY_EDITOR && Application.isEditor )
		{
			available = true;
		}
		
		if( UNITY_EDITOR_WIN && Application.platform.ToString() == "WindowsEditor" )
		{
			available = true;
		}
		
		if( UNITY_EDITOR_OSX && Application.platform.ToString() == "OSXEditor" )
		{
			available = true;
		}
		
		if( UNITY_IOS && Application.platform == RuntimePlatform.IPhonePlayer )
		{
			available = true;
		}
		
		// The Android flag turns the object on when running on Android or in the Windows editor,
		// which the game treats as Android.
		if( UNITY_ANDROID && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) )
		{
			available = true;
		}
		
		// The 3D touch flag turns the object on only when force touch is supported.
		if ( UNITY_IOS_3D_TOUCH && ForceTouchPlugin.GetForceTouchState() != ForceTouchState.ForceTouchNotSupported )
		{
			available = true;
		}
		
		gameObject.SetActive( available );
	}
}
