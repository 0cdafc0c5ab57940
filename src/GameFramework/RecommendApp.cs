using System;
using Android.Content;
using MelraRel.Android.GameFramework.UI.Control;
using Microsoft.Xna.Framework.Graphics;

namespace MelraRel.Android.GameFramework
{
    /// <summary>
    /// An app of the maker that the game recommends: its icons and its page in the store.
    /// </summary>
    public class RecommendApp
    {
        public RecommendApp(string packageName, Texture2D iconTexture, Texture2D icon346x200Texture)
        {
            PackageName = packageName;
            IconTexture = iconTexture;
            Icon346x200Texture = icon346x200Texture;
        }

        public string PackageName { get; private set; }

        /// <summary>
        /// The icon for the menu's button.
        /// </summary>
        public Texture2D IconTexture { get; private set; }

        /// <summary>
        /// The 346×200 banner for the quit screen.
        /// </summary>
        public Texture2D Icon346x200Texture { get; private set; }

        /// <summary>
        /// Opens the app's page in the store.
        /// </summary>
        public void AppDownload(object sender, TouchEventArgs e)
        {
            Intent intent = Intent.ParseUri("market://details?id=" + PackageName, IntentUriType.None);
            Microsoft.Xna.Framework.Game.Activity.StartActivity(intent);
        }
    }
}
