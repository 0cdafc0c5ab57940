// Stand-in for the maker's high score server. It keeps the scores submitted to it on this machine, in
// <data>/RoundyPopServer/highscores.json (<data> is $XDG_DATA_HOME, else ~/.local/share): a JSON array of
// { "AppId", "ModeName", "Score", "Time" }, and answers a submission with no error once the score is stored.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Services
{
    public class HighScoreServer
    {
        private static readonly object fileLock = new object();

        private readonly int appId;

        private HighScoreServer(int appId)
        {
            this.appId = appId;
        }

        public class Entry
        {
            public int AppId { get; set; }

            public string ModeName { get; set; }

            public int Score { get; set; }

            public DateTime Time { get; set; }
        }

        public static HighScoreServer Connect(int appId)
        {
            return new HighScoreServer(appId);
        }

        /// <summary>
        /// Stores a score of the app's board modeName.
        /// </summary>
        public void Submit(string modeName, int score)
        {
            lock (fileLock)
            {
                string data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                if (string.IsNullOrEmpty(data))
                {
                    data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
                }
                string path = Path.Combine(data, "RoundyPopServer", "highscores.json");

                List<Entry> entries = File.Exists(path)
                    ? JsonConvert.DeserializeObject<List<Entry>>(File.ReadAllText(path))
                    : new List<Entry>();
                entries.Add(new Entry { AppId = appId, ModeName = modeName, Score = score, Time = DateTime.Now });
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonConvert.SerializeObject(entries, Formatting.Indented));
            }
        }
    }
}
