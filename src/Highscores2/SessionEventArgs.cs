using System;

namespace Highscores2
{
    /// <summary>
    /// Represents an event that has occured during a NetworkSession (host a game, find a game)
    /// has completed.
    /// </summary>
    public class SessionEstablishedEventArgs : EventArgs
    {
        /// <summary>
        /// The session object, client or server
        /// </summary>
        public Microsoft.Xna.Framework.Net.NetworkSession Session = null;
    }
    /// <summary>
    /// Represents an event raised when a user joins or leaves a NetworkSession
    /// </summary>
    public class GamerEventArgs : EventArgs
    {
        /// <summary>
        /// The Gamer object that is adding to a NetworkSession
        /// </summary>
        public Microsoft.Xna.Framework.GamerServices.Gamer Gamer = null;

        /// <summary>
        /// If the Gamer has joined the session, then it's true, if the user has left, it's false
        /// </summary>
        public bool Joined = false;
    }
}
