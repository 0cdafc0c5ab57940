// Stand-in for Android's android.os.IParcelable: an object an intent can carry as an extra (a Uri).
namespace Android.OS
{
    public interface IParcelable : Android.Runtime.IJavaObject
    {
    }
}
