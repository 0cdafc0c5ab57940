// Stand-in for MonoGame for Android's AndroidGameActivity: the Activity that hosts a Game; pausing it deactivates the game, resuming it activates the game.
using System.Reflection;

namespace Microsoft.Xna.Framework
{
    public class AndroidGameActivity : global::Android.App.Activity
    {
        protected override void OnPause()
        {
            base.OnPause();
            SetGameActive(false);
        }

        protected override void OnResume()
        {
            base.OnResume();
            SetGameActive(true);
        }

        // What MonoGame's Android platform does on pause and resume: it sets the game's platform IsActive (internal to MonoGame),
        // which calls Game.OnDeactivated / OnActivated once per change (DesktopGL does the same on a focus change, so none runs twice).
        private static void SetGameActive(bool active)
        {
            var game = typeof(Game).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            platform.GetType().GetProperty("IsActive").SetValue(platform, active);
        }
    }
}
