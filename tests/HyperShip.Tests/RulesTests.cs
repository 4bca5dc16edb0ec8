/*
 * Each test starts the game with GameDriver at the menu and drives it with simulated pad taps and
 * holds. It reads private game objects through the driver's Field lookup and reads or sets
 * Program's statics directly. The tests check star motion against the level speed, fun-mode
 * toggling on the GameMode screen, clamping at both ends of the volume steps, the asteroid's
 * circle collision and debris spread, and that each wave matches its text file. The values checked
 * come from the running game or from the wave files themselves, so the expected numbers follow the
 * data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace HyperShip.Tests
{
    /// <summary>
    /// The rules the stars, the volume steps, the wave files, collisions and explosions carry.
    /// </summary>
    public class RulesTests
    {
        [Fact]
        public void TheStarsFollowTheLevelSpeed()
        {
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                Flight.NewGame(d, GameState.GameMode.Normal, 1);
                // The star list is read again after the pause, and the positions copied into
                // before are matched to it by index.
                List<Particle> stars = ((Stars)d.Field("currentStars")).ListOfStars;
                // Waiting past 100 makes sure the stars are already moving before their positions
                // are copied.
                d.WaitUntil(() => Program.LevelSpeed > 100f, "the level to speed up");
                // Only the Y values are copied, so the later comparison is against numbers fixed
                // at this moment.
                float[] before = Array.ConvertAll(stars.ToArray(), s => s.Position.Y);
                float speed = Program.LevelSpeed;
                // This wait makes time pass and the speed change between the copy and the pause;
                // with 102 captured, it ends once the speed passes 107.
                d.WaitUntil(() => Program.LevelSpeed > speed + 5f, "the level to speed up more");

                // Paused, the speed holds still: every star has it, and each moved down meanwhile
                // unless it left the bottom and came back in at the top.
                Flight.Pause(d, Buttons.Start);
                int moved = 0;
                for (int i = 0; i < stars.Count; i++)
                {
                    // Each star's speed must be exactly straight down at the current level speed,
                    // with no sideways part.
                    Assert.Equal(new Vector2(0f, Program.LevelSpeed), stars[i].Speed);
                    if (stars[i].Position.Y > before[i]) moved++;
                }
                // More than half, not all, because a wrapped star now has a smaller Y; with 101
                // stars, 101 / 2 is 50, so at least 51 must have moved down.
                Assert.True(moved > stars.Count / 2, moved + " stars moved down");
            }
        }

        [Fact]
        public void TheFunStarsToggleOnlyOnceUnlocked()
        {
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                Stars stars = (Stars)d.Field("currentStars");
                // LeftShoulder toggles the fun stars only on the GameMode screen that New Game
                // opens.
                d.Choose(MenuOption.NewGame, GameState.GameStateType.GameMode);
                d.Tap(Buttons.LeftShoulder);
                // Before the unlock, a tap must leave fun mode off.
                Assert.False(stars.EnableFunMode);

                // Catching the Fun Sloth unlocks them.
                Program.FunModeUnlocked = true;
                d.Tap(Buttons.LeftShoulder);
                Assert.True(stars.EnableFunMode);
                d.Tap(Buttons.LeftShoulder);
                // Each tap after the unlock flips the flag, so a second tap turns it off again.
                Assert.False(stars.EnableFunMode);
            }
        }

        [Fact]
        public void TheVolumeStepsStopAtOffAndFive()
        {
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                Music music = (Music)d.Field("currentMusic");
                // On the Options screen the selected row starts at sound-effect volume, which Left
                // and Right change.
                d.Choose(MenuOption.Options, GameState.GameStateType.Options);
                d.HoldUntil(Buttons.DPadLeft, () => music.CurrentSoundEffectVolumeLevel == Music.VolumeLevel.Off, "Off");
                // Once Off is reached, one more Left tap checks that the level stays at Off and
                // does not wrap round.
                d.Tap(Buttons.DPadLeft);
                Assert.Equal(Music.VolumeLevel.Off, music.CurrentSoundEffectVolumeLevel);

                // Down moves to the music volume row.
                d.Tap(Buttons.DPadDown);
                d.HoldUntil(Buttons.DPadRight, () => music.CurrentMusicVolumeLevel == Music.VolumeLevel.Five, "Five");
                d.Tap(Buttons.DPadRight);
                Assert.Equal(Music.VolumeLevel.Five, music.CurrentMusicVolumeLevel);
                // Music level Five is applied as MediaPlayer.Volume 1.
                Assert.Equal(1f, MediaPlayer.Volume);
            }
        }

        [Fact]
        public void AnAsteroidHitsWhatCoversItsCentreAndItsDebrisScatters()
        {
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                // The second wave is searched for the first block that collides by circle; Find
                // gives null if that wave has none.
                Block asteroid = Flight.Level(d).Waves[1].CurrentBlocks.ListOfBlocks.Find(b => b.UseCircle);
                Circle circle = asteroid.CollissionCircle;
                Point centre = new Point((int)circle.Center.X, (int)circle.Center.Y);

                // A ship over the asteroid's centre is hit; one past its round edge, in the corner
                // of its square, is not.
                Assert.True(circle.Intersects(new Rectangle(centre.X - 32, centre.Y - 32, 64, 64)));
                // This square covers from 60 pixels above and left of Position to 4 pixels past
                // it.
                Assert.False(circle.Intersects(new Rectangle((int)asteroid.Position.X - 60, (int)asteroid.Position.Y - 60, 64, 64)));

                // The debris starts spread around the hit, each particle within its kind's spread.
                asteroid.CurrentParticles.StartExplosion(new Vector2(640, 360));
                List<Particle> debris = asteroid.CurrentParticles.ListOfParticles;
                // Some particle must sit off the hit point on each axis, so the debris is not all
                // stacked in one spot.
                Assert.Contains(debris, p => p.Position.X != 640);
                Assert.Contains(debris, p => p.Position.Y != 360);
                // Each particle is bounded by half its own spread; a spread of 100 allows X from
                // 590 to 690.
                Assert.All(debris, p => Assert.InRange(p.Position.X, 640 - p.SpreadXDistance / 2, 640 + p.SpreadXDistance / 2));
                Assert.All(debris, p => Assert.InRange(p.Position.Y, 360 - p.SpreadYDistance / 2, 360 + p.SpreadYDistance / 2));
            }
        }

        [Fact]
        public void AWaveFileLoadsItsBlocksAndItems()
        {
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                List<Wave> waves = ((Level)d.Field("currentLevel")).Waves;
                // Eleven waves, read from Wave0.txt through Wave10.txt.
                Assert.Equal(11, waves.Count);
                for (int n = 0; n < waves.Count; n++)
                {
                    // Wave n + 1 is read from Wave<n>.txt: blocks, "*END*", items; "-" starts a comment.
                    List<string[]> blocks = new List<string[]>(), items = new List<string[]>();
                    // into is the list that takes the next line; the first *END* switches it to
                    // items, and a second sets it to null, so every later line is ignored.
                    List<string[]> into = blocks;
                    foreach (string line in File.ReadAllLines(Path.Combine(StorageContainer.TitleLocation, "Waves", "Wave" + n + ".txt")))
                    {
                        if (line == "*END*") into = into == blocks ? items : null;
                        else if (line.Length > 0 && line[0] != '-' && into != null) into.Add(line.Split(','));
                    }

                    // Each section must give exactly one block or item per non-empty, non-comment
                    // line.
                    Assert.Equal(blocks.Count, waves[n].CurrentBlocks.ListOfBlocks.Count);
                    Assert.Equal(items.Count, waves[n].CurrentItems.ListOfItems.Count);
                    for (int i = 0; i < blocks.Count; i++)
                    {
                        Block block = waves[n].CurrentBlocks.ListOfBlocks[i];
                        // Block columns are type, X, Y and horizontal speed, in that order.
                        Assert.Equal((Block.BlockType)int.Parse(blocks[i][0]), block.CurrentBlockType);
                        Assert.Equal(new Vector2(int.Parse(blocks[i][1]), int.Parse(blocks[i][2])), block.Position);
                        // BlockID is the block's place in the file's order, starting at 0.
                        Assert.Equal(i, block.BlockID);
                        // The downward speed is not read from the file. It follows from the type:
                        // SpaceBees fall at 50, the three deflectors at 25, and all others at 0.
                        // So a SpaceBees line with speed -30 gives (-30, 50).
                        float down = block.CurrentBlockType == Block.BlockType.SpaceBees ? 50
                            : block.CurrentBlockType == Block.BlockType.DeflectorRed || block.CurrentBlockType == Block.BlockType.DeflectorGreen
                            || block.CurrentBlockType == Block.BlockType.DeflectorBlue ? 25 : 0;
                        Assert.Equal(new Vector2(int.Parse(blocks[i][3]), down), block.Speed);
                    }
                    for (int i = 0; i < items.Count; i++)
                    {
                        Item item = waves[n].CurrentItems.ListOfItems[i];
                        // Item columns are type, X and Y.
                        Assert.Equal((ItemType)int.Parse(items[i][0]), item.CurrentItemType);
                        Assert.Equal(new Vector2(int.Parse(items[i][1]), int.Parse(items[i][2])), item.Position);
                    }
                }
            }
        }
    }
}
