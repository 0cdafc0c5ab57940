// Stand-in for the maker's recommendation server (cross promotion: which of the maker's other apps a game shows,
// with its icons). The maker's catalogue is not on this machine, so the server has no recommendation for any app.
namespace Services
{
    public static class RecommendServer
    {
        public class App
        {
            public string PackageName { get; set; }

            /// <summary>The menu icon, as PNG.</summary>
            public byte[] Icon { get; set; }

            /// <summary>The 346×200 banner, as PNG.</summary>
            public byte[] Icon346x200 { get; set; }
        }

        /// <summary>
        /// The index-th app to recommend in the app appId, or null when there is none.
        /// </summary>
        public static App GetRecommendation(int appId, int index)
        {
            return null;
        }
    }
}
