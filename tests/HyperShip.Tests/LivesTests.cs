using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace HyperShip.Tests
{
    /// <summary>
    /// Playing the game to its ends: from the menu with the pads, into blocks and to wave ends.
    /// </summary>
    static class Flight
    {
        public static GameState State(GameDriver d)
        {
            return (GameState)d.Field("currentGameState");
        }

        public static Ships Ships(GameDriver d)
        {
            return (Ships)d.Field("currentShips");
        }

        public static Level Level(GameDriver d)
        {
            return (Level)d.Field("currentLevel");
        }

        /// <summary>
        /// From the main menu: New Game, down to the mode, A, each pad joins with A, Start.
        /// </summary>
        public static void NewGame(GameDriver d, GameState.GameMode mode, int players)
        {
            d.Tap(Buttons.A);
            d.WaitFor(GameState.GameStateType.GameMode);
            while (State(d).CurrentGameMode != mode)
                d.Tap(Buttons.DPadDown);
            d.Tap(Buttons.A);
            d.WaitFor(GameState.GameStateType.Join);
            for (int i = 0; i < players; i++)
                d.Tap(Buttons.A, i);
            d.Tap(Buttons.Start);
            d.WaitFor(GameState.GameStateType.NormalGame);
        }

        /// <summary>
        /// Pauses play with Start or Back.
        /// </summary>
        public static void Pause(GameDriver d, Buttons button)
        {
            d.Tap(button);
            d.WaitUntil(() => State(d).Paused, "the pause menu");
        }

        /// <summary>
        /// Once the ship can be hurt, moves the wave's next block onto it until it has crashed.
        /// </summary>
        public static void Crash(GameDriver d, int player)
        {
            d.WaitUntil(() => Ships(d)[player].CurrentStatus == Ship.Status.Alive && Ships(d)[player].InvunerableOnRespawnTimer <= 0,
                "ship " + player + " to fly unprotected");
            d.WaitUntil(() =>
            {
                Ship ship = Ships(d)[player];
                if (ship.CurrentStatus != Ship.Status.Alive)
                    return true;
                Blocks blocks = Level(d).Waves[Level(d).CurrentWave].CurrentBlocks;
                for (int i = blocks.LastInactiveBlock; i < blocks.ListOfBlocks.Count; i++)
                {
                    Block block = blocks.ListOfBlocks[i];
                    if (block.CurrentBlockStatus == Block.BlockStatus.Active)
                    {
                        block.Position = ship.Position + new Vector2((ship.Width - block.Width) / 2, (ship.Height - block.Height) / 2);
                        break;
                    }
                }
                return false;
            }, "ship " + player + " to crash");
        }

        /// <summary>
        /// Moves the camera to just before the end of the wave and waits for the next wave.
        /// </summary>
        public static void FlyToWaveEnd(GameDriver d)
        {
            Level level = Level(d);
            int wave = level.CurrentWave;
            float end = -(level.Waves[wave].LevelSize - 20);
            Camera camera = (Camera)d.Field("currentCamera");
            d.WaitUntil(() =>
            {
                if (level.CurrentWave != wave)
                    return true;
                if (camera.Position.Y > end)
                    camera.Position = new Vector2(camera.Position.X, end);
                return false;
            }, "the end of wave " + wave);
        }
    }

    /// <summary>
    /// Lives, revival, speed, waves, the trial's end, Coin Down, awardments.
    /// </summary>
    public class LivesTests
    {
        static Awardment Find(GameDriver d, AwardmentType type)
        {
            foreach (Awardment a in (Awardments)d.Field("currentAwardments"))
                if (a.CurrentAwardmentType == type) return a;
            return null;
        }

        [Fact]
        public void ShipsCrashAndRespawnWithALifeLessWhileTheWavesGoOnFaster()
        {
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                Flight.NewGame(d, GameState.GameMode.Normal, 1);
                Ship ship = Flight.Ships(d)[0];
                Assert.Equal(3, ship.Lives);
                d.WaitUntil(() => Program.LevelSpeed > 20f, "the level to speed up");

                // A crash stops the level; 1.5 s later the ship is back, blinking, a life less.
                Flight.Crash(d, 0);
                Assert.Equal(Ship.Status.Dead, ship.CurrentStatus);
                d.Frames(3);
                Assert.True(Program.LevelSpeed < 1f);
                d.WaitUntil(() => ship.CurrentStatus == Ship.Status.Alive, "the respawn");
                Assert.Equal(2, ship.Lives);
                Assert.True(ship.InvunerableOnRespawnTimer > 4f);

                // At the wave's end the next wave begins with a higher top speed, and a wave flown
                // without firing unlocks its awardment, whose banner then shows.
                Flight.FlyToWaveEnd(d);
                Level level = Flight.Level(d);
                Assert.Equal(1, level.CurrentWave);
                Assert.Equal(760f, level.MaxYSpeed);
                Assert.True(level.MaxSpeedIncreaseTimer > 0f);
                Awardment noFiring = Find(d, AwardmentType.NoFiring);
                d.WaitUntil(() => noFiring.Complete, "the awardment to unlock");
                Awardments awardments = (Awardments)d.Field("currentAwardments");
                Assert.True(awardments.AwardmentDisplayTimer > 4f);
                Assert.Equal(noFiring.AwardmentName, GameDriver.Get(awardments, "awardmentDisplayMessage"));
                Assert.True(awardments.NeedToSave);
                Assert.Equal(Ship.Status.Alive, ship.CurrentStatus);
                d.WaitUntil(() => ship.Position.Y > 0f, "the ship to come along to the new wave");
            }
        }

        [Fact]
        public void APlayerWithLivesRevivesAPartnerWhoseGameIsOver()
        {
            using (GameDriver d = GameDriver.StartAtMenu(2))
            {
                Flight.NewGame(d, GameState.GameMode.Normal, 2);
                Ship one = Flight.Ships(d)[0], two = Flight.Ships(d)[1];

                // Y with nobody to revive costs no life.
                d.Tap(Buttons.Y);
                d.Frames(3);
                Assert.Equal(3, one.Lives);

                // Player two has lost all lives before; the next crash ends player two's game only.
                two.Lives = 0;
                Flight.Crash(d, 1);
                d.WaitUntil(() => two.CurrentStatus == Ship.Status.GameOver, "player two's game over");
                Assert.False((bool)d.Field("isGameOver"));
                Assert.Equal(Ship.Status.Alive, one.CurrentStatus);

                // Player one gives a life: player two flies again at once, with none to spare.
                d.Tap(Buttons.Y);
                Assert.Equal(Ship.Status.Alive, two.CurrentStatus);
                Assert.Equal(0, two.Lives);
                Assert.Equal(2, one.Lives);
            }
        }

        [Fact]
        public void TheTrialEndsAfterItsWavesWithItsMessageAndTheFullVersionGoesOn()
        {
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                Flight.NewGame(d, GameState.GameMode.Normal, 1);
                Level level = Flight.Level(d);
                Flight.FlyToWaveEnd(d);
                Flight.FlyToWaveEnd(d);
                Assert.Equal(2, level.CurrentWave);
                Assert.Equal(0f, (float)d.Field("endMessageTimer"));
                Flight.FlyToWaveEnd(d);

                // After its waves the trial goes to the final wave and shows its end message, and
                // the Normal mode's awardment for them unlocks.
                Assert.Equal(10, level.CurrentWave);
                Assert.True((float)d.Field("endMessageTimer") > 6f);
                Assert.Equal(2, d.Field("maxWaves"));
                Assert.Equal(780f, level.MaxYSpeed);
                Awardment normalWaves = Find(d, AwardmentType.CompleteAllWaves);
                d.WaitUntil(() => normalWaves.Complete, "the awardment for the waves");

                // Bought: a Hardcore game flies on from the third wave to the fourth, and the
                // waves of the last game do not unlock its awardment.
                Guide.SetFullVersion(true);
                d.Tap(Buttons.Start);
                d.Tap(Buttons.DPadUp);
                d.Tap(Buttons.A);
                d.WaitFor(GameState.GameStateType.QuitConfirmation);
                d.Tap(Buttons.A);
                d.WaitFor(GameState.GameStateType.Menu);
                Flight.NewGame(d, GameState.GameMode.Hardcore, 1);
                Flight.FlyToWaveEnd(d);
                Flight.FlyToWaveEnd(d);
                Flight.FlyToWaveEnd(d);
                Assert.Equal(3, level.CurrentWave);
                Assert.Equal(0f, (float)d.Field("endMessageTimer"));
                Assert.False(Find(d, AwardmentType.CompleteAllHardCoreWaves).Complete);
            }
        }

        [Fact]
        public void CoinDownCountsTheCoinsDownAndKillsAtZero()
        {
            Guide.SetFullVersion(true);
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                Flight.NewGame(d, GameState.GameMode.CoinDown, 1);
                Ship ship = Flight.Ships(d)[0];
                Assert.InRange(ship.CurrentCoinCount, 97, 100);
                d.WaitUntil(() => ship.CurrentCoinCount < 95, "the coins to count down");

                // A crash costs 50 coins but no life, and the ship comes back with the rest.
                int before = ship.CurrentCoinCount;
                Flight.Crash(d, 0);
                Assert.InRange(ship.CurrentCoinCount, before - 55, before - 50);
                int left = ship.CurrentCoinCount;
                d.WaitUntil(() => ship.CurrentStatus == Ship.Status.Alive, "the respawn");
                Assert.Equal(3, ship.Lives);
                Assert.InRange(ship.CurrentCoinCount, left - 6, left);

                // Out of coins the ship is killed (not by a block: no crash counted), and with
                // lives left its game is over.
                ship.Coins = 2;
                ship.CurrentCoinCount = 2;
                d.WaitUntil(() => ship.CurrentStatus == Ship.Status.Dead, "the ship to run out of coins");
                Assert.Equal(1, ship.Deaths);
                Assert.Equal(0, ship.CurrentCoinCount);
                d.WaitUntil(() => (bool)d.Field("isGameOver"), "the game over");
                Assert.Equal(Ship.Status.GameOver, ship.CurrentStatus);
                Assert.Equal(3, ship.Lives);
            }
        }
    }
}
