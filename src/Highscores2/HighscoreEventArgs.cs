using System;

namespace Highscores2
{
    /// <summary>
    /// Tells about a score that has been ranked into its game type's table.
    /// </summary>
    public class HighscoreEventArgs : EventArgs
    {
        /// <summary>
        /// True when the score came from another machine, false when it was added here
        /// </summary>
        public bool FromNetwork = false;

        /// <summary>
        /// The score
        /// </summary>
        public Highscore Score = null;

        /// <summary>
        /// Its place in its game type's table, 1 for the best
        /// </summary>
        public int RankInGametype = 0;

        /// <summary>
        /// Its place among the same gamertag's scores in that table, 1 for the best
        /// </summary>
        public int RankInGamertag = 0;
    }
}
