using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace com.android.vending.billing
{
	/**
	 * This is a subset of the Android Market Billing reference implementation.
	 *
	 * IMarketBillingService is an AIDL file. When compiled, it results in an
	 * IBinder interface which makes Inter Process Communication (IPC)
	 * possible between the application and the MarketBillingService.
	 *
	 * See: http://developer.android.com/guide/developing/tools/aidl.html
	 */
	[Register ("com.android.vending.billing.IMarketBillingService", DoNotGenerateAcw=true)]
	internal interface IMarketBillingService : global::Android.OS.IInterface, IJavaObject {
		/**
		 * Given a JSON string that encodes a products and quantities,
		 * return a bundle that includes a PendingIntent that is used to
		 * launch checkout.
		 *
		 * @param bundle
		 *           a bundle that encodes all the parameters of a purchase
		 *           operation. It should include the API version (set to 2
		 *           for version 2 the protocol), packageName, nonce, and a
		 *           JSON encoding of products to purchase.
		 * @return Bundle with the response of the request.
		 */
		[Register ("SendBillingRequest", "(Landroid/os/Bundle;)Landroid/os/Bundle;", "GetSendBillingRequest_Landroid_os_Bundle_Handler")]
		global::Android.OS.Bundle SendBillingRequest(global::Android.OS.Bundle bundle);
	}
}
