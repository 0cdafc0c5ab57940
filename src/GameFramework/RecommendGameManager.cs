using System.IO;
using Microsoft.Xna.Framework.Graphics;
using Services;

namespace MelraRel.Android.GameFramework
{
    /// <summary>
    /// Cross promotion: asks the recommendation server, in turn, for the maker's apps to recommend in this one.
    /// </summary>
    public sealed class RecommendGameManager
    {
        /// <summary>
        /// Key of the kept place in the turn, stored in its own StateManager storage.
        /// </summary>
        private const string STORAGE = "__Recommend";
        private const string INDEX_KEY = "Index";

        private readonly GraphicsDevice device;
        private readonly int appId;
        private readonly StateManager stateManager = new StateManager(STORAGE);
        private int index;

        public delegate void RefreshHandle(RecommendApp app);

        private RecommendGameManager(GraphicsDevice device, int appId)
        {
            this.device = device;
            this.appId = appId;
            // Resumes the turn at the place kept by the last OnDeactivated.
            index = stateManager.Get<int>(INDEX_KEY);
        }

        public static RecommendGameManager Current { get; private set; }

        /// <summary>
        /// A new recommendation is ready.
        /// </summary>
        public event RefreshHandle Refreshed;

        /// <summary>
        /// The app recommended now, or null while the server has given none.
        /// </summary>
        public RecommendApp Recommend { get; private set; }

        /// <summary>
        /// Starts the recommendations of the app appId: the first one is asked for at once.
        /// </summary>
        public static void Initialize(GraphicsDevice device, int appId)
        {
            Current = new RecommendGameManager(device, appId);
            // Current is set before Load, but the instance is new, so the first recommendation
            // raises Refreshed with no handler attached; read Recommend after Initialize.
            Current.Load();
        }

        /// <summary>
        /// Moves on to the next recommendation.
        /// </summary>
        public void NextRecommend()
        {
            index++;
            Load();
        }

        /// <summary>
        /// Keeps the place in the turn, so that the next start goes on from it.
        /// </summary>
        public void OnDeactivated()
        {
            stateManager.Set<int>(INDEX_KEY, index);
            stateManager.Save();
        }

        private void Load()
        {
            RecommendServer.App app = RecommendServer.GetRecommendation(appId, index);
            // A null answer keeps the current app and its textures while index stays advanced, so
            // the next call asks for the one after.
            if (app == null)
            {
                return;
            }
            // The old textures are disposed only once a new app has arrived, so Recommend never
            // holds disposed ones.
            if (Recommend != null)
            {
                Recommend.IconTexture.Dispose();
                Recommend.Icon346x200Texture.Dispose();
            }
            Recommend = new RecommendApp(app.PackageName,
                Texture2D.FromStream(device, new MemoryStream(app.Icon)),
                Texture2D.FromStream(device, new MemoryStream(app.Icon346x200)));
            // Copied to a local so a handler removed between the test and the call cannot leave it
            // null.
            var handler = Refreshed;
            if (handler != null)
            {
                handler(Recommend);
            }
        }
    }
}
