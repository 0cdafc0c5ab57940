// Stand-in for Xamarin.Android's Android.Content.DialogClickEventArgs: the arguments of a dialog button's click handler.
using System;

namespace Android.Content
{
    public class DialogClickEventArgs : EventArgs
    {
    }
}
