// Stand-in for the Ralratia platform SDK (sign-in, in-app purchases, push and local push, notices and web pages). No platform service here: sign-in gives the offline user, every purchase answers unpaid (only a test's own call to SetPurchasesPaid may change that), the store lists the products it is given (the host gives it the game's in-app products at start), the push/notice flags and local pushes are kept in memory, and a web page or notice is only recorded, the Facebook friends are the ones a test's own call gives (none otherwise) and an invite to them is only recorded.
using System;
using System.Collections.Generic;

namespace Ralratia
{
    public enum LoginType
    {
        NONE,
        GUEST,
        PLATFORM,
        AUTHORIZED,
    }

    public class RalratiaAccount
    {
        public string vid;          // 서비스 사용자 id
        public string token;        // 게임 서버에 보내는 인증 값
        public LoginType loginType;
    }

    public class RalratiaProduct
    {
        public string pid;
        public string title;
        public string description;
        public string price;
    }

    public class RalratiaPurchase
    {
        public bool paid;
        public string pid;
        public string transactionId;
        public string receipt;
        public string signature;
        public string message;
    }

    public class LocalPush
    {
        public int id;
        public string title;
        public string message;
        public long afterSeconds;
    }

    public static class RalratiaSdk
    {
        public const string OfflineUserId = "offline";
        public const string OfflineToken = "offline";

        static bool initialized;
        static RalratiaAccount account;
        // 이 기기에는 오프라인 사용자가 손님으로 로그인해 둔 상태다 (자동 로그인된다).
        static LoginType savedLoginType = LoginType.GUEST;
        static bool purchasesPaid;
        static int purchaseCount;
        static bool pushEnabled = true;
        static bool noticeEnabled = true;
        static readonly Dictionary<int, LocalPush> localPushes = new Dictionary<int, LocalPush>();
        static readonly List<string> shownPages = new List<string>();
        static readonly List<RalratiaProduct> products = new List<RalratiaProduct>();
        static readonly List<string> facebookFriends = new List<string>();
        static readonly List<string> invitedFriends = new List<string>();
        static int newInvites;

        public static RalratiaAccount Account { get { return account; } }
        // 지난번에 로그인한 방식 (로그아웃하면 NONE): 있으면 자동 로그인한다.
        public static LoginType SavedLoginType { get { return savedLoginType; } }

        public static void Initialize(Action<bool> onInitialized)
        {
            initialized = true;
            if (onInitialized != null) onInitialized(true);
        }

        // 손님이든 계정이든 오프라인 사용자로 로그인된다.
        public static void Login(bool guest, Action<bool, RalratiaAccount> onLogin)
        {
            account = new RalratiaAccount { vid = OfflineUserId, token = OfflineToken, loginType = guest ? LoginType.GUEST : LoginType.PLATFORM };
            savedLoginType = account.loginType;
            if (onLogin != null) onLogin(true, account);
        }

        public static void Logout(Action<bool> onLogout)
        {
            account = null;
            savedLoginType = LoginType.NONE;
            if (onLogout != null) onLogout(true);
        }

        // 상점이 파는 상품 목록: 이 기기의 스토어가 가진 상품 (SetProducts로 받은 것)
        public static void GetProducts(Action<bool, List<RalratiaProduct>> onProducts)
        {
            if (onProducts != null) onProducts(initialized, new List<RalratiaProduct>(products));
        }

        // 스토어의 상품: 호스트가 시작할 때 게임의 인앱 상품 표로 준다.
        public static void SetProducts(params RalratiaProduct[] list)
        {
            products.Clear();
            products.AddRange(list);
        }

        // 결제는 하지 않는다: 테스트가 SetPurchasesPaid(true)로 바꾸지 않는 한 미결제로 답한다.
        public static void Purchase(string pid, Action<RalratiaPurchase> onPurchase)
        {
            RalratiaPurchase result = new RalratiaPurchase { pid = pid, paid = purchasesPaid && account != null };
            if (result.paid)
            {
                purchaseCount++;
                result.transactionId = "offline-" + purchaseCount;
                result.receipt = pid + ":" + result.transactionId;
                result.signature = string.Empty;
            }
            else
            {
                result.message = account == null ? "not signed in" : "purchase not paid";
            }
            if (onPurchase != null) onPurchase(result);
        }

        public static void SetPurchasesPaid(bool paid)
        {
            purchasesPaid = paid;
        }

        public static void GetPushSetting(Action<bool, bool> onSetting)
        {
            if (onSetting != null) onSetting(pushEnabled, noticeEnabled);
        }

        public static void SetPushSetting(bool push, bool notice)
        {
            pushEnabled = push;
            noticeEnabled = notice;
        }

        public static void RegisterLocalPush(int id, string title, string message, long afterSeconds)
        {
            localPushes[id] = new LocalPush { id = id, title = title, message = message, afterSeconds = afterSeconds };
        }

        public static void UnregisterLocalPush(int id)
        {
            localPushes.Remove(id);
        }

        public static void UnregisterAllLocalPush()
        {
            localPushes.Clear();
        }

        // 공지, 이벤트, 약관, 고객센터, 웹 페이지: 보여줄 화면이 없어 이름만 남긴다.
        public static void Show(string page)
        {
            shownPages.Add(page);
        }

        // 보여 달라고 한 화면 모두
        public static List<string> ShownPages { get { return new List<string>(shownPages); } }

        // 페이스북 친구 목록: 연결된 계정이 없어 비어 있다 (테스트가 SetFacebookFriends로 준 때만 있다). 친구가 없으면 실패로 답한다.
        public static void GetFacebookFriends(Action<bool, List<string>> onFriends)
        {
            if (onFriends != null) onFriends(facebookFriends.Count > 0, new List<string>(facebookFriends));
        }

        public static void SetFacebookFriends(params string[] friends)
        {
            facebookFriends.Clear();
            facebookFriends.AddRange(friends);
        }

        // 플랫폼의 초대 창: 목록에 있는 친구에게만 초대를 보내고 그 이름을 남긴다. 하나라도 보냈으면 성공이다.
        public static void InviteFacebookFriends(List<string> friends, Action<bool> onInvited)
        {
            List<string> sent = friends.FindAll(friend => facebookFriends.Contains(friend));
            invitedFriends.AddRange(sent);
            newInvites += sent.Count;
            if (onInvited != null) onInvited(sent.Count > 0);
        }

        // 보낸 초대 모두
        public static List<string> InvitedFriends { get { return new List<string>(invitedFriends); } }

        // 플랫폼이 게임 서버에 알리는 새 초대 수: 한 번 알린 초대는 다시 알리지 않는다.
        public static int ReportNewInvites()
        {
            int count = newInvites;
            newInvites = 0;
            return count;
        }

        public static void Reset()
        {
            initialized = false;
            account = null;
            savedLoginType = LoginType.GUEST;
            purchasesPaid = false;
            purchaseCount = 0;
            pushEnabled = true;
            noticeEnabled = true;
            localPushes.Clear();
            shownPages.Clear();
            products.Clear();
            facebookFriends.Clear();
            invitedFriends.Clear();
            newInvites = 0;
        }
    }
}
