// Stand-in for the maker's game center server (sign-in, players' levels, messages to the players).
// There is no game center account on this machine, so nobody ever signs in. A test (or anyone) makes the
// server send a message to the connected games with GameCenterServer.Send("Radio", "text").
using System;

namespace Services
{
    public static class GameCenterServer
    {
        /// <summary>
        /// A message the server sends to the connected games: its type ("Radio") and its text.
        /// </summary>
        public static event Action<string, string> MessageSent;

        /// <summary>
        /// Signs the player of this machine in and answers the player's id.
        /// </summary>
        public static string SignIn()
        {
            throw new InvalidOperationException("No game center account on this machine.");
        }

        public static void SubmitUserLevel(string player, int level)
        {
            throw new InvalidOperationException(string.Format("Level {0} refused: player '{1}' is not signed in.", level, player));
        }

        public static void Send(string type, string message)
        {
            var handler = MessageSent;
            if (handler != null)
            {
                handler(type, message);
            }
        }
    }
}
