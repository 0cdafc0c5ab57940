// Stand-in for Android's android.media.AudioManager: the system's audio service; here the only player it sees is this process's MonoGame MediaPlayer.
using Microsoft.Xna.Framework.Media;

namespace Android.Media
{
    public class AudioManager : Java.Lang.Object
    {
        // Android: whether any music is playing. Another application's music cannot be seen from here.
        public bool IsMusicActive
        {
            get { return MediaPlayer.State == MediaState.Playing; }
        }
    }
}
