/*
 * Serializable data shapes for cash shop products, their package contents, limited sales and
 * level-up package rewards, plus one helper that merges package children.
 * ProductInfoModel.GetCombinedProductList folds a list of package children into one entry per
 * itemId, adding each later quantity into the first entry seen for that id.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    #region Cash Product List
    /// <summary>
    /// 판매 중인 캐시상품 리스트
    /// </summary>
    [Serializable]
    public class CashProductListModel
    {
        public List<Product> productList;               // 상품 목록
        public List<ProductPackageChild> productPackChildList;   // 상품 구성품 목록
        public int totalCount;                          // 총 데이터 행수
        public int errorCode;
        public string errorText;
    }

    [Serializable]
    public class ProductInfoModel
    {
        public Product productInfo;                     // 상품 정보
        public List<RelationProduct> productRelationList;    // 연관 상품 목록
        public List<ProductPackageChild> productPackChildList;   // 상품 구성품 목록
        public int errorCode;
        public string errorText;
        public int returnValue;                         //리턴 값

        public class RelationProduct
        {
            public int productMasterId;                 // 상품 고유번호(PK)
            public int productId;                       // 상품 번호
            public string productName;                  // 상품 명
            public string itemId;                       // 아이템 ID
            public int productPcs;                      // 상품 아이템 수량
            public int productPrice;                    // 상품 가격
            public int salePrice;                       // 할인 가격
            /// <summary>
            /// Defaults to long.MinValue rather than 0 when no value is assigned.
            /// </summary>
            public long productExpire = long.MinValue;  //상품 만료 기간
        }

        /// <summary>
        /// Merges children that share an itemId: for A x2, B x1, A x3 the result holds A x5 and B
        /// x1. An empty list gives an empty result. The first entry for each id is changed in
        /// place, so the caller's own objects also see the summed productPcs.
        /// </summary>
        public List<ProductPackageChild> GetCombinedProductList(List<ProductPackageChild> list)
        {
            Dictionary<string, ProductPackageChild> resultDict = new Dictionary<string, ProductPackageChild>();

            foreach (ProductPackageChild item in list)
            {
                // A null itemId in the input makes the dictionary throw ArgumentNullException.
                if (resultDict.ContainsKey(item.itemId) == true)
                {
                    // Adds into the stored object itself, so the first matching entry in the input
                    // list is altered too.
                    resultDict[item.itemId].productPcs += item.productPcs;
                }
                else
                {
                    // The first occurrence is kept by reference, not copied.
                    resultDict.Add(item.itemId, item);
                }
            }

            return new List<ProductPackageChild>(resultDict.Values);
        }
    }

    /// <summary>
    /// 한정 판매 목록
    /// </summary>
    [Serializable]
    public class LimitedProductInfoModel
    {
        public List<ProductInfoModel> productList;      // 상품 목록
    }

    [Serializable]
    public class LevelUpPackageRewardClassItem
    {
        public string classTypeName;
        public string itemId;
    }

    [Serializable]
    public class LevelupPackageRewardItem
    {
        public int level;
        public string itemId;
        public int count;
        public int enhanceLevel;
        public int received;
        public List<LevelUpPackageRewardClassItem> rewardClassList;
    }

    [Serializable]
    public class CompleteNormalReward
    {
        public List<LevelupPackageRewardItem> rewardItemList;
    }

    [Serializable]
    public class CompleteSpecialReward
    {
        public List<LevelupPackageRewardItem> rewardItemList;
    }

    [Serializable]
    public class ProductItemInfoListModel
    {
        public List<ProductItemInfoModel> productItemInfoModelList;
    }

    [Serializable]
    public class ProductItemInfoModel
    {
        public string productName;
        public List<ProductItem> productItemList;
    }

    [Serializable]
    public class ProductItem
    {
        public string itemId;
        public int count;
    }

    #endregion

}
