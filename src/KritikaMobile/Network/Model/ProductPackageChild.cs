using System;

namespace KritikaMobile.Network.Model
{
    #region Product Package

    /// <summary>
    /// 패키지 상품 구성 리스트 아이템
    /// </summary>
    [Serializable]
    public class ProductPackageChild
    {
        /// <summary>
        /// Id of the package group this entry belongs to.
        /// </summary>
        public int productParentId;             // 상품 그룹 ID
        public int productId;                   // 상품 번호
        public string productName;              // 상품명
        public string itemId;                   // 아이템 ID
        public int productPcs;                  // 아이템 개수
        /// <summary>
        /// long.MinValue means no expiry.
        /// </summary>
        public long productExpired = long.MinValue; // 만료기간

    }
    #endregion
}
