/*
 * Converts a server package model into a package record, copying the id and count and parsing
 * purchasedDate with ParseExact.
 */
using System;
using UnityEngine;
using StaticData;

public class ProductPackage
{
    public int packageId;
    public DateTime purchasedDate;

    // 혹은 실제 구매한 갯수 count
    public int count;

    public static ProductPackage from(ProductPackageModel model)
    {
		// A null model throws. A date that is not in 14-digit yyyyMMddHHmmss form makes ParseExact
		// throw FormatException.
		if (model == null) throw new ArgumentNullException("model");

        return new ProductPackage() {
            count = model.count,
            packageId = model.packageId,
            purchasedDate = DateTime.ParseExact(
                model.purchasedDate, 
                "yyyyMMddHHmmss",
                null)
        };
    }
}
