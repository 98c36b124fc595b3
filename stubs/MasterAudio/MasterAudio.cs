// Stand-in for the MasterAudio sound engine: plays nothing, records what was asked and whether everything is muted.
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        public static bool IsMuted;
        public static List<string> Played = new List<string>();

        public static void PlaySound(string sType) { Played.Add(sType); }
        public static void MuteEverything() { IsMuted = true; }
        public static void UnmuteEverything() { IsMuted = false; }

        public static void ResetForTest()
        {
            IsMuted = false;
            Played.Clear();
        }
    }
}
