/*
 * Plays a check-in WAV file; a blank name does nothing, and a missing file or any playback error
 * is only logged, never thrown to the caller.
 */
using System;
using System.IO;
using System.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Plays a check-in sound.
    /// </summary>
    internal static class CheckInSound
    {
        public static void Play(string aWavFile)
        {
            if (string.IsNullOrWhiteSpace(aWavFile)) return;
            try
            {
                // Only a path that begins with a dot is resolved against the client content
                // folder; any other path is used as given.
                if (aWavFile.StartsWith(".", StringComparison.Ordinal)) aWavFile = ClientFolders.ContentRelative(aWavFile);
                if (!File.Exists(aWavFile)) { DebugLog.Info(aWavFile + " not found", "CheckInSound"); return; }
                using (var lPlayer = new SoundPlayer(aWavFile))
                {
                    lPlayer.Load();
                    lPlayer.Play();
                }
            }
            catch (Exception ex) { DebugLog.Warn("Error playing " + aWavFile + ": " + ex.Message, "CheckInSound"); }
        }
    }
}
