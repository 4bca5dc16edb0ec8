/*
 * Keeps an on-screen event log and the rows of the highscore table as Text items in lists held by
 * Game1. A new-highscore event is logged through PrintEvent, and when isHighscores is set the
 * table is rebuilt from a storage query filtered by game type and, if showOwnScores is set, by the
 * signed-in player's gamertag.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace HyperShip
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        public class Text{
            public Vector2 Pos;
            public string Str;
            /// <summary>
            /// Starts opaque; PrintEvent lowers the alpha of older log entries.
            /// </summary>
            public Color Color = Color.White;
            public Text(Vector2 p, string s){
                Pos = p; Str = s;                
            }
        }

        void PrintEvent(string str){
            // Each older entry fades by 10 alpha per new event; an entry lasts through 25 later
            // events, ending at 255 - 250 = 5 before removal, so the byte never wraps.
            for (int i = 0;i < events.Count;i++)
                events[i].Color.A -= 10;
            // The new entry goes below the others: with 3 entries already logged it lands at y =
            // 80 + 3 * 20 = 140.
            Text text = new Text(new Vector2(400f, 80f + events.Count *20), str);
            events.Add(text);
            AddText(text);
            // At 26 entries the oldest is dropped and the rest move up 20, so the newest moves
            // from y 580 to 560 and spacing stays even.
            if (events.Count > 25){
                RemoveText(events[0]);
                events.RemoveAt(0);
                for (int i = 0; i < events.Count; i++) events[i].Pos.Y -= 20f;
            }
        }

        void st_NewHighscoreFound(object sender, Highscores2.HighscoreEventArgs e)
        {
            PrintEvent(string.Format("NewHighscoreFound {0} {1} {2} {3} {4} {5}",e.FromNetwork, e.Score.Gamertag,
                e.Score.Score, e.Score.Gametype, e.RankInGametype, e.RankInGamertag));

            if (isHighscores)
            {
                BuildHighscoreTexts();
            }
        }

        public void AddText(Text t){
            texts.Add(t);
        }
        public void RemoveText(Text t)
        {
            texts.Remove(t);
        }

        void BuildHighscoreTexts(){
            hiscoreText.Clear();
            Highscores2.Highscore[] queried;
            
            string name = "*Guest*";

            {
                // The slot for lastPlayerIndex can be empty, in which case the "*Guest*" name is
                // kept.
                var gamer = Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[lastPlayerIndex];
                if(gamer != null)
                    name = gamer.Gamertag;
            }
            if (!showOwnScores)
                queried = Highscores2.Storage.Instance.QueryHighscores(null, gametypes[gameTypeFilter], null, null, 100);
            else
                queried = Highscores2.Storage.Instance.QueryHighscores(name, gametypes[gameTypeFilter], null, null, 100);

            int index = 1;
            // startingDisplayScore is 1-based and at most ten rows are shown, stopping early at
            // the end of the results: a value of 11 shows indices 10 to 19, ranked 11 to 20.
            for (int i = startingDisplayScore - 1; i < startingDisplayScore + 9 && i < queried.Length; i++)
            {
                Highscores2.Highscore h = queried[i];
                // The rank is the overall position i + 1, not the row number; rows start at y =
                // 250 + 24 = 274.
                hiscoreText.Add(new Text(new Vector2(150f, 250 + 24 * index), (i + 1).ToString()));
                hiscoreText.Add(new Text(new Vector2(200f, 250 + 24 * index), h.Gamertag));
                hiscoreText.Add(new Text(new Vector2(450f, 250 + 24 * index), h.Score.ToString()));
                hiscoreText.Add(new Text(new Vector2(600f, 250 + 24 * index), h.Note));
                hiscoreText.Add(new Text(new Vector2(800f, 250 + 24 * index), h.Statistic.ToString()));
                hiscoreText.Add(new Text(new Vector2(950f, 250 + 24 * index), h.Date.ToShortDateString()));
                index++;
            }
        } 

 
    }
}
