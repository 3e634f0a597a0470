#region File Description
//-----------------------------------------------------------------------------
// Plays music and sound effects and fades the music out
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Deadweed.Main
{
    /// <summary>
    /// Plays songs and effects by the index constants below and remembers the requested song across
    /// mute toggles. LoadContent must fill the tables before PlayMusic or PlaySound is called, and
    /// Initialize sets the defaults and then applies the saved mute flags.
    /// </summary>
    static class Sound
    {
        //Music Tracks
        public const int MUSIC_COUNT = 2;
        public const int NO_MUSIC = -1;
        public const int TITLE_MUSIC = 0;
        public const int GAME_MUSIC = 1;

        //Sound Effects
        public const int SOUND_COUNT = 25;
        public const int CURSOR_SOUND = 0;
        public const int DECISION_SOUND = 1;
        public const int CANCEL_SOUND = 2;
        public const int MENU_SOUND = 3;
        public const int PLANT_SOUND = 4;
        public const int HARVEST_SOUND = 5;
        public const int PISTOL_SOUND = 6;
        public const int SHOTGUN_SOUND = 7;
        public const int ERROR_SOUND = 8;
        public const int WATER_SOUND = 9;
        public const int CLICK_SOUND = 10;
        public const int HIT_SOUND = 11;
        public const int DEATH_SOUND = 12;
        public const int HURT_SOUND = 13;
        public const int PLOW_SOUND = 14;
        public const int CASH_SOUND = 15;
        public const int REFILL_SOUND = 16;
        public const int PICKUP_SOUND = 17;
        public const int VICTORY_SOUND = 18;
        public const int SOW_SOUND = 19;
        public const int VOICE1_SOUND = 20;
        public const int VOICE2_SOUND = 21;
        public const int VOICE3_SOUND = 22;
        public const int VOICE4_SOUND = 23;
        public const int TRAIN_SOUND = 24;

        private static Song[] music = new Song[MUSIC_COUNT];
        private static SoundEffect[] soundEffect = new SoundEffect[SOUND_COUNT];

        /// <summary>
        /// Volume lost per millisecond while fading: a 16 ms frame removes 0.008, so going from 1.0
        /// to 0 takes about 2000 ms of frames.
        /// </summary>
        private const float FADE_SPEED = 0.0005f;
        /// <summary>
        /// Keeps PlayMusic from starting a second song over one that is already playing.
        /// </summary>
        private static bool musicPlaying;
        private static float volume;
        private static bool fading;
        // Taken by the fade thread and by PlayMusic, so a reset is never overwritten by a fade step.
        private static readonly object fadeLock = new object();
        private static bool muteMusic;
        private static bool muteSound;
        /// <summary>
        /// currentMusic and currentLoop hold the last requested song even while music is muted, so
        /// unmuting can restart it.
        /// </summary>
        private static int currentMusic;
        private static bool currentLoop;

        //Load all the sound media we need
        public static void LoadContent(ContentManager contentManager)
        {
            music[TITLE_MUSIC] = contentManager.Load<Song>("Music\\Endlich Zuhause");
            music[GAME_MUSIC] = contentManager.Load<Song>("Music\\Heatwave");

            soundEffect[CURSOR_SOUND] = contentManager.Load<SoundEffect>("Sound\\Cursor");
            soundEffect[DECISION_SOUND] = contentManager.Load<SoundEffect>("Sound\\Decision");
            soundEffect[CANCEL_SOUND] = contentManager.Load<SoundEffect>("Sound\\Cancel");
            soundEffect[MENU_SOUND] = contentManager.Load<SoundEffect>("Sound\\Menu");
            soundEffect[PLANT_SOUND] = contentManager.Load<SoundEffect>("Sound\\Plant");
            soundEffect[HARVEST_SOUND] = contentManager.Load<SoundEffect>("Sound\\Harvest");
            soundEffect[PISTOL_SOUND] = contentManager.Load<SoundEffect>("Sound\\Pistol");
            soundEffect[SHOTGUN_SOUND] = contentManager.Load<SoundEffect>("Sound\\Shotgun");
            soundEffect[ERROR_SOUND] = contentManager.Load<SoundEffect>("Sound\\Error");
            soundEffect[WATER_SOUND] = contentManager.Load<SoundEffect>("Sound\\Water");
            soundEffect[CLICK_SOUND] = contentManager.Load<SoundEffect>("Sound\\Click");
            soundEffect[HIT_SOUND] = contentManager.Load<SoundEffect>("Sound\\Hit");
            soundEffect[DEATH_SOUND] = contentManager.Load<SoundEffect>("Sound\\Death");
            soundEffect[HURT_SOUND] = contentManager.Load<SoundEffect>("Sound\\Hurt");
            soundEffect[PLOW_SOUND] = contentManager.Load<SoundEffect>("Sound\\Plow");
            soundEffect[CASH_SOUND] = contentManager.Load<SoundEffect>("Sound\\Cash");
            soundEffect[REFILL_SOUND] = contentManager.Load<SoundEffect>("Sound\\Refill");
            soundEffect[PICKUP_SOUND] = contentManager.Load<SoundEffect>("Sound\\Pickup");
            soundEffect[VICTORY_SOUND] = contentManager.Load<SoundEffect>("Sound\\Victory");
            soundEffect[SOW_SOUND] = contentManager.Load<SoundEffect>("Sound\\Sow");
            soundEffect[VOICE1_SOUND] = contentManager.Load<SoundEffect>("Sound\\Voice1");
            soundEffect[VOICE2_SOUND] = contentManager.Load<SoundEffect>("Sound\\Voice2");
            soundEffect[VOICE3_SOUND] = contentManager.Load<SoundEffect>("Sound\\Voice3");
            soundEffect[VOICE4_SOUND] = contentManager.Load<SoundEffect>("Sound\\Voice4");
            soundEffect[TRAIN_SOUND] = contentManager.Load<SoundEffect>("Sound\\Train");
        }

        //Set Default Values
        public static void Initialize()
        {
            // volume and fading stay at their defaults of 0 and false until PlayMusic sets them.
            musicPlaying = false;
            currentMusic = NO_MUSIC;
            currentLoop = false;
            muteMusic = false;
            muteSound = false;
            LoadSettings();
        }

        //Updates the music volume to fade it out over time if fading
        public static void Update(GameTime gameTime)
        {
            if (!muteMusic)
            {
                // Each unmuted Update call starts a new thread that applies one fade step.
                // fadeLock keeps these steps from interleaving with each other or with the reset
                // in PlayMusic.
                Thread soundUpdateThread = new Thread(
                    delegate()
                    {
                        lock (fadeLock)
                            if (fading && volume > 0)
                            {
                                // Fading stops once the volume is no longer above 0, because each
                                // step checks it before subtracting.
                                volume -= gameTime.ElapsedGameTime.Milliseconds * FADE_SPEED;
                                MediaPlayer.Volume = volume;
                            }
                    }
                );
                soundUpdateThread.Start();
            }
        }

        //Start playing a song
        public static void PlayMusic(int musicName, bool loop)
        {
            // The request is recorded before the guard, so a request made while muted is resumed
            // on unmute. While a song is playing no new song starts, so StopMusic has to run first
            // to switch tracks.
            currentMusic = musicName;
            currentLoop = loop;
            if (!musicPlaying && !muteMusic)
            {
                lock (fadeLock)
                {
                    // Full volume is restored and fading cleared together under the lock, so a
                    // fade step waiting on the lock sees fading as false and leaves the reset
                    // alone.
                    MediaPlayer.Volume = volume = 1.0f;
                    fading = false;
                }
                MediaPlayer.Play(music[musicName]);
                MediaPlayer.IsRepeating = loop;
                musicPlaying = true;
            }
        }

        //Stop playing music
        public static void StopMusic()
        {
            // Cleared even while muted, so a later unmute plays nothing.
            currentMusic = NO_MUSIC;
            if (musicPlaying && !muteMusic)
            {
                MediaPlayer.Stop();
                musicPlaying = false;
            }
        }

        //Force the music to start fading
        public static void FadeOut()
        {
            if (!muteMusic)
            {
                // Only PlayMusic clears this flag again.
                fading = true;
            }
        }

        //Play a given sound
        public static void PlaySound(int soundName)
        {
            if (!muteSound)
            {
                // soundName must be a valid index from 0 to 24.
                soundEffect[soundName].Play();
            }
        }

        public static void SetMuteMusic(bool muteSetting)
        {
            if (muteSetting)
            {
                // StopMusic clears currentMusic and does nothing while muted, so the song is saved
                // first and the stop runs before muteMusic is set.
                int curr = currentMusic;
                StopMusic();
                muteMusic = true;
                currentMusic = curr;
            }
            else
            {
                // Cleared before calling PlayMusic so its mute guard passes; the remembered song
                // restarts with its own loop setting.
                muteMusic = false;

                if (currentMusic != NO_MUSIC)
                {
                    PlayMusic(currentMusic, currentLoop);
                }
            }
        }

        public static void SetMuteSound(bool muteSetting)
        {
            muteSound = muteSetting;
        }

        public static bool GetMuteMusic()
        {
            return muteMusic;
        }

        public static bool GetMuteSound()
        {
            return muteSound;
        }

        public static void LoadSettings()
        {
            // With no settings file, the mute flags keep the values Initialize gave them.
            if (File.Exists(Menu.Settings.SETTINGS_FILE_NAME))
            {
                // The file starts with three booleans in this order: full screen, sound mute, music mute.
                BinaryReader binReader = new BinaryReader(File.Open(Menu.Settings.SETTINGS_FILE_NAME, FileMode.Open));

                //Reads full screen setting
                bool fullScreen = binReader.ReadBoolean();

                // The mute flags are assigned directly, so no music is stopped or started here;
                // the full screen value above is read only to get past it.
                muteSound = binReader.ReadBoolean();
                muteMusic = binReader.ReadBoolean();

                binReader.Close();
            }
        }
    }
}
