// Stand-in for Xamarin.Android's Android.Runtime.IJavaObject: marks a C# object backed by a Java object.
namespace Android.Runtime
{
    public interface IJavaObject
    {
    }
}
