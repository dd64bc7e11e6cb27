// Plain stand-in for the MediaPortal host's player (MediaPortal.Player.g_Player). It plays
// nothing: the host's calls say what plays, and raise the playback events.
using System;

namespace MediaPortal.Player
{
    public static class g_Player
    {
        public enum MediaType { Video, TV, Radio, Music, Recording, Unknown }

        public delegate void StartedHandler(MediaType type, string filename);
        public delegate void StoppedHandler(MediaType type, int stoptime, string filename);
        public delegate void EndedHandler(MediaType type, string filename);
        public delegate void ChangedHandler(MediaType type, int stoptime, string filename);

        public static event StartedHandler PlayBackStarted;
        public static event StoppedHandler PlayBackStopped;
        public static event EndedHandler PlayBackEnded;
        public static event ChangedHandler PlayBackChanged;

        private static MediaType currentType;
        private static string currentFile = string.Empty;

        public static bool Playing { get; private set; }
        public static bool IsMusic { get { return Playing && currentType == MediaType.Music; } }
        public static bool IsRadio { get { return Playing && currentType == MediaType.Radio; } }
        public static bool IsTV { get { return Playing && currentType == MediaType.TV; } }
        public static bool IsTVRecording { get { return Playing && currentType == MediaType.Recording; } }
        public static bool IsVideo { get { return Playing && currentType == MediaType.Video; } }
        public static bool IsCDA { get { return IsMusic && currentFile.EndsWith(".cda", StringComparison.OrdinalIgnoreCase); } }
        public static bool IsDVD { get { return IsVideo && currentFile.EndsWith(".ifo", StringComparison.OrdinalIgnoreCase); } }

        /// <summary>
        /// The stand-in shows no DVD menus and has no timeshifting.
        /// </summary>
        public static bool IsDVDMenu { get { return false; } }
        public static bool IsTimeShifting { get { return false; } }

        /// <summary>
        /// The audio stream's handle while something plays, else 0.
        /// </summary>
        public static int CurrentAudioStream { get { return Playing ? 1 : 0; } }

        public static void Play(MediaType type, string filename)
        {
            currentType = type;
            currentFile = filename;
            Playing = true;
            PlayBackStarted?.Invoke(type, filename);
        }

        public static void Change()
        {
            PlayBackChanged?.Invoke(currentType, 0, currentFile);
        }

        /// <summary>
        /// Stop and Change always report a stop time of 0 in this stub, while MediaPortal's player
        /// reports how far playback had got.
        /// </summary>
        public static void Stop()
        {
            Playing = false;
            PlayBackStopped?.Invoke(currentType, 0, currentFile);
        }

        public static void End()
        {
            Playing = false;
            PlayBackEnded?.Invoke(currentType, currentFile);
        }
    }
}
