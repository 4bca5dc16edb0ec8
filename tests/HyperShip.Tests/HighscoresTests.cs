/*
 * Exercises the Highscores2 Storage and Network components on bare Game objects, with no game loop
 * running. Each test adds scores through a Storage, counts the events it raises and checks what
 * QueryHighscores returns. The storage tests point XDG_DATA_HOME at a new temporary folder, so a
 * second Storage on another Game loads what the first one saved. The network test drives both
 * games by calling their components' Update by hand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Highscores2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace HyperShip.Tests
{
    public class HighscoresTests
    {
        /// <summary>
        /// Registers the two game types the tests use; a score under any other type, such as
        /// NormalReverse, is never returned by a query.
        /// </summary>
        static Storage NewStorage(Game game, bool trialMode)
        {
            Storage s = Storage.Attach(game, trialMode);
            s.AddGameType("Normal");
            s.AddGameType("CoinDown");
            return s;
        }

        /// <summary>
        /// The date is the score in minutes after midnight, so 300 gives 05:00, 400 gives 06:40 and
        /// 500 gives 08:20; the date filter below depends on this.
        /// </summary>
        static Highscore Score(string gamertag, string gametype, int score)
        {
            return new Highscore(new DateTime(2010, 1, 1).AddMinutes(score), gamertag, gametype, score, 1, "0");
        }

        [Fact]
        public void ScoresAreRankedFilteredRaisedSavedAndLoaded()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("hs-").FullName);
            using (Game game = new Game())
            using (Game other = new Game())
            {
                Storage s = NewStorage(game, false);
                List<HighscoreEventArgs> found = new List<HighscoreEventArgs>();
                int changed = 0, saved = 0, loaded = 0;
                s.NewHighscoreFound += (o, e) => found.Add(e);
                s.HighscoresChanged += (o, e) => changed++;
                s.SaveComplete += (o, e) => saved++;
                s.SetDevice(new StorageDevice());

                s.AddHighscore(Score("Ann", "Normal", 300), false);
                s.AddHighscore(Score("Bob", "Normal", 500), true);
                s.AddHighscore(Score("Ann", "Normal", 400), false);
                s.AddHighscore(Score("Ann", "CoinDown", 900), false);
                // NormalReverse is not registered, so this add raises no event: five adds give
                // four NewHighscoreFound and four HighscoresChanged.
                s.AddHighscore(Score("Ann", "NormalReverse", 999), false);

                Assert.Equal(new[] { 500, 400, 300 }, Array.ConvertAll(s.QueryHighscores(null, "Normal", null, null, 100), h => h.Score));
                Assert.Equal(new[] { 400, 300 }, Array.ConvertAll(s.QueryHighscores("Ann", "Normal", null, null, 100), h => h.Score));
                Assert.Single(s.QueryHighscores(null, "Normal", null, null, 1));
                Assert.Empty(s.QueryHighscores(null, "NormalReverse", null, null, 100));
                Assert.Equal(4, found.Count);
                Assert.Equal(4, changed);
                Assert.False(found[2].FromNetwork);
                // found[2] is Ann's 400. It ranks second in Normal behind Bob's 500 and first
                // among Ann's own scores.
                Assert.Equal(2, found[2].RankInGametype);
                Assert.Equal(1, found[2].RankInGamertag);
                // Filtering from 06:00 keeps 400 (06:40) and 500 (08:20) and drops 300 (05:00).
                Assert.Equal(2, s.QueryHighscores(null, "Normal", new DateTime(2010, 1, 1, 6, 0, 0), null, 100).Length);

                // Two calls in a row, with no score added between them, raise only one
                // SaveComplete.
                s.MaybeAutosave();
                s.MaybeAutosave();
                Assert.Equal(1, saved);

                // Shares the same XDG_DATA_HOME, so this Storage reads the file the first one
                // saved.
                Storage t = NewStorage(other, false);
                t.LoadComplete += (o, e) => loaded++;
                t.SetDevice(new StorageDevice());
                // Each call raises LoadComplete, giving two, yet the three Normal scores come back
                // only once.
                t.StartLoading();
                t.StartLoading();
                Highscore[] back = t.QueryHighscores(null, "Normal", null, null, 100);
                Assert.Equal(new[] { 500, 400, 300 }, Array.ConvertAll(back, h => h.Score));
                Assert.Equal("Bob", back[0].Gamertag);
                Assert.Equal(new DateTime(2010, 1, 1).AddMinutes(500), back[0].Date);
                Assert.Single(t.QueryHighscores(null, "CoinDown", null, null, 100));
                Assert.Equal(2, loaded);
            }
        }

        [Fact]
        public void NothingIsSavedInTrialMode()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("hs-").FullName);
            using (Game game = new Game())
            {
                // In trial mode MaybeAutosave writes nothing. After TrialMode is cleared, the next
                // call saves Highscores.sav into the Highscores2 container.
                Storage s = NewStorage(game, true);
                int saved = 0;
                s.SaveComplete += (o, e) => saved++;
                StorageDevice device = new StorageDevice();
                s.SetDevice(device);
                s.AddHighscore(Score("Ann", "Normal", 300), false);
                s.MaybeAutosave();
                Assert.Equal(0, saved);
                s.TrialMode = false;
                s.MaybeAutosave();
                Assert.Equal(1, saved);
                using (StorageContainer c = device.OpenContainer("Highscores2"))
                    Assert.True(File.Exists(Path.Combine(c.Path, "Highscores.sav")));
            }
        }

        /// <summary>
        /// Stands in for the game loop by updating every component with an empty GameTime; the cast
        /// assumes each component is a GameComponent.
        /// </summary>
        static void Update(params Game[] games)
        {
            foreach (Game g in games)
                foreach (IGameComponent c in g.Components)
                    ((GameComponent)c).Update(new GameTime());
        }

        [Fact]
        public void TwoGamesShareTheirOnlineScoresButNotInTrialMode()
        {
            using (Game a = new Game())
            using (Game b = new Game())
            {
                Storage sa = NewStorage(a, false), sb = NewStorage(b, false);
                Network na = Network.Attach(a), nb = Network.Attach(b);
                List<HighscoreEventArgs> seenByB = new List<HighscoreEventArgs>();
                sb.NewHighscoreFound += (o, e) => seenByB.Add(e);
                // B ends up with only this 700 score, not the 100 added with false below.
                sa.AddHighscore(Score("Ann", "Normal", 700), true);
                sa.AddHighscore(Score("Ann", "Normal", 100), false);
                try
                {
                    // While both networks are still in trial mode, ten rounds of updates carry no
                    // score across.
                    na.ShareSomeHighscores();
                    nb.ShareSomeHighscores();
                    for (int i = 0; i < 10; i++)
                        Update(a, b);
                    Assert.Empty(seenByB);

                    na.TrialMode = false;
                    nb.TrialMode = false;
                    for (int i = 0; i < 10; i++)
                        Update(a, b);
                    Highscore[] atB = sb.QueryHighscores(null, "Normal", null, null, 100);
                    Assert.Single(atB);
                    Assert.Equal(700, atB[0].Score);
                    Assert.Equal("Ann", atB[0].Gamertag);
                    Assert.True(Assert.Single(seenByB).FromNetwork);
                }
                finally
                {
                    // Runs in finally so both networks are shut down even when an assert fails.
                    na.ExitingGame();
                    nb.ExitingGame();
                }
            }
        }
    }
}
