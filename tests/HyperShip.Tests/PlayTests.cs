using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace HyperShip.Tests
{
    public class PlayTests
    {
        /// <summary>
        /// Points a ship earns for each pixel the level scrolls, at speed multiplier 1.
        /// </summary>
        const float PointsAPixel = 0.15f;

        [Fact]
        public void ShipFliesShootsDestroysABlockAndCollectsCoins()
        {
            using (GameDriver d = StartPlaying(GameState.GameMode.Normal))
            {
                Ship ship = PlayerShip(d);
                Wave wave = CurrentWave(d);
                float startX = ship.Position.X;

                // The stick flies the ship right into the lane of the first coins and a sand block.
                d.Pads[0].SetLeftStick(new Vector2(0.5f, 0));
                d.WaitUntil(() => ship.Position.X >= 585, "the ship to fly right");
                d.Pads[0].SetLeftStick(Vector2.Zero);
                Assert.True(ship.Position.X > startX + 200);
                Block block = wave.CurrentBlocks.ListOfBlocks.Find(b => b.CurrentBlockType == Block.BlockType.GreenSand);
                Assert.True(block.Position.X < ship.Position.X + ship.Width && block.Position.X + block.Width > ship.Position.X);

                Item coin = wave.CurrentItems.ListOfItems.Find(i => i.CurrentItemType == ItemType.YellowCoin);
                d.WaitUntil(() => !coin.Active && ship.Coins > 0, "the ship to collect a coin");

                // Holding A fires a volley of two lasers again and again until one destroys the block.
                float before = 0;
                TimeSpan time = TimeSpan.Zero;
                d.Pads[0].Press(Buttons.A);
                d.WaitUntil(() =>
                {
                    float score = ship.Score;
                    TimeSpan now = GameTime(d);
                    if (block.CurrentBlockStatus == Block.BlockStatus.Active)
                    {
                        before = score;
                        time = now;
                        return false;
                    }
                    return true;
                }, "a shot to destroy the block");
                d.Pads[0].Release(Buttons.A);
                NextFrames(d);

                Assert.True(block.Position.Y + block.Height < ship.Position.Y, "the block was destroyed ahead of the ship");
                Assert.Equal(Ship.Status.Alive, ship.CurrentStatus);
                AssertGained(d, block.Points, ship.Score - before, time);
                Flight.Pause(d, Buttons.Start);
            }
        }

        [Fact]
        public void CoinsScoreTimesTheMultiplierAndFirstWavePowerUpsTakeEffect()
        {
            using (GameDriver d = StartPlaying(GameState.GameMode.Normal))
            {
                Ship ship = PlayerShip(d);
                Camera camera = (Camera)d.Field("currentCamera");

                // Flying scores for the distance scrolled.
                d.WaitUntil(() => Program.LevelSpeed > 200, "the level to speed up");
                float score = ship.Score;
                float cameraY = camera.Position.Y;
                TimeSpan time = GameTime(d);
                d.WaitUntil(() => GameTime(d) > time + TimeSpan.FromSeconds(1), "a second of play");
                Assert.InRange((ship.Score - score) / (PointsAPixel * (cameraY - camera.Position.Y)), 0.9f, 1.1f);

                // Slow down halves the speed.
                float speed = Program.LevelSpeed;
                time = GameTime(d);
                Collect(d, ItemType.SlowDown, 0);
                Assert.InRange(Program.LevelSpeed, speed / 2, speed / 2 + 50 * (Seconds(d, time) + 0.05f));

                // A coin scores its points times the multiplier. The hundredth raises the
                // multiplier and is scored at the old rate; the multiplier stops at 5.
                Collect(d, ItemType.YellowCoin, 50);
                Assert.Equal(1, ship.Coins);
                Assert.Equal(1, ship.CurrentCoinCount);
                ship.CurrentCoinCount = 99;
                Collect(d, ItemType.YellowCoin, 50);
                Assert.Equal(2, ship.CoinScoreMultipler);
                Assert.Equal(0, ship.CurrentCoinCount);
                Collect(d, ItemType.RedCoin, 2 * 300);
                Assert.Equal(3, ship.Coins);
                Assert.Equal(1, ship.CurrentCoinCount);
                ship.CoinScoreMultipler = 5;
                ship.CurrentCoinCount = 99;
                Collect(d, ItemType.YellowCoin, 5 * 50);
                Assert.Equal(5, ship.CoinScoreMultipler);

                Collect(d, ItemType.Shield, 0);
                Assert.True(ship.HasShield);

                // With power shot, A fires one power shot from the ship's middle instead of two lasers.
                Collect(d, ItemType.PowerShot, 0);
                Assert.InRange(ship.PowerShotTimer, 19, 20);
                d.Pads[0].Press(Buttons.A);
                d.WaitUntil(() => ship.CurrentShots.ListOfShots.Exists(s => s.CurrentShotStatus == ShotStatus.Active), "a shot");
                d.Pads[0].Release(Buttons.A);
                foreach (Shot shot in ship.CurrentShots.ListOfShots.FindAll(s => s.CurrentShotStatus == ShotStatus.Active))
                {
                    Assert.Equal(ShotType.PowerShot, shot.CurrentShotType);
                    Assert.Equal(ship.Position.X + ship.Width / 2 - 20, shot.Position.X);
                }
                Flight.Pause(d, Buttons.Start);
            }
        }

        [Fact]
        public void LaterPowerUpsTakeEffect()
        {
            using (GameDriver d = StartPlaying(GameState.GameMode.Practice, 1))
            {
                Ship ship = PlayerShip(d);
                Level level = (Level)d.Field("currentLevel");
                Camera camera = (Camera)d.Field("currentCamera");
                Blocks blocks = CurrentWave(d).CurrentBlocks;

                // The left trigger held spends one bomb a second, also with no block in reach.
                ship.DestroyAllBombs = 2;
                d.Pads[0].SetTriggers(1f, 0f);
                d.WaitUntil(() => ship.DestroyAllBombs < 2, "the trigger to fire a bomb");
                d.Frames(10);
                d.Pads[0].SetTriggers(0f, 0f);
                Assert.Equal(1, ship.DestroyAllBombs);
                ship.DestroyAllBombs = 0;

                Collect(d, ItemType.GreenCoin, 2000);
                Assert.Equal(1, ship.GreenCoinCount);
                Assert.Equal(1, ship.CurrentCoinCount);

                // Invincible: flying into a block destroys it, and the ship lives on.
                Collect(d, ItemType.Invinsible, 0);
                Assert.InRange(ship.InvinsibleTimer, 12, 13);
                Block block = blocks.ListOfBlocks.Find(b => b.CurrentBlockType == Block.BlockType.Green);
                d.Pads[0].SetLeftStick(new Vector2(0.5f, 0));
                d.WaitUntil(() => ship.Position.X + ship.Width / 2 >= block.Position.X + 8, "the ship to fly right");
                d.Pads[0].SetLeftStick(Vector2.Zero);

                Collect(d, ItemType.MaxSpeed, 0);
                Assert.InRange(Program.LevelSpeed, level.MaxYSpeed - 1, level.MaxYSpeed + 1);

                d.WaitUntil(() => block.CurrentBlockStatus == Block.BlockStatus.Inactive || ship.CurrentStatus != Ship.Status.Alive, "the ship to reach the block");
                Assert.Equal(Ship.Status.Alive, ship.CurrentStatus);
                Assert.Equal(Block.BlockStatus.Inactive, block.CurrentBlockStatus);

                // Destroy all gives a bomb; B blows up the blocks ahead and scores them.
                Collect(d, ItemType.DestroyAll, 0);
                Assert.Equal(1, ship.DestroyAllBombs);
                Block[] row = blocks.ListOfBlocks.FindAll(b => b.Position.Y == -3700).ToArray();
                d.WaitUntil(() => camera.Position.Y < -3700 + 1160 - 20, "the next row of blocks to come within reach");
                float score = ship.Score;
                TimeSpan time = GameTime(d);
                d.Tap(Buttons.B);
                NextFrames(d);
                Assert.Equal(0, ship.DestroyAllBombs);
                int points = 0;
                foreach (Block b in row)
                {
                    Assert.Equal(Block.BlockStatus.Inactive, b.CurrentBlockStatus);
                    points += b.Points;
                }
                AssertGained(d, points, ship.Score - score, time);
                Flight.Pause(d, Buttons.Start);
            }

            using (GameDriver d = StartPlaying(GameState.GameMode.Practice, 9))
            {
                Ship ship = PlayerShip(d);
                Assert.False(Program.FunModeUnlocked);
                Collect(d, ItemType.FunSloth, 10000);
                Assert.True(ship.CollectedSloth);
                Assert.True(Program.FunModeUnlocked);
                Flight.Pause(d, Buttons.Start);
            }
        }

        /// <summary>
        /// Plays from the main menu through New Game, the mode, joining with A and Start.
        /// Practice (full version) starts on the given wave, which the test lets count as reached.
        /// </summary>
        static GameDriver StartPlaying(GameState.GameMode mode, int practiceWave = 0)
        {
            if (mode == GameState.GameMode.Practice)
                Guide.SetFullVersion(true);
            GameDriver d = GameDriver.StartAtMenu();
            d.Choose(MenuOption.NewGame, GameState.GameStateType.GameMode);
            if (mode == GameState.GameMode.Practice)
            {
                Level level = (Level)d.Field("currentLevel");
                level.HighestWave = 9;
                d.Tap(Buttons.DPadUp);
                while (level.CurrentWave != practiceWave)
                    d.Tap(practiceWave > 4 ? Buttons.DPadLeft : Buttons.DPadRight);
            }
            Assert.Equal(mode, ((GameState)d.Field("currentGameState")).CurrentGameMode);
            d.Tap(Buttons.A);
            d.WaitFor(GameState.GameStateType.Join);
            d.Tap(Buttons.A);
            d.Tap(Buttons.Start);
            d.WaitFor(GameState.GameStateType.NormalGame);
            return d;
        }

        /// <summary>
        /// Moves the first waiting item of the type onto the ship (sorting the wave's items, which
        /// the game keeps in order), waits until the ship collects it and checks the points it gave.
        /// </summary>
        static void Collect(GameDriver d, ItemType type, int points)
        {
            Ship ship = PlayerShip(d);
            Items items = CurrentWave(d).CurrentItems;
            Item item = items.ListOfItems.Find(i => i.Active && i.CurrentItemType == type);
            float score = ship.Score;
            TimeSpan time = GameTime(d);
            item.Position = ship.Position;
            items.SortItems();
            d.WaitUntil(() => !item.Active, "the ship to collect " + type);
            NextFrames(d);
            AssertGained(d, points, ship.Score - score, time);
        }

        /// <summary>
        /// Checks a score gain since the given game time: the points plus at most what flying
        /// at top speed adds in that time.
        /// </summary>
        static void AssertGained(GameDriver d, int points, float gained, TimeSpan since)
        {
            Level level = (Level)d.Field("currentLevel");
            float flying = PointsAPixel * level.MaxYSpeed * PlayerShip(d).SpeedScoreMultiplier * (Seconds(d, since) + 0.05f);
            Assert.InRange(gained, points, points + flying);
        }

        /// <summary>
        /// Waits until the game has run a few more updates.
        /// </summary>
        static void NextFrames(GameDriver d)
        {
            TimeSpan time = GameTime(d);
            d.WaitUntil(() => GameTime(d) > time + TimeSpan.FromSeconds(0.04), "more updates");
        }

        static float Seconds(GameDriver d, TimeSpan since)
        {
            return (float)(GameTime(d) - since).TotalSeconds;
        }

        static TimeSpan GameTime(GameDriver d)
        {
            return ((GameTime)d.Field("gameTimeForThreads")).TotalGameTime;
        }

        static Ship PlayerShip(GameDriver d)
        {
            return ((Ships)d.Field("currentShips"))[0];
        }

        static Wave CurrentWave(GameDriver d)
        {
            Level level = (Level)d.Field("currentLevel");
            return level.Waves[level.CurrentWave];
        }
    }
}
