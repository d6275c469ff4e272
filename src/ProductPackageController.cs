/*
 * Keeps the newest purchase record for each package id and the latest purchase time across
 * countable packages. Set merges a list of models into both. ResetDic returns to the state the
 * constructor builds: an empty map and lastPurchase parsed from INIT_DATE_STRING.
 */
using System;
using System.Collections.Generic;
using StaticData;

public class ProductPackageController
{
    public DateTime lastPurchase; // 패키지를 처음 사면 갱신한다.

    public Dictionary<int, ProductPackage> dic = null;

    public ProductPackageController()
    {
        lastPurchase = DateTime.ParseExact(
            Constants.INIT_DATE_STRING,     // default
            "yyyyMMddHHmmss", 
            null);
        dic = new Dictionary<int, ProductPackage>();
    }

    public void ResetDic()
    {
        dic.Clear();
        lastPurchase = DateTime.ParseExact(Constants.INIT_DATE_STRING, "yyyyMMddHHmmss",
                null);
    }

    /// <summary>
    /// A null or empty list changes nothing. Entries are never removed here, only added or
    /// replaced.
    /// </summary>
    public void Set(List<ProductPackageModel> modelList)
    {
        if (modelList == null || modelList.Count == 0) return;

        ProductPackage package = null;
        foreach (var model in modelList)
        {
            if (model.packageId == 5) { continue; }     // 주간카라 네트워크 응답 예외처리

            package = ProductPackage.from(model);
            if (package == null) continue;

            // lastPurchase is updated before the duplicate check, so even a record older than the
            // stored one can raise it. A stored entry is replaced only by a strictly later date,
            // so equal dates keep the first record.
            updateLastPurchase(package);

            if (dic.ContainsKey(package.packageId))
            {
                ProductPackage productPackage = dic[package.packageId];
                if (productPackage.purchasedDate < package.purchasedDate)
                {
                    dic[package.packageId] = package;   
                }
            }
            else
            {
                dic.Add(package.packageId, package);
            }
        }
    }

    void updateLastPurchase(ProductPackage productPackage)
    {
        if (productPackage == null) return;

        // The listed ids never move lastPurchase. Any other id raises it only when its date is
        // later.
        switch (productPackage.packageId)
        {
            // Don't have to count these IAP items.
        case 90: case 91: case 92: case 96: case 97: case 98: case 99: case 100: case 101:
        case 201: case 202: case 203: case 204: case 205: case 206: case 207: case 208:
            return;
        default:
            if (lastPurchase < productPackage.purchasedDate)
            {
                lastPurchase = productPackage.purchasedDate;
            }
            break;
        }
    }
}
