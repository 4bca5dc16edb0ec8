using System;

namespace Highscores2
{
    /// <summary>
    /// One score in a game type's table.
    /// </summary>
    public class Highscore
    {
        private DateTime date;
        private string gamertag;
        private string gametype;
        private int score;
        private int statistic;
        private string note;

        public Highscore(DateTime date, string gamertag, string gametype, int score, int statistic, string note)
        {
            this.date = date;
            this.gamertag = gamertag;
            this.gametype = gametype;
            this.score = score;
            this.statistic = statistic;
            this.note = note;
        }

        /// <summary>
        /// An empty score, to be filled by Marshal from a file or a packet.
        /// </summary>
        internal Highscore()
        {
        }

        public DateTime Date { get { return date; } }
        public string Gamertag { get { return gamertag; } }
        public string Gametype { get { return gametype; } }
        public int Score { get { return score; } }
        public int Statistic { get { return statistic; } }
        public string Note { get { return note; } }

        /// <summary>
        /// Reads or writes every field, in this order, through m.
        /// </summary>
        internal void Marshal(Marshal m)
        {
            m.Marshal("Date", ref date);
            m.Marshal("Gamertag", ref gamertag);
            m.Marshal("Gametype", ref gametype);
            m.Marshal("Score", ref score);
            m.Marshal("Statistic", ref statistic);
            m.Marshal("Note", ref note);
        }

        /// <summary>
        /// True when every field of other is the same as this one's.
        /// </summary>
        internal bool SameAs(Highscore other)
        {
            return date == other.date && gamertag == other.gamertag && gametype == other.gametype
                && score == other.score && statistic == other.statistic && note == other.note;
        }
    }
}
