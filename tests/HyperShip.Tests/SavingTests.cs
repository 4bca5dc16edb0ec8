/*
 * Each persistence test plays one session from the menu and leaves the game through its menus. It
 * then starts a second GameDriver on the same data folder and checks what the game loaded from it.
 * Private fields of the game and of the audio and component objects are read or set through
 * GameDriver's Field, Get and Set. The full-version flag and signed-in gamers are set through
 * Guide and SignedInGamer before a driver starts. The score-sharing test runs no second session
 * and only waits for the Network component to open one.
 */
using Highscores2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace HyperShip.Tests
{
    /// <summary>
    /// What is kept on the storage device (awardments, options, highest wave, gamer
    /// lists, high scores) and score sharing; each is played with the pads from the title screen.
    /// </summary>
    public class SavingTests
    {
        /// <summary>
        /// Reads the first entry of the private _volume array of the game's Default audio category,
        /// the value the options screen sets for sound effects.
        /// </summary>
        static float SoundEffectVolume(GameDriver d)
        {
            AudioCategory category = ((AudioEngine)d.Field("audioEngine")).GetCategory("Default");
            return ((float[])GameDriver.Get(category, "_volume"))[0];
        }

        [Fact]
        public void AwardmentsAreListedScrolledSavedAndLoaded()
        {
            string folder;
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                // The folder is kept so the second driver loads the data this session saves.
                folder = d.DataFolder;
                Flight.NewGame(d, GameState.GameMode.Normal, 1);
                // A giant asteroid destroyed in front of the ship is luck; the game raises this flag then.
                Awardments awardments = (Awardments)d.Field("currentAwardments");
                // The flag is set directly, so no asteroid has to be flown into place.
                awardments.GiantAsteroidDestroyed = true;
                // So is flying into the Fun Sloth; the item sets this on the ship that caught it.
                ((Ships)d.Field("currentShips"))[0].CollectedSloth = true;
                Awardment giant = null, sloth = null;
                foreach (Awardment a in awardments)
                {
                    if (a.CurrentAwardmentType == AwardmentType.DestroyGiantAsteroid) giant = a;
                    if (a.CurrentAwardmentType == AwardmentType.FunSloth) sloth = a;
                }
                // The running game turns the flags into completed awardments on its own updates,
                // so the test waits instead of asserting at once.
                d.WaitUntil(() => giant.Complete && sloth.Complete, "the awardments to unlock");

                // Pause, Quit (up from Resume), confirm: the awardments are saved.
                Flight.Pause(d, Buttons.Start);
                d.Tap(Buttons.DPadUp);
                d.Tap(Buttons.A);
                d.WaitFor(GameState.GameStateType.QuitConfirmation);
                d.Tap(Buttons.A);
                // Back at Menu, the game is exited through the menu so this driver shuts down only
                // after the save.
                d.WaitFor(GameState.GameStateType.Menu);
                d.ExitThroughMenu();
            }
            // A new game on the same folder must load the saved state.
            using (GameDriver d = GameDriver.StartAtMenu(1, folder))
            {
                Awardments awardments = (Awardments)d.Field("currentAwardments");
                // Exactly the two flagged awardments must be complete; every other one must be
                // incomplete.
                foreach (Awardment a in awardments)
                    Assert.Equal(a.CurrentAwardmentType == AwardmentType.DestroyGiantAsteroid
                        || a.CurrentAwardmentType == AwardmentType.FunSloth, a.Complete);
                // The saved Fun Sloth unlocks the fun stars again.
                Assert.True(Program.FunModeUnlocked);

                d.Choose(MenuOption.Awardments, GameState.GameStateType.Awardments);
                Assert.Equal(0, d.Field("awardmentScrollPosition"));
                d.Tap(Buttons.DPadDown);
                // Each Down tap scrolls the list by five rows.
                Assert.Equal(5, d.Field("awardmentScrollPosition"));
                // Holding down pages on and stops with the last five rows showing.
                d.HoldUntil(Buttons.DPadDown, () => (int)d.Field("awardmentScrollPosition") == awardments.Count - 5, "the last page");
                d.Tap(Buttons.DPadDown);
                Assert.Equal(awardments.Count - 5, d.Field("awardmentScrollPosition"));
                d.Tap(Buttons.DPadUp);
                // Up scrolls back by five; with 23 awardments, the last page starts at 18 and Up
                // gives 13.
                Assert.Equal(awardments.Count - 10, d.Field("awardmentScrollPosition"));
                d.Tap(Buttons.B);
                d.WaitFor(GameState.GameStateType.Menu);
            }
        }

        [Fact]
        public void OptionsChangeAndAreAppliedSavedAndLoaded()
        {
            string folder;
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                folder = d.DataFolder;
                Music music = (Music)d.Field("currentMusic");
                d.Choose(MenuOption.Options, GameState.GameStateType.Options);
                d.Tap(Buttons.DPadLeft);
                // One Left tap must land on Two, which is applied to the Default category as 0.5.
                Assert.Equal(Music.VolumeLevel.Two, music.CurrentSoundEffectVolumeLevel);
                Assert.Equal(0.5f, SoundEffectVolume(d));
                d.Tap(Buttons.DPadDown);
                d.Tap(Buttons.DPadRight);
                // On the music row, one Right tap must give Three, applied to MediaPlayer as 0.5.
                Assert.Equal(Music.VolumeLevel.Three, music.CurrentMusicVolumeLevel);
                Assert.Equal(0.5f, MediaPlayer.Volume);
                d.Tap(Buttons.DPadDown);
                // The third row is rumble, and Left turns it off.
                d.Tap(Buttons.DPadLeft);
                Assert.False(((GameState)d.Field("currentGameState")).EnableRumble);
                d.Tap(Buttons.B);
                d.WaitFor(GameState.GameStateType.Menu);
                // Leaving Options and then exiting the game both come before the restart that
                // checks the values.
                d.ExitThroughMenu();
            }
            using (GameDriver d = GameDriver.StartAtMenu(1, folder))
            {
                Music music = (Music)d.Field("currentMusic");
                Assert.Equal(Music.VolumeLevel.Two, music.CurrentSoundEffectVolumeLevel);
                Assert.Equal(Music.VolumeLevel.Three, music.CurrentMusicVolumeLevel);
                Assert.False(((GameState)d.Field("currentGameState")).EnableRumble);
                // The loaded levels must also be applied to the audio, not only kept in Music.
                Assert.Equal(0.5f, SoundEffectVolume(d));
                Assert.Equal(0.5f, MediaPlayer.Volume);
            }
        }

        [Fact]
        public void HighestWaveGamerListsAndHighScoresAreKeptAcrossARestart()
        {
            string folder;
            int score;
            Guide.SetFullVersion(true);
            // Ann is signed in before the driver starts, so the game sees her when it loads.
            SignedInGamer.SignIn(PlayerIndex.One, "Ann", false, false, false);
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                folder = d.DataFolder;
                // The device picked at the title screen is the one the high scores use.
                Assert.Same(Program.Device, GameDriver.Get(d.Game.Components[0], "device"));
                Flight.NewGame(d, GameState.GameMode.Normal, 1);
                Level level = (Level)d.Field("currentLevel");
                Ship ship = ((Ships)d.Field("currentShips"))[0];
                // Flying through a whole wave takes a minute: the first wave is cut short.
                Flight.Pause(d, Buttons.Start);
                // The wave is shortened while paused, and B resumes play with the shorter size.
                level.Waves[0].LevelSize = 400;
                d.Tap(Buttons.B);
                // HighestWave becomes 1 once the second wave, index 1, is reached.
                d.WaitUntil(() => level.HighestWave == 1, "the second wave");

                // The ship's last life ends while paused, as a crash would end it.
                Flight.Pause(d, Buttons.Start);
                ship.Lives = 0;
                // Lives and status are set together, so the game sees the ship as out of lives.
                ship.CurrentStatus = Ship.Status.Dead;
                d.Tap(Buttons.B);
                // The score is read only after the game-over save is done, so it is the value that
                // was stored.
                d.WaitUntil(() => (bool)d.Field("gameOverSaveComplete"), "the game-over save");
                score = (int)ship.Score;
                Assert.True(score > 0);
                d.Tap(Buttons.DPadDown);
                // Down then A on the game-over screen leads back to Menu.
                d.Tap(Buttons.A);
                d.WaitFor(GameState.GameStateType.Menu);
                d.ExitThroughMenu();
            }
            // The full-version flag is set again before the second session starts.
            Guide.SetFullVersion(true);
            using (GameDriver d = GameDriver.StartAtMenu(1, folder))
            {
                Storage storage = (Storage)d.Game.Components[0];
                Assert.Equal(1, ((Level)d.Field("currentLevel")).HighestWave);
                Assert.Equal(new[] { "Ann" }, storage.AllGamersOnThisXbox);
                Assert.Equal(new[] { "Ann" }, storage.LocalGamersOnThisXbox);
                // Exactly one high score must be kept for Normal mode, and it must match Ann and
                // the score read before.
                Highscore kept = Assert.Single(storage.QueryHighscores(null, "Normal", null, null, 100));
                Assert.Equal("Ann", kept.Gamertag);
                Assert.Equal(score, kept.Score);
            }
        }

        [Fact]
        public void ScoreSharingStartsWhenALiveGamerPlaysTheFullVersion()
        {
            Guide.SetFullVersion(true);
            // A gamer signed in with all three flags true, on the full version, is the case in
            // which sharing starts.
            SignedInGamer.SignIn(PlayerIndex.One, "Gold", true, true, true);
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                Network network = (Network)d.Game.Components[1];
                // The test passes once the Network component's private session field is no longer
                // null.
                d.WaitUntil(() => GameDriver.Get(network, "session") != null, "a high score session");
            }
        }
    }
}
