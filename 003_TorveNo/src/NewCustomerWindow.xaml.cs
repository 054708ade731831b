/*
 * ControlCorner registers an attached CornerRadius property, defaulting to 4, that XAML can set on
 * controls. DatabaseInfoPanel is a card built in code that shows how much database space is in
 * use. Its constructor builds the header and a loading placeholder. On Loaded it runs LoadAsync,
 * which reads the size, the maximum size and the ten largest tables on a background thread, then
 * replaces the placeholder with a usage bar, the remaining space and one row per table. The
 * helpers Text, Bar, Size and Label produce theme-bound text blocks, proportional bars, MB or GB
 * strings and translated table names. All colors are resource references, so they follow the
 * active theme.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.Utilities.General;
using MahApps.Metro.IconPacks;
using System;
using System.Data;
using System.Windows.Controls;
using System.Windows.Media;

namespace TorveNo {
    public static class ControlCorner {
        /// <summary>
        /// Registered with a default of 4, so any control that never sets Radius still reads a
        /// 4-unit corner through GetRadius.
        /// </summary>
        public static readonly System.Windows.DependencyProperty RadiusProperty =
            System.Windows.DependencyProperty.RegisterAttached("Radius", typeof(System.Windows.CornerRadius), typeof(ControlCorner), new System.Windows.FrameworkPropertyMetadata(new System.Windows.CornerRadius(4)));
        public static System.Windows.CornerRadius GetRadius(System.Windows.DependencyObject d) { return (System.Windows.CornerRadius)d.GetValue(RadiusProperty); }
        public static void SetRadius(System.Windows.DependencyObject d, System.Windows.CornerRadius value) { d.SetValue(RadiusProperty, value); }
    }

    internal sealed class DatabaseInfoPanel : System.Windows.Controls.Border {
        private readonly ConnectedUser _user;
        /// <summary>
        /// This is the only part LoadAsync empties and refills; the header built in the constructor
        /// stays as it is.
        /// </summary>
        private readonly System.Windows.Controls.StackPanel _body = new System.Windows.Controls.StackPanel();
        public DatabaseInfoPanel(ConnectedUser aUser, string aConnectionText) {
            _user = aUser;
            Width = 420; CornerRadius = new System.Windows.CornerRadius(12); BorderThickness = new System.Windows.Thickness(1); Padding = new System.Windows.Thickness(16, 14, 16, 14);
            Margin = new System.Windows.Thickness(12);
            // SetResourceReference keeps the brush tied to the resource key, so replacing the
            // theme resources recolors the panel without rebuilding it.
            SetResourceReference(System.Windows.Controls.Border.BackgroundProperty, "Surface");
            SetResourceReference(System.Windows.Controls.Border.BorderBrushProperty, "Border");
            Effect = new System.Windows.Media.Effects.DropShadowEffect { BlurRadius = 18, ShadowDepth = 3, Opacity = 0.18, Color = System.Windows.Media.Colors.Black };

            System.Windows.Controls.StackPanel lStack = new System.Windows.Controls.StackPanel();
            System.Windows.Controls.DockPanel lHeader = new System.Windows.Controls.DockPanel { Margin = new System.Windows.Thickness(0, 0, 0, 12) };
            System.Windows.Controls.Border lBadge = new System.Windows.Controls.Border {
                Width = 34, Height = 34, CornerRadius = new System.Windows.CornerRadius(9), Margin = new System.Windows.Thickness(0, 0, 10, 0)
            };
            lBadge.SetResourceReference(System.Windows.Controls.Border.BackgroundProperty, "AccentSoft");
            PackIconLucide lIcon = new PackIconLucide {
                Kind = PackIconLucideKind.Database, Width = 17, Height = 17,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center, VerticalAlignment = System.Windows.VerticalAlignment.Center
            };
            lIcon.SetResourceReference(PackIconLucide.ForegroundProperty, "Accent");
            lBadge.Child = lIcon;
            lHeader.Children.Add(lBadge);
            System.Windows.Controls.StackPanel lTitles = new System.Windows.Controls.StackPanel { VerticalAlignment = System.Windows.VerticalAlignment.Center };
            lTitles.Children.Add(Text(T.Or("lblDatabase", "Databank"), 14, "Text", System.Windows.FontWeights.SemiBold));
            lTitles.Children.Add(Text(aConnectionText, 11.5, "Text3"));
            lHeader.Children.Add(lTitles);
            lStack.Children.Add(lHeader);

            // This placeholder stays visible until LoadAsync clears the body after the data has
            // arrived.
            _body.Children.Add(Text(T.Or("lblLoading", "Laden..."), 12, "Text3"));
            lStack.Children.Add(_body);
            Child = lStack;
            // Loading waits for Loaded; because WPF can raise Loaded again when the element
            // re-enters the tree, each load first clears the body.
            Loaded += async (s, e) => await LoadAsync();
        }

        private async System.Threading.Tasks.Task LoadAsync() {
            decimal lSizeGb = 0, lMaxGb = 0;
            System.Collections.Generic.List<DatabaseTableInfo> lTables = null;
            string lError = null;
            // The database calls run off the UI thread; the locals are assigned there and read
            // only after the await, when the UI elements are built.
            await System.Threading.Tasks.Task.Run(() => {
                // A failure to read the size is shown as red error text and ends the display,
                // whereas a failure to list the tables is only logged and leaves the table list
                // out.
                try { lSizeGb = _user.Database.DatabaseSize; lMaxGb = _user.Database.DatabaseMaxSize; }
                catch (System.Exception ex) { lError = ex.Message; }
                try { lTables = _user.Database.GetTopDatabaseTables(10); }
                catch (System.Exception ex) { DebugLog.Warn("grootste tabellen: " + ex.Message, "Database"); }
            });
            // Runs after the await, so the placeholder is removed only once the data or an error
            // is available.
            _body.Children.Clear();
            if (lError != null) {
                _body.Children.Add(Text(lError, 12, "Bad"));
                return;
            }

            // Totaalbalk: hoeveel procent van de toegewezen database gebruikt is.
            double lPercent = lMaxGb > 0 ? (double)(lSizeGb / lMaxGb * 100) : 0;
            System.Windows.Controls.DockPanel lTotal = new System.Windows.Controls.DockPanel();
            System.Windows.Controls.TextBlock lPercentText = Text(System.Math.Round(lPercent, 1).ToString("0.#", System.Globalization.CultureInfo.CurrentCulture) + " %", 12.5, "Text", System.Windows.FontWeights.SemiBold);
            System.Windows.Controls.DockPanel.SetDock(lPercentText, System.Windows.Controls.Dock.Right);
            lTotal.Children.Add(lPercentText);
            // Size expects megabytes, so the gigabyte values are multiplied by 1024 first.
            lTotal.Children.Add(Text(Size(lSizeGb * 1024) + " " + T.Or("lblOf", "van") + " " + Size(lMaxGb * 1024), 12.5, "Text"));
            _body.Children.Add(lTotal);
            // From 95 % the bar uses the "Bad" brush, from 80 % the "Warn" brush, and below that
            // the accent brush.
            string lTotalBrush = lPercent >= 95 ? "Bad" : lPercent >= 80 ? "Warn" : "Accent";
            _body.Children.Add(Bar(lPercent, lTotalBrush, 10, new System.Windows.Thickness(0, 6, 0, 4)));
            // Math.Max stops the remaining space from going negative when the used size exceeds
            // the maximum.
            _body.Children.Add(Text(T.Or("lblSpaceRemaining", "Resterende ruimte") + ": " + Size(System.Math.Max(0, lMaxGb - lSizeGb) * 1024), 11.5, "Text3"));

            // With no tables, or when reading them failed, the panel ends after the totals.
            if (lTables == null || lTables.Count == 0) return;
            System.Windows.Controls.TextBlock lTitle = Text(T.Or("lblLargestTables", "Grootste tabellen").ToUpper(System.Globalization.CultureInfo.CurrentCulture), 10.5, "Text3", System.Windows.FontWeights.SemiBold);
            lTitle.Margin = new System.Windows.Thickness(0, 16, 0, 6);
            _body.Children.Add(lTitle);

            decimal lTotalMb = lSizeGb * 1024;
            foreach (DatabaseTableInfo lInfo in lTables) {
                // Each table's share is taken of the total database size, so 512 MB of a 2 GB
                // (2048 MB) database gives 25 %.
                double lPart = lTotalMb > 0 ? (double)(lInfo.TotalSpaceMB / lTotalMb * 100) : 0;
                System.Windows.Controls.StackPanel lRow = new System.Windows.Controls.StackPanel();
                lRow.Margin = new System.Windows.Thickness(0, 4, 0, 4);
                lRow.ToolTip = lInfo.FullTableName + "  ·  " + lInfo.RowCount.ToString("N0", System.Globalization.CultureInfo.CurrentCulture) + " " + T.Or("lblRows", "rijen");
                System.Windows.Controls.DockPanel lLine = new System.Windows.Controls.DockPanel();
                System.Windows.Controls.TextBlock lSize = Text(Size(lInfo.TotalSpaceMB) + "  ·  " + System.Math.Round(lPart, 1).ToString("0.#", System.Globalization.CultureInfo.CurrentCulture) + " %", 11.5, "Text2");
                System.Windows.Controls.DockPanel.SetDock(lSize, System.Windows.Controls.Dock.Right);
                lLine.Children.Add(lSize);
                System.Windows.Controls.StackPanel lLeft = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
                lLeft.Children.Add(Text(Label(lInfo), 12, "Text"));
                if (lInfo.IsCleanable) {
                    System.Windows.Controls.Border lBadge = new System.Windows.Controls.Border {
                        CornerRadius = new System.Windows.CornerRadius(6), Padding = new System.Windows.Thickness(6, 0, 6, 1),
                        Margin = new System.Windows.Thickness(8, 0, 0, 0), VerticalAlignment = System.Windows.VerticalAlignment.Center
                    };
                    lBadge.SetResourceReference(System.Windows.Controls.Border.BackgroundProperty, "Surface2");
                    lBadge.Child = Text(T.Or("lblCleanable", "opkuisbaar"), 10, "Text3");
                    lLeft.Children.Add(lBadge);
                }
                lLine.Children.Add(lLeft);
                lRow.Children.Add(lLine);
                lRow.Children.Add(Bar(lPart, "Accent", 5, new System.Windows.Thickness(0, 4, 0, 0)));
                _body.Children.Add(lRow);
            }
        }

        // Omschrijving, taalafhankelijk via de omschrijvingssleutel, met de suffix erachter.
        // Zonder vertaalde omschrijving valt het terug op de omschrijving of de tabelnaam.
        private static string Label(DatabaseTableInfo aInfo) {
            // A translation counts only if it is non-empty and differs from its key (ignoring
            // case); a result equal to the key is treated as untranslated.
            if (!string.IsNullOrEmpty(aInfo.DescriptionKey)) {
                string lText = T.Get(aInfo.DescriptionKey);
                if (!string.IsNullOrEmpty(lText) && !string.Equals(lText, aInfo.DescriptionKey, System.StringComparison.OrdinalIgnoreCase)) {
                    // A suffix key is translated and added in parentheses, but if the translation
                    // is empty nothing is added; without a suffix key, the raw
                    // DescriptionKeySuffix is appended exactly as it is.
                    if (!string.IsNullOrEmpty(aInfo.DescriptionKeySuffixKey)) {
                        string lSuffix = T.Get(aInfo.DescriptionKeySuffixKey);
                        if (!string.IsNullOrEmpty(lSuffix)) lText += " (" + lSuffix + ")";
                    } else lText += aInfo.DescriptionKeySuffix;
                    return lText;
                }
            }
            // Without a usable translation, the name falls back to Description and then to the
            // table name.
            return string.IsNullOrEmpty(aInfo.Description) ? aInfo.TableName : aInfo.Description;
        }

        // Grootte op maat eenheid: onder 1 GB in MB, erboven in GB.
        private static string Size(decimal aMb) {
            // For example, 1536 MB gives "1.5 GB" and 900.26 MB gives "900.3 MB"; exactly 1024 MB
            // already switches to "1 GB".
            return aMb >= 1024
                ? System.Math.Round(aMb / 1024, 2).ToString("0.##", System.Globalization.CultureInfo.CurrentCulture) + " GB"
                : System.Math.Round(aMb, 1).ToString("0.#", System.Globalization.CultureInfo.CurrentCulture) + " MB";
        }

        // Voortgangsbalk in thema-kleuren, als een Grid met sterkolommen.
        private static System.Windows.FrameworkElement Bar(double aPercent, string aBrush, double aHeight, System.Windows.Thickness aMargin) {
            // The percentage is clamped to 0–100, so the two star columns always add up to 100;
            // for example, 30 gives a 30* fill column and a 70* rest column.
            double lPercent = System.Math.Max(0, System.Math.Min(100, aPercent));
            System.Windows.Controls.Grid lGrid = new System.Windows.Controls.Grid { Height = aHeight, Margin = aMargin };
            lGrid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = new System.Windows.GridLength(lPercent, System.Windows.GridUnitType.Star) });
            lGrid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = new System.Windows.GridLength(100 - lPercent, System.Windows.GridUnitType.Star) });
            // The rest border spans both columns as the track, and the fill, added later, is drawn
            // on top of it in the first column only.
            System.Windows.Controls.Border lRest = new System.Windows.Controls.Border { CornerRadius = new System.Windows.CornerRadius(aHeight / 2) };
            lRest.SetResourceReference(System.Windows.Controls.Border.BackgroundProperty, "Surface2");
            System.Windows.Controls.Grid.SetColumnSpan(lRest, 2);
            lGrid.Children.Add(lRest);
            // MinWidth equal to the height keeps a small nonzero percentage visible as a round
            // dot; at 0 % the fill has no minimum and disappears.
            System.Windows.Controls.Border lFill = new System.Windows.Controls.Border { CornerRadius = new System.Windows.CornerRadius(aHeight / 2), MinWidth = lPercent > 0 ? aHeight : 0 };
            lFill.SetResourceReference(System.Windows.Controls.Border.BackgroundProperty, aBrush);
            lGrid.Children.Add(lFill);
            return lGrid;
        }

        /// <summary>
        /// Builds a text block with a null text shown as empty, ellipsis trimming, a weight that
        /// defaults to Normal, and a foreground taken from the given resource key.
        /// </summary>
        private static System.Windows.Controls.TextBlock Text(string aText, double aSize, string aBrush, System.Windows.FontWeight? aWeight = default) {
            System.Windows.Controls.TextBlock lText = new System.Windows.Controls.TextBlock {
                Text = aText ?? string.Empty, FontSize = aSize, FontWeight = aWeight ?? System.Windows.FontWeights.Normal,
                TextTrimming = System.Windows.TextTrimming.CharacterEllipsis, VerticalAlignment = System.Windows.VerticalAlignment.Center
            };
            lText.SetResourceReference(System.Windows.Controls.TextBlock.ForegroundProperty, aBrush);
            return lText;
        }
    }
}
