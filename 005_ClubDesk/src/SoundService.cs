using System;
using System.IO;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// De geluiden van de kassa:
    ///
    /// • <b>drawer.wav</b> — de kassalade gaat open.
    /// • <b>Ding.wav</b>
    /// • <b>Error.wav</b>
    /// • <b>Employee.wav</b>
    ///
    /// De wavs zitten onder <c>Content\Sounds</c>. Ontbreekt een bestand, of mislukt het
    /// spelen — geen geluid, en nooit een uitzondering.
    /// </summary>
    internal static class SoundService
    {
        /// <summary>
        /// These names are file names under Content\Sounds and must match the files on disk.
        /// </summary>
        public const string Drawer = "drawer.wav";
        public const string Ok = "Ding.wav";
        public const string Error = "Error.wav";
        public const string Employee = "Employee.wav";

        /// <summary>
        /// One shared player, so a new sound replaces the one still playing.
        /// </summary>
        private static MediaPlayer _player;

        /// <summary>Speelt een wav uit <c>Content\Sounds</c> af.</summary>
        public static void Play(string wavFile)
        {
            DebugLog.Method("wav " + wavFile);
            try
            {
                string lPath = ClientFolders.Content("Sounds", wavFile);
                // A missing file is logged at info level and skipped without a sound.
                if (!File.Exists(lPath))
                {
                    DebugLog.Info("geluid ontbreekt: " + lPath, "Sound");
                    return;
                }

                // Eén speler voor de applicatie.
                _player ??= new MediaPlayer();
                // MediaPlayer needs an absolute URI, so the path from ClientFolders is used as an
                // absolute path.
                _player.Open(new Uri(lPath, UriKind.Absolute));
                _player.Play();
            }
            catch (Exception ex)
            {
                // Every failure is only logged, so a sound problem never interrupts a sale or
                // drawer action.
                DebugLog.Warn("geluid '" + wavFile + "' mislukt: " + ex.Message, "Sound");
            }
        }
    }
}
