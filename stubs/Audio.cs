// Stand-in for XNA Game Studio 3.1 (Audio, Media, Storage, GamerServices), written for this game;
// not the framework. There is no sound device: playing keeps its state and makes no sound.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
    public class SoundEffect
    {
        /// <summary>The names of the sounds played, in order, for tests to read.</summary>
        public static readonly List<string> Played = new List<string>();

        public string Name { get; private set; }

        internal SoundEffect(string name) { Name = name; }

        public bool Play()
        {
            Played.Add(Name);
            return true;
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState { Stopped, Playing }

    public class Song
    {
        public string Name { get; private set; }

        internal Song(string name) { Name = name; }
    }

    public class MediaQueue
    {
        public Song ActiveSong { get; internal set; }
    }

    public static class MediaPlayer
    {
        public static float Volume { get; set; }
        public static bool IsRepeating { get; set; }
        public static MediaState State { get; private set; }
        public static readonly MediaQueue Queue = new MediaQueue();

        public static void Play(Song song)
        {
            Queue.ActiveSong = song;
            State = MediaState.Playing;
        }

        public static void Stop()
        {
            State = MediaState.Stopped;
        }
    }
}

// The game only names these two in using lines; a namespace exists in an assembly only through a type.
namespace Microsoft.Xna.Framework.Storage { internal class Unused { } }

namespace Microsoft.Xna.Framework.GamerServices { internal class Unused { } }
