// Stand-in for Google Play's Market billing service (billing API v2) that Android binds for the app: billing is supported, and every purchase is answered unpaid unless a test calls PayNextPurchase.
using System;
using Android.OS;

namespace com.android.vending.billing
{
    public class MarketBillingService : Java.Lang.Object, IMarketBillingService
    {
        // Billing v2 response codes.
        public const int ResultOk = 0;
        public const int ResultUserCanceled = 1;

        private static bool payNextPurchase;

        // Test hook: the next purchase request is answered paid.
        public static void PayNextPurchase()
        {
            payNextPurchase = true;
        }

        // The request's "BILLING_REQUEST" names it: "CHECK_BILLING_SUPPORTED" or "REQUEST_PURCHASE" (with "ITEM_ID").
        // The answer's "RESPONSE_CODE" is ResultOk when billing is supported or the purchase is paid, else ResultUserCanceled.
        public Bundle SendBillingRequest(Bundle bundle)
        {
            var response = new Bundle();
            if (bundle.GetString("BILLING_REQUEST") == "REQUEST_PURCHASE")
            {
                var paid = payNextPurchase;
                payNextPurchase = false;
                Console.WriteLine("[Market billing] purchase of " + bundle.GetString("ITEM_ID") + ": " + (paid ? "paid" : "unpaid"));
                response.PutInt("RESPONSE_CODE", paid ? ResultOk : ResultUserCanceled);
            }
            else
            {
                response.PutInt("RESPONSE_CODE", ResultOk);
            }
            return response;
        }
    }
}
