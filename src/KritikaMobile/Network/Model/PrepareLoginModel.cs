using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// Prepare Login 요청 시 사용
    /// </summary>
    [Serializable]
    public class PrepareLoginModel
    {
        /// <summary>
        /// 로그인 준비 값
        /// </summary>
        public string seed;
    }
}

/// <summary>
/// 패키지 상품 구매 정보
/// </summary>
public class ProductPackageModel
{
    /// <summary>
    /// 개수
    /// </summary>
    public int count;

    /// <summary>
    /// packageID
    /// </summary>
    public int packageId = -1;

    /// <summary>
    /// 구입 날짜
    /// </summary>
    public string purchasedDate = StaticData.Constants.INIT_DATE_STRING;
}
