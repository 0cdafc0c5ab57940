// Stand-in for Android's android.os.IInterface: the base of an AIDL service interface (IMarketBillingService).
namespace Android.OS
{
    public interface IInterface : Android.Runtime.IJavaObject
    {
    }
}
