// Stand-in for Android's android.os.Looper: a thread's message loop. Here a dialog shows (prints) at once, so there is no queue to run.
namespace Android.OS
{
    public static class Looper
    {
        public static void Prepare()
        {
        }

        public static void Loop()
        {
        }
    }
}
