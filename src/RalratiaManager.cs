using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using Ralratia;
using UnityEngine;

/// <summary>
/// 플랫폼 서비스(Ralratia)의 게임 쪽 창구: 로그인, 인앱 결제, 푸시와 로컬 푸시, 공지와 웹 페이지.
/// 로그인이 되면 SceneInitializationManager가 게임 서버 로그인을 이어 간다.
/// </summary>
public class RalratiaManager : SingletonMonoBehaviour<RalratiaManager>
{
	public delegate void PurchaseHandler(bool isSuccess);

	// 결제가 끝나면 (성공 여부)
	public event PurchaseHandler OnPurchase;

	private const string PushSetKey = "RalratiaPushSet";

	public bool isInit { get; private set; }

	// 저장된 로그인이 있어 시작 화면에서 바로 로그인하는지
	public bool isAutoLogin { get; private set; }

	public bool isGuestLogin { get; private set; }

	// 플랫폼 사용자 id (로그인 전에는 빈 문자열)
	public string vid { get; private set; }

	public bool IsUsingPush { get; private set; }
	public bool IsUsingNotice { get; private set; }

	// 로비 진입 때 이벤트 페이지를 한 번만 보여준다
	public bool isShownEvent = false;

	// 페이스북 친구 초대 중 (친구 목록을 받으면 내린다)
	public bool bWaitInvite = false;

	public List<string> facebookFriendList = new List<string>();

	// 스토어가 알려준 인앱 상품 설명 (ReadyStore 뒤에 채워진다)
	public List<InAppDescriptionData> inAppDescription = new List<InAppDescriptionData>();

	private string purchasingPid;

	public override void Init()
	{
		DontDestroyOnLoad(this.gameObject);
		vid = string.Empty;
	}

	public void Initialize()
	{
		RalratiaSdk.Initialize((bool success) =>
		{
			isInit = success;
			if (!success)
			{
				Debug.LogError("Ralratia: initialize failed");
				return;
			}
			isAutoLogin = RalratiaSdk.SavedLoginType != LoginType.NONE;
			isGuestLogin = RalratiaSdk.SavedLoginType == LoginType.GUEST;
			RalratiaSdk.GetPushSetting((bool push, bool notice) =>
			{
				IsUsingPush = push;
				IsUsingNotice = notice;
			});
		});
	}

	/// <summary>
	/// 플랫폼에 로그인하고, 되면 게임 서버 로그인을 시작한다.
	/// </summary>
	public void Login(bool guest)
	{
		if (!isInit)
		{
			return;
		}

		RalratiaSdk.Login(guest, (bool success, RalratiaAccount account) =>
		{
			if (!success || account == null)
			{
				isAutoLogin = false;
				Debug.LogError("Ralratia: login failed");
				return;
			}

			vid = account.vid;
			isGuestLogin = account.loginType == LoginType.GUEST;
			SingletonMonoBehaviour<SceneInitializationManager>.Instance.Login(account.vid, account.token);
		});
	}

	/// <summary>
	/// 로그아웃하고 시작 화면으로 돌아간다.
	/// </summary>
	public void Logout()
	{
		RalratiaSdk.Logout((bool success) =>
		{
			vid = string.Empty;
			isAutoLogin = false;
			isGuestLogin = false;
			SingletonMonoBehaviour<SceneInitializationManager>.Instance.Logout();
			Application.LoadLevel(StaticData.StaticdataConstants.SCENE_START);
		});
	}

	/// <summary>
	/// 저장된 로그인 방식: "guest", "platform", "authorized", 없으면 빈 문자열.
	/// </summary>
	public string GetLoginType()
	{
		LoginType type = RalratiaSdk.SavedLoginType;
		return type == LoginType.NONE ? string.Empty : type.ToString().ToLowerInvariant();
	}

	public bool isGuestInChina()
	{
		return isGuestLogin && SingletonMonoBehaviour<NetworkManager>.Instance.GetRegion() == "cn_1";
	}

	/// <summary>
	/// 푸시 설정을 아직 한 번도 받지 않았으면 true.
	/// </summary>
	public bool IsFirstSet()
	{
		return !PlayerPrefs.HasKey(PushSetKey);
	}

	public void GetPushEnable()
	{
		RalratiaSdk.GetPushSetting((bool push, bool notice) =>
		{
			IsUsingPush = push;
			PlayerPrefs.SetInt(PushSetKey, 1);
		});
	}

	public void GetNoticeEnable()
	{
		RalratiaSdk.GetPushSetting((bool push, bool notice) =>
		{
			IsUsingNotice = notice;
			PlayerPrefs.SetInt(PushSetKey, 1);
		});
	}

	public void SetPushEnable(bool enable)
	{
		IsUsingPush = enable;
		RalratiaSdk.SetPushSetting(IsUsingPush, IsUsingNotice);
	}

	public void SetNoticeEnable(bool enable)
	{
		IsUsingNotice = enable;
		RalratiaSdk.SetPushSetting(IsUsingPush, IsUsingNotice);
	}

	public void RegisterLocalPush(int id, string title, string message, long afterSeconds)
	{
		RalratiaSdk.RegisterLocalPush(id, title, message, afterSeconds);
	}

