// Stand-in for Android's android.os.Vibrator: the phone's vibration motor; a vibration is printed.
using System;

namespace Android.OS
{
    public class Vibrator : Java.Lang.Object
    {
        public void Vibrate(long milliseconds)
        {
            Console.WriteLine("[Android] vibrate " + milliseconds + " ms");
        }
    }
}
