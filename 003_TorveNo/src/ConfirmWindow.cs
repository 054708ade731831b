using System.Windows;

namespace TorveNo
{
    /// <summary>Bevestigingsvraag via MessageDialog; het antwoord wordt gelogd.</summary>
    public static class ConfirmWindow
    {
        /// <summary>
        /// Stelt de vraag en logt het antwoord met confirmText of cancelText.
        /// </summary>
        public static bool Ask(Window owner, string title, string message,
                               string confirmText = "OK", string cancelText = "Annuleren",
                               string glyph = null, string tone = "Accent")
        {
            // confirmText and cancelText only label the log line; glyph and tone are not used in
            // this method.
            bool yes = MessageDialog.Ask(owner, title, message);
            // The question and its answer are both logged, so a user choice can be traced
            // afterwards.
            DebugLog.Ui($"VRAAG: {title} — {message}  =>  {(yes ? confirmText : cancelText)}", "ConfirmWindow");
            return yes;
        }
    }
}