	public void UnregisterLocalPush(int id)
	{
		RalratiaSdk.UnregisterLocalPush(id);
	}

	public void RemoveAllLocalPush()
	{
		RalratiaSdk.UnregisterAllLocalPush();
	}

	/// <summary>
	/// 스토어의 상품 설명을 받아 inAppDescription을 채운다.
	/// </summary>
	public void ReadyStore()
	{
		RalratiaSdk.GetProducts((bool success, List<RalratiaProduct> products) =>
		{
			if (!success)
			{
				return;
			}
			List<InAppDescriptionData> descriptions = new List<InAppDescriptionData>();
			foreach (RalratiaProduct product in products)
			{
				InAppDescriptionData data = new InAppDescriptionData();
				data.pid = product.pid;
				data.localizedTitle = product.title;
				data.localizedDescription = product.description;
				data.price = product.price;
				descriptions.Add(data);
			}
			inAppDescription = descriptions;
		});
	}

	/// <summary>
	/// pid 상품을 산다. 결제가 되면 게임 서버에 영수증을 확인받고, 결과는 OnPurchase로 알린다.
	/// </summary>
	public void Buy(string pid)
	{
		if (!string.IsNullOrEmpty(purchasingPid))
		{
			return;
		}
		purchasingPid = pid;

		RalratiaSdk.Purchase(pid, (RalratiaPurchase purchase) =>
		{
			if (!purchase.paid)
			{
				Debug.Log("Ralratia: purchase of " + pid + " not done: " + purchase.message);
				FinishPurchase(false);
				return;
			}

			IapVerifyModel verify = new IapVerifyModel();
			verify.market = "android";
			verify.appversion = StaticData.Constants.VERSION;
			verify.userid = vid;
			verify.transaction = purchase.transactionId;
			verify.receiptid = purchase.receipt;
			verify.signature = purchase.signature;
			verify.language = Locale.Locale.CurrentLanguage();

			SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto(
				"Shop/BuyKarat/Android",
				MessageData.Data("ProductId", pid, "Verify", JsonMapper.ToJson(verify)),
				OnVerifyPurchase,
				OnVerifyPurchaseError);
		});
	}

	private void OnVerifyPurchase(string response)
	{
		if (string.IsNullOrEmpty(response))
		{
			FinishPurchase(false);
			return;
		}

		BuyKaratModel model = JsonMapper.ToObject<BuyKaratModel>(response);
		if (model.errorCode != 0)
		{
			FinishPurchase(false);
			return;
		}

		AccountManager account = SingletonMonoBehaviour<AccountManager>.Instance;
		account.Cash = model.cash;
		account.vipLevel = model.vipLevel;
		account.vipExp = model.vipExp;
		account.firstPackage = model.firstPackage;
		account.packageCnt = model.packageCnt;
		FinishPurchase(true);
	}

	private bool OnVerifyPurchaseError(GeneralErrorModel error)
	{
		FinishPurchase(false);
		return true;
	}

	private void FinishPurchase(bool isSuccess)
	{
		purchasingPid = null;
		if (OnPurchase != null)
		{
			OnPurchase(isSuccess);
		}
	}

	public void ShowEvent(bool isForce)
	{
		RalratiaSdk.Show(isForce ? "event:force" : "event");
	}

	public void ShowNotice(bool isForce)
	{
		RalratiaSdk.Show(isForce ? "notice:force" : "notice");
	}

	public void ShowOfferWall(bool isForce)
	{
		RalratiaSdk.Show(isForce ? "offerwall:force" : "offerwall");
	}

	public void ShowRightToCancel()
	{
		RalratiaSdk.Show("righttocancel");
	}

	public void ShowTerms()
	{
		RalratiaSdk.Show("terms");
	}

	public void ShowService()
	{
		RalratiaSdk.Show("service");
	}

	public void Inquire()
	{
		RalratiaSdk.Show("inquire");
	}

	public void ShowCustomWebView(int viewId)
	{
		RalratiaSdk.Show("webview:" + viewId);
	}

	/// <summary>
	/// 튜토리얼을 마쳤음을 플랫폼에 알린다.
	/// </summary>
	public void OnCompleteTutorial()
	{
		RalratiaSdk.Show("tutorial:complete");
	}

	/// <summary>
	/// 페이스북 친구 목록을 받는다. 초대 중이었으면 받은 친구들을 플랫폼의 초대 창으로 초대하고 초대를 끝낸다.
	/// 초대 보상은 플랫폼이 게임 서버에 알려 계정에 준다 (다음에 받는 계정 정보에 온다).
	/// </summary>
	public void GetFacebookUser()
	{
		RalratiaSdk.GetFacebookFriends((bool success, List<string> friends) =>
		{
			facebookFriendList = success ? friends : new List<string>();
			if (bWaitInvite)
			{
				bWaitInvite = false;
				if (!success)
				{
					Debug.Log("Ralratia: no facebook account to invite from");
					return;
				}
				RalratiaSdk.InviteFacebookFriends(facebookFriendList, (bool invited) =>
				{
					if (!invited)
					{
						Debug.Log("Ralratia: no facebook friend invited");
					}
				});
			}
		});
	}
}
