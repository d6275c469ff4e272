/*
 * Turns a list of Mail records into MailInfo entries that pair each mail with its reward slots,
 * and feeds them to the UIScrollViewExternal on the same object through an index-based fill
 * callback. Other code reports deletes, reads and sends by mail id, and this controller updates
 * the matching visible row or the backing data. Gain-all starts one coroutine per unread mail.
 * These coroutines share mailGainAllState, so only one read request is in flight at a time, and a
 * read report setting the state to Read lets the next one go. Remove-all counts unread mails
 * before deleting, and OnMailDelete rebuilds the list once that many remain. Stamina read-all goes
 * through a network request whose response OnReadAll applies.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Lobby.Inventory;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;


public class UIMailListController : MonoBehaviour
{
	#region Member

	/// <summary>
	/// Start is set when gain-all begins. Wait holds while one read request is pending. Read means
	/// a read was reported and the next coroutine may proceed. Finish makes every remaining GainAll
	/// coroutine exit.
	/// </summary>
	public enum MailGainAllState
	{
		Start,
		Wait,
		Read,
		Finish,
	}

	/// <summary>
	/// The index of an entry in mailInfoList is the row index the scroll view callback uses to fill
	/// that row.
	/// </summary>
	public class MailInfo
	{
		public Mail mail;
		public List<SlotData> mailItemList;
	}

	public GameObject		MailBotton;
	public UILabel 			Label_TotalCount;

	private int 			currentCount;
	private int 			notReadMailCount;

	/// <summary>
	/// Set by OnRemoveAll and cleared by OnMailDelete. While it is true, deletes skip per-row
	/// removal and the list is rebuilt once at the end.
	/// </summary>
	private bool 			isRemoveAll = false;
	private List<MailInfo> 	mailInfoList = new List<MailInfo>();

	[HideInInspector]
	public MailGainAllState mailGainAllState;
	#endregion

	/// <summary>
	/// A null list leaves the current data and view untouched. Mail types not matched in the switch
	/// keep an empty reward list. The fill callback's bounds check guards against row indexes
	/// outside the current list.
	/// </summary>
	public void OnSetListData(List<Mail> _mailList)
	{
		if(null == _mailList)
		{
			return;
		}

		OnSetListCount(_mailList.Count);
		mailInfoList.Clear();
		foreach(var mailData in _mailList)
		{
			MailInfo mailInfo = new MailInfo();
			mailInfo.mail = mailData;
			mailInfo.mailItemList = new List<SlotData>();

			switch(mailInfo.mail.mailType)
			{
			case Mail.Type.STRIKER:
				SetStrikerData(mailInfo.mail, ref mailInfo.mailItemList);
				break;
			case Mail.Type.STAMINA:
				SetStaminaData(mailInfo.mail, ref mailInfo.mailItemList);
				break;
			case Mail.Type.EVENT:
			case Mail.Type.ACCOUNT:
				SetEventData(mailInfo.mail, ref mailInfo.mailItemList);
				break;
			}

			mailInfoList.Add(mailInfo);
		}

		UIScrollViewExternal external = gameObject.GetComponent<UIScrollViewExternal>();
		if( external != null)
		{
			external.RemoveAll();
			external.Init(mailInfoList.Count, delegate(UIListItem item, int index) {
				if(mailInfoList.Count > index && index >= 0)
				{
					item.Target.GetComponent<UIMaillistContents>().OnSetData(mailInfoList[index].mail, mailInfoList[index].mailItemList);
				}
			}, MailBotton);

			if(mailInfoList.Count > 0)
			{
				external.ResetPosition();
			}
		}
	}

	/// <summary>
	/// Compares the Date of each row's UIMaillistContents, so a sort with this comparer puts older
	/// mails first.
	/// </summary>
	private static int dateTimeAscending(Transform a, Transform b)
	{
		DateTime aDateTime = a.GetComponent<UIMaillistContents>().Date;
		DateTime bDateTime = b.GetComponent<UIMaillistContents>().Date;
		return aDateTime.CompareTo(bDateTime);
	}
	
	private void OnSetListCount(int count)
	{
		currentCount = count;
		Label_TotalCount.text = Locale.Locale.Localize("UI.Mail.Label.TotalMailCount") + currentCount;
	}

	/// <summary>
	/// Index i is the first entry with this id. Find matches that same entry, so row i and the
	/// removed data stay aligned.
	/// </summary>
	public void OnMailDelete(string mailId)
	{
		for(int i = 0; i < mailInfoList.Count; i ++)
		{
			if(mailInfoList[i].mail.mailId == mailId)
			{
				MailInfo mailInfo = mailInfoList.Find(obj => obj.mail.mailId == mailId);
				if(mailInfo != null)
				{
					mailInfoList.Remove(mailInfo);
				}

				UIScrollViewExternal external = gameObject.GetComponent<UIScrollViewExternal>();
				if(isRemoveAll == false && external != null)
				{
					external.RemoveItem(i);
				}
				break;
			}
		}

		// With 10 mails of which 3 were unread at remove-all, the rebuild happens on the delete
		// that leaves 3 entries, after the 7th matching callback.
		if( isRemoveAll == true && 
			mailInfoList.Count <= notReadMailCount)
		{
			UIScrollViewExternal external = gameObject.GetComponent<UIScrollViewExternal>();
			if( external != null)
			{
				external.RemoveAll();
				external.Init(mailInfoList.Count, delegate(UIListItem item, int index) {
					if(mailInfoList.Count > index)
					{
						item.Target.GetComponent<UIMaillistContents>().OnSetData(mailInfoList[index].mail, mailInfoList[index].mailItemList);
					}
				}, MailBotton);
				external.ResetPosition();
			}
			isRemoveAll = false;
		}

		OnSetListCount(mailInfoList.Count);
	}

	/// <summary>
	/// A visible row is updated first. Only when no row matched and the state isn't already Read
	/// does the backing Mail get marked read. Setting Read is what releases a GainAll coroutine
	/// waiting in Wait.
	/// </summary>
	public void OnMailRead(string mailId, List<InventoryModel> gainItemList)
	{
		UIMaillistContents[] contents = gameObject.GetComponentsInChildren<UIMaillistContents>();
		foreach(UIMaillistContents content in contents)
		{
			if(content.mailId == mailId)
			{
				content.OnRead(gainItemList);
				mailGainAllState = MailGainAllState.Read;
				break;
			}
		}

		if(mailGainAllState != MailGainAllState.Read)
		{
			foreach(var mailInfo in mailInfoList)
			{
				if(mailInfo.mail.mailId == mailId)
				{
					mailInfo.mail.read = true;
					mailGainAllState = MailGainAllState.Read;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Same lookup order as the overload above, without passing gained items to the row.
	/// </summary>
	public void OnMailRead(string mailId)
	{
		UIMaillistContents[] contents = gameObject.GetComponentsInChildren<UIMaillistContents>();
		foreach(UIMaillistContents content in contents)
		{
			if(content.mailId == mailId)
			{
				content.OnRead();
				mailGainAllState = MailGainAllState.Read;
				break;
			}
		}

		if(mailGainAllState != MailGainAllState.Read)
		{
			foreach(var mailInfo in mailInfoList)
			{
				if(mailInfo.mail.mailId == mailId)
				{
					mailInfo.mail.read = true;
					mailGainAllState = MailGainAllState.Read;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Only a row currently present as a child is updated; mailInfoList is left unchanged.
	/// </summary>
	public void OnMailSend(string mailId)
	{
		UIMaillistContents[] contents = gameObject.GetComponentsInChildren<UIMaillistContents>();
		foreach(UIMaillistContents content in contents)
		{
			if(content.mailId == mailId)
			{
				content.OnSend();
				break;
			}
		}
	}

	/// <summary>
	/// Unread mails are counted before the deletes are requested, because OnMailDelete uses that
	/// count to decide when to rebuild the list.
	/// </summary>
	public void OnRemoveAll()
	{
		if(false == gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		notReadMailCount = 0;
		isRemoveAll = true;
		foreach(var mailInfo in mailInfoList)
		{
			if(mailInfo.mail.read == false)
			{
				notReadMailCount += 1;
			}
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.mailContainer.Delete(mailInfo.mail.mailId, mailInfo.mail.mailType);
		}
	}

	/// <summary>
	/// The click sound plays only when rows exist, but coroutines are still started from
	/// mailInfoList.
	/// </summary>
	public void OnGainAll()
	{
		mailGainAllState = MailGainAllState.Start;

		UIMaillistContents[] contents = gameObject.GetComponentsInChildren<UIMaillistContents>();
		if(contents.Length > 0)
		{
			if(false == gameObject.GetComponent<UISoundController>())
			{
				gameObject.AddComponent<UISoundController>();
			}
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
			gameObject.GetComponent<UISoundController>().Play();
		}

		foreach(var mailInfo in mailInfoList)
		{
			// Each coroutine runs synchronously up to its first yield. The first one therefore
			// sets Wait and issues its read before the next is started. If its overflow check
			// fails, the state is already Finish here and no more coroutines start.
			if( mailGainAllState != MailGainAllState.Finish &&
				mailInfo.mail.read == false)
			{
				StartCoroutine(GainAll(mailInfo));
			}
		}
	}

	/// <summary>
	/// Only stamina mails are handled, and no request is sent unless at least one unread stamina
	/// mail exists.
	/// </summary>
	public void ReadAll(Mail.Type mailType)
	{
		if( mailType != Mail.Type.STAMINA)
			return;
		
		var canRead = mailInfoList.Exists(o => 		o.mail.read == false && 
		                                  			o.mail.mailType == Mail.Type.STAMINA);
		
		if( canRead == false)
			return;
		
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Mail/ReadAll",
		                    												MessageData.Data(new object[] { 
						"MailType", 	Mail.Type.STAMINA
					}),
					delegate(string response) {
						OnReadAll(mailType, response);
					});
	}
	
	/// <summary>
	/// Waiting coroutines poll every 0.1 seconds. Coroutines run on one thread, so after Read the
	/// first one to resume sets Wait before the others check again, and they keep waiting.
	/// </summary>
	private IEnumerator GainAll(MailInfo mailInfo)
	{
		while(mailGainAllState == MailGainAllState.Wait)
		{
			yield return new WaitForSeconds(0.1f);;
		}

		if(mailGainAllState == MailGainAllState.Finish)
		{
			yield break;
		}
		mailGainAllState = MailGainAllState.Wait;
		
		var canGain = OnMailRead(mailInfo);
		if(canGain == false)
		{
			mailGainAllState = MailGainAllState.Finish;
			yield break;
		}
	}

	/// <summary>
	/// Gold comes from value1 and cash from value2, each added only when positive, followed by
	/// every attached item. For example, value1 = 500, value2 = 0 and two items give three slots.
	/// </summary>
	private void SetEventData(Mail mailData, ref List<SlotData> _mailItemList)
	{
		if (0 < mailData.value1)
		{
			SlotData tempSlotData = new SlotData(StaticData.StaticdataConstants.GOLD);
			tempSlotData.StackCount = mailData.value1;
			_mailItemList.Add(tempSlotData);
		}
		
		if (0 < mailData.value2)
		{
			SlotData tempSlotData = new SlotData(StaticData.StaticdataConstants.CASH);
			tempSlotData.StackCount = mailData.value2;
			_mailItemList.Add(tempSlotData);
		}
		
		for (int i = 0; i < mailData.mailItemList.Count; ++i)
		{
			Mail.MailItem mailItem = mailData.mailItemList[i];
			SlotData tempSlotData = new SlotData(mailItem.itemId);
			tempSlotData.enhanceLevel = mailItem.enhanceLevel;
			tempSlotData.StackCount = mailItem.count;
			_mailItemList.Add(tempSlotData);
		}
	}
	
	/// <summary>
	/// Always adds one slot, even when value1 is zero.
	/// </summary>
	private void SetStaminaData(Mail mailData, ref List<SlotData> _mailItemList)
	{
		var staminaItem = new SlotData(Constants.ITEM_STAMINA_FORCED_STRING);
		staminaItem.StackCount = mailData.value1;
		_mailItemList.Add(staminaItem);
	}

	private void SetStrikerData(Mail mailData, ref List<SlotData> _mailItemList)
	{
		var keyItem = new SlotData("Bronze_GambleBox_Key");
		keyItem.StackCount = mailData.value1;
		 _mailItemList.Add(keyItem);
	}

	/// <summary>
	/// Wraps the single id in a list, the form the overflow popup takes.
	/// </summary>
	private static void ShowOverflowItemPopup(string id)
	{
		var overflowItems = new List<string>();
		overflowItems.Add(id);
		UISystemMessage.UI_OnSetOverflowItemList("Root Panel", overflowItems);
	}

	/// <summary>
	/// Returns false without sending anything when a reward would overflow. A mail that is already
	/// read sets Finish, so gain-all stops after this request.
	/// </summary>
	public bool OnMailRead(MailInfo mailInfo)
	{
		var canGain = OnCheckOverflowItem(mailInfo.mail, mailInfo.mailItemList);
		if(canGain == false)
		{
			return false;
		}
		if(mailInfo.mail.read == true)
		{
			mailGainAllState = MailGainAllState.Finish;
		}
		
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.mailContainer.Read(mailInfo.mail.mailId, mailInfo.mail.mailType);
		if(false == gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
		return true;
	}

	/// <summary>
	/// Stops at the first slot that would overflow and shows the popup for that item only. For
	/// stamina mails the check is current plus amount against max. For example, 90 + 15 &gt; 100
	/// rejects the mail. Socket key slots set IsNewSocketkey as they are reached in the loop.
	/// </summary>
	public static bool OnCheckOverflowItem(Mail mailInfo, List<SlotData> mailItemList)
	{
		var haveItems = new Dictionary<string, int>();
		SingletonMonoBehaviour<InventoryManager>.Instance.GetKeysAndTicketsCount(ref haveItems);
		foreach(var slotData in mailItemList)
		{
			if (mailInfo.mailType == Mail.Type.STAMINA)
			{
				int maxStamina = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.staminaMax;
				int curStamina = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina;
				if (curStamina + (int)slotData.StackCount > maxStamina)
				{
					ShowOverflowItemPopup(slotData.itemData.Id);
					return false;
				}
			}
			else
			{
				if(StaticFunctions.Overflow(slotData.itemData.Id, (int)slotData.StackCount))
				{
					ShowOverflowItemPopup(slotData.itemData.Id);
					return false;
				}
			}
			
			if (slotData.itemData.Id == "Socket_Bronze_GambleBox_Key" || 
			    slotData.itemData.Id == "Socket_Silver_GambleBox_Key" || 
			    slotData.itemData.Id == "Socket_Golden_GambleBox_Key")
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.IsNewSocketkey = true;
			}
		}
		return true;
	}

	/// <summary>
	/// A null or empty id list means nothing was read, and for stamina this shows the overflow
	/// popup.
	/// </summary>
	private void OnReadAll(Mail.Type mailType, string response)
	{
		MailAllResponseModel result = JsonMapper.ToObject<MailAllResponseModel>(response);
		
		if(null == result.mailIdList || 0 == result.mailIdList.Count)
		{
			if(mailType == Mail.Type.STAMINA)
			{
				ShowOverflowItemPopup(Constants.ITEM_STAMINA_STRING);
			}
			return;
		}
		
		// The gain is computed before the local stamina is overwritten. For example, local 40 and
		// server 70 report 30.
		int addStamina = result.stamina - SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina;
		SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
		SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("/Lobby", "Mail-Stamina", "ITEM-GET", "STAMINA", addStamina);
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina = result.stamina;
		
		foreach(var mailInfo in mailInfoList)
		{
			if(result.mailIdList.Contains(mailInfo.mail.mailId))
			{
				mailInfo.mail.read = true;
			}
		}
		
		// The whole view is rebuilt so rows show the updated read flags.
		UIScrollViewExternal external = gameObject.GetComponent<UIScrollViewExternal>();
		if( external != null)
		{
			external.RemoveAll();
			external.Init(mailInfoList.Count, delegate(UIListItem item, int index) {
				if(mailInfoList.Count > index)
				{
					item.Target.GetComponent<UIMaillistContents>().OnSetData(mailInfoList[index].mail, mailInfoList[index].mailItemList);
				}
			}, MailBotton);
			
			external.ResetPosition();
		}
		
		if(SingletonMonoBehaviour<ShortCutController>.IsInit)
		{
			SingletonMonoBehaviour<ShortCutController>.Instance.OnMailReadStaminaAll();
		}
	}
}
