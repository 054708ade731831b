/*
 * NoteVm holds one member note for a list in which notes can be pinned and edited in place. Text,
 * Pinned, IsEditing and EditText raise change notification through ObservableObject.Set. File,
 * Date, Author and By are plain properties. MetaLine and Initials show an author code of 2–5
 * uppercase letters as it is; otherwise Initials are taken from the display name By.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Ctep;
using Drabezo.TorveNo.DataLayer;

namespace Club_Desk
{
    /// <summary>Een notitie, klaar voor de lijst (vast te zetten + bewerkbaar).</summary>
    public class NoteVm : ObservableObject
    {
        private string _text, _editText;
        private bool _pinned, _isEditing;

        public MemberFile File { get; set; }
        public DateTime? Date { get; set; }
        public string Author { get; set; }   // ruwe auteur-code
        public string By { get; set; }       // weergavenaam
        public string Text { get { return _text; } set { Set(ref _text, value, "Text"); } }
        /// <summary>
        /// PinLabel depends on Pinned, so its change is announced only when Set reports that Pinned
        /// really changed.
        /// </summary>
        public bool Pinned { get { return _pinned; } set { if (Set(ref _pinned, value, "Pinned")) OnPropertyChanged("PinLabel"); } }
        public bool IsEditing { get { return _isEditing; } set { Set(ref _isEditing, value, "IsEditing"); } }
        public string EditText { get { return _editText; } set { Set(ref _editText, value, "EditText"); } }
        public string PinLabel { get { return T.Get(Pinned ? "lblPinned" : "lblPin"); } }
        public string MetaLine { get {
            string d = Date.HasValue ? Date.Value.ToString("dd/MM/yyyy") : null;
            // Author "JD" with a date gives "JD · 05/03/2024". With no date, the no-date label is
            // shown even when an author code is present.
            if (IsStampInitials(Author) && d != null) return Author + " · " + d;
            return d ?? T.Get("lblMpNoDate");
        } }
        public string Initials {
            get {
                if (IsStampInitials(Author)) return Author;   // auteurcode rechtstreeks
                // Both fields are required. By "Anna de Vries" gives "AD", while "anna" gives "AN"
                // and "x" gives "X".
                if (string.IsNullOrWhiteSpace(Author) || string.IsNullOrWhiteSpace(By)) return "?";
                var p = By.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length >= 2) return (p[0].Substring(0, 1) + p[1].Substring(0, 1)).ToUpperInvariant();
                return By.Substring(0, Math.Min(2, By.Length)).ToUpperInvariant();
            }
        }

        // Een auteurcode met initialen bestaat uit 2–5 hoofdletters (A–Z).
        public static bool IsStampInitials(string aAuthor)
        {
            // "AB" and "ABCDE" pass. "A", "ABCDEF", "Ab" and "É" fail, because only ASCII A–Z is
            // accepted.
            return !string.IsNullOrEmpty(aAuthor) && aAuthor.Length >= 2
                && aAuthor.Length <= 5 && aAuthor.All(c => c >= 'A' && c <= 'Z');
        }
    }
}
