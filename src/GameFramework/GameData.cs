using System;
using System.Runtime.Serialization;

namespace MelraRel.Android.GameFramework
{
    /// <summary>
    /// One entry of a leaderboard: a score of a mode, who made it and when.
    /// </summary>
    [DataContract]
    public class GameData
    {
        public GameData()
        {
            Timestamp = DateTime.Now;
        }

        [DataMember]
        public double Score { get; set; }

        [DataMember]
        public GameMode Mode { get; set; }

        [DataMember]
        public string Nickname { get; set; }

        /// <summary>
        /// When the entry was made; it tells an entry apart from the others.
        /// </summary>
        [DataMember]
        public DateTime Timestamp { get; private set; }
    }
}
