using System;

namespace KritikaMobile.Network.Model
{
    #region Cash Product

    [Serializable]
    public class Product
    {
        /// <summary>
        /// Product number is the primary key; productMasterId is a separate id.
        /// </summary>
        public int productId;           // 상품 번호(PK)
        public int productMasterId;     // 상품 고유번호
        public int category;            // 카테고리
        public string productName;      // 상품명
        public string itemId;           // 아이템 ID
        public int productPcs;          // 상품 아이템 수량
        public int usableClass;         // 사용할 수 있는 캐릭터 클래스
        public int usableLevel;         // 사용할 수 있는 레벨
        public int productPrice;        // 원래 가격
        public int salePrice;           // 할인 가격
        /// <summary>
        /// Gift flag; the misspelled name must match the server field.
        /// </summary>
        public bool presentalble;       // 선물 가능 여부
        public bool master;             // 주 상품 여부
        public bool pack;               // 상품묶음 여부
        /// <summary>
        /// Order limits per single order and per day.
        /// </summary>
        public int limitCntOrder;       // 주문 개수제한 (1회 주문시)
        public int limitDayOrder;       // 주문 개수제한 (1일 주문시)
        /// <summary>
        /// Sale start and end are longs.
        /// </summary>
        public long saleStart;          // 할인 시작일
        public long saleEnd;            // 할인 종료일
        public bool discount;           // 할인 강조
        /// <summary>
        /// Display flags, like discount.
        /// </summary>
        public bool limited;            //  "
        public bool hotSale;            //  "
        public bool newItem;            //  "
        public bool recommend;          //  "
        public bool sale;               //  "
        /// <summary>
        /// int.MinValue means no expiry.
        /// </summary>
        public int productExpire = int.MinValue;   // 만료 기간
        /// <summary>
        /// Store IAP product id.
        /// </summary>
        public string strProductId;     // iap id 
        public int enhanceLevel;        // 강화등급.
        public bool newMain;
        public bool newCategory;
    }
    #endregion
}
