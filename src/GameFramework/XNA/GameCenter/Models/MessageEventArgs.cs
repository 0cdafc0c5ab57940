using System;

namespace MelraRel.Android.GameFramework.XNA.GameCenter.Models
{
    /// <summary>
    /// Args of GameCenterManager.MessageReceived: a message the game center server sent.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(MessageType type, string message)
        {
            Type = type;
            Message = message;
        }

        public MessageType Type { get; private set; }

        public string Message { get; private set; }
    }
}
