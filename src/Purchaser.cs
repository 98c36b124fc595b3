using System;
using UnityEngine;

/// <summary>
/// 内购：购买商店第 id 个商品包，回调 1 表示已付款，0 表示未付款。
/// </summary>
public class Purchaser : MonoBehaviour
{
    public void DoIapPurchase(int id, Action<int> callback)
    {
        Billing.BillingService.Purchase("pack_" + id, paid => callback(paid ? 1 : 0));
    }
}
