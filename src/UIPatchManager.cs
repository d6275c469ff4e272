/*
 * Shows asset bundle download progress and then moves on to the default asset scene. Init starts
 * the bundle load with callbacks that forward progress to the loading page and messages to the
 * count label. Start turns the loading page on and launches a poll of the load flag.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using KritikaMobile.Network.Model;

public class UIPatchManager : SingletonMonoBehaviour<UIPatchManager> 
{
	public UILabel countLabel;
	public LoadingPage loadingPage;
	
	public override void Init()
	{
		SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadAssetBundle(new AssetBundleManagerInternal.OnProgress(OnProgress),
			new AssetBundleManagerInternal.MessageHandler(OnMessage));
	}
	
	IEnumerator Start() 
	{
		loadingPage.TurnOn();
		
		StartCoroutine(LoadNextLevel());
		
		yield return null;
	}
	
	IEnumerator LoadNextLevel()
	{
		// Checks the flag every 0.1 seconds; the scene loads only once isLoad turns true.
		while(!SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.isLoad)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		SceneLoader.Load(StaticData.StaticdataConstants.DEFAULT_ASSET);
	}
	
	void OnProgress(float progress, string label)
	{
		loadingPage.OnProgress(progress, label);
	}
	
	void OnMessage(string msg) 
	{
		countLabel.text = msg;
	}
}
