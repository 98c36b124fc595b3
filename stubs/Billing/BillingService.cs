// Stand-in for the in-app billing service: it always answers unpaid; only a test's own call may make one purchase succeed.
using System;

namespace Billing
{
    public static class BillingService
    {
        static bool approveNext;

        public static void Purchase(string productId, Action<bool> onResult)
        {
            bool paid = approveNext;
            approveNext = false;
            onResult(paid);
        }

        public static void ApproveNextPurchaseForTest() { approveNext = true; }

        public static void ResetForTest() { approveNext = false; }
    }
}
