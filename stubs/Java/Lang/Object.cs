// Stand-in for Xamarin.Android's Java.Lang.Object: the base of the Java objects Android hands out (Context.GetSystemService's result).
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IJavaObject
    {
    }
}
