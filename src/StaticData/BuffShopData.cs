/*
 * Holds one shop entry for buying a buff: the buff id and level, the price and its payment
 * currency, and a localized title and description.
 */
using System.Xml.Serialization;

namespace StaticData
{
    [System.Serializable]
    public class BuffShopData : IStaticData
    {
        /// <summary>バフID</summary>
        public string   BuffId;

        /// <summary>効果レベル</summary>
        public int BuffLevel;

        /// <summary>報酬通貨 0:GOLD 1:CASH</summary>
        public PriceType PaymentType;

        /// <summary>支払い金額</summary>
        public int  Price;

        /// <summary>バフ名</summary>
        public Locale.Locale BuffTitle;

        /// <summary>バフ説明</summary>
        public Locale.Locale BuffDescription;

        /// <summary>
        /// The implicit values GOLD 0 and CASH 1 match the PaymentType comment, so keep this order.
        /// </summary>
        public enum PriceType
        {
            GOLD,   //ゴールド
            CASH,   //パール
        }

        /// <summary>
        /// The override is empty because no fields are derived.
        /// </summary>
        public override void Postprocess()
        {
        }
    }
}
