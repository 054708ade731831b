/*
 * Builds a modal WPF editor for the mail, SMS and folder items in the connected user's template
 * store. The left side is a filtered tree, the middle shows the chosen item's fields and a
 * rendered preview, and the right side holds cards for usage, attachments and insertable fields.
 * Loading fills an in-memory Node tree and an id index; ShowNode then turns the chosen Template
 * into an EditState, and its copy in _loaded is the baseline that IsDirty compares against. Every
 * text field writes into _state through TextChanged unless _loading is set, and each change reruns
 * UpdateButtons. Saving, moving, adding, duplicating and deleting all write to the store and then
 * rebuild the tree, so Nodes are looked up again by id afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using MahApps.Metro.IconPacks;
using Microsoft.Win32;

namespace TorveNo
{
    // beheer van e-mail- en sms-sjablonen: de mappenboom links en het gekozen sjabloon rechts. Naast
    // bewaren, nieuw, dupliceren en verwijderen: een testmail naar je eigen personeelsfiche en een
    // voorbeeld van de inhoud
    internal sealed class EmailTemplatesWindow : ConfigWindow
    {
        // de grootste toegelaten bijlage
        private const long MaxAttachmentBytes = 2048000;

        /// <summary>
        /// Order matters: SetFilter picks the segment button by this enum's numeric value, which
        /// matches the order in which BuildList creates the buttons (All 0, Email 1, Sms 2, Used
        /// 3).
        /// </summary>
        private enum ListFilter { All, Email, Sms, Used }

        // parameternamen van de instellingen die naar een sjabloon verwijzen, met hun vertaalsleutel
        // en standaardtekst
        private static readonly Dictionary<string, (string Key, string Fallback)> ParameterNames = new Dictionary<string, (string Key, string Fallback)>(StringComparer.OrdinalIgnoreCase)
        {
            // Lookups ignore case, so a usage named ONLINE_COUPON_MAIL_ID still resolves.
            // UsageName also strips a trailing _xx language suffix before looking up here, so
            // these entries cover their language variants too.
            ["online_registration_mail_id"] = ("lblregistration", "Registratie"),
            ["online_registration_reservation_mail_id"] = ("lblRegistrationReservation", "Registratie met reservatie"),
            ["invite_pwd_mail_id"] = ("lblEngInvitation", "Uitnodiging"),
            ["recover_pwd_mail_id"] = ("lblNeoForgotTitle", "Wachtwoord vergeten"),
            ["online_purchase_mail_id"] = ("lblonlinepurchase", "Online aankoop"),
            ["online_purchase_pay_later_mail_id"] = ("btnPaylater", "Betaal later"),
            ["online_purchase_activity_pay_later_mail_id"] = ("lblActivityPayLater", "Betaal later activiteit"),
            ["online_coupon_mail_id"] = ("lblcoupon", "Cadeaubon"),
            ["contract_mail_id"] = ("lblcontractMailBeforeSign", "Contractmail voor ondertekening"),
            ["online_contract_mail_id"] = ("lblcontractMailAfterSign", "Contractmail na ondertekening"),
            ["waitlist_not_auto_mail_id"] = ("lblWaitList", "Wachtlijst"),
            ["waitlist_auto_mail_id"] = ("lblWaitListAutoInserted", "Automatisch ingevoegd van wachtlijst"),
            ["sale_send_mail_prospect"] = ("lblNewLead", "Nieuwe lead"),
            ["lead_reservation_mail_id"] = ("lblLeadReservationMail", "Reservatie van een lead (proefles)"),
            ["community_post_mail_id"] = ("lblnewfeedmsg", "Nieuw bericht in de community"),
            ["subscription_sale_mail_id"] = ("lblSubscriptionSaleMail", "Verkoop abonnement"),
            ["invoice_mail_template_id"] = ("lblinvoice", "Factuur"),
        };

        // mappen die ingeklapt staan; statisch, dus bij het volgende openen van het venster blijven
        // ze ingeklapt
        private static readonly HashSet<int> CollapsedFolders = new HashSet<int>();

        // een item in de boom: een map heeft kinderen
        private sealed class Node
        {
            /// <summary>
            /// Parent is null for items at the top level; Move, Remove and AddNew fall back to
            /// _roots in that case. Children is filled only for folders, by Fill.
            /// </summary>
            public Template Template;
            public Node Parent;
            public readonly List<Node> Children = new List<Node>();

            /// <summary>
            /// Id and IsFolder read straight from Template, so a Node only works once Template is
            /// set, as Fill does in its object initializer.
            /// </summary>
            public int Id => Template.Id;
            public bool IsFolder => Template.Type == TemplateType.Folder;
        }

        // wat een taalversie aan velden bevat
        private sealed class VersionEdit
        {
            /// <summary>
            /// All four fields start empty rather than null. ReadState, however, copies the default
            /// version's values from the Template unchanged, so there they hold whatever the
            /// Template returns.
            /// </summary>
            public string Subject = string.Empty;
            public string Preview = string.Empty;
            public string Message = string.Empty;
            // de bijbehorende blokken (JSON)
            public string Blocks = string.Empty;

            /// <summary>
            /// MemberwiseClone gives an independent copy because every field is an immutable
            /// string. AddLanguageMenu relies on this to seed a new language from the default
            /// version without linking the two.
            /// </summary>
            public VersionEdit Copy() => (VersionEdit)MemberwiseClone();

            /// <summary>
            /// Compares Subject, Preview and Message with ordinal string equality. Blocks is not
            /// part of the comparison, so two versions that differ only there count as the same,
            /// both for IsDirty and for Save's decision to write a language version. A null
            /// argument gives false.
            /// </summary>
            public bool Same(VersionEdit o) => o != null
                && Subject == o.Subject
                && Preview == o.Preview
                && Message == o.Message;
        }

        // alles van het sjabloon dat op het scherm staat, om met het laatst opgeslagen te vergelijken
        private sealed class EditState
        {
            /// <summary>
            /// Id and Type identify what the state belongs to. ReadState sets them once, and Same
            /// leaves them out, because it compares only what the user can edit.
            /// </summary>
            public int Id;
            public TemplateType Type;
            public string Description = string.Empty;
            // de standaardversie heeft als taal een lege sleutel
            public Dictionary<string, VersionEdit> Versions = new Dictionary<string, VersionEdit>(StringComparer.OrdinalIgnoreCase);
            // bijlagen met hun inhoud
            public List<EmailAttachment> Attachments = new List<EmailAttachment>();

            /// <summary>
            /// The versions dictionary is rebuilt with fresh VersionEdit copies and the same
            /// case-insensitive comparer, so edits to one state never reach the other. Attachments
            /// gets a new list that still holds the same EmailAttachment objects; in this class
            /// attachments are only added to or removed from a list, never changed in place.
            /// </summary>
            public EditState Copy() => new EditState
            {
                Id = Id,
                Type = Type,
                Description = Description,
                Versions = Versions.ToDictionary(v => v.Key, v => v.Value.Copy(), StringComparer.OrdinalIgnoreCase),
                Attachments = Attachments.ToList(),
            };

            // vergelijkt bestandsnaam en grootte, niet de objecten zelf
            public bool SameAttachments(EditState o) => Attachments.Count == o.Attachments.Count
                && Attachments.Zip(o.Attachments, (a, b) => a.FileName == b.FileName
                    && (a.Content?.Length ?? 0) == (b.Content?.Length ?? 0)).All(x => x);

            /// <summary>
            /// Equal when the description, the attachments and every version match. The version key
            /// sets are compared by count and then by a lookup of each key: {"", "nl"} against {"",
            /// "fr"} has equal counts but fails on "nl". Attachments pair up by position, so the
            /// same files in another order count as a change. A null argument gives false, which
            /// makes IsDirty true.
            /// </summary>
            public bool Same(EditState o) => o != null
                && Description == o.Description
                && SameAttachments(o)
                && Versions.Count == o.Versions.Count
                && Versions.All(v => o.Versions.TryGetValue(v.Key, out var other) && v.Value.Same(other));
        }

        // een HTML-editor in een eigen venster voor de inhoud van een taalversie
        private sealed class TemplateHtmlWindow : Window
        {
            /// <summary>
            /// _result stays null unless the Save button was used. Closing by Cancel, Escape or the
            /// title bar leaves it null, which Edit passes on as not saved.
            /// </summary>
            private string _result;
            private readonly ComposeHtmlEditor _html = new ComposeHtmlEditor();

            /// <summary>
            /// The window is at most 1000 by 780, or 80 pixels smaller than the work area on each
            /// axis when that is smaller. For example, a 1366 by 728 work area gives 1000 by 648.
            /// </summary>
            private TemplateHtmlWindow(Window aOwner, ConnectedUser aUser, string aTitle, string aHtml)
            {
                Owner = aOwner;
                Title = aTitle;
                Width = Math.Min(1000, SystemParameters.WorkArea.Width - 80);
                Height = Math.Min(780, SystemParameters.WorkArea.Height - 80);
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
                ShowInTaskbar = false;
                UseLayoutRounding = true;
                FontFamily = new FontFamily("Segoe UI");
                SetResourceReference(BackgroundProperty, "Bg");
                SetResourceReference(TextElement.ForegroundProperty, "Text");

                var lPanel = new DockPanel { Margin = new Thickness(12) };
                var lBar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 10) };
                var lSave = new Button { Content = T.Or("btnSave", "Opslaan") };
                lSave.SetResourceReference(StyleProperty, "ConfigPrimary");
                // The HTML is read before Close, while the editor is still alive; the Closed
                // handler below releases the editor afterwards.
                lSave.Click += (s, e) => { _result = _html.GetHtml(); Close(); };
                lBar.Children.Add(lSave);
                var lCancel = new Button { Content = T.Or("btnCancel", "Annuleren") };
                lCancel.SetResourceReference(StyleProperty, "ConfigButton");
                lCancel.Click += (s, e) => Close();
                lBar.Children.Add(lCancel);
                DockPanel.SetDock(lBar, Dock.Top);
                lPanel.Children.Add(lBar);
                var lBorder = new Border { Child = _html, Background = Brushes.White, BorderThickness = new Thickness(1), CornerRadius = new CornerRadius(6) };
                lBorder.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
                lPanel.Children.Add(lBorder);
                Content = lPanel;

                // Image picking goes to ComposeImageWindow with this window as owner, so the
                // picker opens on top of the editor.
                _html.PickImage = () => ComposeImageWindow.Ask(this, aUser);
                // Content that IsHtml doesn't see as wrapped in angle brackets is treated as plain
                // text and converted first, so a plain message such as 'Hello' opens as HTML.
                _html.SetHtml(IsHtml(aHtml) ? aHtml : ComposeHtmlEditor.TextToHtml(aHtml));
                Closed += (s, e) => _html.Release();
                // Escape is caught in the preview phase, so it closes the window even while the
                // editor has focus. It leaves a null result, the same as Cancel.
                PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
            }

            // de nieuwe inhoud, of null als hij niet opgeslagen is
            public static string Edit(Window aOwner, ConnectedUser aUser, string aTitle, string aHtml)
            {
                // ShowDialog blocks until the window closes, so _result can be read right after
                // it.
                var lWindow = new TemplateHtmlWindow(aOwner, aUser, aTitle, aHtml);
                lWindow.ShowDialog();
                return lWindow._result;
            }
        }

        /// <summary>
        /// _composition is used to save templates whose attachments changed, to get the test-mail
        /// sender and to queue the test mail.
        /// </summary>
        private readonly ConnectedUser _user;
        private readonly MessageComposition _composition;
        /// <summary>
        /// _roots holds the top level of the tree in store order, and _byId holds every Node by
        /// template id. BuildNodes clears and refills both together, so Node references taken
        /// before a reload no longer match anything after it.
        /// </summary>
        private readonly List<Node> _roots = new List<Node>();
        private readonly Dictionary<int, Node> _byId = new Dictionary<int, Node>();
        /// <summary>
        /// Usages per template id; a missing key means not counted yet. CountUsages replaces the
        /// whole dictionary when its background pass ends, while UsagesOf, AddNew and Duplicate add
        /// single entries.
        /// </summary>
        private Dictionary<int, List<TemplateUsage>> _usages = new Dictionary<int, List<TemplateUsage>>();
        // het gebruik wordt pas na het eerste laden geteld
        private bool _usagesLoaded;
        /// <summary>
        /// Reset by every ReadState. It is false when the language versions of the last template
        /// read could not be fetched, and BuildTabs then leaves out the add-language button.
        /// </summary>
        private bool _languagesAvailable = true;
        private ListFilter _filter;
        /// <summary>
        /// _current is the selected Node, _state the values on screen, and _loaded the copy taken
        /// when the item was read. IsDirty compares _state against _loaded.
        /// </summary>
        private Node _current;
        private EditState _state;
        private EditState _loaded;
        // de taalversie waarvan de velden op dit moment op het scherm staan ("" is de standaardversie)
        private string _lang = string.Empty;
        /// <summary>
        /// _loading is true while ShowVersion pushes values into the fields, so the TextChanged and
        /// tab Checked handlers ignore the changes they cause.
        /// </summary>
        private bool _loading;
        private bool _quiet;      // de lijst bijwerken zonder de selectiewijziging te verwerken
        /// <summary>
        /// _busy is true only while a test mail is being queued. It disables Save, Undo and Delete,
        /// and it blocks dragging, closing, Escape and most commands.
        /// </summary>
        private bool _busy;

        /// <summary>
        /// Holds one radio button per language version plus the add-language link; BuildTabs
        /// rebuilds it.
        /// </summary>
        private readonly StackPanel _tabs = new StackPanel { Orientation = Orientation.Horizontal };

        // de lijst in het linker deelscherm
        private readonly Button _save = new Button();
        private readonly Button _undo = new Button();
        private readonly Button _new = new Button();
        private readonly Button _remove = new Button();
        private readonly TextBox _search = new TextBox();
        private readonly ListBox _rows = new ListBox();
        private readonly TextBlock _emptyList = new TextBlock();

        // het detailpaneel
        private readonly Grid _detail = new Grid();
        private readonly EmptyState _emptyDetail = new EmptyState { Icon = PackIconLucideKind.Mail };
        private readonly TextBlock _name = new TextBlock();
        private readonly Border _chipType = new Border();
        private readonly Border _chipSystem = new Border();
        private readonly Button _testMail = new Button();
        private readonly Button _duplicate = new Button();
        private readonly TextBox _description = new TextBox();
        private readonly TextBox _subject = new TextBox();
        private readonly TextBox _preview = new TextBox();
        private readonly DockPanel _contentHead = new DockPanel();
        private readonly TextBlock _contentHint = new TextBlock();
        private readonly Button _editor = new Button();
        private readonly Border _previewHost = new Border();
        private readonly WebBrowser _web = new WebBrowser();
        private readonly TextBlock _fallbackNote = new TextBlock();
        private readonly Grid _smsHost = new Grid();
        private readonly TextBox _sms = new TextBox();
        private readonly TextBlock _smsCount = new TextBlock();
        private readonly TextBlock _folderInfo = new TextBlock();
        /// <summary>
        /// _tabStrip, _subjectRow and _previewRow are built once in the constructor. BuildTabs and
        /// ShowVersion show or hide them for each item type.
        /// </summary>
        private readonly FrameworkElement _tabStrip;
        private readonly Grid _subjectRow;
        private readonly Grid _previewRow;
        // true zolang de eigen HTML geladen wordt; elke andere navigatie wordt geweigerd
        private bool _webLoading;

        // het rechter deelscherm
        private readonly ScrollViewer _side = new ScrollViewer();
        private readonly TextBlock _usedTitle = new TextBlock();
        private readonly StackPanel _usedRows = new StackPanel();
        private readonly TextBlock _usedNote = new TextBlock();
        private readonly Border _attachmentCard;
        private readonly StackPanel _attachmentRows = new StackPanel();
        private readonly Border _fieldsCard;
        private readonly WrapPanel _fieldWords = new WrapPanel();

        // het laatst gefocuste tekstveld: daarin wordt een veld ingevoegd
        private TextBox _lastField;

        // voor het slepen van mappen en sjablonen in de lijst
        private Point _dragStart;
        /// <summary>
        /// _dragStart and _dragItem are set on every left-button press over the list, and _dragItem
        /// is cleared when a drag starts, so each press yields at most one drag.
        /// </summary>
        private ListBoxItem _dragItem;

        /// <summary>
        /// The window is at most 1500 by 900, or 40 pixels smaller than the work area when that is
        /// smaller. It is never below 1050 by 620, so on a small screen the minimum wins over the
        /// work-area size.
        /// </summary>
        public EmailTemplatesWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            _composition = new MessageComposition(aUser);
            Owner = aOwner;
            if (aOwner == null) WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Title = T.Or("lblNavEmailTemplates", "E-mail- en sms-sjablonen");
            Width = Math.Min(1500, SystemParameters.WorkArea.Width - 40);
            Height = Math.Min(900, SystemParameters.WorkArea.Height - 40);
            MinWidth = 1050;
            MinHeight = 620;

            // The named parts (tab strip, subject and preview rows, side cards) are created here,
            // before BuildContent, because BuildMain and BuildContent place these existing
            // elements into the layout.
            _tabStrip = BuildTabStrip();
            _subjectRow = FieldRow(Required(T.Or("lblsubject", "Onderwerp")), null, _subject);
            _previewRow = FieldRow(T.Or("lblPreviewText", "Voorbeeldtekst"), T.Or("lblPreviewTextHelp", "tekst die de mailbox naast het onderwerp toont"), _preview);
            _attachmentCard = Card(T.Or("lblAttachment", "Bijlage"), _attachmentRows);
            _fieldsCard = Card(T.Or("lblFields", "Velden"), BuildFields());

            CommandBar = BuildCommandBar();
            RecordList = BuildList();
            RecordListWidth = 300;
            ContentScrolls = false;
            Content = BuildContent();

            // The save shortcut from the base window only saves when something changed, so a save
            // with no edits doesn't reload the tree. The Save button calls Save directly, but it
            // stays disabled unless the state is dirty.
            SaveRequested += () => { if (IsDirty) Save(); };
            // The add shortcut always creates a mail template, while the New button opens a menu
            // with the three types.
            AddRequested += () => AddNew(TemplateType.Email);
            // pas na het eerste tekenen laden
            Loaded += (s, e) => Dispatcher.BeginInvoke((Action)(() => Reload(0)),
                System.Windows.Threading.DispatcherPriority.Background);
            // Window_Closing can cancel the close, both while busy and when the user chooses to
            // stay on unsaved changes.
            Closing += Window_Closing;
            // opruimen: de browser is native
            Closed += (s, e) => { try { _web.Dispose(); } catch (Exception ex) { DebugLog.Warn("sjablonen: browser: " + ex.Message, "Mail"); } };
            // Escape closes through the normal Closing path, so the unsaved-changes question still
            // comes up; while busy, Escape is left alone.
            PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape && !_busy) { e.Handled = true; Close(); } };
        }

        // het venster modaal openen, eventueel met een sjabloon gekozen
        public static void Open(Window aOwner, ConnectedUser aUser, int aSelectId = 0)
        {
            var lWindow = new EmailTemplatesWindow(aOwner, aUser);
            // The selection is queued at ContextIdle, a lower priority than the Background item
            // Reload(0) uses, so it runs after the first load has filled _byId. SelectNode then
            // asks before leaving the first item if that item was changed.
            if (aSelectId > 0) lWindow.Loaded += (s, e) => lWindow.Dispatcher.BeginInvoke(
                (Action)(() => lWindow.SelectNode(aSelectId)),
                System.Windows.Threading.DispatcherPriority.ContextIdle);
            lWindow.ShowDialog();
        }

        // *** opbouw van het scherm ***

        private static Brush Frozen(byte r, byte g, byte b)
        {
            // Freezing makes the brush read-only, so WPF can share it without tracking changes to
            // it.
            var lBrush = new SolidColorBrush(Color.FromRgb(r, g, b));
            lBrush.Freeze();
            return lBrush;
        }

        private UIElement BuildCommandBar()
        {
            var lBar = new StackPanel { Orientation = Orientation.Horizontal };
            // Save and Undo start disabled. UpdateButtons enables them only while the state is
            // dirty and nothing is busy.
            _save.SetResourceReference(StyleProperty, "ConfigPrimary");
            _save.Content = T.Or("btnSave", "Opslaan");
            _save.ToolTip = "Ctrl+S";
            _save.IsEnabled = false;
            _save.Click += (s, e) => Save();
            lBar.Children.Add(_save);
            _undo.SetResourceReference(StyleProperty, "ConfigButton");
            _undo.Content = CommandContent(PackIconLucideKind.Undo, T.Or("btnUndoChanges", "Wijzigingen ongedaan maken"), null);
            _undo.IsEnabled = false;
            _undo.Click += (s, e) => Undo();
            lBar.Children.Add(_undo);
            lBar.Children.Add(Separator());
            _new.SetResourceReference(StyleProperty, "ConfigButton");
            // The New button carries its own chevron because a click opens a menu and never adds
            // directly.
            var lNewContent = CommandContent(PackIconLucideKind.Plus, T.Or("lblnew", "Nieuw"), Frozen(46, 125, 50));
            lNewContent.Children.Add(new PackIconLucide
            {
                Kind = PackIconLucideKind.ChevronDown,
                Width = 12,
                Height = 12,
                Margin = new Thickness(6, 1, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
            });
            _new.Content = lNewContent;
            _new.ToolTip = "Ctrl+N";
            _new.Click += (s, e) => NewMenu();
            lBar.Children.Add(_new);
            _remove.SetResourceReference(StyleProperty, "ConfigDanger");
            _remove.Content = CommandContent(PackIconLucideKind.Trash2, T.Or("btnDeleteRecord", "Verwijderen"), null);
            _remove.Click += (s, e) => Remove();
            // uitgeschakeld toont de tooltip waarom verwijderen niet kan
            ToolTipService.SetShowOnDisabled(_remove, true);
            lBar.Children.Add(_remove);
            return lBar;
        }

        // nieuw e-mailsjabloon, sms-sjabloon of map
        private void NewMenu()
        {
            // The menu is built fresh on every click and placed under the button. Each entry calls
            // AddNew, which first asks about unsaved changes.
            var lMenu = new ContextMenu { PlacementTarget = _new, Placement = PlacementMode.Bottom };
            Item(T.Or("lblEmailTemplate", "E-mailsjabloon"), PackIconLucideKind.Mail, TemplateType.Email);
            Item(T.Or("lblSmsTemplate", "Sms-sjabloon"), PackIconLucideKind.MessageSquare, TemplateType.SMS);
            Item(T.Or("lblFolder", "Map"), PackIconLucideKind.FolderPlus, TemplateType.Folder);
            lMenu.IsOpen = true;

            void Item(string aText, PackIconLucideKind aKind, TemplateType aType)
            {
                var lItem = new MenuItem { Header = aText, Icon = new PackIconLucide { Kind = aKind, Width = 14, Height = 14 } };
                lItem.Click += (s, e) => AddNew(aType);
                lMenu.Items.Add(lItem);
            }
        }

        // zoeken, filter, legenda en de lijst
        private UIElement BuildList()
        {
            var lDock = new DockPanel();

            // Tag carries the placeholder text for the search style and is reused as the
            // automation name. Each keystroke rebuilds the list.
            _search.SetResourceReference(StyleProperty, "CardSearchBox");
            _search.Tag = T.Or("lblSearchTemplate", "Sjabloon zoeken…");
            AutomationProperties_SetName(_search, (string)_search.Tag);
            _search.Margin = new Thickness(12, 12, 12, 8);
            _search.TextChanged += (s, e) => FillList();
            DockPanel.SetDock(_search, Dock.Top);
            lDock.Children.Add(_search);

            // alle — e-mail — sms — gebruikt
            var lSegments = new UniformGrid { Rows = 1 };
            // Trim strips leading and trailing parentheses from the translated label, so a
            // translation such as '(Alle)' shows as 'Alle'.
            Filter(ListFilter.All, T.Or("lblfilterall", "Alle").Trim('(', ')'));
            Filter(ListFilter.Email, T.Or("lblemail", "E-mail"));
            Filter(ListFilter.Sms, "SMS");
            Filter(ListFilter.Used, T.Or("lblUsed", "Gebruikt"));
            var lSegmentBorder = new Border { Child = lSegments, Margin = new Thickness(12, 0, 12, 8) };
            lSegmentBorder.SetResourceReference(StyleProperty, "CardSegments");
            DockPanel.SetDock(lSegmentBorder, Dock.Top);
            lDock.Children.Add(lSegmentBorder);

            // de legenda onder de lijst
            var lLegend = new TextBlock { TextWrapping = TextWrapping.Wrap, FontSize = 11.5, Margin = new Thickness(12, 6, 12, 10) };
            lLegend.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            var lPin = new PackIconLucide { Kind = PackIconLucideKind.Lock, Width = 10, Height = 10, Margin = new Thickness(0, 0, 3, -1) };
            ((Control)lPin).SetResourceReference(Control.ForegroundProperty, "CardGridMuted");
            lLegend.Inlines.Add(new InlineUIContainer(lPin));
            lLegend.Inlines.Add(new Run(T.Or("lblSystemTemplateLower", "systeemsjabloon") + " · "));
            lLegend.Inlines.Add(new Run("n×") { FontWeight = FontWeights.SemiBold });
            lLegend.Inlines.Add(new Run(" = " + T.Or("lblTimesUsedLower", "aantal keer gebruikt") + " · " + T.Or("lblTemplatesDragHint", "slepen = volgorde of andere map")));
            DockPanel.SetDock(lLegend, Dock.Bottom);
            lDock.Children.Add(lLegend);

            // The list accepts drops and starts its own drags through the preview mouse events.
            // Its key handler opens or closes the selected folder.
            _rows.BorderThickness = new Thickness(0);
            _rows.Background = Brushes.Transparent;
            _rows.AllowDrop = true;
            _rows.SelectionMode = SelectionMode.Single;
            ScrollViewer.SetHorizontalScrollBarVisibility(_rows, ScrollBarVisibility.Disabled);
            _rows.SelectionChanged += Rows_SelectionChanged;
            _rows.PreviewMouseLeftButtonDown += Rows_PreviewMouseLeftButtonDown;
            _rows.PreviewMouseMove += Rows_PreviewMouseMove;
            _rows.DragOver += Rows_DragOver;
            _rows.Drop += Rows_Drop;
            _rows.KeyDown += Rows_KeyDown;

            _emptyList.Text = T.Or("lblNoTemplatesFound", "Geen sjablonen gevonden.");
            _emptyList.Margin = new Thickness(16, 8, 16, 0);
            _emptyList.FontSize = 12.5;
            _emptyList.TextWrapping = TextWrapping.Wrap;
            // _emptyList shares the Grid cell with the list; FillList shows it only when no row
            // was drawn.
            _emptyList.Visibility = Visibility.Collapsed;
            _emptyList.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");

            var lBody = new Grid();
            lBody.Children.Add(_rows);
            lBody.Children.Add(_emptyList);
            lDock.Children.Add(lBody);
            return lDock;

            void Filter(ListFilter aFilter, string aText)
            {
                // All the radio buttons share one group name, so checking one unchecks the rest.
                // Only All starts checked, which matches the default value of _filter.
                var lButton = new RadioButton
                {
                    Content = aText,
                    GroupName = "tplFilter",
                    IsChecked = aFilter == ListFilter.All,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    Padding = new Thickness(4, 0, 4, 0),
                };
                lButton.SetResourceReference(StyleProperty, "CardSegment");
                if (aFilter == ListFilter.All) lButton.BorderThickness = new Thickness(0);
                // Each Checked event stores the new filter and redraws. SetFilter relies on this
                // when it checks a button from code.
                lButton.Checked += (s, e) => { _filter = aFilter; FillList(); };
                lSegments.Children.Add(lButton);
            }
        }

        private static void AutomationProperties_SetName(DependencyObject aElement, string aName) =>
            AutomationProperties.SetName(aElement, aName);

        private UIElement BuildContent()
        {
            // The empty-state panel and the detail grid share one cell, and ShowNode shows exactly
            // one of them, depending on whether an item could be read.
            var lStack = new Grid();
            _emptyDetail.Title = T.Or("lblNoTemplatesYetTitle", "Nog geen sjablonen");
            _emptyDetail.Text = T.Or("msgNewAddHint", "Klik op Nieuw om er een aan te maken.");
            _emptyDetail.Visibility = Visibility.Collapsed;
            lStack.Children.Add(_emptyDetail);

            // Three columns: the editor takes the remaining width, then a 16-pixel gap, then a
            // fixed 260-pixel side panel that ShowVersion hides for folders.
            _detail.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            _detail.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
            _detail.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(260) });
            _detail.Children.Add(BuildMain());

            var lSidePanel = new StackPanel();
            lSidePanel.Children.Add(BuildUsedCard());
            lSidePanel.Children.Add(_attachmentCard);
            lSidePanel.Children.Add(_fieldsCard);
            _side.Content = lSidePanel;
            _side.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            _side.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            _side.Focusable = false;
            Grid.SetColumn(_side, 2);
            _detail.Children.Add(_side);
            _detail.Visibility = Visibility.Collapsed;
            lStack.Children.Add(_detail);
            return lStack;
        }

        private UIElement BuildMain()
        {
            // naam, tabbladen, omschrijving, onderwerp, voorbeeldtekst, inhoud
            var lGrid = new Grid();
            // Six auto-sized rows hold the head, tabs, description, subject, preview text and
            // content header. A final star row gives the preview or SMS box the remaining height.
            for (var i = 0; i < 6; i++) lGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            lGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            // de naam van wat er geselecteerd staat, met testmail en dupliceren ernaast
            var lHead = new DockPanel { Margin = new Thickness(0, 0, 0, 10) };
            var lButtons = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            _testMail.SetResourceReference(StyleProperty, "ConfigButton");
            _testMail.Content = CommandContent(PackIconLucideKind.Send, T.Or("btnTestMailToMe", "Testmail naar mij"), null);
            _testMail.Click += (s, e) => SendTestMail();
            lButtons.Children.Add(_testMail);
            _duplicate.SetResourceReference(StyleProperty, "ConfigButton");
            _duplicate.Content = CommandContent(PackIconLucideKind.Copy, T.Or("btnDuplicate", "Dupliceren"), null);
            _duplicate.Margin = new Thickness(0);
            _duplicate.Click += (s, e) => Duplicate();
            lButtons.Children.Add(_duplicate);
            DockPanel.SetDock(lButtons, Dock.Right);
            lHead.Children.Add(lButtons);
            var lNameRow = new WrapPanel { VerticalAlignment = VerticalAlignment.Center };
            _name.FontSize = 15;
            _name.FontWeight = FontWeights.Bold;
            _name.VerticalAlignment = VerticalAlignment.Center;
            _name.TextTrimming = TextTrimming.CharacterEllipsis;
            _name.MaxWidth = 420;
            _name.Margin = new Thickness(0, 0, 10, 0);
            _name.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            lNameRow.Children.Add(_name);
            _chipType.Margin = new Thickness(0, 2, 6, 0);
            _chipType.SetResourceReference(StyleProperty, "ChipBlue");
            _chipType.Child = new TextBlock();
            lNameRow.Children.Add(_chipType);
            _chipSystem.Margin = new Thickness(0, 2, 6, 0);
            _chipSystem.SetResourceReference(StyleProperty, "ChipGrey");
            var lSystemChip = new StackPanel { Orientation = Orientation.Horizontal };
            lSystemChip.Children.Add(new PackIconLucide
            {
                Kind = PackIconLucideKind.Lock,
                Width = 11,
                Height = 11,
                Margin = new Thickness(0, 0, 4, 0),
                VerticalAlignment = VerticalAlignment.Center,
            });
            lSystemChip.Children.Add(new TextBlock { Text = T.Or("lblSystemTemplate", "Systeemsjabloon"), VerticalAlignment = VerticalAlignment.Center });
            _chipSystem.Child = lSystemChip;
            lNameRow.Children.Add(_chipSystem);
            lHead.Children.Add(lNameRow);
            Row(lHead, 0);

            Row(_tabStrip, 1);
            var lDescription = Required(T.Or("lbldescription", "Omschrijving"));
            // The 50-character cap is the same limit Duplicate applies when it builds a copy's
            // name.
            _description.MaxLength = 50;
            var lDescriptionRow = FieldRow(lDescription, null, _description);
            lDescriptionRow.Margin = new Thickness(0, 14, 0, 12);
            Row(lDescriptionRow, 2);
            _subject.MaxLength = 1000;
            Row(_subjectRow, 3);
            Row(_previewRow, 4);
            // Description, subject and preview share a style, but only subject and preview become
            // _lastField, so InsertField never puts a field into the description.
            foreach (var lField in new[] { _description, _subject, _preview })
            {
                lField.SetResourceReference(StyleProperty, "ConfigText");
                lField.VerticalContentAlignment = VerticalAlignment.Center;
                lField.GotKeyboardFocus += (s, e) => { if (!ReferenceEquals(s, _description)) _lastField = (TextBox)s; };
            }
            // Each handler writes the text into _state, or into the current language's
            // VersionEdit, and calls Changed. While _loading is set or no item is open they do
            // nothing, so filling the fields never marks the item as changed.
            _description.TextChanged += (s, e) =>
            {
                if (_loading || _state == null) return;
                _state.Description = _description.Text;
                // Tag flags the description as missing while it is blank; Save sets the same flag
                // when it refuses to save. The header name follows the typing live.
                _description.Tag = string.IsNullOrWhiteSpace(_description.Text);
                _name.Text = DisplayName(_description.Text);
                Changed();
            };
            _subject.TextChanged += (s, e) =>
            {
                if (_loading || _state == null) return;
                Version().Subject = _subject.Text;
                // The subject is flagged as missing only for a mail or text template on the
                // default version, the one case in which Save requires a subject. Language
                // versions may leave it empty and fall back to the default.
                _subject.Tag = IsEmail && _lang.Length == 0 && string.IsNullOrWhiteSpace(_subject.Text);
                Changed();
            };
            _preview.TextChanged += (s, e) =>
            {
                if (_loading || _state == null) return;
                Version().Preview = _preview.Text;
                Changed();
            };

            _contentHead.Margin = new Thickness(0, 4, 0, 8);
            _editor.SetResourceReference(StyleProperty, "ConfigButton");
            _editor.Content = CommandContent(PackIconLucideKind.SquarePen, T.Or("btnEditInEditor", "Bewerken in editor"), null);
            _editor.Margin = new Thickness(0);
            _editor.Click += (s, e) => EditContent();
            DockPanel.SetDock(_editor, Dock.Right);
            _contentHead.Children.Add(_editor);
            var lContentLabel = new TextBlock { VerticalAlignment = VerticalAlignment.Center, TextWrapping = TextWrapping.Wrap };
            var lContentRun = new Run(T.Or("lblContent", "Inhoud")) { FontWeight = FontWeights.SemiBold };
            lContentRun.SetResourceReference(TextElement.ForegroundProperty, "CardGridText");
            lContentLabel.Inlines.Add(lContentRun);
            lContentLabel.Inlines.Add(new Run("  "));
            _contentHint.FontSize = 12;
            _contentHint.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            lContentLabel.Inlines.Add(new InlineUIContainer(_contentHint) { BaselineAlignment = BaselineAlignment.Center });
            _contentHead.Children.Add(lContentLabel);
            Row(_contentHead, 5);

            var lPreviewGrid = new Grid();
            _previewHost.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
            _previewHost.BorderThickness = new Thickness(1);
            _previewHost.CornerRadius = new CornerRadius(6);
            // wit: een mail is ontworpen voor een witte achtergrond
            _previewHost.Background = Brushes.White;
            _previewHost.Padding = new Thickness(1);
            var lWebDock = new DockPanel();
            _fallbackNote.Text = T.Or("lblLanguageFallback", "Deze taal heeft nog geen eigen inhoud: leden krijgen de standaardtekst.");
            _fallbackNote.Margin = new Thickness(10, 6, 10, 6);
            _fallbackNote.FontSize = 12;
            _fallbackNote.TextWrapping = TextWrapping.Wrap;
            _fallbackNote.Foreground = Frozen(138, 90, 0);
            _fallbackNote.Visibility = Visibility.Collapsed;
            DockPanel.SetDock(_fallbackNote, Dock.Top);
            lWebDock.Children.Add(_fallbackNote);
            lWebDock.Children.Add(_web);
            _previewHost.Child = lWebDock;
            _web.Navigating += Web_Navigating;    // een klik in het voorbeeld opent geen pagina
            // SilenceScriptErrors runs after every completed navigation, so each newly loaded
            // preview gets the silent setting again.
            _web.Navigated += (s, e) => SilenceScriptErrors();
            lPreviewGrid.Children.Add(_previewHost);

            _sms.SetResourceReference(StyleProperty, "ConfigText");
            // A NaN height lets the SMS box grow with its text from a 140-pixel minimum. MaxLength
            // 640 is the same limit shown by the counter and the hint.
            _sms.Height = double.NaN;
            _sms.MinHeight = 140;
            _sms.VerticalAlignment = VerticalAlignment.Top;
            _sms.AcceptsReturn = true;
            _sms.TextWrapping = TextWrapping.Wrap;
            _sms.VerticalContentAlignment = VerticalAlignment.Top;
            _sms.Padding = new Thickness(6);
            _sms.MaxLength = 640;
            _sms.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            _sms.GotKeyboardFocus += (s, e) => _lastField = _sms;
            // The counter updates before the loading check, so it is also correct when ShowVersion
            // fills the box.
            _sms.TextChanged += (s, e) =>
            {
                ShowSmsCount();
                if (_loading || _state == null) return;
                Version().Message = _sms.Text;
                Changed();
            };
            // Two auto rows: the text box, then the right-aligned character counter below it.
            _smsHost.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _smsHost.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _smsHost.Children.Add(_sms);
            _smsCount.FontSize = 12;
            _smsCount.Margin = new Thickness(0, 6, 0, 0);
            _smsCount.HorizontalAlignment = HorizontalAlignment.Right;
            _smsCount.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            Grid.SetRow(_smsCount, 1);
            _smsHost.Children.Add(_smsCount);
            lPreviewGrid.Children.Add(_smsHost);

            // _folderInfo shares the content cell with the preview and the SMS box; ShowVersion
            // shows only the one that fits the item type.
            _folderInfo.TextWrapping = TextWrapping.Wrap;
            _folderInfo.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            _folderInfo.VerticalAlignment = VerticalAlignment.Top;
            lPreviewGrid.Children.Add(_folderInfo);
            Row(lPreviewGrid, 6);
            return lGrid;

            // Puts an element into the given row of the main grid.
            void Row(UIElement e, int r)
            {
                Grid.SetRow(e, r);
                lGrid.Children.Add(e);
            }
        }

        // de taalversies als tabbladen, met een lijn eronder
        private FrameworkElement BuildTabStrip()
        {
            // The tabs panel goes in through the collection initializer, and the divider line is
            // added below it.
            var lPanel = new StackPanel { Children = { _tabs } };
            var lLine = new Border { Height = 1 };
            lLine.SetResourceReference(Border.BackgroundProperty, "CardGridRowLine");
            lPanel.Children.Add(lLine);
            return lPanel;
        }

        private static TextBlock Required(string aText)
        {
            // Adds a ' *' run, coloured from the ChipRedText resource, after the label text.
            var lLabel = new TextBlock { Inlines = { new Run(aText) } };
            var lStar = new Run(" *");
            lStar.SetResourceReference(TextElement.ForegroundProperty, "ChipRedText");
            lLabel.Inlines.Add(lStar);
            return lLabel;
        }

        // label · veld, met een optionele hulptekst onder het label
        private static Grid FieldRow(object aLabel, string aHelp, UIElement aField)
        {
            // A fixed 120-pixel label column, with the field taking the remaining width.
            var lGrid = new Grid { Margin = new Thickness(0, 0, 0, 12) };
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // With help text, label and field align to the top so the extra line sits under the
            // label; without help text, both are centred.
            var lLabels = new StackPanel { VerticalAlignment = string.IsNullOrEmpty(aHelp) ? VerticalAlignment.Center : VerticalAlignment.Top, Margin = new Thickness(0, 0, 12, 0) };
            // aLabel may be a ready TextBlock, such as one from Required, or any object, which is
            // converted to text.
            var lLabel = aLabel as TextBlock ?? new TextBlock { Text = Convert.ToString(aLabel) };
            lLabel.FontWeight = FontWeights.SemiBold;
            lLabel.TextWrapping = TextWrapping.Wrap;
            lLabel.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            lLabels.Children.Add(lLabel);
            if (!string.IsNullOrEmpty(aHelp))
            {
                var lHelp = new TextBlock { Text = aHelp, FontSize = 11.5, TextWrapping = TextWrapping.Wrap };
                lHelp.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
                lLabels.Children.Add(lHelp);
            }
            lGrid.Children.Add(lLabels);

            Grid.SetColumn(aField, 1);
            if (aField is FrameworkElement lFe && !string.IsNullOrEmpty(aHelp)) lFe.VerticalAlignment = VerticalAlignment.Top;
            lGrid.Children.Add(aField);
            return lGrid;
        }

        private static Border Card(string aTitle, UIElement aBody, TextBlock aTitleBlock = null)
        {
            var lPanel = new StackPanel();
            // A caller can pass its own title block to keep a handle on it. BuildUsedCard does
            // this so ShowUsages can put the count in the title.
            var lTitle = aTitleBlock ?? new TextBlock();
            lTitle.Text = aTitle;
            lTitle.SetResourceReference(StyleProperty, "ConfigDetailCardTitle");
            lPanel.Children.Add(lTitle);
            lPanel.Children.Add(aBody);
            var lBorder = new Border { Child = lPanel, Margin = new Thickness(0, 0, 0, 16) };
            lBorder.SetResourceReference(StyleProperty, "ConfigDetailCard");
            return lBorder;
        }

        // waar het sjabloon gebruikt wordt
        private UIElement BuildUsedCard()
        {
            var lBody = new StackPanel();
            lBody.Children.Add(_usedRows);
            _usedNote.Text = T.Or("msgTemplateInUseNoDelete", "Kan niet verwijderd worden zolang het gebruikt wordt.");
            _usedNote.TextWrapping = TextWrapping.Wrap;
            _usedNote.FontSize = 12;
            _usedNote.Margin = new Thickness(0, 6, 0, 0);
            _usedNote.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            lBody.Children.Add(_usedNote);
            return Card(T.Or("lblUsedIn", "Gebruikt in"), lBody, _usedTitle);
        }

        // de velden die in het onderwerp, de voorbeeldtekst of de sms ingevoegd kunnen worden
        private UIElement BuildFields()
        {
            var lBody = new StackPanel();
            // One button per field name: the member-link words followed by the online words. The
            // tooltip shows the full token as it gets inserted, with @[ and ]@ around the word.
            foreach (var lWord in ComposeWindow.MemberLinkWords.Concat(ComposeWindow.OnlineWords))
            {
                var lButton = new Button
                {
                    Content = lWord,
                    Margin = new Thickness(0, 0, 4, 4),
                    Padding = new Thickness(6, 1, 6, 2),
                    FontSize = 11.5,
                    Cursor = Cursors.Hand,
                };
                lButton.SetResourceReference(StyleProperty, "ConfigButton");
                // Height and MinHeight are reset after the style is applied, so these compact
                // buttons size to their text instead of the style's height.
                lButton.Height = double.NaN;
                lButton.MinHeight = 0;
                lButton.ToolTip = "@[" + lWord + "]@";
                var lTagged = lWord;
                lButton.Click += (s, e) => InsertField(lTagged);
                _fieldWords.Children.Add(lButton);
            }
            // The list scrolls after 220 pixels, so a long list of fields doesn't push the hint
            // down the side panel.
            var lScroll = new ScrollViewer
            {
                Content = _fieldWords,
                MaxHeight = 220,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                Focusable = false,
            };
            lBody.Children.Add(lScroll);
            var lHint = new TextBlock
            {
                Text = T.Or("lblFieldsClickInsert", "klik = invoegen op de cursor (onderwerp, voorbeeldtekst of sms); in de inhoud via Bewerken in editor"),
                TextWrapping = TextWrapping.Wrap,
                FontSize = 12,
                Margin = new Thickness(0, 6, 0, 0),
            };
            lHint.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            lBody.Children.Add(lHint);
            return lBody;
        }

        private static StackPanel CommandContent(PackIconLucideKind aKind, string aText, Brush aIconBrush)
        {
            var lIcon = new PackIconLucide
            {
                Kind = aKind,
                Width = 14,
                Height = 14,
                Margin = new Thickness(0, 0, 6, 0),
                VerticalAlignment = VerticalAlignment.Center,
            };
            // Without a brush, the icon keeps its style's foreground; only New gets a fixed green.
            if (aIconBrush != null) lIcon.Foreground = aIconBrush;
            return new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Children =
                {
                    lIcon,
                    new TextBlock
                    {
                        Text = aText,
                        VerticalAlignment = VerticalAlignment.Center,
                    },
                },
            };
        }

        private static System.Windows.Shapes.Rectangle Separator()
        {
            var lSep = new System.Windows.Shapes.Rectangle();
            lSep.SetResourceReference(StyleProperty, "ConfigSep");
            return lSep;
        }

        // *** laden ***

        private void Reload(int aSelectId)
        {
            // Refresh reloads the store's templates before the tree is rebuilt. On failure the
            // error is shown and the method returns before any selection is made.
            try
            {
                _user.EmailTemplates.Refresh();
                BuildNodes();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("sjablonen: laden: " + ex, "Mail");
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            // A requested id that is no longer in the tree, or 0, falls back to FirstTemplate.
            // That can give null on an empty store, and ShowNode then shows the empty state.
            var lSelect = aSelectId > 0 && _byId.TryGetValue(aSelectId, out var lNode)
                ? lNode
                : FirstTemplate(_roots);
            ShowNode(lSelect);
            // het gebruik pas tellen na het eerste laden
            if (!_usagesLoaded) CountUsages();
        }

        // de hele boom in het geheugen, met ouders
        private void BuildNodes()
        {
            // Clearing _byId first also resets Fill's duplicate check.
            _roots.Clear();
            _byId.Clear();
            Fill(0, null, _roots, 0);
        }

        /// <summary>
        /// Loads the items of one folder recursively. aLevel counts depth from 0 at the top and
        /// stops beyond 6, so at most seven levels are loaded. An id already in _byId is skipped,
        /// so an item listed twice, or a folder that contains one of its ancestors, is loaded only
        /// once.
        /// </summary>
        private void Fill(int aParentId, Node aParent, List<Node> aTo, int aLevel)
        {
            if (aLevel > 6) return;
            foreach (var lItem in _user.EmailTemplates.GetItemsInFolder(aParentId))
            {
                if (_byId.ContainsKey(lItem.Id)) continue;
                var lNode = new Node { Template = lItem, Parent = aParent };
                _byId[lItem.Id] = lNode;
                aTo.Add(lNode);
                // Children keep the order in which the store returns them; Move and AddNew treat
                // that as the display order.
                if (lNode.IsFolder) Fill(lItem.Id, lNode, lNode.Children, aLevel + 1);
            }
        }

        // het eerste sjabloon in de boom, diepte-eerst
        private static Node FirstTemplate(IEnumerable<Node> aNodes)
        {
            // A template found at any depth is returned at once. When no template turns up below a
            // level, that level returns its own first node, which is a folder. For example,
            // top-level [folder A holding empty folder B, template X] gives B, because A's
            // children return B before X is reached. An empty list gives null.
            foreach (var lNode in aNodes)
            {
                if (!lNode.IsFolder) return lNode;
                var lInside = FirstTemplate(lNode.Children);
                if (lInside != null) return lInside;
            }
            return aNodes.FirstOrDefault();
        }

        // het gebruik van alle sjablonen op de achtergrond tellen
        private async void CountUsages()
        {
            // The flag is set before the await, so a second Reload during the count doesn't start
            // another count. From then on, UsagesOf fetches a missing template's usages directly.
            _usagesLoaded = true;
            // The template list is taken on the UI thread before the task starts, so the
            // background work never reads _byId.
            var lTemplates = _byId.Values.Where(n => !n.IsFolder).Select(n => n.Template).ToList();
            Dictionary<int, List<TemplateUsage>> lResult;
            try
            {
                lResult = await Task.Run(() =>
                {
                    var lAll = new Dictionary<int, List<TemplateUsage>>();
                    foreach (var lTemplate in lTemplates)
                    {
                        // A template whose fetch fails is logged and left out, so it stays not
                        // counted after the swap and UsagesOf tries it again when it is needed.
                        try { lAll[lTemplate.Id] = lTemplate.GetUsages(); }
                        catch (Exception ex) { DebugLog.Warn("sjablonen: gebruik " + lTemplate.Id + ": " + ex.Message, "Mail"); }
                    }
                    return lAll;
                });
            }
            catch (Exception ex)
            {
                DebugLog.Warn("sjablonen: gebruik: " + ex, "Mail");
                return;
            }
            if (!IsLoaded) return;      // het venster is intussen weggegaan
            // The dictionary is replaced as a whole, then the list badges, the usage card and the
            // delete guard are redrawn for the current item.
            _usages = lResult;
            FillList();
            ShowUsages();
            UpdateButtons();
        }

        // het gebruik ophalen als het nog niet geteld is; null = nog niet geteld
        private List<TemplateUsage> UsagesOf(int aId)
        {
            // A known entry, even an empty one, is returned as is. Before the background count has
            // started, the result is null, meaning still counting; folders and unknown ids also
            // give null. Otherwise the usages are fetched synchronously and cached, and an empty
            // list is stored when the fetch fails.
            if (_usages.TryGetValue(aId, out var lResult)) return lResult;
            if (!_usagesLoaded || !_byId.TryGetValue(aId, out var lNode) || lNode.IsFolder) return null;
            try { lResult = lNode.Template.GetUsages(); }
            catch (Exception ex) { DebugLog.Warn("sjablonen: gebruik " + aId + ": " + ex.Message, "Mail"); lResult = new List<TemplateUsage>(); }
            _usages[aId] = lResult;
            return lResult;
        }

        // een gebruik blokkeert het verwijderen — behalve een automation die nog een concept is
        private static int BlockingCount(List<TemplateUsage> aUsages) =>
            aUsages == null ? 0 : aUsages.Count(u => u.Type != "automation" || !(u.Name ?? string.Empty).EndsWith(" (draft)", StringComparison.Ordinal));

        // *** lijst, filter en zoeken ***

        // het filter: welk type, het gebruik, en of de zoektekst in omschrijving of onderwerp zit
        private bool Passes(Node aNode)
        {
            // The type filter comes first. The mail filter also lets Text templates through, and
            // the Used filter needs a counted, non-empty usage list, so it shows nothing until
            // counting finishes.
            var lTemplate = aNode.Template;
            switch (_filter)
            {
                case ListFilter.Email:
                    if (lTemplate.Type != TemplateType.Email && lTemplate.Type != TemplateType.Text) return false;
                    break;
                case ListFilter.Sms:
                    if (lTemplate.Type != TemplateType.SMS) return false;
                    break;
                case ListFilter.Used:
                    if (!_usages.TryGetValue(lTemplate.Id, out var lUsages) || lUsages.Count == 0) return false;
                    break;
            }
            // The search text is trimmed and matched case-insensitively, in the current culture,
            // against description or subject. For example, ' welk ' finds a template described as
            // 'Welkom'.
            var lQuery = (_search.Text ?? string.Empty).Trim();
            if (lQuery.Length == 0) return true;
            return Contains(lTemplate.Description, lQuery) || Contains(lTemplate.Subject, lQuery);
        }

        /// <summary>
        /// Null or empty text never matches.
        /// </summary>
        private static bool Contains(string aText, string aQuery) =>
            !string.IsNullOrEmpty(aText) && aText.IndexOf(aQuery, StringComparison.CurrentCultureIgnoreCase) >= 0;

        // wordt er gefilterd of gezocht — dan staan alle mappen open
        private bool Narrowed => _filter != ListFilter.All || (_search.Text ?? string.Empty).Trim().Length > 0;

        // het aantal sjablonen onder een map dat door het filter komt
        private int CountMatching(Node aFolder) =>
            aFolder.Children.Sum(c => c.IsFolder ? CountMatching(c) : (Passes(c) ? 1 : 0));

        /// <summary>
        /// Adds rows depth-first, so each folder's visible children follow it directly, indented by
        /// depth.
        /// </summary>
        private void DrawNodes(IEnumerable<Node> aNodes, int aDepth)
        {
            foreach (var lNode in aNodes)
            {
                if (lNode.IsFolder)
                {
                    var lCount = CountMatching(lNode);
                    // While narrowed, a folder with no matching template beneath it is skipped
                    // together with its subtree. The selected folder is the exception: it stays
                    // visible so the selection can be restored.
                    if (Narrowed && lCount == 0 && !ReferenceEquals(lNode, _current)) continue;
                    // Narrowing opens every folder regardless of CollapsedFolders; the stored
                    // collapsed state comes back once filter and search are cleared.
                    var lOpen = Narrowed || !CollapsedFolders.Contains(lNode.Id);
                    _rows.Items.Add(FolderRow(lNode, aDepth, lCount, lOpen));
                    if (lOpen) DrawNodes(lNode.Children, aDepth + 1);
                }
                else if (Passes(lNode) || (ReferenceEquals(lNode, _current) && !Narrowed))
                {
                    _rows.Items.Add(TemplateRow(lNode, aDepth));
                }
            }
        }

        // de lijst opbouwen en de huidige selectie terugzetten
        private void FillList()
        {
            // _quiet makes Rows_SelectionChanged ignore the selection changes caused by clearing
            // and refilling the list, so a rebuild never counts as the user picking a row.
            _quiet = true;
            try
            {
                _rows.Items.Clear();
                DrawNodes(_roots, 0);
                _emptyList.Visibility = _rows.Items.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
                // The selected row is found by Node reference, so _current must come from the
                // current tree. When that row is filtered out, nothing is selected.
                var lFound = _rows.Items.OfType<ListBoxItem>().FirstOrDefault(i => ReferenceEquals(i.Tag, _current));
                _rows.SelectedItem = lFound;
                lFound?.BringIntoView();
            }
            finally { _quiet = false; }
        }

        private ListBoxItem NewRow(Node aNode, int aDepth, UIElement aIcon, string aText, bool aBold, UIElement aRight)
        {
            var lPanel = new DockPanel { LastChildFill = true };
            // 16 pixels of indent per level, so depth 2 gives 32.
            var lIndent = new Border { Width = aDepth * 16 };
            DockPanel.SetDock(lIndent, Dock.Left);
            lPanel.Children.Add(lIndent);

            // Every row gets the 18-pixel toggle column so folder and template names line up; only
            // folders get a chevron and a click handler.
            var lToggle = new Grid { Width = 18, Background = Brushes.Transparent };
            if (aNode.IsFolder)
            {
                var lChevron = new PackIconLucide
                {
                    Kind = Narrowed || !CollapsedFolders.Contains(aNode.Id) ? PackIconLucideKind.ChevronDown : PackIconLucideKind.ChevronRight,
                    Width = 12,
                    Height = 12,
                    VerticalAlignment = VerticalAlignment.Center,
                };
                lChevron.SetResourceReference(Control.ForegroundProperty, "CardGridMuted");
                lToggle.Children.Add(lChevron);
                lToggle.Cursor = Cursors.Hand;
                lToggle.ToolTip = T.Or("lblOpenClose", "Openen / sluiten");
                // The click is marked handled, so it toggles the folder without going on to the
                // row.
                lToggle.MouseLeftButtonDown += (s, e) => { e.Handled = true; Toggle(aNode); };
            }
            DockPanel.SetDock(lToggle, Dock.Left);
            lPanel.Children.Add(lToggle);

            if (aIcon is FrameworkElement lIconElement)
            {
                lIconElement.Margin = new Thickness(0, 0, 8, 0);
                lIconElement.VerticalAlignment = VerticalAlignment.Center;
            }
            DockPanel.SetDock(aIcon, Dock.Left);
            lPanel.Children.Add(aIcon);

            if (aRight != null)
            {
                DockPanel.SetDock(aRight, Dock.Right);
                lPanel.Children.Add(aRight);
            }

            var lName = new TextBlock
            {
                Text = aText,
                FontSize = 13,
                FontWeight = aBold ? FontWeights.SemiBold : FontWeights.Normal,
                TextTrimming = TextTrimming.CharacterEllipsis,
                VerticalAlignment = VerticalAlignment.Center,
            };
            lName.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            lPanel.Children.Add(lName);

            var lItem = new ListBoxItem { Content = lPanel, Tag = aNode };
            lItem.SetResourceReference(StyleProperty, "ConfigRecordRow");
            AutomationProperties.SetName(lItem, aText);
            if ((_user.CurrentEmployee?.EmployeeId ?? 0) == 1 && !aNode.IsFolder) lItem.ContextMenu = SystemMenu(aNode);
            // een map opent/sluit ook met een dubbelklik
            if (aNode.IsFolder) lItem.MouseDoubleClick += (s, e) => { e.Handled = true; Toggle(aNode); };
            return lItem;
        }

        private ListBoxItem FolderRow(Node aNode, int aDepth, int aCount, bool aOpen)
        {
            var lIcon = new PackIconLucide
            {
                Kind = aOpen ? PackIconLucideKind.FolderOpen : PackIconLucideKind.Folder,
                Width = 15,
                Height = 15,
            };
            lIcon.SetResourceReference(Control.ForegroundProperty, "CardGridMuted");
            // A folder's right-hand number comes from CountMatching: the templates anywhere
            // beneath it that pass the filter, with folders not counted.
            var lCount = new TextBlock { Text = aCount.ToString(), FontSize = 12, Margin = new Thickness(8, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
            lCount.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            return NewRow(aNode, aDepth, lIcon, DisplayName(aNode.Template.Description), true, lCount);
        }

        private ListBoxItem TemplateRow(Node aNode, int aDepth)
        {
            var lTemplate = aNode.Template;
            var lIcon = new PackIconLucide { Kind = TypeIcon(lTemplate.Type), Width = 15, Height = 15 };
            lIcon.SetResourceReference(Control.ForegroundProperty, "CardGridMuted");

            // systeemsjabloon, dan het aantal keer gebruikt
            var lRight = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            if (lTemplate.IsSystemTemplate)
            {
                var lPin = new PackIconLucide
                {
                    Kind = PackIconLucideKind.Lock,
                    Width = 12,
                    Height = 12,
                    Margin = new Thickness(8, 0, 0, 0),
                    VerticalAlignment = VerticalAlignment.Center,
                    ToolTip = T.Or("lblSystemTemplate", "Systeemsjabloon"),
                };
                lPin.SetResourceReference(Control.ForegroundProperty, "CardGridMuted");
                lRight.Children.Add(lPin);
            }
            // The usage badge appears only once usages are counted and the list isn't empty. Its
            // tooltip lists every usage on its own line, using UsageText.
            if (_usages.TryGetValue(lTemplate.Id, out var lUsages) && lUsages.Count > 0)
            {
                var lCount = new Border
                {
                    Margin = new Thickness(8, 0, 0, 0),
                    Padding = new Thickness(5, 0, 5, 1),
                    CornerRadius = new CornerRadius(4),
                    VerticalAlignment = VerticalAlignment.Center,
                };
                lCount.SetResourceReference(Border.BackgroundProperty, "ChipGreyBg");
                var lText = new TextBlock { Text = lUsages.Count + "×", FontSize = 11, FontWeight = FontWeights.SemiBold };
                lText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
                lCount.Child = lText;
                lCount.ToolTip = string.Join(Environment.NewLine, lUsages.Select(UsageText));
                lRight.Children.Add(lCount);
            }

            return NewRow(aNode, aDepth, lIcon, DisplayName(lTemplate.Description), false, lRight);
        }

        /// <summary>
        /// SMS and Text have their own icons; every other type falls back to the mail icon.
        /// </summary>
        private static PackIconLucideKind TypeIcon(TemplateType aType)
        {
            switch (aType)
            {
                case TemplateType.SMS: return PackIconLucideKind.MessageSquare;
                case TemplateType.Text: return PackIconLucideKind.FileText;
                default: return PackIconLucideKind.Mail;
            }
        }

        // een sjabloon zonder omschrijving heeft '-' in de database — dat niet laten zien
        private static string DisplayName(string aDescription) =>
            string.IsNullOrWhiteSpace(aDescription) || aDescription == "-"
                ? T.Or("lblNoDescription", "(zonder omschrijving)")
                : aDescription;

        // het systeemvlaggetje, alleen voor personeelslid 1, op sjablonen
        private ContextMenu SystemMenu(Node aNode)
        {
            // The check mark is read from the template each time the menu opens, so it shows the
            // current flag. A click flips the flag, saves it with Update, and redraws the list,
            // the header and the buttons, since the flag also blocks deleting.
            var lMenu = new ContextMenu();
            var lSystem = new MenuItem { Header = T.Or("lblSystemTemplate", "Systeemsjabloon"), IsCheckable = true };
            lMenu.Opened += (s, e) => lSystem.IsChecked = aNode.Template.IsSystemTemplate;
            lSystem.Click += (s, e) =>
            {
                try
                {
                    aNode.Template.IsSystemTemplate = !aNode.Template.IsSystemTemplate;
                    aNode.Template.Update();
                }
                catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
                FillList();
                ShowHead();
                UpdateButtons();
            };
            lMenu.Items.Add(lSystem);
            return lMenu;
        }

        // *** selecteren ***

        // een map openen/sluiten — niet als er gezocht of gefilterd wordt (dan staat hij open)
        private void Toggle(Node aFolder)
        {
            // Does nothing while narrowed, because DrawNodes opens all folders then and a toggle
            // would have no visible effect.
            if (Narrowed) return;
            // Remove returns false when the id was not collapsed, so this one line flips the
            // state: collapsed folders open and open ones collapse.
            if (!CollapsedFolders.Remove(aFolder.Id)) CollapsedFolders.Add(aFolder.Id);
            FillList();
        }

        private void Rows_KeyDown(object sender, KeyEventArgs e)
        {
            // Left closes and Right opens the selected folder, as in a tree view. Other keys, and
            // a key that matches the folder's current state, pass through unhandled.
            if (!(_current?.IsFolder ?? false) || Narrowed) return;
            var lOpen = !CollapsedFolders.Contains(_current.Id);
            if ((e.Key == Key.Left && lOpen) || (e.Key == Key.Right && !lOpen)) { Toggle(_current); e.Handled = true; }
        }

        private void Rows_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_quiet) return;
            // A cleared selection and a reselection of the current item are ignored, so FillList's
            // restore doesn't reopen the item.
            if (!(_rows.SelectedItem is ListBoxItem lItem) || !(lItem.Tag is Node lNode)) return;
            if (ReferenceEquals(lNode, _current)) return;
            // When the user chooses to stay, FillList is queued rather than run here, so the
            // current selection change finishes first. Because _current is unchanged, the redraw
            // selects the old row again.
            if (!ConfirmLeave())
            {
                // terug naar de oude selectie
                Dispatcher.BeginInvoke((Action)FillList, System.Windows.Threading.DispatcherPriority.Input);
                return;
            }
            // Saving reloads the tree with new nodes, so the chosen node is found back by id.
            ShowNode(_byId.TryGetValue(lNode.Id, out var lFresh) ? lFresh : lNode);
        }

        private void SelectNode(int aId)
        {
            // Open uses this to preselect an item. It does nothing for unknown ids, for the item
            // already shown, or when the user chooses to stay.
            if (_byId.TryGetValue(aId, out var lNode) && !ReferenceEquals(lNode, _current) && ConfirmLeave()) ShowNode(lNode);
        }

        // *** slepen van mappen en sjablonen ***

        private static ListBoxItem RowAt(DependencyObject aSource)
        {
            // Walks up from the element under the mouse to its row. It uses visual parents for
            // visuals and logical parents for text elements such as Run, which have no visual
            // parent. Null means the point is not over a row.
            for (var lElement = aSource; lElement != null; lElement = lElement is Visual || lElement is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(lElement)
                : LogicalTreeHelper.GetParent(lElement))
            {
                if (lElement is ListBoxItem lItem) return lItem;
            }
            return null;
        }

        private void Rows_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records the press point and row on every press, including presses that will only
            // select.
            _dragStart = e.GetPosition(_rows);
            _dragItem = RowAt(e.OriginalSource as DependencyObject);
        }

        private void Rows_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || _dragItem == null || _busy) return;
            var lMove = e.GetPosition(_rows) - _dragStart;
            // Nothing happens until the pointer moves past the system drag distance on either
            // axis, so a normal click still selects.
            if (Math.Abs(lMove.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(lMove.Y) < SystemParameters.MinimumVerticalDragDistance) return;
            var lItem = _dragItem;
            _dragItem = null;
            // The Node itself travels in the data object, keyed by its type; DragOver and Drop
            // read it back the same way.
            if (lItem.Tag is Node) DragDrop.DoDragDrop(_rows, new DataObject(typeof(Node), lItem.Tag), DragDropEffects.Move);
        }

        private bool CanDrop(Node aDragged, Node aTarget)
        {
            // A drop is refused without a dragged node, on the node itself, or on anything inside
            // the dragged folder, which is found by walking the target's parent chain. A null
            // target, meaning empty list space, is allowed.
            if (aDragged == null || ReferenceEquals(aTarget, aDragged)) return false;
            for (var lFolder = aTarget; lFolder != null; lFolder = lFolder.Parent)
                if (ReferenceEquals(lFolder, aDragged)) return false;     // een map in zichzelf
            return true;
        }

        private void Rows_DragOver(object sender, DragEventArgs e)
        {
            var lDragged = e.Data.GetData(typeof(Node)) as Node;
            var lTarget = RowAt(e.OriginalSource as DependencyObject)?.Tag as Node;
            // Handled is set so the effect chosen here is the one used.
            e.Effects = CanDrop(lDragged, lTarget) ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private void Rows_Drop(object sender, DragEventArgs e)
        {
            e.Handled = true;
            Move(e.Data.GetData(typeof(Node)) as Node, RowAt(e.OriginalSource as DependencyObject)?.Tag as Node);
        }

        private void Move(Node aDragged, Node aTarget)
        {
            if (!CanDrop(aDragged, aTarget)) return;

            // op een map zet het bovenaan in die map; op een sjabloon zet het ervoor, in dezelfde map
            var lTargetFolder = aTarget == null ? null : (aTarget.IsFolder ? aTarget : aTarget.Parent);
            // The siblings are the target folder's children, or the top level when the drop lands
            // on a top-level template or on empty space.
            var lSiblings = lTargetFolder?.Children ?? _roots;
            // The new order is built without the dragged item, which is then inserted first in a
            // folder, before a template, or last for empty space. For siblings A, B and C,
            // dropping C on B gives [A, B] with index 1, so [A, C, B]. Math.Max keeps the index at
            // 0 or above.
            var lOrder = lSiblings.Where(n => !ReferenceEquals(n, aDragged)).Select(n => n.Id).ToList();
            var lIndex = aTarget == null ? lOrder.Count : (aTarget.IsFolder ? 0 : Math.Max(0, lOrder.IndexOf(aTarget.Id)));
            lOrder.Insert(lIndex, aDragged.Id);

            try
            {
                // Reorder receives the target folder id (0 for the top level) and the complete id
                // order for that folder, including the moved item.
                _user.EmailTemplates.Reorder(lTargetFolder?.Id ?? 0, lOrder);
                _user.RefreshMyTorveNo("EMAILTEMPLATE");
            }
            catch (Exception ex)
            {
                DebugLog.Warn("sjablonen: verplaatsen: " + ex, "Mail");
                MessageDialog.Warn(this, ex.Message);
            }
            if (lTargetFolder != null) CollapsedFolders.Remove(lTargetFolder.Id);  // de doelmap openzetten
            // Rebuilding replaces every Node, so the selection is found again by id. _state and
            // _loaded are left as they were, so unsaved edits to the selected item survive the
            // move.
            var lCurrentId = _current?.Id ?? 0;
            try { BuildNodes(); }
            catch (Exception ex) { DebugLog.Warn("sjablonen: laden: " + ex, "Mail"); }
            _current = _byId.TryGetValue(lCurrentId, out var lAgain) ? lAgain : null;
            FillList();
        }

        // *** het gekozen sjabloon ***

        private bool IsEmail => _state != null && (_state.Type == TemplateType.Email || _state.Type == TemplateType.Text);
        private bool IsSms => _state != null && _state.Type == TemplateType.SMS;

        /// <summary>
        /// True whenever _state exists but _loaded is null, because Same treats null as different.
        /// </summary>
        private bool IsDirty => _state != null && !_state.Same(_loaded);

        // de huidige taalversie, aangemaakt als hij er nog niet is
        private VersionEdit Version()
        {
            // Creates an empty entry for _lang when none exists. _lang is only ever the default
            // key, which ReadState always adds for non-folders, or a key that a tab was built for.
            if (!_state.Versions.TryGetValue(_lang, out var lVersion))
                _state.Versions[_lang] = lVersion = new VersionEdit();
            return lVersion;
        }

        private void ShowNode(Node aNode)
        {
            // Selection, both states and the language are reset before reading, so a failed read
            // leaves no old state behind and the empty state is shown.
            _current = aNode;
            _state = null;
            _loaded = null;
            _lang = string.Empty;
            if (aNode != null)
            {
                try { _state = ReadState(aNode.Template); }
                catch (Exception ex)
                {
                    DebugLog.Warn("sjablonen: openen " + aNode.Id + ": " + ex, "Mail");
                    MessageDialog.Warn(this, ex.Message);
                }
                // The baseline is a deep copy, so later edits to _state never change it.
                _loaded = _state?.Copy();
            }
            // The list is redrawn first so the selection follows _current even when the item was
            // chosen from code rather than by a click.
            FillList();

            var lOpen = _state != null;
            _detail.Visibility = lOpen ? Visibility.Visible : Visibility.Collapsed;
            _emptyDetail.Visibility = lOpen ? Visibility.Collapsed : Visibility.Visible;
            if (lOpen)
            {
                // Tabs are built before ShowVersion, which checks the tab for _lang. Usages and
                // attachments read _state and IsSms, so they come after.
                BuildTabs();
                ShowHead();
                ShowVersion();
                ShowUsages();
                ShowAttachments();
            }
            UpdateButtons();
        }

        private EditState ReadState(Template aTemplate)
        {
            // het opgeslagen '-' is geen omschrijving
            var lState = new EditState
            {
                Id = aTemplate.Id,
                Type = aTemplate.Type,
                Description = aTemplate.Description == "-" ? string.Empty : aTemplate.Description,
            };
            // Folders keep only id, type and description and have no versions, so Same compares
            // them by description alone.
            if (aTemplate.Type == TemplateType.Folder) return lState;

            // The default version lives under the empty key and is taken from the template's own
            // fields.
            lState.Versions[string.Empty] = new VersionEdit
            {
                Subject = aTemplate.Subject,
                Preview = aTemplate.PreviewText,
                Message = aTemplate.Message,
                Blocks = aTemplate.BlocksJson,
            };
            try
            {
                // Language versions with an empty language id are skipped, so they can't overwrite
                // the default entry. Missing fields become empty strings.
                foreach (var lVersion in aTemplate.GetLanguageVersions())
                    if (!string.IsNullOrEmpty(lVersion.LangId))
                        lState.Versions[lVersion.LangId] = new VersionEdit
                        {
                            Subject = lVersion.Subject ?? string.Empty,
                            Preview = lVersion.PreviewText ?? string.Empty,
                            Message = lVersion.Message ?? string.Empty,
                            Blocks = lVersion.BlocksJson ?? string.Empty,
                        };
                _languagesAvailable = true;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("sjablonen: taalversies: " + ex.Message, "Mail");
                _languagesAvailable = false;
            }
            // Attachments are read for every type except SMS, copying name and bytes into
            // EmailAttachment objects. A failure is logged, and the item opens without them.
            if (aTemplate.Type != TemplateType.SMS)
            {
                try
                {
                    if (aTemplate.Files != null)
                        foreach (var lFile in aTemplate.Files)
                            lState.Attachments.Add(new EmailAttachment
                            {
                                FileName = lFile.FileName,
                                Content = lFile.Attachment,
                            });
                }
                catch (Exception ex) { DebugLog.Warn("sjablonen: bijlagen: " + ex.Message, "Mail"); }
            }
            return lState;
        }

        private void ShowHead()
        {
            if (_state == null) return;
            _name.Text = DisplayName(_state.Description);
            // Text templates get their own chip label, but elsewhere they behave like mail,
            // through IsEmail.
            var lTypeLabel = _state.Type == TemplateType.Folder ? T.Or("lblFolder", "Map")
                : _state.Type == TemplateType.SMS ? "SMS"
                : _state.Type == TemplateType.Text ? T.Or("lblText", "Tekst")
                : T.Or("lblemail", "E-mail");
            ((TextBlock)_chipType.Child).Text = lTypeLabel;
            // The lock chip reads the flag from the template itself, not from _state, so a change
            // made through the system menu shows once ShowHead runs.
            _chipSystem.Visibility = _current?.Template.IsSystemTemplate == true ? Visibility.Visible : Visibility.Collapsed;
            // Test mail is offered only for mail and text templates, and duplicating for
            // everything except folders.
            _testMail.Visibility = IsEmail ? Visibility.Visible : Visibility.Collapsed;
            _duplicate.Visibility = _state.Type == TemplateType.Folder ? Visibility.Collapsed : Visibility.Visible;
        }

        // de omschrijving van een taal, anders de code in hoofdletters
        private string LanguageName(string aId)
        {
            try
            {
                // Looks up the language in the user's language list, ignoring case. A missing
                // entry or a blank description gives the code in upper case, so 'fr' becomes 'FR';
                // a null id gives an empty string.
                var lLanguage = _user.Languages?.FirstOrDefault(x =>
                    string.Equals(x.Id, aId, StringComparison.OrdinalIgnoreCase));
                if (lLanguage != null && !string.IsNullOrWhiteSpace(lLanguage.Description))
                    return lLanguage.Description;
            }
            catch (Exception ex) { DebugLog.Warn("sjablonen: talen: " + ex.Message, "Mail"); }
            return (aId ?? string.Empty).ToUpperInvariant();
        }

        // de tabbladen: de standaardversie, de bestaande taalversies en de knop om een taal toe te voegen
        private void BuildTabs()
        {
            // Folders have no versions, so the strip is emptied and hidden.
            _tabs.Children.Clear();
            var lIsFolder = _state.Type == TemplateType.Folder;
            _tabStrip.Visibility = lIsFolder ? Visibility.Collapsed : Visibility.Visible;
            if (lIsFolder) return;

            var lMine = _user.CultureId ?? string.Empty;
            // The default tab takes the name of the user's own language when that language has no
            // version of its own; otherwise it is labelled as standard. With culture 'nl' and
            // versions {""}, the tab shows the nl name; with {"", "nl"}, it shows standard next to
            // an nl tab.
            var lMineName = lMine.Length > 0 && !_state.Versions.ContainsKey(lMine)
                ? LanguageName(lMine)
                : T.Or("lblStandard", "Standaard");
            AddTab(string.Empty, lMineName, T.Or("lblStandardTextHint", "De standaardtekst: voor elke taal zonder eigen versie"));
            // The other versions follow, sorted by code without regard to case.
            foreach (var lLang in _state.Versions.Keys.Where(k => k.Length > 0).OrderBy(k => k, StringComparer.OrdinalIgnoreCase))
                AddTab(lLang, LanguageName(lLang), null);
            // When the language versions of this item couldn't be read, no add button is shown.
            if (!_languagesAvailable) return;
            var lAdd = LinkButton("+ " + T.Or("lblLanguage", "Taal"));
            lAdd.FontSize = 13;
            lAdd.Margin = new Thickness(4, 0, 0, 4);
            lAdd.Click += (s, e) => AddLanguageMenu(lAdd);
            _tabs.Children.Add(lAdd);
        }

        // een tabblad voor een taalversie, met het verwijderen ervan in het contextmenu
        private void AddTab(string aLang, string aText, string aTip)
        {
            // IsChecked is set before the Checked handler is attached, so building the tabs
            // doesn't trigger ShowVersion.
            var lTab = new RadioButton
            {
                Content = aText,
                Tag = aLang,
                IsChecked = string.Equals(aLang, _lang, StringComparison.OrdinalIgnoreCase),
                ToolTip = aTip,
            };
            lTab.SetResourceReference(StyleProperty, "ConfigTab");
            lTab.GroupName = "tplLanguage";
            lTab.Checked += (s, e) =>
            {
                // ShowVersion itself checks tabs while _loading is set, so the calls don't loop
                // back into it.
                if (_loading) return;
                _lang = aLang;
                ShowVersion();
            };
            // Only language tabs get a remove menu; the default version can't be removed.
            if (aLang.Length > 0)
            {
                var lMenu = new ContextMenu();
                var lRemove = new MenuItem
                {
                    Header = T.Or("btnRemoveLanguageVersion", "Taalversie verwijderen"),
                    Icon = new PackIconLucide { Kind = PackIconLucideKind.Trash2, Width = 14, Height = 14 },
                };
                lRemove.Click += (s, e) => RemoveLanguage(aLang);
                lMenu.Items.Add(lRemove);
                lTab.ContextMenu = lMenu;
            }
            _tabs.Children.Add(lTab);
        }

        private void AddLanguageMenu(Button aButton)
        {
            var lMenu = new ContextMenu { PlacementTarget = aButton, Placement = PlacementMode.Bottom };
            try
            {
                // Lists each of the user's languages that has a non-empty id and no version yet.
                // If listing fails, the failure is logged and the menu shows what it had
                // collected.
                foreach (var lLanguage in _user.Languages)
                {
                    if (string.IsNullOrEmpty(lLanguage.Id) || _state.Versions.ContainsKey(lLanguage.Id)) continue;
                    var lItem = new MenuItem
                    {
                        Header = string.IsNullOrWhiteSpace(lLanguage.Description) ? lLanguage.Id : lLanguage.Description,
                    };
                    var lId = lLanguage.Id;
                    lItem.Click += (s, e) =>
                    {
                        // de nieuwe taal begint met een kopie van de standaardversie
                        _state.Versions[lId] = _state.Versions.TryGetValue(string.Empty, out var lStart) ? lStart.Copy() : new VersionEdit();
                        // The new version is selected, its tab is built and shown, and the change
                        // enables Save. Nothing is stored until Save.
                        _lang = lId;
                        BuildTabs();
                        ShowVersion();
                        Changed();
                    };
                    lMenu.Items.Add(lItem);
                }
            }
            catch (Exception ex) { DebugLog.Warn("sjablonen: talen: " + ex.Message, "Mail"); }
            // When every language already has a version, a disabled entry says so instead of
            // showing an empty menu.
            if (lMenu.Items.Count == 0)
                lMenu.Items.Add(new MenuItem { Header = T.Or("lblAllLanguagesHaveVersion", "Elke taal heeft al een versie"), IsEnabled = false });
            lMenu.IsOpen = true;
        }

        private void RemoveLanguage(string aLang)
        {
            // The question defaults to no. The version is only removed from _state; Save deletes
            // it from the store by comparing against _loaded.
            if (!MessageDialog.AskDefaultNo(this,
                string.Format(T.Or("msgRemoveLanguageVersion", "Taalversie {0} verwijderen?"), LanguageName(aLang)),
                T.Or("msgRemoveLanguageVersionText", "Leden met deze taal krijgen dan de standaardtekst. Dit gebeurt bij Opslaan."))) return;
            _state.Versions.Remove(aLang);
            // If the removed version was on screen, the view falls back to the default version.
            if (string.Equals(_lang, aLang, StringComparison.OrdinalIgnoreCase)) _lang = string.Empty;
            BuildTabs();
            ShowVersion();
            Changed();
        }

        // de velden van de taalversie die nu gekozen is
        private void ShowVersion()
        {
            if (_state == null) return;
            var lIsFolder = _state.Type == TemplateType.Folder;
            // The finally block keeps _loading set for the whole method, including the early
            // returns.
            _loading = true;
            try
            {
                _description.Text = _state.Description;
                _description.Tag = false;
                foreach (var lTab in _tabs.Children.OfType<RadioButton>())
                    lTab.IsChecked = string.Equals(lTab.Tag as string, _lang, StringComparison.OrdinalIgnoreCase);

                if (lIsFolder)
                {
                    // Folders hide all content parts and the side panel and show only how many
                    // direct children they have. ResolvePlural picks the wording for that count
                    // before the number is put into the text.
                    foreach (var lElement in new UIElement[] { _subjectRow, _previewRow, _contentHead, _previewHost, _smsHost, _side })
                        lElement.Visibility = Visibility.Collapsed;
                    var lCount = _current?.Children.Count ?? 0;
                    _folderInfo.Text = string.Format(ClubUtilities.ResolvePlural(T.Or("lblFolderContains",
                        "Deze map bevat {0} sjablonen of mappen. Sleep sjablonen in de lijst om ze hierin te zetten."), lCount), lCount);
                    _folderInfo.Visibility = Visibility.Visible;
                    return;
                }
                _folderInfo.Visibility = Visibility.Collapsed;
                _side.Visibility = Visibility.Visible;

                // From here on the item is a mail, text or SMS template, and Version() reads the
                // current version or creates it.
                var lVersion = Version();
                _subject.Text = lVersion.Subject;
                _subject.Tag = false;
                _preview.Text = lVersion.Preview;
                // Subject and preview text apply only to mail and text templates. SMS uses the
                // message alone, and its attachment card is hidden.
                _subjectRow.Visibility = IsEmail ? Visibility.Visible : Visibility.Collapsed;
                _previewRow.Visibility = IsEmail ? Visibility.Visible : Visibility.Collapsed;
                _contentHead.Visibility = Visibility.Visible;
                _attachmentCard.Visibility = IsSms ? Visibility.Collapsed : Visibility.Visible;

                if (IsSms)
                {
                    _contentHint.Text = T.Or("lblSmsMaxChars", "max. " + 640 + " tekens");
                    _editor.Visibility = Visibility.Collapsed;
                    _previewHost.Visibility = Visibility.Collapsed;
                    _smsHost.Visibility = Visibility.Visible;
                    _sms.Text = lVersion.Message;
                    ShowSmsCount();
                    return;
                }
                // Mail content is never edited inline: it is shown in the browser preview and
                // changed through EditContent.
                _contentHint.Text = T.Or("lblContentEditorHint", "voorbeeld; aanpassen in de editor (dezelfde als bij versturen)");
                _editor.Visibility = Visibility.Visible;
                _smsHost.Visibility = Visibility.Collapsed;
                _previewHost.Visibility = Visibility.Visible;
                ShowPreview();
            }
            finally { _loading = false; }
        }

        /// <summary>
        /// Shows characters used against the maximum, for example 152 / 640.
        /// </summary>
        private void ShowSmsCount() => _smsCount.Text = string.Format("{0} / {1}", _sms.Text.Length, 640);

        /// <summary>
        /// A rough test only: the trimmed text must start with '&lt;' and end with '&gt;'. Null
        /// counts as empty and gives false.
        /// </summary>
        private static bool IsHtml(string aText)
        {
            var lText = aText ?? string.Empty;
            var lTrimmed = lText.Trim();
            return lTrimmed.StartsWith("<") && lTrimmed.EndsWith(">");
        }

        // de inhoud van de gekozen taalversie, terugvallend op de standaardversie met een melding
        private void ShowPreview()
        {
            // A language version with an empty message previews the default version's message and
            // shows the fallback note. The default version itself never shows the note.
            var lMessage = Version().Message;
            var lFallback = _lang.Length > 0 && string.IsNullOrEmpty(lMessage);
            if (lFallback && _state.Versions.TryGetValue(string.Empty, out var lEnglish))
                lMessage = lEnglish.Message;
            _fallbackNote.Visibility = lFallback ? Visibility.Visible : Visibility.Collapsed;
            var lHtml = IsHtml(lMessage) ? lMessage : ComposeHtmlEditor.TextToHtml(lMessage);
            // Unless the HTML already sets X-UA-Compatible, meta tags for edge rendering mode and
            // UTF-8 are put in front, so the WebBrowser control doesn't render the mail in an
            // older document mode.
            if (lHtml.IndexOf("X-UA-Compatible", StringComparison.OrdinalIgnoreCase) < 0)
                lHtml = "<meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\"><meta charset=\"utf-8\">" + lHtml;
            try
            {
                // The flag is set just before navigating, so Web_Navigating lets this one load
                // through.
                _webLoading = true;
                _web.NavigateToString(lHtml);
            }
            catch (Exception ex) { DebugLog.Warn("sjablonen: voorbeeld: " + ex.Message, "Mail"); }
        }

        // alleen de eigen HTML laden; elke andere navigatie (een klik op een link) wordt geweigerd
        private void Web_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            // The first Navigating after ShowPreview clears the flag and passes. Any later one,
            // such as a clicked link, is cancelled.
            if (_webLoading) { _webLoading = false; return; }
            e.Cancel = true;
        }

        // scriptfouten in het voorbeeld stil houden
        private void SilenceScriptErrors()
        {
            try
            {
                // Reads the WebBrowser's non-public field by name through reflection and sets
                // Silent to true on the object it holds. If the field is missing, the null checks
                // skip the call; any other failure ends in the log line.
                var lControl = typeof(WebBrowser).GetField("_axIWebBrowser2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(_web);
                lControl?.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, lControl, new object[] { true });
            }
            catch (Exception ex) { DebugLog.Warn("sjablonen: silent: " + ex.Message, "Mail"); }
        }

        // *** gebruik ***

        private static string UsageKind(string aType)
        {
            // Unknown usage types are labelled as settings.
            switch (aType)
            {
                case "job": return T.Or("lblJobLower", "job");
                case "webpage": return T.Or("lblWebPageLower", "webpagina");
                case "automation": return T.Or("lblAutomationLower", "automation");
                default: return T.Or("lblSettingLower", "instelling");
            }
        }

        // instelling: parameternaam → weergavenaam (onbekend = de naam zelf);
        // taalvarianten met de taal erachter, zoals "(NL)"
        private static string UsageName(TemplateUsage u)
        {
            // Only setting usages get a translated name. A name found as it stands gives its
            // label; otherwise the text after the last underscore is read as a language suffix.
            // For 'online_coupon_mail_id_nl', the base 'online_coupon_mail_id' is known, giving
            // the coupon label plus ' (NL)'. Any other name is shown raw.
            if (u.Type != "setting") return u.Name ?? string.Empty;
            var lRaw = u.Name ?? string.Empty;
            if (ParameterNames.TryGetValue(lRaw, out var lBase)) return T.Or(lBase.Key, lBase.Fallback);
            var lUnderscore = lRaw.LastIndexOf('_');
            if (lUnderscore > 0 && ParameterNames.TryGetValue(lRaw.Substring(0, lUnderscore), out lBase))
                return T.Or(lBase.Key, lBase.Fallback) + " (" + lRaw.Substring(lUnderscore + 1).ToUpperInvariant() + ")";
            return lRaw;
        }

        private static string UsageText(TemplateUsage u) => UsageName(u) + " · " + UsageKind(u.Type);

        private static PackIconLucideKind UsageIcon(string aType)
        {
            switch (aType)
            {
                case "job": return PackIconLucideKind.Clock;
                case "webpage": return PackIconLucideKind.Globe;
                case "automation": return PackIconLucideKind.Workflow;
                default: return PackIconLucideKind.Settings;
            }
        }

        private void ShowUsages()
        {
            // Folders have no usages, and their side panel is hidden anyway.
            if (_state == null || IsFolderType()) return;
            _usedRows.Children.Clear();
            var lUsages = UsagesOf(_state.Id);
            // Null from UsagesOf means counting hasn't happened yet, so a placeholder row is shown
            // and the in-use note is hidden. CountUsages calls this again when it finishes.
            if (lUsages == null)
            {
                // het tellen loopt nog
                _usedTitle.Text = T.Or("lblUsedIn", "Gebruikt in");
                _usedRows.Children.Add(Muted("…"));
                _usedNote.Visibility = Visibility.Collapsed;
                return;
            }
            _usedTitle.Text = T.Or("lblUsedIn", "Gebruikt in") + " (" + lUsages.Count + ")";
            foreach (var lUsage in lUsages)
            {
                var lRow = new DockPanel { Margin = new Thickness(0, 0, 0, 6) };
                var lKind = new TextBlock { Text = UsageKind(lUsage.Type), FontSize = 12, Margin = new Thickness(8, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
                lKind.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
                DockPanel.SetDock(lKind, Dock.Right);
                lRow.Children.Add(lKind);
                var lIcon = new PackIconLucide { Kind = UsageIcon(lUsage.Type), Width = 14, Height = 14, Margin = new Thickness(0, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
                lIcon.SetResourceReference(Control.ForegroundProperty, "CardGridMuted");
                DockPanel.SetDock(lIcon, Dock.Left);
                lRow.Children.Add(lIcon);
                // The row shows the readable name, with the raw stored name as its tooltip.
                var lName = new TextBlock { Text = UsageName(lUsage), TextTrimming = TextTrimming.CharacterEllipsis, VerticalAlignment = VerticalAlignment.Center, ToolTip = lUsage.Name };
                lName.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
                lRow.Children.Add(lName);
                _usedRows.Children.Add(lRow);
            }
            if (lUsages.Count == 0) _usedRows.Children.Add(Muted(T.Or("lblNotUsedYet", "Nog nergens gebruikt.")));
            // The cannot-delete note shows only for usages that block deleting, so draft
            // automations alone don't trigger it.
            _usedNote.Visibility = BlockingCount(lUsages) > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private static TextBlock Muted(string aText)
        {
            var lBlock = new TextBlock { Text = aText, TextWrapping = TextWrapping.Wrap };
            lBlock.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            return lBlock;
        }

        // *** bijlagen ***

        // de bijlagen van een e-mailsjabloon (sms-sjablonen hebben er geen)
        private void ShowAttachments()
        {
            // The rows are rebuilt from _state every time; nothing is added for SMS, folders or
            // when no item is open.
            _attachmentRows.Children.Clear();
            if (_state == null || IsSms || IsFolderType()) return;
            // Loops over a copy because each row's remove button changes _state.Attachments and
            // then rebuilds the card. Removal is by reference, so of two files with the same name,
            // only the clicked one goes.
            foreach (var lFile in _state.Attachments.ToList())
            {
                var lRow = new DockPanel { Margin = new Thickness(0, 0, 0, 6) };
                var lRemove = LinkButton(T.Or("btnDeleteRecord", "Verwijderen"));
                lRemove.Click += (s, e) => { _state.Attachments.Remove(lFile); ShowAttachments(); Changed(); };
                DockPanel.SetDock(lRemove, Dock.Right);
                lRow.Children.Add(lRemove);
                var lIcon = new PackIconLucide { Kind = PackIconLucideKind.Paperclip, Width = 14, Height = 14, Margin = new Thickness(0, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
                lIcon.SetResourceReference(Control.ForegroundProperty, "CardGridMuted");
                DockPanel.SetDock(lIcon, Dock.Left);
                lRow.Children.Add(lIcon);
                var lName = new TextBlock { Text = lFile.FileName, TextTrimming = TextTrimming.CharacterEllipsis, VerticalAlignment = VerticalAlignment.Center, ToolTip = lFile.FileName };
                lName.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
                lRow.Children.Add(lName);
                _attachmentRows.Children.Add(lRow);
            }
            var lAdd = LinkButton(T.Or("BtnAdd", "Toevoegen"));
            lAdd.Click += (s, e) => AddAttachment();
            var lAddRow = new DockPanel();
            DockPanel.SetDock(lAdd, Dock.Right);
            lAddRow.Children.Add(lAdd);
            // Without attachments, the add row also carries the no-attachment text; with
            // attachments, an empty Border fills the row instead.
            if (_state.Attachments.Count == 0)
            {
                var lIcon = new PackIconLucide { Kind = PackIconLucideKind.Paperclip, Width = 14, Height = 14, Margin = new Thickness(0, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
                lIcon.SetResourceReference(Control.ForegroundProperty, "CardGridMuted");
                DockPanel.SetDock(lIcon, Dock.Left);
                lAddRow.Children.Add(lIcon);
                var lNone = Muted(T.Or("lblNoAttachment", "Geen bijlage"));
                lNone.VerticalAlignment = VerticalAlignment.Center;
                lAddRow.Children.Add(lNone);
            }
            else lAddRow.Children.Add(new Border());    // vult de rij zodat Toevoegen rechts staat
            _attachmentRows.Children.Add(lAddRow);
        }

        /// <summary>
        /// One shared template for all link buttons. CreateLinkTemplate seals it, which lets it be
        /// shared.
        /// </summary>
        private static readonly ControlTemplate LinkTemplate = CreateLinkTemplate();

        private static Button LinkButton(string aText)
        {
            var lText = new TextBlock { Text = aText };
            lText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridLink");
            var lButton = new Button
            {
                Content = lText,
                Cursor = Cursors.Hand,
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0),
                Background = Brushes.Transparent,
                VerticalAlignment = VerticalAlignment.Center,
                Template = LinkTemplate,
            };
            AutomationProperties.SetName(lButton, aText);
            return lButton;
        }

        private static ControlTemplate CreateLinkTemplate()
        {
            // The template is only a content presenter, so the button draws no border, background
            // or focus chrome, just its text.
            var lTemplate = new ControlTemplate(typeof(Button));
            var lPresenter = new FrameworkElementFactory(typeof(ContentPresenter));
            lPresenter.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            lTemplate.VisualTree = lPresenter;
            lTemplate.Seal();
            return lTemplate;
        }

        private void AddAttachment()
        {
            // Several files can be picked at once, and each is checked and read on its own.
            var lDialog = new OpenFileDialog { Title = T.Or("lblAttachment", "Bijlage"), Multiselect = true };
            if (lDialog.ShowDialog(this) != true) return;
            foreach (var lFile in lDialog.FileNames)
            {
                try
                {
                    var lInfo = new System.IO.FileInfo(lFile);
                    // Files above 2,048,000 bytes are skipped with a warning; a 2,100,000-byte
                    // file, for example, is refused while the others are still added. Any read
                    // error is shown and the loop moves on.
                    if (lInfo.Length > MaxAttachmentBytes)
                    {
                        MessageDialog.Warn(this, string.Format(T.Or("msgAttachmentTooBig", "{0} is te groot (max. 2 MB)."), lInfo.Name));
                        continue;
                    }
                    _state.Attachments.Add(new EmailAttachment
                    {
                        FileName = lInfo.Name,
                        Content = System.IO.File.ReadAllBytes(lFile),
                    });
                }
                catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
            }
            // The card is redrawn and the buttons updated even when nothing was added.
            ShowAttachments();
            Changed();
        }

        // in het laatst gebruikte veld op de cursor invoegen
        private void InsertField(string aWord)
        {
            // Inserts into the last focused subject, preview or SMS box if it is still visible.
            // Otherwise it uses the SMS box for SMS or the subject for mail; for a folder, or when
            // that target is hidden, it ends without a change.
            var lField = _lastField;
            if (lField == null || !lField.IsVisible) lField = IsSms ? (TextBox)_sms : IsEmail ? _subject : null;
            if (lField == null || !lField.IsVisible) return;
            var lText = "@[" + aWord + "]@";
            // SelectionStart is clamped to the text length. With 'Hi ' and the caret at 3,
            // inserting MEMBERNAME gives 'Hi @[MEMBERNAME]@' with the caret at 17. Setting Text
            // fires TextChanged, which stores the value in _state and marks the item changed.
            var lStart = Math.Min(lField.SelectionStart, lField.Text.Length);
            lField.Text = lField.Text.Insert(lStart, lText);
            lField.SelectionStart = lStart + lText.Length;
            lField.Focus();
        }

        /// <summary>
        /// Every edit path ends here; all it does is refresh the buttons and the record state.
        /// </summary>
        private void Changed()
        {
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // Save and Undo are enabled while the state is dirty and nothing is busy, and the
            // dirty flag is passed on to the base window.
            var lDirty = IsDirty;
            _save.IsEnabled = lDirty && !_busy;
            _undo.IsEnabled = lDirty && !_busy;
            RecordState = lDirty ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
            // de reden waarom verwijderen niet kan, als tooltip
            string lInUse = null;
            // lInUse null means deleting is allowed. An empty string, used when nothing is
            // selected, disables the button without a tooltip; any other text disables it and
            // becomes the tooltip. Folders block while they have children, system templates always
            // block, and other templates block while they have blocking usages. Before an item's
            // usages are counted, BlockingCount gets null and returns 0, so the button is enabled.
            if (_current == null) lInUse = string.Empty;
            else if (_current.IsFolder)
            {
                if (_current.Children.Count > 0) lInUse = T.Or("lblFolderNotEmpty", "Map is niet leeg");
            }
            else if (_current.Template.IsSystemTemplate) lInUse = T.Or("lblSystemTemplate", "Systeemsjabloon");
            else
            {
                var lUsages = _usages.TryGetValue(_current.Id, out var lList) ? lList : null;
                var lCount = BlockingCount(lUsages);
                if (lCount > 0) lInUse = string.Format(T.Or("lblInUseCount", "In gebruik ({0})"), lCount);
            }
            _remove.IsEnabled = lInUse == null && !_busy;
            _remove.ToolTip = string.IsNullOrEmpty(lInUse) ? null : lInUse;
        }

        // *** bewaren, nieuw en verwijderen ***

        // naar een ander sjabloon: wijzigingen opslaan, weggooien of blijven
        private bool ConfirmLeave()
        {
            // A clean state leaves at once. AskChoice's answer has three values: null stays; true
            // saves and leaves only if saving succeeds; false discards the edits by resetting
            // _state to a copy of _loaded.
            if (!IsDirty) return true;
            var lAnswer = MessageDialog.AskChoice(this,
                T.Or("msgSaveChanges", "Wijzigingen opslaan?"),
                null,
                T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
            if (lAnswer == null) return false;
            if (lAnswer == true) return Save();
            _state = _loaded?.Copy();
            UpdateButtons();
            return true;
        }

        private bool Save()
        {
            // Does nothing without an item, while busy, or once the state has been cleared.
            if (_state == null || _busy || _current == null) return false;
            // A blank description is refused, and the field is flagged and focused.
            if (string.IsNullOrWhiteSpace(_state.Description))
            {
                _description.Tag = true;
                MessageDialog.Warn(this, T.Or("msgDescriptionRequired", "Vul een omschrijving in."));
                _description.Focus();
                return false;
            }
            // Mail and text templates need a subject in the default version. If another language
            // is on screen, the view switches to the default version so the flagged field is
            // visible.
            if (IsEmail && (!_state.Versions.TryGetValue(string.Empty, out var lStandard) || string.IsNullOrWhiteSpace(lStandard.Subject)))
            {
                if (_lang.Length > 0) { _lang = string.Empty; ShowVersion(); }
                _subject.Tag = true;
                MessageDialog.Warn(this, T.Or("msgSubjectRequired", "Vul een onderwerp in."));
                _subject.Focus();
                return false;
            }

            var lId = _state.Id;
            try
            {
                // The template is taken from the store by id, or a new object is built for that id
                // when it isn't found.
                var lTemplate = _user.EmailTemplates.FindById(lId) ?? new Template(_user, lId);
                lTemplate.Description = _state.Description.Trim();
                if (_state.Type != TemplateType.Folder)
                {
                    // Only the default version goes into the template's own fields; the
                    // description is stored trimmed.
                    var lDefault = _state.Versions[string.Empty];
                    lTemplate.PreviewText = lDefault.Preview ?? string.Empty;

                    // met gewijzigde bijlagen via SaveFavourite, anders rechtstreeks
                    if (!_state.SameAttachments(_loaded))
                        _composition.SaveFavourite(lTemplate, IsSms ? lTemplate.Subject : lDefault.Subject, lDefault.Message,
                            lTemplate.Type, _state.Attachments);
                    else
                    {
                        // Without attachment changes, the fields are set and written with Update.
                        // SMS templates keep their stored subject, and the message is only
                        // assigned when it differs.
                        if (!IsSms) lTemplate.Subject = lDefault.Subject ?? string.Empty;
                        if (lTemplate.Message != lDefault.Message) lTemplate.Message = lDefault.Message ?? string.Empty;
                        lTemplate.Update();
                    }

                    // eerst de verwijderde taalversies, dan de toegevoegde of gewijzigde
                    foreach (var lRemoved in _loaded.Versions.Keys.Where(k => k.Length > 0 && !_state.Versions.ContainsKey(k)).ToList())
                        lTemplate.DeleteLanguageVersion(lRemoved);
                    // A language version is written when it is new or differs by Same, so a
                    // version that changed only in Blocks is not written again.
                    foreach (var lVersion in _state.Versions.Where(x => x.Key.Length > 0).ToList())
                        if (!_loaded.Versions.TryGetValue(lVersion.Key, out var lOld) || !lOld.Same(lVersion.Value))
                            lTemplate.SaveLanguageVersion(lVersion.Key, lVersion.Value.Subject, lVersion.Value.Message,
                                lVersion.Value.Blocks, lVersion.Value.Preview);
                }
                else lTemplate.Update();
                // A failed refresh is only logged; the save itself stands.
                try { _user.RefreshMyTorveNo("EMAILTEMPLATE"); }
                catch (Exception ex) { DebugLog.Warn("sjablonen: mycp: " + ex.Message, "Mail"); }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("sjablonen: opslaan: " + ex, "Mail");
                MessageDialog.Warn(this, ex.Message);
                return false;
            }

            // na het herladen dezelfde taalversie weer tonen
            var lKeep = _lang;
            // With both states cleared first, if Reload fails and returns before ShowNode, nothing
            // is reported as unsaved.
            _state = null;
            _loaded = null;
            Reload(lId);
            // The language tab comes back only if that version still exists after reloading;
            // otherwise the default version stays on screen.
            if (lKeep.Length > 0 && _state != null && _state.Versions.ContainsKey(lKeep))
            {
                _lang = lKeep;
                BuildTabs();
                ShowVersion();
            }
            return true;
        }

        private void Undo()
        {
            // Reads the item again from its Node's Template, which discards _state and switches
            // the language back to the default version.
            if (!IsDirty || _current == null) return;
            ShowNode(_current);
        }

        private void AddNew(TemplateType aType)
        {
            // Ignored while busy, or when the user chooses to stay on unsaved edits.
            if (_busy || !ConfirmLeave()) return;
            // in de map van het geselecteerde item, anders bovenaan
            var lFolder = _current == null ? null : (_current.IsFolder ? _current : _current.Parent);
            var lParentId = lFolder?.Id ?? 0;
            var lSiblings = lFolder?.Children ?? _roots;
            // The sequence number is one past the highest among the new item's siblings, or 1 when
            // there are none; siblings numbered 1, 2 and 5 give 6.
            var lNext = lSiblings.Count == 0 ? 1 : lSiblings.Max(n => n.Template.SequenceNo) + 1;
            var lName = aType == TemplateType.SMS ? T.Or("lblNewSmsTemplate", "Nieuw sms-sjabloon")
                : aType == TemplateType.Folder ? T.Or("lblNewFolder", "Nieuwe map")
                : T.Or("lblNewEmailTemplate", "Nieuw e-mailsjabloon");
            int lNewId;
            // The item is inserted with a default name for its type. On failure the error is shown
            // and nothing changes on screen.
            try { lNewId = _user.EmailTemplates.InsertTemplate(lName, lNext, aType, lParentId).Id; }
            catch (Exception ex)
            {
                DebugLog.Warn("sjablonen: nieuw: " + ex, "Mail");
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            if (lFolder != null) CollapsedFolders.Remove(lFolder.Id);       // de doelmap openzetten
            // net gemaakt en dus niet gebruikt
            _usages[lNewId] = new List<TemplateUsage>();
            // filter en zoektekst leegmaken, zodat het nieuwe item zichtbaar is
            if (_filter != ListFilter.All) SetFilter(ListFilter.All);
            // Clearing the search text fires TextChanged and a redraw, as does SetFilter; Reload
            // then selects the new id.
            _search.Text = string.Empty;
            Reload(lNewId);
            // de omschrijving meteen klaar om te typen
            Dispatcher.BeginInvoke((Action)(() =>
            {
                // Queued at Input priority so focus moves only after Reload's layout changes. The
                // default name is selected, ready to be typed over.
                _description.Focus();
                _description.SelectAll();
            }), System.Windows.Threading.DispatcherPriority.Input);
        }

        // de bijbehorende filterknop aanzetten
        private void SetFilter(ListFilter aFilter)
        {
            // Sets _filter, then checks the segment button at the enum's index; the first Border
            // in the list panel is the segment bar, as built in BuildList. Checking the button
            // fires its Checked handler, which redraws.
            _filter = aFilter;
            if (!(RecordList is DockPanel lDock)) return;
            var lBorder = lDock.Children.OfType<Border>().FirstOrDefault();
            var lGrid = lBorder?.Child;
            if (lGrid is UniformGrid lSegments && lSegments.Children.Count > (int)aFilter
                && lSegments.Children[(int)aFilter] is RadioButton lButton)
            {
                lButton.IsChecked = true;
            }
        }

        private void Duplicate()
        {
            // Folders can't be duplicated. Unsaved edits are handled first, and the copy is made
            // from the stored template.
            if (_busy || _current == null || _current.IsFolder || !ConfirmLeave()) return;
            var lSource = _current.Template;
            // maximaal 50 tekens, net als de omschrijving
            var lName = lSource.Description + " (" + T.Or("lblCopyLower", "kopie") + ")";
            // Names are cut to 50 characters. With the default text, 'Welkom' becomes 'Welkom
            // (kopie)'; if that name is taken, the loop tries 'Welkom (kopie 2)', 'Welkom (kopie
            // 3)' and so on up to 99, shortening the description so the whole name stays within 50
            // characters.
            var lNewName = lName.Length > 50 ? lName.Substring(0, 50) : lName;
            try
            {
                // een vrije naam zoeken
                for (var i = 2; lSource.CheckTemplateDescription(lNewName) > 0 && i < 100; i++)
                {
                    var lTag = " (" + T.Or("lblCopyLower", "kopie") + " " + i + ")";
                    lNewName = (lSource.Description.Length + lTag.Length > 50
                        ? lSource.Description.Substring(0, Math.Max(0, 50 - lTag.Length))
                        : lSource.Description) + lTag;
                }
                var lResult = _user.EmailTemplates.CopyTemplate(lNewName, lSource.Id, lSource.ParentId);
                // A return code other than success shows its message and stops before any reload.
                if (lResult.ReturnCode != ReturnCodes.Success)
                {
                    MessageDialog.Warn(this, lResult.Message);
                    return;
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("sjablonen: dupliceren: " + ex, "Mail");
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            // de sjablonenlijst van de gebruiker opnieuw laten laden
            _user.EmailTemplates = null;
            // The copy is found by its exact new name in the source's folder, taking the highest
            // id when several match. It is marked as unused and selected; if it isn't found,
            // Reload(0) picks the first template.
            var lFolder = lSource.ParentId;
            var lNew = _user.EmailTemplates.GetItemsInFolder(lFolder)
                .Where(x => x.Description == lNewName)
                .OrderByDescending(x => x.Id)
                .FirstOrDefault();
            if (lNew != null) _usages[lNew.Id] = new List<TemplateUsage>();
            Reload(lNew?.Id ?? 0);
        }

        // ook via een sneltoets verwijdert dit niets wat de knop niet toelaat
        private void Remove()
        {
            // The guard is computed again before the button state is trusted, since usages or
            // children may have changed since the last update.
            if (_busy || _current == null) return;
            UpdateButtons();
            if (!_remove.IsEnabled) return;
            var lNode = _current;
            if (!MessageDialog.AskDefaultNo(this,
                string.Format(T.Or("msgDeleteTemplate", "'{0}' verwijderen?"), DisplayName(lNode.Template.Description)))) return;
            try
            {
                // A BLException from Delete is shown as an in-use message; other errors are logged
                // and shown. In both cases nothing else changes.
                lNode.Template.Delete();
            }
            catch (BLException)
            {
                MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"));   // het sjabloon wordt nog gebruikt
                return;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("sjablonen: verwijderen: " + ex, "Mail");
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            try { _user.RefreshMyTorveNo("EMAILTEMPLATE"); } catch (Exception ex) { DebugLog.Warn("sjablonen: mycp: " + ex.Message, "Mail"); }
            _usages.Remove(lNode.Id);
            // de volgende in de lijst, anders de vorige — of de map erboven als het de laatste was
            var lSiblings = lNode.Parent?.Children ?? _roots;
            var lIndex = lSiblings.IndexOf(lNode);
            // Picks what to select next. With siblings [A, B, C], deleting B selects C, and
            // deleting C selects B. Deleting the only child of a folder selects that folder. At
            // the top level with nothing left, Reload(0) picks the first template.
            var lNext = lIndex + 1 < lSiblings.Count ? lSiblings[lIndex + 1] : lIndex > 0 ? lSiblings[lIndex - 1] : lNode.Parent;
            _state = null;
            _loaded = null;
            Reload(lNext?.Id ?? 0);
        }

        // *** de editor ***

        // de standaardversie gaat naar de grote editor, die het sjabloon zelf bewaart; een andere
        // taalversie naar de HTML-editor, en het resultaat komt op het scherm terug
        private void EditContent()
        {
            // SMS content is edited inline, so this handles only mail and text.
            if (_state == null || _current == null || IsSms) return;
            if (_lang.Length == 0)
            {
                // Unsaved edits must be saved first. Declining, closing the question, or a failed
                // save cancels opening the editor.
                if (IsDirty)
                {
                    if (!MessageDialog.AskChoice(this, T.Or("msgSaveBeforeEditor", "Eerst de wijzigingen opslaan?"),
                        T.Or("msgSaveBeforeEditorText", "De editor bewaart het sjabloon zelf."),
                        T.Or("btnSave", "Opslaan"), T.Or("btnCancel", "Annuleren")).GetValueOrDefault()) return;
                    if (!Save()) return;
                }
                var lId = _current.Id;
                // Reloads only when EditTemplate reports true.
                if (MessageComposer.EditTemplate(this, _user, lId))
                {
                    _state = null;
                    _loaded = null;
                    Reload(lId);
                }
                return;
            }
            var lVersion = Version();
            // A language version without its own message opens the editor with the default
            // version's message.
            var lStart = string.IsNullOrEmpty(lVersion.Message) && _state.Versions.TryGetValue(string.Empty, out var lEnglish)
                ? lEnglish.Message
                : lVersion.Message;
            var lResult = TemplateHtmlWindow.Edit(this, _user, Title + " · " + LanguageName(_lang), lStart);
            // A cancelled edit (null) or unchanged HTML leaves everything as it is. Otherwise the
            // message changes in _state only and is stored on Save.
            if (lResult == null || lResult == lVersion.Message) return;
            lVersion.Message = lResult;
            ShowPreview();
            Changed();
        }

        // de testmail naar het e-mailadres van de ingelogde medewerker, met de waarden die nu op het
        // scherm staan, niet de opgeslagen
        private async void SendTestMail()
        {
            // Only for mail and text templates, and not while busy.
            if (_state == null || !IsEmail || _busy) return;
            var lEmployee = _user.CurrentEmployee;
            var lTo = (lEmployee?.EmailAddress ?? string.Empty).Trim();
            // An address that is missing or has no '@' stops the method before anything is asked.
            if (!lTo.Contains("@"))
            {
                MessageDialog.Warn(this, T.Or("msgNoEmployeeEmail", "Je personeelsfiche heeft geen e-mailadres."));
                return;
            }
            var lVersion = Version();
            // Subject and body each fall back on their own to the default version when the current
            // language's value is empty. Without a default version, the current version serves as
            // its own fallback.
            var lDefault = _state.Versions.TryGetValue(string.Empty, out var lEnglish) ? lEnglish : lVersion;
            var lSubject = string.IsNullOrEmpty(lVersion.Subject) ? lDefault.Subject : lVersion.Subject;
            var lBody = string.IsNullOrEmpty(lVersion.Message) ? lDefault.Message : lVersion.Message;
            // The confirmation comes after the fallbacks are chosen and before the message is
            // built.
            if (!MessageDialog.Ask(this, string.Format(T.Or("msgSendTestMailTo", "Testmail versturen naar {0}?"), lTo))) return;

            // de velden invullen met de gegevens van de medewerker
            string ResolveFields(string aText) => (aText ?? string.Empty)
                .Replace("@[MEMBERFIRSTNAME]@", lEmployee.FirstName ?? string.Empty)
                .Replace("@[MEMBERNAME]@", lEmployee.Name ?? string.Empty)
                .Replace("@[MEMBEREMAIL]@", lTo)
                .Replace("@[EMPLOYEEFIRSTNAME]@", lEmployee.FirstName ?? string.Empty)
                .Replace("@[EMPLOYEENAME]@", lEmployee.Name ?? string.Empty);

            // The subject is marked with '[TEST] '. Subject and body get the member and employee
            // fields filled with the employee's own data, so member fields show the sender's name
            // and address. No copy is saved, and the attachments on screen go along.
            var lMessage = new ComposedMessage
            {
                Subject = "[TEST] " + ResolveFields(lSubject),
                Body = ResolveFields(lBody),
                From = _composition.HomeClubSender(_user.CurrentClub?.Id ?? 0).Item1,
                SaveCopy = false,
                EmployeeId = lEmployee.EmployeeId,
                Attachments = _state.Attachments.ToList(),
            };
            // While queuing runs on a worker thread, busy blocks closing, Escape, dragging and the
            // main commands, and a wait cursor is shown.
            _busy = true;
            UpdateButtons();
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                var lResult = await Task.Run(() => _composition.QueueForAddresses(lTo, lMessage));
                // Success is judged by how many messages were queued, not by the absence of an
                // exception.
                if (lResult.Queued > 0) MessageDialog.Info(this, string.Format(T.Or("msgTestMailQueued", "De testmail naar {0} staat klaar om te versturen."), lTo));
                else MessageDialog.Warn(this, T.Or("msgTestMailNotQueued", "De testmail kon niet klaargezet worden (afzender of adres ongeldig)."));
            }
            catch (Exception ex)
            {
                DebugLog.Warn("sjablonen: testmail: " + ex, "Mail");
                MessageDialog.Warn(this, ex.Message);
            }
            finally
            {
                // Cursor and busy flag are always reset, also after errors.
                Mouse.OverrideCursor = null;
                _busy = false;
                UpdateButtons();
            }
        }

        // *** afsluiten ***

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing is refused while busy, and when the user chooses to stay on unsaved changes.
            // Choosing to save runs Save first, and the window closes only if it succeeds.
            if (_busy) { e.Cancel = true; return; }
            if (!ConfirmLeave()) { e.Cancel = true; return; }

            // de sjablonenlijst van de gebruiker wordt bij het volgende gebruik opnieuw geladen
            _user.EmailTemplates = null;
        }

        /// <summary>
        /// True only for an open folder; ShowUsages and ShowAttachments use it to skip folders.
        /// </summary>
        private bool IsFolderType() => _state != null && _state.Type == TemplateType.Folder;
    }
}
