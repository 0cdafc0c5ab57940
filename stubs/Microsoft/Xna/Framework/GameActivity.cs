// Stand-in for MonoGame for Android's static Microsoft.Xna.Framework.Game.Activity (the Activity hosting the game), as a C# 14 static extension property on Game.
// It is declared in the global namespace so that Game.Activity resolves in every file, whatever it imports.
using Microsoft.Xna.Framework;

public static class GameActivityExtension
{
    private static global::Android.App.Activity activity;

    extension(Game)
    {
        public static global::Android.App.Activity Activity
        {
            get { return activity; }
            set { activity = value; }
        }
    }
}
