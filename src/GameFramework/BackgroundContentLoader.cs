using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MelraRel.Android.GameFramework
{
    /// <summary>
    /// The game-wide store of content that screens load by group and key (GameScreen.LoadSync) and share
    /// (GameScreen.Get). IsLoading is true while a load is going on.
    /// </summary>
    public class BackgroundContentLoader
    {
        private readonly Game game;
        private readonly Dictionary<string, Dictionary<string, object>> groups = new Dictionary<string, Dictionary<string, object>>();
        private int loading;

        public BackgroundContentLoader(Game game)
        {
            this.game = game;
        }

        public bool IsLoading
        {
            get { return loading > 0; }
        }

        internal void LoadSync<T>(string group, string key, string assetPath)
        {
            loading++;
            try
            {
                Dictionary<string, object> items;
                if (!groups.TryGetValue(group, out items))
                {
                    items = new Dictionary<string, object>();
                    groups.Add(group, items);
                }
                items[key] = game.Content.Load<T>(assetPath);
            }
            finally
            {
                loading--;
            }
        }

        internal T Get<T>(string group, string key)
        {
            return (T)groups[group][key];
        }
    }
}
