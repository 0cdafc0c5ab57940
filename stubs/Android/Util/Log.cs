// Stand-in for Android's android.util.Log: logcat; a line is printed as "W/tag: message".
using System;
using System.Text;

namespace Android.Util
{
    public static class Log
    {
        public static int Warn(string tag, string msg)
        {
            return Print("W", tag, msg);
        }

        public static int Error(string tag, string msg)
        {
            return Print("E", tag, msg);
        }

        // Like logcat, returns the number of bytes written.
        private static int Print(string priority, string tag, string msg)
        {
            var line = priority + "/" + tag + ": " + msg;
            Console.WriteLine(line);
            return Encoding.UTF8.GetByteCount(line);
        }
    }
}
