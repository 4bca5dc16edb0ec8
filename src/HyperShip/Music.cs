/*
 * Tracks menu and in-game music on the static MediaPlayer, along with the volume settings for
 * music and sound effects. CurrentPlayState holds the requested state. Play and Stop act on
 * MediaPlayer at once, while Pause and Resume only set the state, and Update applies it on its
 * next call. SetSong picks a track without starting it. During levels, Update watches for a
 * non-repeating track ending and starts the other level track, so the two alternate. Volume levels
 * take effect only when SetMusicVolume or SetSoundEffectVolume is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace HyperShip
{
    public class Music
    {
        /// <summary>
        /// Resume is a request rather than a player state: Update turns it into Playing once
        /// MediaPlayer has been resumed.
        /// </summary>
        public enum PlayState { Playing = 1, Paused = 2, Stopped = 3, Resume = 4};

        private PlayState currentPlayState;
    
        public PlayState CurrentPlayState 
        { 
            get
            { return currentPlayState; }
            set
            { currentPlayState = value; }
        }

        public enum VolumeLevel { Off = 0, One = 1, Two = 2, Three = 3, Four = 4, Five = 5 };

        public VolumeLevel CurrentMusicVolumeLevel { get; set; }
        public VolumeLevel CurrentSoundEffectVolumeLevel { get; set; }

        /// <summary>
        /// These fields are static, so each new Music reloads them and replaces the songs used by
        /// every instance.
        /// </summary>
        static Song levelMusic1;
        static Song menuMusic1;
        static Song levelMusic2;

        /// <summary>
        /// MediaPlayer state seen at the end of the last Update, used to spot the frame in which a
        /// level track stops after playing.
        /// </summary>
        MediaState previousMediaState;

        Song currentPlayingSong;

        int songNumber;
        /// <summary>
        /// Which level track was chosen last (0 before any). SetSong uses it to alternate between
        /// the two tracks.
        /// </summary>
        int previousSongNumber;
       
        /// <summary>
        /// Volume is set before the songs load. The constructor ends with the menu track selected
        /// and playback stopped, so nothing plays until Play is called.
        /// </summary>
        public Music(ContentManager content)
        {
            MediaPlayer.IsRepeating = true;
            MediaPlayer.IsShuffled = false;
            CurrentMusicVolumeLevel = VolumeLevel.Two;
            CurrentSoundEffectVolumeLevel = VolumeLevel.Three;

            SetMusicVolume();

            menuMusic1 = content.Load<Song>(@"Audio\HypershipMenu");

            levelMusic1 = content.Load<Song>(@"Audio\Hypership1");
            levelMusic2 = content.Load<Song>(@"Audio\Hypership2");

            CurrentPlayState = PlayState.Stopped;
            previousMediaState = MediaState.Stopped;

            previousSongNumber = 0;
            SetSong(0);

            Stop();
        }

        /// <summary>
        /// Picks a song without starting it; the caller must call Play. 0 selects the looping menu
        /// track. 1 and 2 both select the next level track in turn, whichever was passed: with
        /// previousSongNumber 0, the first call gives track 1, the next gives track 2, then track 1
        /// again. Any other number is stored in songNumber but leaves the song unchanged.
        /// </summary>
        public void SetSong(int newSongNumber)
        {
            songNumber = newSongNumber;

            switch (newSongNumber)
            {
                case 0:
                    MediaPlayer.IsRepeating = true;
                    currentPlayingSong = menuMusic1;
                    break;

                case 1:
                case 2:
                    MediaPlayer.IsRepeating = false;

                    if (previousSongNumber != 1)
                    {
                        currentPlayingSong = levelMusic1;
                        songNumber = 1;
                        previousSongNumber = 1;
                    }
                    else
                    {
                        currentPlayingSong = levelMusic2;
                        songNumber = 2;
                        previousSongNumber = 2;
                    }

                    // Resetting previousMediaState means Update sees this track's end only after
                    // it has seen the track Playing.
                    previousMediaState = MediaState.Stopped;
                    break;
            }
        }

        /// <summary>
        /// Maps the six levels to MediaPlayer volumes 0, 0.1, 0.25, 0.5, 0.75 and 1.0.
        /// </summary>
        public void SetMusicVolume()
        {
            switch (CurrentMusicVolumeLevel)
            {
                case VolumeLevel.Off:
                    MediaPlayer.Volume = 0.0f;
                    break;

                case VolumeLevel.One:
                    MediaPlayer.Volume = 0.1f;
                    break;

                case VolumeLevel.Two:
                    MediaPlayer.Volume = 0.25f;
                    break;

                case VolumeLevel.Three:
                    MediaPlayer.Volume = 0.5f;
                    break;

                case VolumeLevel.Four:
                    MediaPlayer.Volume = 0.75f;
                    break;

                case VolumeLevel.Five:
                    MediaPlayer.Volume = 1.0f;
                    break;
            }
        }

        /// <summary>
        /// Maps the six levels to category volumes from 0 up to 2.0, with level Three giving 1.0.
        /// The category passed in is changed directly.
        /// </summary>
        public void SetSoundEffectVolume(AudioCategory soundEffectCategory)
        {
            switch (CurrentSoundEffectVolumeLevel)
            {
                case VolumeLevel.Off:
                    soundEffectCategory.SetVolume(0.0f);
                    break;

                case VolumeLevel.One:
                    soundEffectCategory.SetVolume(0.1f);
                    break;

                case VolumeLevel.Two:
                    soundEffectCategory.SetVolume(0.5f);
                    break;

                case VolumeLevel.Three:
                    soundEffectCategory.SetVolume(1.0f);
                    break;

                case VolumeLevel.Four:
                    soundEffectCategory.SetVolume(1.5f);
                    break;

                case VolumeLevel.Five:
                    soundEffectCategory.SetVolume(2.0f);
                    break;
            }
        }

        public void Update()
        {
            switch (CurrentPlayState)
            {
                case PlayState.Playing:
                    {
                        if (MediaPlayer.IsRepeating == false)
                        {
                            // Detects a track ending: stopped this frame, playing last frame. The
                            // repeating menu music never reaches this branch.
                            if (MediaPlayer.State == MediaState.Stopped && previousMediaState == MediaState.Playing)
                            {
                                previousMediaState = MediaState.Stopped;

                                if (songNumber == 1)
                                { SetSong(2); }
                                else if (songNumber == 2)
                                { SetSong(1); }

                                Play();
                            }
                        }
                        break;
                    }
                case PlayState.Paused:
                    {
                        if (MediaPlayer.State != MediaState.Paused)
                        { MediaPlayer.Pause(); }

                        break;
                    }
                case PlayState.Stopped:
                    {
                        if (MediaPlayer.State != MediaState.Stopped)
                        { MediaPlayer.Stop(); }
                        break;
                    }
                case PlayState.Resume:
                    {
                        if (MediaPlayer.State != MediaState.Playing)
                        {
                            // If the player already reports Playing, the state stays Resume and is
                            // checked again on the next frame.
                            MediaPlayer.Resume();
                            CurrentPlayState = PlayState.Playing;
                        }

                        break;
                    }
            }

            // Recorded after the switch so the next call can compare against this frame.
            previousMediaState = MediaPlayer.State;
        }

        public void Play()
        {
            MediaPlayer.Play(currentPlayingSong);
            CurrentPlayState = PlayState.Playing;
        }

        public void Stop()
        {
            MediaPlayer.Stop();
            CurrentPlayState = PlayState.Stopped;
        }

        /// <summary>
        /// Only records the request; MediaPlayer is paused on the next Update.
        /// </summary>
        public void Pause()
        {         
            CurrentPlayState = PlayState.Paused;
        }

        public void Resume()
        {
            CurrentPlayState = PlayState.Resume;  
        }
    }
}
