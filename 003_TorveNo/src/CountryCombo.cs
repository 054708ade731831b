using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>Eén land in de keuzelijst: vlag, landcode, taalgebonden naam.</summary>
    public sealed class CountryItem
    {
        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;

        /// <summary>Lijn tussen de club- en de overige landen (__SEP__).</summary>
        public bool IsSeparator { get; set; }

        public override string ToString() => Name;

        // Vlaggen gewoon online (flagcdn.com) — één keer per land opgehaald, daarna
        // uit het geheugen. Geen bundel PNG's nodig.
        public Brush Flag => IsSeparator ? null : CountryFlags.Get(Code);
    }

    public static class CountryFlags
    {
        private static readonly Dictionary<string, Brush> _cache =
            new Dictionary<string, Brush>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Vlag als vulling van een vakje; null bij geen geldige landcode.</summary>
        public static Brush Get(string aCode)
        {
            string lCode = (aCode ?? string.Empty).Trim();
            // Only two-letter codes are used, so "BEL", "" or null give null without a network
            // request.
            if (lCode.Length != 2) return null;   // geen twee-letter code: geen vlag
            // The cache has no expiry and is shared by all combos. A failed load is stored as
            // null, so that code is never requested again for the life of the process.
            if (_cache.TryGetValue(lCode, out Brush lBrush)) return lBrush;

            try
            {
                var lImage = new BitmapImage();
                lImage.BeginInit();
                // The code is lower-cased for the URL, while the cache key ignores case, so "be"
                // and "BE" share one entry.
                lImage.UriSource = new Uri("https://flagcdn.com/w40/" + lCode.ToLowerInvariant() + ".png");
                // OnLoad reads the whole image at load time, so the stream is not kept open
                // afterwards.
                lImage.CacheOption = BitmapCacheOption.OnLoad;
                lImage.EndInit();
                lBrush = new ImageBrush(lImage) { Stretch = Stretch.UniformToFill };
            }
            catch
            {
                lBrush = null;   // geen internet / onbekende code → zonder vlag
            }
            _cache[lCode] = lBrush;
            return lBrush;
        }
    }

    /// <summary>
    /// Keuzelijst met vlaggetje + landcode + naam in de taal van de gebruiker.
    /// Volgorde: voorrangsland, lijn, alle andere (Countries.GetAllWithSeparator).
    ///
    /// Compacte selectie (CompactSelection=true): in het gesloten combo toont de trigger geen
    /// naam maar alleen vlag + landcode. De lijst zelf blijft volledig.
    /// </summary>
    public class CountryCombo : ComboBox
    {
        public static readonly DependencyProperty CountryCodeProperty =
            DependencyProperty.Register(nameof(CountryCode), typeof(string), typeof(CountryCombo),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, _) => ((CountryCombo)d).SyncFromCode()));

        /// <summary>Landencode die als eerste in de lijst staat (bijv. "BE"); leeg = clubland.</summary>
        public static readonly DependencyProperty PriorityCodeProperty =
            DependencyProperty.Register(nameof(PriorityCode), typeof(string), typeof(CountryCombo), new PropertyMetadata(null, (d, _) => ((CountryCombo)d).Fill()));

        public static readonly DependencyProperty CompactSelectionProperty =
            DependencyProperty.Register(nameof(CompactSelection), typeof(bool), typeof(CountryCombo), new PropertyMetadata(false));

        public string CountryCode { get => (string)GetValue(CountryCodeProperty); set => SetValue(CountryCodeProperty, value); }
        public string PriorityCode { get => (string)GetValue(PriorityCodeProperty); set => SetValue(PriorityCodeProperty, value); }
        public bool CompactSelection { get => (bool)GetValue(CompactSelectionProperty); set => SetValue(CompactSelectionProperty, value); }

        private readonly List<CountryItem> _items = new List<CountryItem>();
        /// <summary>
        /// Set around every programmatic change to SelectedItem or ItemsSource so that
        /// OnSelectionChanged does not write CountryCode back, and SyncFromCode does not run again
        /// from the property callback.
        /// </summary>
        private bool _syncing;   // voorkomt dat SelectedItem en CountryCode elkaar heen-en-weer sturen
        private bool _filled;    // lijst al opgebouwd

        public CountryCombo()
        {
            IsEditable = false;
            IsTextSearchEnabled = true;   // typen springt naar het land
            TextSearch.SetTextPath(this, nameof(CountryItem.Name));
            ItemTemplate = RowTemplate();
            // Bij het laden vullen (als dat nog niet gebeurde) en de itemstijl zetten
            Loaded += (s, e) => { if (!_filled) Fill(); ApplyItemStyle(); };
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Een lijn kan niet gekozen worden (de container is disabled, maar bij
            // een getypte zoek kan SelectedItem er toch op landen): terug naar wat het was.
            if (SelectedItem is CountryItem sep && sep.IsSeparator)
            {
                _syncing = true;
                try { SelectedItem = e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null; }
                finally { _syncing = false; }
                return;
            }

            if (!_syncing)
            {
                _syncing = true;
                // SetCurrentValue keeps any binding on CountryCode in place. An empty selection
                // gives "" rather than null.
                try { SetCurrentValue(CountryCodeProperty, (SelectedItem as CountryItem)?.Code ?? string.Empty); }
                finally { _syncing = false; }
            }
            base.OnSelectionChanged(e);
        }

        /// <summary>Lijst opbouwen: voorrangsland (of clubland) eerst, dan de lijn, dan de rest,
        /// met de namen in de taal van de gebruiker.</summary>
        private void Fill()
        {
            var lUser = (Application.Current as App)?.ConnectedUser;
            // The fallback order is the explicit PriorityCode, then the connected club's country,
            // then "BE" when there is no user or club.
            string lPriority = string.IsNullOrEmpty(PriorityCode) ? lUser?.CurrentClub?.CountryCode ?? "BE" : PriorityCode;

            // Taal als twee hoofdletters (NL/FR/DE)
            string lLanguage = Language2(lUser);

            _items.Clear();
            try
            {
                foreach (CountryModel lModel in Countries.GetAllWithSeparator(lPriority))
                {
                    // "__SEP__" is the marker row from GetAllWithSeparator and becomes the
                    // dividing line. Rows with an empty code are dropped.
                    if (lModel.CountryCode == "__SEP__") { _items.Add(new CountryItem { IsSeparator = true }); continue; }
                    if (string.IsNullOrEmpty(lModel.CountryCode)) continue;
                    string lName = lModel.GetTranslationOfCountry(lLanguage);
                    // If there is no translation for the language, the code is shown as the name.
                    _items.Add(new CountryItem { Code = lModel.CountryCode, Name = string.IsNullOrEmpty(lName) ? lModel.CountryCode : lName });
                }
            }
            catch (Exception ex) { DebugLog.Warn($"landen: {ex.Message}", "Countries"); }
            _filled = true;

            _syncing = true;
            // Setting it to null first forces a reset even if the list would compare equal. A copy
            // is passed so that later changes to _items are not seen until the next assignment.
            try { ItemsSource = null; ItemsSource = new List<CountryItem>(_items); }
            finally { _syncing = false; }
            SyncFromCode();
        }

        private static string Language2(ConnectedUser aUser)
        {
            string lLanguage = null;
            // Eerst de taal van de toepassing, anders die van Windows
            try { lLanguage = T.LanguageId; }
            catch { /* geen taal beschikbaar */ }
            if (string.IsNullOrEmpty(lLanguage))
                lLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // Shorter values are kept as they are, and longer ones are cut to two letters. For
            // example, "nl-BE" becomes "NL" and "fr" becomes "FR".
            return (lLanguage.Length < 2 ? lLanguage : lLanguage.Substring(0, 2)).ToUpperInvariant();
        }

        private void SyncFromCode()
        {
            // Before Fill runs there are no items to match, so the code is only applied after the
            // list is built.
            if (_syncing || !_filled) return;
            string lCode = (CountryCode ?? string.Empty).Trim().ToUpperInvariant();
            // The match is case-sensitive against the uppercased value, so the stored codes must
            // be uppercase to be found.
            CountryItem lItem = lCode.Length == 0 ? null : _items.Find(i => !i.IsSeparator && i.Code == lCode);
            if (lItem == null && lCode.Length > 0)
            {
                // Landcode buiten de lijst (oude of vreemde data): wél tonen, niet verdwijnen
                lItem = new CountryItem { Code = lCode, Name = lCode };
                // The unknown code is put at the top of the list and is kept there until the next
                // Fill.
                _items.Insert(0, lItem);
                _syncing = true;
                try { ItemsSource = new List<CountryItem>(_items); }
                finally { _syncing = false; }
            }
            _syncing = true;
            try { SelectedItem = lItem; }
            finally { _syncing = false; }
        }

        /// <summary>Vlag 18×12, dan landcode, dan naam.</summary>
        private static DataTemplate RowTemplate()
        {
            const string xaml = @"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
                         xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">
                <DockPanel LastChildFill=""true"">
                    <Border Name=""flag"" DockPanel.Dock=""Left"" Width=""18"" Height=""12"" CornerRadius=""2"" BorderThickness=""1""
                            Margin=""0,0,8,0"" VerticalAlignment=""Center""
                            BorderBrush=""{DynamicResource CardGridBorder}""
                            Background=""{Binding Flag}"" />
                    <TextBlock Name=""code"" DockPanel.Dock=""Right"" Text=""{Binding Code}"" Margin=""10,0,0,0"" FontSize=""11""
                               VerticalAlignment=""Center"" Foreground=""{DynamicResource CardGridMuted}"" />
                    <TextBlock Name=""name"" Text=""{Binding Name}"" TextTrimming=""CharacterEllipsis"" VerticalAlignment=""Center"" />
                </DockPanel>
                <DataTemplate.Triggers>
                    <MultiDataTrigger>
                        <MultiDataTrigger.Conditions>
                            <Condition Binding=""{Binding RelativeSource={RelativeSource AncestorType=ComboBoxItem}}"" Value=""{x:Null}"" />
                            <Condition Binding=""{Binding CompactSelection, RelativeSource={RelativeSource AncestorType=ComboBox}}"" Value=""true"" />
                        </MultiDataTrigger.Conditions>
                        <Setter TargetName=""name"" Property=""Visibility"" Value=""Collapsed"" />
                        <Setter TargetName=""code"" Property=""DockPanel.Dock"" Value=""Left"" />
                        <Setter TargetName=""code"" Property=""Margin"" Value=""0"" />
                        <Setter TargetName=""code"" Property=""FontSize"" Value=""13"" />
                        <Setter TargetName=""code"" Property=""Foreground"" Value=""{DynamicResource Text}"" />
                    </MultiDataTrigger>
                </DataTemplate.Triggers>
            </DataTemplate>";
            var lTemplate = (DataTemplate)XamlReader.Parse(xaml);
            // Set after parsing so that the template is typed to CountryItem.
            lTemplate.DataType = typeof(CountryItem);
            return lTemplate;
        }

        private void ApplyItemStyle()
        {
            // Eén keer: items over de volle breedte, het lijnitem niet te kiezen.
            if (ItemContainerStyle != null && ItemContainerStyle.Resources.Contains("CountryComboStyle")) return;
            // Builds on an existing container style or the theme's ComboBoxItem style, so the
            // app's look is kept.
            Style lBase = ItemContainerStyle ?? TryFindResource(typeof(ComboBoxItem)) as Style;
            var lItem = new Style(typeof(ComboBoxItem), lBase);
            lItem.Resources.Add("CountryComboStyle", true);
            lItem.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
            lItem.Setters.Add(new Setter(FrameworkElement.MinWidthProperty, 220d));

            // Het lijnitem wordt getoond als een dunne lijn:
            var lLine = new FrameworkElementFactory(typeof(Border));
            lLine.SetValue(FrameworkElement.HeightProperty, 1d);
            lLine.SetValue(FrameworkElement.MarginProperty, new Thickness(6, 4, 6, 4));
            lLine.SetResourceReference(Border.BackgroundProperty, "CardGridBorder");
            var lSep = new DataTrigger { Binding = new Binding("IsSeparator"), Value = true };
            // Disabled and not focusable, so clicks and keyboard navigation skip the line.
            // OnSelectionChanged covers the case where text search lands on it.
            lSep.Setters.Add(new Setter(IsEnabledProperty, false));
            lSep.Setters.Add(new Setter(Control.FocusableProperty, false));
            lSep.Setters.Add(new Setter(Control.TemplateProperty, new ControlTemplate(typeof(ComboBoxItem)) { VisualTree = lLine }));
            lItem.Triggers.Add(lSep);
            ItemContainerStyle = lItem;
        }
    }
}
