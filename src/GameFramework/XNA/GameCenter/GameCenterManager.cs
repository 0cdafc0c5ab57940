using System;
using MelraRel.Android.GameFramework.XNA.GameCenter.Models;
using Services;

namespace MelraRel.Android.GameFramework.XNA.GameCenter
{
    /// <summary>
    /// The game's link to the maker's game center: the player's sign-in, the player's level and the messages
    /// the server sends to the players.
    /// </summary>
    public sealed class GameCenterManager
    {
        private static readonly GameCenterManager current = new GameCenterManager();

        private string player;

        private GameCenterManager()
        {
        }

        public static GameCenterManager Current
        {
            get { return current; }
        }

        /// <summary>
        /// The player has signed in.
        /// </summary>
        public event EventHandler<PlayerEventArgs> LoginSucceed;

        /// <summary>
        /// The server has sent a message (a Radio message goes to every player).
        /// </summary>
        public event EventHandler<MessageEventArgs> MessageReceived;

        /// <summary>
        /// A request to the game center failed.
        /// </summary>
        public event EventHandler<GameCenterExceptionEventArgs> ErrorHandler;

        /// <summary>
        /// Connects to the game center: from now on the server's messages are delivered; then signs the player in.
        /// </summary>
        public void Start()
        {
            GameCenterServer.MessageSent += Server_MessageSent;
            try
            {
                player = GameCenterServer.SignIn();
                OnLoginSucceed();
            }
            catch (Exception e)
            {
                OnError(e);
            }
        }

        /// <summary>
        /// Reports the level the signed-in player has reached.
        /// </summary>
        public void SubmitUserLevel(int level)
        {
            try
            {
                GameCenterServer.SubmitUserLevel(player, level);
            }
            catch (Exception e)
            {
                OnError(e);
            }
        }

        private void Server_MessageSent(string type, string message)
        {
            var handler = MessageReceived;
            if (handler != null)
            {
                handler(this, new MessageEventArgs((MessageType)Enum.Parse(typeof(MessageType), type), message));
            }
        }

        private void OnLoginSucceed()
        {
            var handler = LoginSucceed;
            if (handler != null)
            {
                handler(this, new PlayerEventArgs());
            }
        }

        private void OnError(Exception e)
        {
            var handler = ErrorHandler;
            if (handler != null)
            {
                handler(this, new GameCenterExceptionEventArgs(e));
            }
        }
    }
}
