/*
 * Modal editor for an option's webshop text. The constructor copies the given text into NoteText
 * and the text box. Only Save copies the box back into NoteText and sets DialogResult, which
 * closes the dialog. Cancel, Escape or closing the window leave NoteText at its original value, so
 * the caller can read it unconditionally.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorveNo
{
    /// <summary>Webshoptekst van een optie bewerken in een eigen venster.</summary>
    sealed class SubscriptionOptionNoteWindow : ConfigWindow
    {
        readonly TextBox _text = new TextBox();

        public string NoteText { get; private set; }

        public SubscriptionOptionNoteWindow(Window aOwner, string aText, string aTitle)
        {
            NoteText = aText ?? string.Empty;
            // WPF refuses an Owner that has never been shown, so a hidden owner is skipped and the
            // window is centred on screen instead.
            if (aOwner != null && aOwner.IsVisible) Owner = aOwner;
            else WindowStartupLocation = WindowStartupLocation.CenterScreen;

            Title     = aTitle;
            Width     = 560;
            Height    = 400;
            MinWidth  = 420;
            MinHeight = 280;

            Button lSave = DocDialogUi.Primary(T.Or("btnSaveAndClose", "Opslaan en sluiten"), Save);
            lSave.ToolTip = "Ctrl+S";
            CommandBar = DocDialogUi.Bar(new UIElement[]
            {
                lSave,
                DocDialogUi.Plain(T.Or("btnNeoCancel", "Annuleren"), Close, null)
            });
            SaveRequested += Save;
            ContentScrolls = false;

            _text.SetResourceReference(FrameworkElement.StyleProperty, "ExeTextArea");
            _text.Text          = NoteText;
            // Enter and Tab are typed into the text rather than moving focus or pressing a button.
            _text.AcceptsReturn = true;
            _text.AcceptsTab    = true;
            _text.FontSize      = 13;
            _text.Margin        = new Thickness(0);
            _text.Padding       = new Thickness(8, 6, 8, 6);
            Content = _text;

            // Here Escape closes even while typing in the box, discarding the edits.
            PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
            // Focus goes to the end of the existing text, ready to continue typing.
            Loaded         += (s, e) => { _text.Focus(); _text.CaretIndex = _text.Text.Length; };
        }

        void Save()
        {
            NoteText = _text.Text;
            // Setting DialogResult closes a window opened with ShowDialog.
            DialogResult = true;
        }
    }
}
