using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 인앱결제 검증 보내는 모델
    /// </summary>
    public class IapVerifyModel
    {
        //상점 결제
        public string market;       //상점 코드
        /// <summary>
        /// Sent with the purchase so the server can check it; every field is a plain string except
        /// apiver.
        /// </summary>
        public string appid;        //상점 app id
        public string appversion;   //앱버전
        public string device;       //기기명
        public string udid;         //고유값
        public string osversion;    //os 버전
        public string country;
        public string language;
        public string mac;
        public string mdn;
        public string androidid;
        /// <summary>
        /// Store transaction id used to match this purchase on the server.
        /// </summary>
        public string transaction;  //transactionId 값
        public int apiver;          //IAP 버전
        /// <summary>
        /// Purchase signature passed through unchanged for server-side checking.
        /// </summary>
        public string signature;    //signature
        public string userid;       //사용자 구분값
        public string receiptid;    //receipt 값
        public string tstore_appid; //itemcode 값
    }

    /// <summary>
    /// Store listing data for one in-app product, used for display and sorting.
    /// </summary>
    public class InAppDescriptionData
    {
        public string localizedTitle;
        public string localizedDescription;
        public string pid;
        public string paymentCode;
        public string price;
        public int bonus;

        // 내림차순 정렬
        public static int SortPrice(InAppDescriptionData a, InAppDescriptionData b)
        {
            // Keys stay 0 when no digits are found after the last dot, so those products sort
            // last.
            int key1 = 0;
            int key2 = 0;
            // Takes the text from the last dot of pid, then the first run of digits in it. For
            // example "x.gem100" gives 100. A pid with no dot makes LastIndexOf return -1, and
            // Substring then throws; a null pid throws too.
            int.TryParse(System.Text.RegularExpressions.Regex.Match(a.pid.Substring(a.pid.LastIndexOf("."))
                , @"\d+").Value, out key1);
            int.TryParse(System.Text.RegularExpressions.Regex.Match(b.pid.Substring(b.pid.LastIndexOf(".")), @"\d+")
                .Value, out key2);
            // b is compared with a, so larger numbers come first and the order is descending.
            return key2.CompareTo(key1);
        }
    }
}
