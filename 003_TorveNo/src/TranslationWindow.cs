/*
 * Shows a modal window for entering per-language translations of an entity's text fields, which
 * are then stored through the connected user's translation service. The static ShowFor entry
 * points gather the fields, either by reflecting over properties marked with TranslatableAttribute
 * or from one given type and default text, and then construct the window. The constructor builds
 * the UI, sizes the window and loads existing translations, in that order, because Load fills the
 * text boxes that Build creates in each field's Boxes array. In single mode one field is edited
 * with languages as rows under a read-only default. In dynamic mode fields are rows and languages
 * are columns. Saving writes every box for every field and language; zooming also saves, and
 * automatic translation fills boxes asynchronously while _busy blocks closing and re-entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    // Window to translate the translatable text fields of an entity.
    internal sealed class TranslationWindow : Window
    {
        /// <summary>
        /// Layout sizes in device-independent pixels. The initial window height uses
        /// LongFieldHeight, but the row minimums and MinimumFieldHeight use MinLongFieldHeight. For
        /// two long fields and one short field, the window opens for 34 + 2*(200+14) + (26+14) =
        /// 502, while the grid only insists on 34 + 2*(140+14) + 40 = 382.
        /// </summary>
        private const double LabelColumnWidth    = 200;
        private const double LanguageColumnWidth = 320;
        private const double ShortFieldHeight    = 26;
        private const double LongFieldHeight     = 200;
        private const double MinLongFieldHeight  = 140;
        private const double FieldGap            = 14;
        private const double HeaderHeight        = 34;

        // -------- One editable entity field and its language boxes --------
        private sealed class TranslationWindowField
        {
            /// <summary>
            /// The property name in dynamic mode, or the TranslationType name in single mode; it is
            /// read only for the auto-translate log message.
            /// </summary>
            public String Name;
            public String Caption;
            /// <summary>
            /// Load and SaveTranslations address the translation store by the entity id, this type
            /// and a language id.
            /// </summary>
            public TranslationType Type;
            /// <summary>
            /// The entity's current text: the source text for automatic translation, and in single
            /// mode the read-only reference and the value that Load blanks out.
            /// </summary>
            public String Default;
            /// <summary>
            /// In the dynamic editor this selects a stretching text-area row with a zoom button;
            /// BuildSingle ignores it.
            /// </summary>
            public Boolean IsLong;
            /// <summary>
            /// One box per entry of _languages, at the same index; it stays null until BuildSingle
            /// or BuildDynamic runs.
            /// </summary>
            public TextBox[] Boxes;
        }

        private readonly ConnectedUser _user;
        /// <summary>
        /// The entity id; ShowFor guarantees it is greater than zero.
        /// </summary>
        private readonly Int32 _id;
        private readonly Boolean _single;
        /// <summary>
        /// The language order sets the column or row order, and the index into every field's Boxes.
        /// </summary>
        private readonly String[] _languages;
        private readonly List<TranslationWindowField> _fields;
        /// <summary>
        /// Created with the window so that Build can configure it and AutoTranslate_Click can
        /// disable it.
        /// </summary>
        private readonly Button _save = new Button();
        private Button _autoTranslate;
        private Grid _fieldGrid;
        private ScrollViewer _scroll;
        /// <summary>
        /// True while automatic translation is awaiting the service; Escape, closing, saving and a
        /// second auto-translate are held off meanwhile.
        /// </summary>
        private Boolean _busy;

        // True when "Save and close" stored the translations.
        public Boolean Saved { get; private set; }

        // -------------------------- Construction --------------------------
        private TranslationWindow(Window aOwner, ConnectedUser aUser, Int32 aId, Boolean aSingle,
                                  String aSubject, List<TranslationWindowField> aFields)
        {
            _user      = aUser;
            _id        = aId;
            _single    = aSingle;
            _fields    = aFields;
            // Languages must be known before Build and SizeWindow, which size rows, columns and
            // boxes by their count.
            _languages = aSingle ? SingleLanguages(aUser) : DynamicLanguages(aUser);

            String lTitle = T.Or("lbltranslations", "Vertalingen");
            // In single mode the subject is null, so the title is only the translated label.
            Title = String.IsNullOrWhiteSpace(aSubject) ? lTitle : lTitle + " - " + aSubject;

            SalesConfigGrid.Chrome(this, aOwner, "MultiActivities/Language2.png");
            // Build must run before Load, since Load writes into the Boxes arrays that Build
            // allocates.
            Content = Build();
            SizeWindow();
            Load();

            PreviewKeyDown += (s, e) =>
            {
                // Escape is swallowed and closes the window, except while an automatic translation
                // is running.
                if (e.Key == System.Windows.Input.Key.Escape && !_busy) { e.Handled = true; Close(); }
            };
            // Cancelling the close keeps the window alive until the awaited translations have been
            // written into its boxes.
            Closing += (s, e) => { if (_busy) e.Cancel = true; };
        }

        // ------------- Open the window for the current entity -------------
        public static Boolean ShowFor(Window aOwner, ConnectedUser aUser, BusinessObject aEntity)
        {
            // Returns false without showing anything when there is no user or entity.
            if (aUser == null || aEntity == null) return false;

            // The entity must be saved before translations can be attached.
            Int32 lId = ResolveId(aEntity);
            // ResolveId also yields 0 when the id cannot be read, so an unreadable id is treated
            // as unsaved.
            if (lId <= 0)
            {
                MessageDialog.Info(aOwner, T.Or("msgSaveFirst", "Sla eerst op."), null);
                return false;
            }

            List<TranslationWindowField> lFields = new List<TranslationWindowField>();
            // Only public instance properties carrying TranslatableAttribute become fields.
            // OrderBy is a stable sort, so properties with the same SortKey, such as all
            // unrecognised names at 99, keep their reflection order.
            foreach (PropertyInfo lProp in aEntity.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                 .Where(p => p.GetCustomAttribute<TranslatableAttribute>() != null)
                 .OrderBy(p => SortKey(p.Name)))
            {
                // A property that is not a string gets an empty Default through ReadText.
                lFields.Add(new TranslationWindowField
                {
                    Name     = lProp.Name,
                    Caption  = FieldCaption(lProp.Name),
                    Type     = lProp.GetCustomAttribute<TranslatableAttribute>().Type,
                    Default  = ReadText(lProp, aEntity),
                    IsLong   = IsLongField(lProp.Name)
                });
            }
            // An entity with no translatable properties closes the call silently, with no message.
            if (lFields.Count == 0) return false;

            // Subject: the entity description, for the title bar only.
            String lSubject = String.Empty;
            // Errors while reading Description are ignored; an empty result falls back to the type
            // name.
            try { lSubject = (aEntity as IEntity)?.Description ?? String.Empty; } catch { /*NOP*/ }
            if (String.IsNullOrWhiteSpace(lSubject)) lSubject = aEntity.GetType().Name;

            return Open(new TranslationWindow(aOwner, aUser, lId, aSingle: false, lSubject, lFields));
        }

        // Single-field overload that reads the default text from the entity.
        public static Boolean ShowFor(Window aOwner, ConnectedUser aUser, BusinessObject aEntity, TranslationType aType)
        {
            if (aUser == null || aEntity == null) return false;
            // The attribute-designated property wins; otherwise the conventional property name for
            // the type is used.
            PropertyInfo lProp = PropertyFor(aEntity.GetType(), aType);
            if (lProp == null)
            {
                MessageDialog.Warn(aOwner, "Type not supported", null);
                return false;
            }
            // The id check and the message for unsaved entities happen in the overload called
            // here.
            return ShowFor(aOwner, aUser, ResolveId(aEntity), aType, ReadText(lProp, aEntity));
        }

        // Open a single-field translation window without a BusinessObject.
        public static Boolean ShowFor(Window aOwner, ConnectedUser aUser, Int32 aId, TranslationType aType, String aDefault)
        {
            if (aUser == null) return false;
            if (aId <= 0)
            {
                MessageDialog.Info(aOwner, T.Or("msgSaveFirst", "Sla eerst op."), null);
                return false;
            }
            List<TranslationWindowField> lFields = new List<TranslationWindowField>
            {
                new TranslationWindowField
                {
                    // With no property involved, the enum name stands in as the field name for
                    // logging.
                    Name    = aType.ToString(),
                    Caption = T.Or("lblDefault", "Standaard"),
                    Type    = aType,
                    Default = aDefault ?? String.Empty,
                    IsLong  = true
                }
            };
            return Open(new TranslationWindow(aOwner, aUser, aId, aSingle: true, null, lFields));
        }

        /// <summary>
        /// Returns Saved once the modal loop ends. This is true if any save succeeded, including
        /// one made from the zoom window, even when the user later closed with Escape.
        /// </summary>
        private static Boolean Open(TranslationWindow aWindow)
        {
            aWindow.ShowDialog();
            return aWindow.Saved;
        }

        // A language is available when the culture exists on this club
        private static Boolean HasLanguage(ConnectedUser aUser, String aId)
        {
            // A missing language list or an exception during lookup both count as unavailable.
            try { return aUser.Languages?.FindById(aId) != null; }
            catch { return false; }
        }

        // The languages offered by the dynamic dialog: the configured ones
        // that this club actually has. Without any of them the club
        // language comes first, followed by the other default languages.
        private static String[] DynamicLanguages(ConnectedUser aUser)
        {
            // Expects a comma-separated list of language ids; a failed lookup leaves the list
            // empty.
            String lText = String.Empty;
            try { lText = aUser.GetParameterValue("translation_languages_visible", 0) ?? String.Empty; }
            catch { /*NOP*/ }

            // For example, " en, FR,,en " becomes ["EN", "FR"]: entries are trimmed, upper-cased,
            // stripped of blanks and de-duplicated in their first-seen order.
            List<String> lList = lText.Split(',')
                .Select(s => s.Trim().ToUpperInvariant())
                .Where(s => s.Length > 0)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            if (lList.Count > 0)
            {
                // Configured languages the club lacks are dropped; if none remain, the default
                // list below is used.
                String[] lSelected = lList.Where(l => HasLanguage(aUser, l)).ToArray();
                if (lSelected.Length > 0) return lSelected;
            }
            // The club culture goes to the front. For CultureId "fr", the candidates are FR, NL,
            // EN, DE; for "ES", they are ES, NL, EN, FR, DE. Only available languages survive, so
            // the result may be empty and the editor then has no language columns.
            String lClub = (aUser.CultureId ?? "NL").ToUpperInvariant();
            List<String> lDefault = new List<String> { "NL", "EN", "FR", "DE" };
            lDefault.Remove(lClub);
            lDefault.Insert(0, lClub);
            return lDefault.Where(l => HasLanguage(aUser, l)).ToArray();
        }

        // The club language first, then the other national language and
        // English, then German.
        private static String[] SingleLanguages(ConnectedUser aUser)
        {
            // A null culture becomes empty and takes the final branch. For "NL", the order is NL,
            // FR, EN, DE; for "DE" or empty, it is EN, FR, NL, DE. Unavailable languages are
            // removed afterwards.
            String lClub = (aUser.CultureId ?? String.Empty).ToUpperInvariant();
            IEnumerable<String> lNational = lClub == "NL" ? new[] { "NL", "FR", "EN" }
                                          : lClub == "FR" ? new[] { "FR", "NL", "EN" }
                                                          : new[] { "EN", "FR", "NL" };
            return lNational.Concat(new[] { "DE" }).Where(l => HasLanguage(aUser, l)).ToArray();
        }

        // The name of a language as shown in the dialog
        private String LanguageCaption(String aId)
        {
            // Falls back to the raw id when the language or its description is missing or the
            // lookup throws.
            try { return _user.Languages?.FindById(aId)?.Description ?? aId; }
            catch { return aId; }
        }

        // The Id of the entity being edited, from IEntity or else from a
        // public Int32 Id property.
        private static Int32 ResolveId(BusinessObject aEntity)
        {
            try
            {
                // An IEntity is trusted for its Id; other objects need a public property named Id
                // of exactly type Int32, otherwise the result is 0.
                if (aEntity is IEntity lEntity) return lEntity.Id;
                PropertyInfo lProp = aEntity.GetType().GetProperty("Id");
                if (lProp != null && lProp.PropertyType == typeof(Int32)) return (Int32)lProp.GetValue(aEntity);
            }
            catch (Exception e) { DebugLog.Warn("vertalingen: id: " + e.Message, "Translations"); }
            return 0;
        }

        // The current value of a string property, empty when none.
        private static String ReadText(PropertyInfo aProp, BusinessObject aEntity)
        {
            // Null, non-string values and getter exceptions all produce an empty string.
            try { return aProp.GetValue(aEntity) as String ?? String.Empty; }
            catch { return String.Empty; }
        }

        // The property marked for the given kind of translated text, else
        // the string property with the conventional name for that kind.
        private static PropertyInfo PropertyFor(Type aEntityType, Drabezo.TorveNo.BusinessLayer.TranslationType aType) {
            PropertyInfo[] lProperties = aEntityType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // The first public property whose attribute carries this exact type wins.
            PropertyInfo lDesignated = lProperties.FirstOrDefault(p => {
                TranslatableAttribute lAttr = p.GetCustomAttribute<TranslatableAttribute>();
                return lAttr != null && lAttr.Type == aType;
            });
            if (lDesignated != null) return lDesignated;

            // The conventional property name for a bare TranslatableAttribute
            String lName;
            switch (aType) {
                // The activity and subscription variants share one conventional property name,
                // so both map to the same name.
                case TranslationType.ActivityDescription:  case TranslationType.SubscriptionDescription:
                    lName = "Description"; break;
                case TranslationType.ActivityWebTitle:     case TranslationType.SubscriptionWebTitle:
                    lName = "WebTitle"; break;
                case TranslationType.ActivityWebNote:      case TranslationType.SubscriptionWebNote:
                    lName = "WebNote"; break;
                case TranslationType.SaleCallScript:
                    lName = "CallScript"; break;
                case TranslationType.SalePopupText: case TranslationType.SaleResultPopupText:
                    lName = "PopupText"; break;
                case TranslationType.PosItemInvoiceDescription:
                    lName = "InvoiceDescription"; break;
                // Any other type has no conventional property, so the caller shows "Type not
                // supported".
                default:
                    return null;
            }
            // The conventional property must be named exactly as chosen and be of type string.
            return lProperties.FirstOrDefault(p => p.Name == lName && p.PropertyType == typeof(String));
        }

        // The caption shown next to a field box.
        private static String FieldCaption(String aName)
        {
            // This one name gets a fixed translation key and fallback instead of the generic rule.
            if (aName == "PopupQuestion") return T.Or("lblquestion", "Vraag");
            // Split the CamelCase name into words
            StringBuilder lCaption = new StringBuilder(aName.Length + 6);
            for (Int32 i = 0; i < aName.Length; i++)
            {
                // A space is inserted only at a lower-to-upper transition, so "WebNote" becomes
                // "Web Note" while a run of capitals such as "POSCode" stays unbroken.
                if (i > 0 && Char.IsUpper(aName[i]) && !Char.IsUpper(aName[i - 1])) lCaption.Append(' ');
                lCaption.Append(aName[i]);
            }
            // The key is "lbl" plus the raw property name; the split caption is only the fallback.
            return T.Or("lbl" + aName, lCaption.ToString());
        }

        // The fields are shown description, note, long note, online texts,
        // web title then web note.
        private static Int32 SortKey(String aName)
        {
            // The order of the tests matters. "LongNote" and "WebNote" must be checked before
            // "Note", because both end with it; "ActivityWebNote" gets 6, not 1.
            if (aName.EndsWith("Description", StringComparison.OrdinalIgnoreCase)) return 0;
            if (aName.EndsWith("LongNote",   StringComparison.OrdinalIgnoreCase)) return 2;
            if (aName.EndsWith("WebNote",    StringComparison.OrdinalIgnoreCase)) return 6;
            if (aName.EndsWith("Note",       StringComparison.OrdinalIgnoreCase)) return 1;
            if (aName.EndsWith("OnlineShortText", StringComparison.OrdinalIgnoreCase)) return 3;
            if (aName.EndsWith("OnlineLongText",  StringComparison.OrdinalIgnoreCase)) return 4;
            if (aName.EndsWith("WebTitle",        StringComparison.OrdinalIgnoreCase)) return 5;
            return 99;
        }

        // A field is long when its name holds "Long" or "Note".
        private static Boolean IsLongField(String aName)
        {
            // The match is on a substring anywhere in the name, ignoring case, so "OnlineLongText"
            // and "WebNote" are both long.
            return aName.IndexOf("Long", StringComparison.OrdinalIgnoreCase) >= 0
                || aName.IndexOf("Note", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        // ------------------------------ UI --------------------------------
        private UIElement Build()
        {
            // Outer panel
            DockPanel lRoot = new DockPanel { Margin = new Thickness(12), Children = { SalesConfigGrid.ScreenTitle(Title) }};

            // Command bar
            StackPanel lBar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 10) };
            // Docked at the top; the card added last fills the rest of the DockPanel.
            DockPanel.SetDock(lBar, Dock.Top);

            _save.SetResourceReference(StyleProperty, "ExeSaveButton");
            _save.Content = T.Or("btnSaveAndClose", "Opslaan en sluiten");
            _save.Margin = new Thickness(0, 0, 16, 0);
            // The window closes only when saving succeeded; after a failure the entered text stays
            // in place.
            _save.Click += (s, e) => { if (SaveTranslations()) Close(); };
            lBar.Children.Add(_save);

            _autoTranslate = SalesConfigGrid.BarButton(T.Or("lblAutoTranslateCaption", "Auto-translate"),
                                                      SalesConfigGrid.Png("MultiActivities/Language2.png", 16), null);
            _autoTranslate.Click += AutoTranslate_Click;
            lBar.Children.Add(_autoTranslate);

            if (_single)
            {
                // Only the single editor offers this; it clears every language box, and nothing is
                // stored until the user saves.
                Button lRemove = SalesConfigGrid.BarButton(T.Or("btnRemove", "Wissen"), new PackIconLucide { Kind = PackIconLucideKind.Trash2, Width = 16, Height = 16 }, null);
                lRemove.Click += (s, e) => { foreach (TranslationWindowField lField in _fields) foreach (TextBox lBox in lField.Boxes) lBox.Clear(); };
                lBar.Children.Add(lRemove);
            }

            lRoot.Children.Add(lBar);

            // Content card
            Border lCard = new Border();
            lCard.SetResourceReference(StyleProperty, "ExeCard");
            // The card holds one of the two editors, and that choice matches the language list
            // picked in the constructor.
            lCard.Child = _single ? BuildSingle() : BuildDynamic();
            lRoot.Children.Add(lCard);

            return lRoot;
        }

        // -------------------- Single field editor -------------------------
        // Used when the window edits one field in every language.
        // The default text is shown for reference and is read only
        private UIElement BuildSingle()
        {
            // The single editor only ever shows the first field.
            TranslationWindowField lField = _fields[0];

            Grid lGrid = new Grid();
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(170) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // Row 0 is a fixed-height row for the default text; the language rows follow from row
            // 1.
            lGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(62) });

            // Read-only and skipped by Tab, so keyboard focus moves straight to the language
            // boxes.
            TextBox lDefault = new TextBox { Text = lField.Default, IsReadOnly = true, IsTabStop = false,
                                             Margin = new Thickness(0, 4, 0, 8) };
            lDefault.SetResourceReference(StyleProperty, "ExeTextArea");
            lDefault.SetResourceReference(BackgroundProperty, "ExeMutedSurface");
            AddRow(lGrid, 0, lField.Caption, lDefault);

            lField.Boxes = new TextBox[_languages.Length];
            for (Int32 i = 0; i < _languages.Length; i++)
            {
                // Language rows share the remaining height equally, but never shrink below 50.
                lGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star), MinHeight = 50 });
                TextBox lBox = new TextBox { Margin = new Thickness(0, 4, 0, 8) };
                lBox.SetResourceReference(StyleProperty, "ExeTextArea");
                lField.Boxes[i] = lBox;
                // Offset by one because row 0 holds the default.
                AddRow(lGrid, i + 1, LanguageCaption(_languages[i]), lBox);
            }
            return lGrid;
        }
        // Adds one caption and one box to the provided grid row.
        private static void AddRow(Grid aGrid, Int32 aRow, String aCaption, UIElement aBox)
        {
            // The label goes in column 0 by default; the box is placed in column 1.
            TextBlock lLabel = new TextBlock { Text = aCaption, VerticalAlignment = VerticalAlignment.Top,
                                               Margin = new Thickness(0, 8, 12, 0), TextWrapping = TextWrapping.Wrap };
            lLabel.SetResourceReference(StyleProperty, "ExeFieldLabel");
            lLabel.VerticalAlignment = VerticalAlignment.Top;
            Grid.SetRow(lLabel, aRow);
            aGrid.Children.Add(lLabel);

            Grid.SetRow(aBox, aRow);
            Grid.SetColumn(aBox, 1);
            aGrid.Children.Add(aBox);
        }

        // ------------------ Dynamic languages editor ----------------------
        // Fields in rows, languages in columns.
        private UIElement BuildDynamic()
        {
            _fieldGrid = new Grid();
            // Column 0 holds the field captions; each language gets a star column that shares the
            // width but keeps at least 160.
            _fieldGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(LabelColumnWidth) });
            foreach (String lLanguage in _languages)
                _fieldGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MinWidth = 160 });

            // Row 0 is the language header; field rows start at 1.
            _fieldGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(HeaderHeight) });

            // Header: the language names across the top
            for (Int32 i = 0; i < _languages.Length; i++)
            {
                TextBlock lHead = new TextBlock { Text = LanguageCaption(_languages[i]),
                                                  Margin = new Thickness(0, 0, 10, 0),
                                                  TextTrimming = TextTrimming.CharacterEllipsis };
                lHead.SetResourceReference(StyleProperty, "ExeCardHeading");
                lHead.SetResourceReference(TextBlock.ForegroundProperty, "Accent");
                // Shifted by one past the caption column.
                Grid.SetColumn(lHead, i + 1);
                _fieldGrid.Children.Add(lHead);
            }

            // One row per field
            Int32 lRow = 1;
            foreach (TranslationWindowField lField in _fields)
            {
                // Long rows share the leftover height, but keep at least their minimum plus the
                // gap. Short rows size to their content.
                _fieldGrid.RowDefinitions.Add(lField.IsLong
                    ? new RowDefinition { Height = new GridLength(1, GridUnitType.Star), MinHeight = MinLongFieldHeight + FieldGap }
                    : new RowDefinition { Height = GridLength.Auto });

                TextBlock lCaption = new TextBlock { Text = lField.Caption, FontWeight = FontWeights.Bold,
                                                     FontSize = 12.5, TextWrapping = TextWrapping.Wrap,
                                                     Margin = new Thickness(0, 4, 12, 0), VerticalAlignment = VerticalAlignment.Top };
                lCaption.SetResourceReference(TextBlock.ForegroundProperty, "Text");
                Grid.SetRow(lCaption, lRow);
                _fieldGrid.Children.Add(lCaption);

                lField.Boxes = new TextBox[_languages.Length];
                for (Int32 i = 0; i < _languages.Length; i++)
                {
                    TextBox lBox = new TextBox();
                    lBox.SetResourceReference(StyleProperty, lField.IsLong ? "ExeTextArea" : "ExeTextBox");
                    lField.Boxes[i] = lBox;

                    FrameworkElement lCell = lBox;
                    if (lField.IsLong)
                    {
                        // A long field gets a zoom button in its own corner
                        Grid lCellGrid = new Grid();
                        lBox.Margin = new Thickness(0);
                        lCellGrid.Children.Add(lBox);

                        Button lZoom = new Button { Width = 30, Height = 22, Padding = new Thickness(0),
                                                    Focusable = false,
                                                    HorizontalAlignment = HorizontalAlignment.Right,
                                                    VerticalAlignment = VerticalAlignment.Top,
                                                    Margin = new Thickness(0, 3, 21, 0),
                                                    ToolTip = lField.Caption + " - " + _languages[i],
                                                    Content = new PackIconLucide { Kind = PackIconLucideKind.Maximize2, Width = 14, Height = 14 } };
                        lZoom.SetResourceReference(StyleProperty, "ExeFlatButton");
                        // The for variable i is a single variable for the whole loop, so the
                        // handler captures copies of the language and the current box and field
                        // instead.
                        TranslationWindowField lFieldRef = lField;
                        TextBox lBoxRef = lBox;
                        String lLanguage = _languages[i];
                        lZoom.Click += (s, e) => Zoom(lFieldRef, lBoxRef, lLanguage);
                        lCellGrid.Children.Add(lZoom);

                        lCell = lCellGrid;
                    }
                    else lBox.Margin = new Thickness(0);

                    // The bottom margin is the FieldGap that MinimumFieldHeight and SizeWindow add
                    // per field.
                    lCell.Margin = new Thickness(0, 0, 10, FieldGap);
                    Grid.SetRow(lCell, lRow);
                    Grid.SetColumn(lCell, i + 1);
                    _fieldGrid.Children.Add(lCell);
                }
                lRow++;
            }

            // Scroll the grid when the window is too small for all of it
            _scroll = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                                         HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                                         Focusable = false, Content = _fieldGrid };
            // Every resize recomputes the grid height, so scrolling starts only when the rows
            // would go below their minimums.
            _scroll.SizeChanged += (s, e) => FitFields();
            return _scroll;
        }

        // The height the field grid needs to show every field without scrolling.
        private Double MinimumFieldHeight()
        {
            // The sum mirrors the row minimums above. Short rows count as 26 plus the gap,
            // although their Auto height follows their content.
            return HeaderHeight + _fields.Sum(f => f.IsLong ? MinLongFieldHeight + FieldGap : ShortFieldHeight + FieldGap);
        }

        // Give the field grid at least the height its fields need, so it
        // scrolls instead of squeezing the rows.
        private void FitFields()
        {
            // Before the first layout the actual height is 0, and nothing is done.
            if (_scroll == null || _fieldGrid == null || _scroll.ActualHeight <= 0) return;
            // The grid fills the viewport when there is room; otherwise it keeps its minimum and
            // scrolls. With a 300 viewport and a 382 minimum, it becomes 382 with a scrollbar.
            Double lNeeded = Math.Max(_scroll.ActualHeight, MinimumFieldHeight());
            // NaN means no height has been set yet. Changes under one pixel are ignored, so the
            // resize does not re-layout for nothing.
            if (Double.IsNaN(_fieldGrid.Height) || Math.Abs(_fieldGrid.Height - lNeeded) >= 1) _fieldGrid.Height = lNeeded;
        }

        private void SizeWindow()
        {
            // Sizes are capped to the desktop work area, so the window fits on screen.
            Rect lWork = SystemParameters.WorkArea;
            ResizeMode = ResizeMode.CanResize;
            if (_single)
            {
                // The single editor uses fixed target sizes, kept 40 smaller than the work area at
                // most, and minimums no larger than those sizes.
                Width  = Math.Min(900, lWork.Width - 40);
                Height = Math.Min(520, lWork.Height - 40);
                MinWidth  = Math.Min(720, Width);
                MinHeight = Math.Min(440, Height);
                return;
            }
            // The width allows one caption column, 320 per language, plus 90; for three languages
            // that is 200 + 960 + 90 = 1250.
            Double lNeeded = LabelColumnWidth + _languages.Length * LanguageColumnWidth + 90;
            Double lHeight = HeaderHeight + _fields.Sum(f => f.IsLong ? LongFieldHeight + FieldGap : ShortFieldHeight + FieldGap);
            // A fixed 175 is added to the field height. A field height of 502 asks for 677, but
            // the result never exceeds 85% of the work area height.
            Double lWanted = 175 + lHeight;
            Width  = Math.Min(lNeeded, lWork.Width - 40);
            Height = Math.Min(lWanted, lWork.Height * 0.85);
            // The minimum allows 170 per language; for three languages that is 800, but never more
            // than the chosen width.
            MinWidth  = Math.Min(Width, LabelColumnWidth + _languages.Length * 170 + 90);
            MinHeight = Math.Min(Height, 360);
        }

        private void Load()
        {
            // One read per field and language; a failed read is logged and leaves that box empty.
            foreach (TranslationWindowField lField in _fields)
                for (Int32 i = 0; i < _languages.Length; i++)
                {
                    String lValue = String.Empty;
                    try { lValue = _user.Translations.Translate(_id, lField.Type, _languages[i]) ?? String.Empty; }
                    catch (Exception e) { DebugLog.Warn("vertalingen: lezen: " + e.Message, "Translations"); }

                    // In the single editor a value equal to the default
                    // is shown as empty
                    if (_single && lValue == lField.Default) lValue = String.Empty;
                    lField.Boxes[i].Text = lValue;
                }
        }

        private Boolean SaveTranslations()
        {
            // The wait cursor is set for the whole application while the store calls run on the UI
            // thread.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Every box is written, including empty and unchanged ones, for every field and
                // language.
                foreach (TranslationWindowField lField in _fields)
                    for (Int32 i = 0; i < _languages.Length; i++)
                        _user.Translations.InsertTranslation(_id, lField.Type, _languages[i], lField.Boxes[i].Text);

                // The refresh runs once, after all the inserts.
                _user.RefreshMyTorveNo("TRANSLATIONS");
            }
            catch (Exception e)
            {
                DebugLog.Warn("vertalingen: opslaan: " + e, "Translations");
                // The cursor is reset before the warning, so the message is not shown under a wait
                // cursor; false keeps the window open.
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(this, e.Message, null);
                return false;
            }
            finally { Mouse.OverrideCursor = null; }

            // Set only after every insert and the refresh have succeeded.
            Saved = true;
            return true;
        }

        // Edits a long translation in a larger window; the result is written
        // back to the box and the translations are saved straight away.
        private void Zoom(TranslationWindowField aField, TextBox aBox, String aLanguage)
        {
            // A null result means no text came back, and the box is left unchanged.
            String lText = TranslationTextWindow.Zoom(this, aField.Caption + " - " + aLanguage, aBox.Text);
            if (lText == null) return;
            aBox.Text = lText;
            // This saves all fields and languages, not just the zoomed box. A failure is reported
            // by SaveTranslations itself, and its result is ignored here.
            SaveTranslations();
        }

        // -------------------- Automatic translation ----------------------
        // Fills the language boxes from the automatic translation service.
        private async void AutoTranslate_Click(Object sender, RoutedEventArgs e)
        {
            // Guards against a second click while an earlier run is still awaiting the service.
            if (_busy) return;
            if (_fields.Count == 0) return;
            // In single mode there is no source text to translate, so the click does nothing.
            if (_single && String.IsNullOrWhiteSpace(_fields[0].Default)) return;

            _busy = true;
            _autoTranslate.IsEnabled = false;
            _save.IsEnabled = false;
            // The wait cursor is set on this window only, unlike the application-wide cursor used
            // when saving.
            Cursor = Cursors.Wait;
            String lFirstError = null;

            try
            {
                // The club culture is the source as given. Comparisons against it ignore case, so
                // "nl" matches the upper-cased "NL".
                String lSource = _user.CultureId ?? "NL";
                // When every offered language is the source language, no call is made.
                List<String> lTargets = _languages.Where(l => !String.Equals(l, lSource, StringComparison.OrdinalIgnoreCase)).ToList();
                if (lTargets.Count > 0)
                    foreach (TranslationWindowField lField in _fields)
                    {
                        // Fields without a default text keep their boxes untouched.
                        if (String.IsNullOrWhiteSpace(lField.Default)) continue;
                        Dictionary<String, String> lTranslated;
                        // One service call per field. A failure is logged, its message is kept
                        // only if it is the first, and the loop moves on to the next field.
                        try { lTranslated = await _user.Translations.GetAutoTranslations(lSource, lTargets, lField.Default, false); }
                        catch (Exception ex) { DebugLog.Warn("vertalingen: auto-translate '" + lField.Name + "': " + ex.Message, "Translations"); lFirstError = lFirstError ?? ex.Message; continue; }
                        for (Int32 i = 0; i < _languages.Length; i++)
                        {
                            String lLang = _languages[i];
                            if (String.Equals(lLang, lSource, StringComparison.OrdinalIgnoreCase))
                            {
                                // In dynamic mode the source language column receives the default
                                // text. In single mode the default is already shown above, so that
                                // box is left as it is.
                                if (!_single) lField.Boxes[i].Text = lField.Default;
                                continue;
                            }
                            String lValue;
                            // A missing or empty result leaves the box as it was and records an
                            // error, unless an earlier error was already recorded.
                            if (lTranslated.TryGetValue(lLang, out lValue) && !String.IsNullOrEmpty(lValue))
                                lField.Boxes[i].Text = lValue;
                            else lFirstError = lFirstError ?? "Empty translation for " + lSource + "->" + lLang;
                        }
                    }
            }
            finally
            {
                // Runs even if an exception escapes, so the buttons are re-enabled and closing is
                // allowed again.
                Cursor = null;
                _autoTranslate.IsEnabled = true;
                _save.IsEnabled = true;
                _busy = false;
            }

            // Only the first error is shown, after the window has become usable again; boxes that
            // were filled keep their new text.
            if (lFirstError != null) MessageDialog.Warn(this, lFirstError, null);
        }
    }
}
