/*
 * Grid editor for the options of a subscription. The window loads an Options collection for the
 * user and wraps each Option in a SubscriptionOptionRow that carries its description, webshop
 * note, access-rule count and decoded picture. Row setters write straight into the Option objects.
 * The Save button is enabled when either Options.IsChanged reports a change or the window's own
 * _edited flag is set, the flag covering edits made through separate dialogs and pictures. Save
 * first commits the focused text box, then calls Options.Update, writes each readable picture,
 * clears the user's cached option list and closes. Add and Remove go through Options.AddNew and
 * Options.Delete.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Win32;

namespace TorveNo
{
    /// <summary>Regel in het raster van de opties: omschrijving, webshoptekst, toegang en foto van een optie.</summary>
    sealed class SubscriptionOptionRow : ObservableObject
    {
        /// <summary>
        /// Description and note are cached so the getters never touch the Option again; the
        /// constructor fills them, falling back to empty when the Option getter throws.
        /// </summary>
        string _description;
        string _note;
        int _detailCount;
        ImageSource _picture;

        public Option Option { get; }

        public SubscriptionOptionRow(Option aOption, int aDetailCount)
        {
            Option  = aOption;
            _detailCount = aDetailCount;
            try { _description = Option.Description ?? string.Empty; } catch { _description = string.Empty; }
            try { _note = aOption.Note ?? string.Empty; } catch { _note = string.Empty; }
        }

        /// <summary>
        /// Id is 0 when Option.Id throws, and IsSaved counts only positive ids as stored.
        /// </summary>
        public int    Id    { get { try { return Option.Id; } catch { return 0; } } }
        public bool   IsSaved { get { return Id > 0; } }
        public string Description
        {
            get { return _description; }
            set
            {
                value = value ?? string.Empty;
                // After null becomes empty, an unchanged value neither writes the Option nor
                // raises an event, so re-binding the same text never marks the window as edited.
                if (value == _description) return;
                Option.Description = value;
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public string Note
        {
            get { return _note; }
            set
            {
                // Unlike Description, this always raises change events, even for the same text;
                // Note_Click compares the text before and after itself.
                Option.Note = value ?? string.Empty;
                _note = value ?? string.Empty;
                OnPropertyChanged("Note");
                OnPropertyChanged("HasNote");
            }
        }
        public bool   HasNote { get { return _note.Length > 0; } }

        public int    DetailCount
        {
            get { return _detailCount; }
            set
            {
                // When Set reports no change, the dependent properties are not re-announced
                // either.
                if (!Set(ref _detailCount, value)) return;
                OnPropertyChanged("HasDetails");
                OnPropertyChanged("AccessText");
            }
        }
        public bool   HasDetails { get { return _detailCount > 0; } }
        public string AccessText
        {
            get
            {
                // With a count of 1 this gives "✓ Toegang · 1 regel"; with 3 it gives "✓ Toegang ·
                // 3 regels".
                return "✓ " + T.Or("tabaccess", "Toegang") + " · " + _detailCount
                    + ' ' + (_detailCount == 1 ? T.Or("lblRuleOne", "regel") : T.Or("lblRulesMany", "regels"));
            }
        }
        /// <summary>Toegang kan enkel op een bewaarde optie: de tip legt uit waarom de knop stilstaat.</summary>
        public string AccessTip { get { return IsSaved ? null : T.Or("lblSaveOptionFirst", "Eerst opslaan: toegang kan enkel op een bewaarde optie."); } }

        public ImageSource Picture
        {
            get { return _picture; }
            // HasPicture depends on Picture, so it is announced whenever Set reports a change.
            set { if (Set(ref _picture, value)) OnPropertyChanged("HasPicture"); }
        }
        public bool HasPicture { get { return _picture != null; } }
        /// <summary>Niet gelezen en niet stilletjes weggooien: bewaard blijft dan wat in de database staat.</summary>
        public bool PictureUnreadable { get; set; }
    }

    /// <summary>Onderhoud van de opties van een abonnement.</summary>
    sealed partial class SubscriptionOptionMaintainWindow : ConfigWindow
    {
        /// <summary>
        /// Source of the option collection and the access-rule counts, and holder of the cached
        /// option list that Save clears.
        /// </summary>
        readonly ConnectedUser _user;
        readonly ObservableCollection<SubscriptionOptionRow> _rows = new ObservableCollection<SubscriptionOptionRow>();

        Options _options;
        /// <summary>
        /// Covers edits that Options.IsChanged may not see: descriptions, pictures, notes and
        /// access rules. It is set only through MarkEdited.
        /// </summary>
        bool    _edited;

        public bool Saved { get; private set; }

        public SubscriptionOptionMaintainWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            InitializeComponent();
            Owner = aOwner;
            Title = T.Or("lbloptions", "Opties");
            if (aOwner == null) WindowStartupLocation = WindowStartupLocation.CenterScreen;

            try
            {
                // If this fails, _options stays null and the Loaded handler shows an error and
                // closes the window before anything reads it.
                _options = new Options(aUser);
            }
            catch (Exception e) { DebugLog.Warn("opties: laden: " + e, "Options"); _options = null; }

            // Titel en ondertitel van het scherm komen van de opties.
            try
            {
                string lTitle = _options?.ScreenTitle(null);
                if (!string.IsNullOrWhiteSpace(lTitle)) Title = lTitle;
                string lSubtitle = _options?.ScreenSubtitle(null);
                txtSubtitle.Text = lSubtitle ?? string.Empty;
                // An empty subtitle is collapsed so it takes no space.
                txtSubtitle.Visibility = string.IsNullOrWhiteSpace(lSubtitle) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            }
            catch { }

            grid.ItemsSource = _rows;

            // Laden na het openen.
            Loaded      += (s, e) => { if (_options == null) { MessageDialog.Warn(this, T.Or("msgErrorOccured", "Er is een fout opgetreden."), null); Close(); return; } Reload(); };
            // Escape closes the window except while a text box has focus, where the key is left to
            // the box.
            PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape && !(Keyboard.FocusedElement is TextBox)) { e.Handled = true; Close(); } };

            // The save shortcut does nothing while the Save button is disabled, that is, while
            // nothing has changed.
            SaveRequested   += () => { if (btnSave.IsEnabled) Save(); };
            SaveBeforeClose  = Save;
            AddRequested     += Add;
        }

        /// <summary>Opties opnieuw inlezen in het raster.</summary>
        void Reload()
        {
            // Handlers are detached before clearing, so discarded rows no longer report to this
            // window.
            foreach (var lRow in _rows) lRow.PropertyChanged -= Row_PropertyChanged;
            _rows.Clear();

            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // An exception part way through keeps the rows already added and reports the
                // error.
                foreach (Option lOption in _options)
                    AddRow(NewRow(lOption));
            }
            catch (Exception e)
            {
                DebugLog.Warn("opties: laden: " + e, "Options");
                MessageDialog.Warn(this, e.Message, null);
            }
            finally { Mouse.OverrideCursor = null; }

            if (_rows.Count > 0) grid.SelectedIndex = 0;
            SetButtons();
        }

        void AddRow(SubscriptionOptionRow aRow)
        {
            aRow.PropertyChanged += Row_PropertyChanged;
            _rows.Add(aRow);
        }

        void Row_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Alleen de omschrijving uit de velden: toegang heeft eigen knoppen, foto gaat via de bestandskeuze.
            if (e.PropertyName == "Description") MarkEdited();
        }

        /// <summary>Eén regel met het aantal toegangsregels en de foto van de optie. Een onleesbare foto blokkeert
        /// de rest niet: de regel wordt gemarkeerd en die foto wordt bij het opslaan niet overschreven.</summary>
        SubscriptionOptionRow NewRow(Option aOption)
        {
            // The row is created first so that, if the picture fails, the option still appears
            // with its description and count.
            SubscriptionOptionRow lRow = new SubscriptionOptionRow(aOption, DetailCountOf(aOption.Id));
            try
            {
                lRow.Picture = PictureOf(aOption);
            }
            catch (Exception e)
            {
                DebugLog.Warn("opties: foto " + lRow.Id + ": " + e.Message, "Options");
                // The row keeps a null picture, and the flag stops Save from writing that empty
                // picture over the stored one.
                lRow.PictureUnreadable = true;
            }
            return lRow;
        }

        /// <summary>Aantal toegangsregels van de optie. Een nieuwe optie heeft er nog geen: dan niets gaan zoeken.</summary>
        int DetailCountOf(int aOptionId)
        {
            // Only stored options are queried; new ones and any failure give 0, failures also
            // being logged.
            try { return aOptionId > 0 ? _user.SubscriptionAccessesDetails.OptionDetailsList(aOptionId, false).Count : 0; }
            catch (Exception e) { DebugLog.Warn("opties: toegang: " + e.Message, "Options"); return 0; }
        }

        /// <summary>Afbeelding van de optie als bevroren ImageSource.</summary>
        static ImageSource PictureOf(Option aOption)
        {
            if (aOption.Image == null) return null;

            byte[] lData = aOption.ImageRaw;
            // An image without raw bytes also yields no picture.
            if (lData == null || lData.Length == 0) return null;

            using (MemoryStream lStream = new MemoryStream(lData))
            {
                BitmapImage lImage = new BitmapImage();
                lImage.BeginInit();
                lImage.CacheOption = BitmapCacheOption.OnLoad;       // stream meteen lezen, niets openhouden
                lImage.StreamSource = lStream;
                lImage.EndInit();
                // OnLoad decodes now, before the using block disposes the stream; Freeze then
                // makes the bitmap read-only so it can be shared freely.
                lImage.Freeze();
                return lImage;
            }
        }

        #region Knoppen

        void SetButtons()
        {
            bool lChanged;
            // A throwing IsChanged counts as unchanged.
            try { lChanged = _options != null && _options.IsChanged; } catch { lChanged = false; }
            btnSave.IsEnabled = lChanged || _edited;
            RecordState       = btnSave.IsEnabled ? ConfigRecordState.Dirty : ConfigRecordState.None;
            // Remove needs a selected row.
            btnRemove.IsEnabled = grid.SelectedItem != null;
            txtEmpty.Visibility = _rows.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        void MarkEdited()
        {
            _edited = true;
            // Enables Save directly without re-reading IsChanged, since these edits may not show
            // up there.
            btnSave.IsEnabled = true;
            RecordState       = ConfigRecordState.Dirty;
        }

        /// <summary>Wat nog in het tekstvak met de focus ligt, eerst naar de regel schrijven.</summary>
        void CommitEdits()
        {
            (Keyboard.FocusedElement as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }

        static SubscriptionOptionRow RowOf(object aSender)
        {
            // Buttons inside a grid row inherit that row as their DataContext, which is how a
            // click finds its option.
            return (aSender as FrameworkElement)?.DataContext as SubscriptionOptionRow;
        }

        #endregion

        #region Raster

        void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnRemove.IsEnabled = grid.SelectedItem != null;
        }

        /// <summary>Bewerken van de omschrijving selecteert de aangeklikte regel meteen.</summary>
        void Grid_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus entering a row's text box selects that row, so Remove acts on the row being
            // edited.
            if (e.NewFocus is TextBox lTextBox && lTextBox.DataContext is SubscriptionOptionRow lRow && grid.SelectedItem != lRow)
                grid.SelectedItem = lRow;
        }

        #endregion

        #region Knoppen werkbalk

        void Save_Click(object sender, RoutedEventArgs e)    => Save();
        void Cancel_Click(object sender, RoutedEventArgs e)  => Close();
        void Add_Click(object sender, RoutedEventArgs e)     => Add();
        void Remove_Click(object sender, RoutedEventArgs e)  => Remove();

        void Picture_Click(object sender, RoutedEventArgs e)
        {
            if (RowOf(sender) is SubscriptionOptionRow lRow) PickPicture(lRow);
        }

        void AdjustPicture_Click(object sender, RoutedEventArgs e)
        {
            SubscriptionOptionRow lRow = RowOf(sender);
            if (lRow?.Picture == null) return;
            grid.SelectedItem = lRow;

            // A null result means nothing is changed and nothing is marked edited.
            System.Drawing.Image lPicture = RecordPhotoWindow.CropImage(this, lRow.Picture, 1);
            if (lPicture == null) return;
            // The GDI image is disposed right after it is assigned to the option.
            using (lPicture) lRow.Option.Image = lPicture;

            // A freshly cropped picture clears the unreadable flag, so Save writes it.
            lRow.PictureUnreadable = false;
            lRow.Picture           = PictureOf(lRow.Option);
            MarkEdited();
        }

        void Note_Click(object sender, RoutedEventArgs e)
        {
            SubscriptionOptionRow lRow = RowOf(sender);
            if (lRow == null) return;
            grid.SelectedItem = lRow;
            string lBefore = lRow.Note ?? string.Empty;
            EditNote(lRow);
            // Alleen dan een wijziging: openen en sluiten zonder iets te typen telt niet.
            if ((lRow.Note ?? string.Empty) != lBefore) MarkEdited();
        }

        void Details_Click(object sender, RoutedEventArgs e)
        {
            SubscriptionOptionRow lRow = RowOf(sender);
            if (lRow == null) return;
            grid.SelectedItem = lRow;
            Details(lRow);
        }

        void PickPicture(SubscriptionOptionRow aRow)
        {
            grid.SelectedItem = aRow;
            // The first filter lists the image extensions; FilterIndex 1 selects that list.
            OpenFileDialog lDialog = new OpenFileDialog
            {
                Filter      = "Images|*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff;*.webp;*.heic;*.heif;*.avif|*.*|*.*",
                FilterIndex = 1
            };
            if (lDialog.ShowDialog(this) == true)
            {
                // Bijsnijden eerst, vóór inlezen: wat het scherm verwerpt landt niet in dit record.
                string lSource = RecordPhotoWindow.CropFile(this, lDialog.FileName, 1);
                // A cancelled crop returns before anything changes, the picture included.
                if (lSource == null) return;

                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    // The option receives the decoded image before the row's preview is rebuilt
                    // from it.
                    using (System.Drawing.Image lPicture = LoadImage(lSource)) aRow.Option.Image = lPicture;
                    aRow.PictureUnreadable = false;
                    aRow.Picture           = PictureOf(aRow.Option);
                }
                catch (Exception e) { Mouse.OverrideCursor = null; MessageDialog.Warn(this, e.Message, null); return; }
                finally { Mouse.OverrideCursor = null; }
            }
            else
            {
                // Cancelling the file dialog removes the picture, and that removal counts as an
                // edit through MarkEdited below.
                aRow.Option.Image      = null;    // geen afbeelding zolang er geen geldige is gekozen
                aRow.PictureUnreadable = false;
                aRow.Picture           = null;
            }
            MarkEdited();
        }

        /// <summary>Bestand inlezen via GDI+. Wat GDI+ niet kent, wordt via WIC gelezen en als PNG doorgegeven.</summary>
        static System.Drawing.Image LoadImage(string aFile)
        {
            // The file is read into memory once, so both decoding attempts use the same bytes and
            // the file is not held open.
            byte[] lData = File.ReadAllBytes(aFile);
            try
            {
                // GDI+ needs its source stream alive for as long as the image lives, so a separate
                // Bitmap copy is returned and the stream can be closed.
                using (MemoryStream lStream = new MemoryStream(lData))
                using (System.Drawing.Image lImage = System.Drawing.Image.FromStream(lStream))
                    return new System.Drawing.Bitmap(lImage);
            }
            catch (Exception e) when (e is ArgumentException || e is OutOfMemoryException || e is ExternalException)
            {
                using (MemoryStream lStream = new MemoryStream(lData))
                {
                    // WIC decodes the frame, and re-encoding it as PNG gives GDI+ a format it can
                    // read.
                    BitmapFrame lFrame = BitmapFrame.Create(lStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    PngBitmapEncoder lEncoder = new PngBitmapEncoder();
                    lEncoder.Frames.Add(lFrame);
                    using (MemoryStream lPng = new MemoryStream())
                    {
                        lEncoder.Save(lPng);
                        // The encoder leaves the position at the end, so it must be rewound before
                        // GDI+ reads.
                        lPng.Position = 0;
                        using (System.Drawing.Image lImage = System.Drawing.Image.FromStream(lPng))
                            return new System.Drawing.Bitmap(lImage);
                    }
                }
            }
        }

        void EditNote(SubscriptionOptionRow aRow)
        {
            // The committed description is used in the note window's title.
            CommitEdits();
            SubscriptionOptionNoteWindow lWindow = new SubscriptionOptionNoteWindow(this, aRow.Note,
                MemberHeader.WindowTitle(T.Or("lblWebshopText", "Webshop-tekst"), aRow.Description));
            lWindow.ShowDialog();
            // NoteText still holds the original text after a cancel, so assigning it back is
            // harmless.
            aRow.Note = lWindow.NoteText;
        }

        /// <summary>Toegangsregels van de optie in een eigen venster.</summary>
        void Details(SubscriptionOptionRow aRow)
        {
            if (aRow.Id <= 0) return;                 // een nieuwe regel is nog niet bewaard
            // Only a true result from the access window triggers a recount and marks an edit.
            if (SubscriptionAccessDetailWindow.ShowForOption(this, _user, aRow.Id))
            {
                aRow.DetailCount = DetailCountOf(aRow.Id);
                MarkEdited();
            }
        }

        void Save()
        {
            CommitEdits();
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Options are stored first, then each row's picture; any exception stops there,
                // logs it, keeps the window open and leaves Saved false.
                _options.Update();
                // Een onleesbare foto wordt niet overschreven: wat niet te lezen was mag niet stilletjes leeg worden.
                foreach (SubscriptionOptionRow lRow in _rows)
                    if (!lRow.PictureUnreadable) lRow.Option.UpdateImage();
            }
            catch (Exception e)
            {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("opties: opslaan: " + e, "Options");
                MessageDialog.Warn(this, e.Message, null);
                return;
            }
            finally { Mouse.OverrideCursor = null; }

            _user.Options = null;   // de lijst in het geheugen is verouderd

            // A failing refresh is only logged and does not undo the save.
            try { _user.RefreshMyTorveNo("OPTION"); }
            catch (Exception e) { DebugLog.Warn("opties: mycp: " + e.Message, "Options"); }

            // Lets the caller know the options were stored.
            Saved = true;
            CloseSaved();
        }

        void Add()
        {
            try
            {
                CommitEdits();     // wat nog in een vak lag eerst terug in de regel
                // The new option gets a row like loaded ones; with a non-positive id its access
                // count is 0 without a query.
                SubscriptionOptionRow lRow = NewRow(_options.AddNew());
                AddRow(lRow);
                grid.SelectedItem = lRow;
                grid.ScrollIntoView(lRow);
                // At Background priority the grid has generated the new row's container by the
                // time this runs; before that ContainerFromItem gives null, which FindTextBox
                // returns as null.
                Dispatcher.BeginInvoke(new Action(() => FindTextBox(grid.ItemContainerGenerator.ContainerFromItem(lRow) as DataGridRow)?.Focus()),
                    System.Windows.Threading.DispatcherPriority.Background);
                SetButtons();
            }
            catch (Exception e)
            {
                DebugLog.Warn("opties: toevoegen: " + e, "Options");
                MessageDialog.Warn(this, e.Message, null);
            }
        }

        /// <summary>Eerste tekstveld in de visuele boom onder aRoot.</summary>
        static TextBox FindTextBox(System.Windows.DependencyObject aRoot)
        {
            // Depth-first search in child order, returning the first TextBox found.
            if (aRoot == null) return null;
            int lCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(aRoot);
            for (int lI = 0; lI < lCount; lI++)
            {
                System.Windows.DependencyObject lChild = System.Windows.Media.VisualTreeHelper.GetChild(aRoot, lI);
                if (lChild is TextBox lTextBox) return lTextBox;
                TextBox lFound = FindTextBox(lChild);
                if (lFound != null) return lFound;
            }
            return null;
        }

        void Remove()
        {
            try
            {
                CommitEdits();
                // Without a selected row, nothing happens.
                if (!(grid.SelectedItem is SubscriptionOptionRow lRow)) return;

                // A false result leaves the row in place and shows the message that the option is
                // in use.
                if (!_options.Delete(lRow.Id))
                {
                    MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"), null);
                    return;
                }
                lRow.PropertyChanged -= Row_PropertyChanged;
                _rows.Remove(lRow);
                // After a removal the last row is selected, not the removed row's neighbour.
                SubscriptionOptionRow lNext = _rows.LastOrDefault();
                if (lNext != null) { grid.SelectedItem = lNext; grid.ScrollIntoView(lNext); }
                SetButtons();
            }
            catch (Exception e)
            {
                DebugLog.Warn("opties: verwijderen: " + e, "Options");
                MessageDialog.Warn(this, e.Message, null);
            }
        }

        #endregion

    }
}
