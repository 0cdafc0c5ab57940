using System.Runtime.Serialization;

namespace MelraRel.Android.GameFramework
{
    /// <summary>
    /// A mode of the game with its own leaderboard: the name of its board, how its scores are ordered and shown.
    /// </summary>
    [DataContract]
    public class GameMode
    {
        private static readonly GameMode defaultMode = new GameMode(0, "Default", "Default", Order.Descending, ScoreFormat.Int32);

        public GameMode(int id, string modeName, string displayName, Order order, ScoreFormat scoreFormat)
        {
            Id = id;
            ModeName = modeName;
            DisplayName = displayName;
            Order = order;
            ScoreFormat = scoreFormat;
        }

        /// <summary>
        /// The mode of a game that has only one.
        /// </summary>
        public static GameMode Default
        {
            get { return defaultMode; }
        }

        [DataMember]
        public int Id { get; private set; }

        /// <summary>
        /// The name of the mode's board, locally and on the high score server.
        /// </summary>
        [DataMember]
        public string ModeName { get; private set; }

        /// <summary>
        /// The name shown to the player.
        /// </summary>
        [DataMember]
        public string DisplayName { get; private set; }

        [DataMember]
        public Order Order { get; private set; }

        [DataMember]
        public ScoreFormat ScoreFormat { get; private set; }
    }
}
