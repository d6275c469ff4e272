/*
 * Popup that presents gamble or manufacture results. OnSetData builds the layout table, shows the
 * window and starts ShowManufactureItem. A single result slams into the centre from a large scale.
 * Several results are filled into the pooled getItems slots and flown out one by one to positions
 * chosen by the result count. OnHide stops the effects, advances the manufacture tutorial if it is
 * current, and hides the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lobby.GambleBox.UIStruct;

public class GambleManufactureGetPopup : PopupWindow, IBackKeyResponse
{
	private List<ResultOfGambleBox> getItemList;
	private Dictionary<string,string[]> dicPos;

	public GameObject       items;
	public GameObject       item;
	public List<GameObject> getItems  = new List<GameObject>();
	public UILabel          labelLevel;
	public UILabel          labelGrade;

	public UI3DEffectController ManufactureEffect;
	public UI3DEffectController BgEffect;
	public UI3DEffectController EffectEffect;
	public UITexture EffectTexture;
	public GameObject OpenMotion;
	public GameObject ManufactureIconEffect;

	private UIGambleManager manager;

	public UIGambleManager Manager
	{
		get { return manager; }
		set { manager = value; }
	}

	// 결과를 보여 주기 전에 아이템 칸을 처음 자리로 돌린다.
	public void Init()
	{
		OnResetGetItems();
	}

	/// <summary>
	/// Each array holds "x,y" local positions for that many results, top row first; the key "pos"
	/// plus the count selects it, so layouts exist only for 2 to 10 results.
	/// </summary>
	private string[] pos2 = new string[]{"-135,200", "135,200"};
	private string[] pos3 = new string[]{"-210,200", "0,200", "210,200"};
	private string[] pos4 = new string[]{"-360,200", "-120,200", "120,200", "360,200"};
	private string[] pos5 = new string[]{"-210,246", "0,246", "210,246", "-135,85", "135,85"};
	private string[] pos6 = new string[]{"-210,246", "0,246", "210,246", "-210,85", "0,85", "210,85"};
	private string[] pos7 = new string[]{"-360,246", "-120,246", "120,246", "360,246", "-210,85", "0,85", "210,85"};
	private string[] pos8 = new string[]{"-360,246", "-120,246", "120,246", "360,246", "-360,85", "-120,85", "120,85", "360,85"};
	private string[] pos9 = new string[]{"-425,246", "-210,246", "0,246", "210,246", "425,246", "-360,85", "-120,85", "120,85", "360,85"};
	private string[] pos10 = new string[]{"-425,246", "-210,246", "0,246", "210,246", "425,246", "-425,85", "-210,85", "0,85", "210,85", "425,85"};


	public void OnSetData(List<ResultOfGambleBox> resultOfGambleBox,GambleBoxController.QualityType _grade)
	{
		// Rebuilt on every call, so repeated OnSetData calls never add a key twice.
		dicPos = new Dictionary<string, string[]>();
		dicPos.Add("pos2",pos2);
		dicPos.Add("pos3",pos3);
		dicPos.Add("pos4",pos4);
		dicPos.Add("pos5",pos5);
		dicPos.Add("pos6",pos6);
		dicPos.Add("pos7",pos7);
		dicPos.Add("pos8",pos8);
		dicPos.Add("pos9",pos9);
		dicPos.Add("pos10",pos10);

		Show();
		getItemList = resultOfGambleBox;
		StartCoroutine(ShowManufactureItem());
	}

	IEnumerator ShowManufactureItem()
	{
		// Both containers are hidden first, so nothing from the previous result shows during the
		// 0.3 s wait.
		item.SetActive (false);
		items.SetActive (false);
		
		yield return new WaitForSeconds (0.3f);

		// A null or empty list ends the coroutine here, before the 3D effect starts.
		if (getItemList == null || getItemList.Count < 1)
		{
			yield break;
		}

		if (getItemList.Count > 1)
		{
			items.SetActive (true);
			
			// getItems must hold at least as many slots as there are results.
			OnResetGetItems ();
			for(int i = 0; i < getItemList.Count; i++)
			{
				OnSetGetItemData(getItems[i],getItemList[i]);
			}
			
			StartCoroutine (ShowItems());
		}
		else
		{
			item.SetActive (true);
			OnSetGetItemData (item,getItemList[0]);
			// Starts at seven times its size, shrinks to 0.9 in 0.15 s, then bounces to 1.2 while
			// the icon flash fades over 1.5 s.
			item.transform.localScale = new Vector3 (7f, 7f, 1f);
			item.transform.localPosition = new Vector3(0,80,0);
			TweenScale.Begin (item, 0.15f, Vector3.one * 0.9f);
			
			yield return new WaitForSeconds (0.15f);
			
			TweenScale.Begin (item, 0.1f, Vector3.one * 1.2f);
			ManufactureIconEffect.SetActive(true);
			ManufactureIconEffect.GetComponent<UISprite>().alpha = 1f;
			TweenAlpha.Begin(ManufactureIconEffect.gameObject,1.5f,0f);

			yield return new WaitForSeconds (0.1f);
		}

		if (ManufactureEffect != null)
		{
			ManufactureEffect.StartEffect();
			EffectTexture.gameObject.SetActive(true);
		}
	}

	private void OnSetGetItemData(GameObject _item, ResultOfGambleBox _data)
	{
		_item.GetComponent<GambleGetItemContents> ().OnSetData (_data);
	}

	IEnumerator ShowItems()
	{
		for (int i = 0; i < getItemList.Count; i++)
		{
			// Slots appear one every 0.2 s.
			yield return new WaitForSeconds (0.2f);
			getItems [i].SetActive (true);

			getItems[i].GetComponent<GambleGetItemContents>().OnShowLigght();

			// Example: with three results, i = 1 reads pos3[1] = "0,200" and tweens the slot to
			// (0, 200, 0).
			string posIndex = "pos" + getItemList.Count.ToString();
			string[] indexArr = dicPos[posIndex][i].ToString().Split(',');
			TweenPosition.Begin (getItems [i], 0.5f, new Vector3 (System.Convert.ToSingle(indexArr[0]), System.Convert.ToSingle(indexArr[1]), 0)).method = UITweener.Method.EaseOut;
			TweenAlpha.Begin (getItems [i], 0.5f, 1f).method = UITweener.Method.EaseOut;
			TweenScale.Begin (getItems [i], 0.6f, Vector3.one).method = UITweener.Method.EaseOut;
		}
	}

	private void OnResetGetItems()
	{
		// Slots start centred, at half size and invisible, which is where the tweens in ShowItems
		// begin.
		for (int i = 0; i < getItems.Count; i++)
		{
			getItems [i].transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
			getItems [i].transform.localPosition = Vector3.zero;

			getItems [i].GetComponent<UIWidget> ().alpha = 0;
		}
	}

	public void OnHide()
	{
		ManufactureEffect.FinishEffect();
		EffectTexture.gameObject.SetActive(false);
		OpenMotion.SetActive(false);

		// Closing the popup counts as the next manufacture tutorial step.
		if(SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.ManufactureTutorial))
		{
			SingletonMonoBehaviour<TutorialManager>.Instance.NextStep();
		}

		Hide();
	}

	#region IBackKeyResponse implementation
	/// <summary>
	/// All three back-key handlers are empty, so the back key does nothing for this popup.
	/// </summary>
	public void PushStack ()
	{
	}
	public void RemoveStack ()
	{
	}
	public void BackKeyResponse ()
	{
	}
	#endregion
}
