// Stand-in for Android's android.content.Context: the application's access to the system services (vibrator, audio).
namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string VibratorService = "vibrator";
        public const string AudioService = "audio";

        private Android.OS.Vibrator vibrator;
        private Android.Media.AudioManager audioManager;

        // As on Android, an unknown service name gives null.
        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case VibratorService:
                    return vibrator ?? (vibrator = new Android.OS.Vibrator());
                case AudioService:
                    return audioManager ?? (audioManager = new Android.Media.AudioManager());
                // Every other name gives null in this stub, including services Android does
                // provide, such as "connectivity".
                default:
                    return null;
            }
        }
    }
}
