/*
 * Gives hardware setting cards a shared look and layout: a rounded, themed Border with a header
 * (icon tile, title, hint, delete button), a main row that places the subclass's editor next to a
 * Test button, extra rows, a status line and a footer. Derived cards fill Title, Hint, Rows and
 * the main editor, and supply IsActive, RunTest and RemoveSelf, which drive the tile colour, the
 * Test button and the delete button. SetStatus and SetTestBusy can be called from any thread
 * because they repost themselves to the card's dispatcher. Colours come from resource references,
 * so they follow the current resources.
 */
namespace TorveNo
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using MahApps.Metro.IconPacks;

    internal abstract class HwCardBase : Border, IHwRow
    {
        /// <summary>
        /// Read by RefreshState to choose accent or muted colours for the icon tile.
        /// </summary>
        protected abstract bool IsActive { get; }
        protected abstract void RunTest();
        protected abstract void RemoveSelf();

        protected readonly TextBlock Title = new TextBlock { FontSize = 13.5, FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap };
        protected readonly TextBlock Hint = new TextBlock { FontSize = 12, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 2, 0, 0) };
        protected readonly StackPanel Rows = new StackPanel();
        /// <summary>
        /// Collapsed here; its top border brush comes from the CardGridRowLine resource.
        /// </summary>
        protected readonly Border Footer = new Border { BorderThickness = new Thickness(0, 1, 0, 0), Margin = new Thickness(0, 12, 0, 0), Padding = new Thickness(0, 10, 0, 0), Visibility = Visibility.Collapsed };

        private readonly Button _test;
        private readonly Button _delete;
        /// <summary>
        /// Three columns: the editor (fills), an optional extra control (auto) and the Test button
        /// (auto, column 2).
        /// </summary>
        private readonly Grid _main = new Grid { Margin = new Thickness(0, 12, 0, 0) };
        /// <summary>
        /// Hidden while empty; only SetStatus fills it.
        /// </summary>
        private readonly TextBlock _status = new TextBlock
        {
            FontSize = 12.5,
            TextWrapping = TextWrapping.Wrap,
            Margin = new Thickness(2, 8, 0, 0),
            Visibility = Visibility.Collapsed
        };

        private readonly Border _tile = new Border
        {
            Width = 34,
            Height = 34,
            CornerRadius = new CornerRadius(8),
            Margin = new Thickness(0, 0, 12, 0),
            VerticalAlignment = VerticalAlignment.Top
        };

        private readonly PackIconLucide _icon = new PackIconLucide
        {
            Kind = PackIconLucideKind.Printer,
            Width = 17,
            Height = 17,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };

        protected HwCardBase()
        {
            // Runs first, so the card's background, border and padding are set before the children
            // are built.
            ApplyCardLook(this);

            this._test = new Button { Content = T.Or("lblTest", "Test"), MinWidth = 64, Margin = new Thickness(8, 0, 0, 0) };
            this._test.SetResourceReference(StyleProperty, "ConfigButton");
            // The subclass's RunTest decides what a test does; SetTestBusy later changes this same
            // button's text and enabled state.
            this._test.Click += (s, e) => this.RunTest();

            // The button's content is cast to PackIconLucide to recolour it, so the cast throws if
            // IconButton puts anything else there.
            this._delete = ConfigCode.IconButton(PackIconLucideKind.Trash, T.Or("btndelete", "Verwijderen"), null);
            this._delete.Margin = new Thickness(12, 0, 0, 0);
            this._delete.VerticalAlignment = VerticalAlignment.Top;
            ((PackIconLucide)_delete.Content).SetResourceReference(Control.ForegroundProperty, "CardGridMuted");
            this._delete.Click += (s, e) => this.RemoveSelf();

            // The tile and delete button are docked first, and the text panel is added last so
            // that, as the DockPanel's last child, it fills the space between them.
            var aHeader = new DockPanel();
            this._tile.Child = this._icon;
            DockPanel.SetDock(this._tile, Dock.Left);
            aHeader.Children.Add(this._tile);
            DockPanel.SetDock(this._delete, Dock.Right);
            aHeader.Children.Add(this._delete);

            var aText = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            this.Title.SetResourceReference(Control.ForegroundProperty, "CardGridText");
            this.Hint.SetResourceReference(Control.ForegroundProperty, "CardGridMuted");
            aText.Children.Add(this.Title);
            aText.Children.Add(this.Hint);
            _ = aHeader.Children.Add(aText);

            // de hoofdregel: links het ingavevak, rechts de Test-knop
            this._main.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            this._main.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            this._main.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // The Test button sits in column 2 so that SetMain can place the editor in column 0
            // and an extra control in column 1.
            Grid.SetColumn(this._test, 2);
            _ = this._main.Children.Add(this._test);

            this.Footer.SetResourceReference(Border.BorderBrushProperty, "CardGridRowLine");

            // Vertical order of the card: header, main row, extra rows, status line, footer.
            var aPanel = new StackPanel();
            aPanel.Children.Add(aHeader);
            aPanel.Children.Add(this._main);
            aPanel.Children.Add(this.Rows);
            aPanel.Children.Add(this._status);
            aPanel.Children.Add(this.Footer);
            this.Child = aPanel;
        }

        /// <summary>
        /// Static, so any Border can get the card look; the bottom margin leaves 12 px between
        /// stacked cards.
        /// </summary>
        internal static void ApplyCardLook(Border aCard)
        {
            aCard.SetResourceReference(BackgroundProperty, "CardGridRow");
            aCard.SetResourceReference(BorderBrushProperty, "CardGridBorder");

            aCard.BorderThickness = new Thickness(1);
            aCard.CornerRadius = new CornerRadius(10);
            aCard.Padding = new Thickness(16, 14, 16, 14);
            aCard.Margin = new Thickness(0, 0, 0, 12);
        }

        internal static Border CardBorder()
        {
            var aCard = new Border();
            ApplyCardLook(aCard);
            return aCard;
        }

        /// <summary>
        /// Changes only the glyph; RefreshState sets its colour.
        /// </summary>
        protected void SetIcon(PackIconLucideKind aKind)
        {
            this._icon.Kind = aKind;
        }

        /// <summary>
        /// Een rij met links het label en rechts het veld.
        /// </summary>
        protected static Grid CaptionRow(string aCaption, FrameworkElement aField)
        {
            // The label column is fixed at 70 px and the field takes the rest; Grid.Column is set
            // on the passed element itself.
            var aRow = new Grid { Margin = new Thickness(0, 8, 0, 0) };
            aRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            aRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var aLabel = ConfigCode.Note(aCaption);
            aRow.Children.Add(aLabel);

            Grid.SetColumn(aField, 1);
            aRow.Children.Add(aField);

            return aRow;
        }

        /// <summary>
        /// Each call adds to columns 0 and 1 of the same main row, so a second call places its
        /// controls over the first.
        /// </summary>
        protected void SetMain(FrameworkElement aEditor, FrameworkElement? aExtra = null)
        {
            Grid.SetColumn(aEditor, 0);
            this._main.Children.Add(aEditor);

            if (aExtra == null)
            {
                return;
            }

            // Overwrites the extra control's margin to keep an 8 px gap from the editor.
            aExtra.Margin = new Thickness(8, 0, 0, 0);
            Grid.SetColumn(aExtra, 1);
            this._main.Children.Add(aExtra);
        }

        /// <summary>
        /// Must be called after any change that can alter IsActive; nothing else updates the tile
        /// colours.
        /// </summary>
        protected void RefreshState()
        {
            var aActive = this.IsActive;
            this._tile.SetResourceReference(Border.BackgroundProperty, aActive ? "AccentSoft" : "CardGridHeader");
            this._icon.SetResourceReference(Control.ForegroundProperty, aActive ? "Accent" : "CardGridMuted");
        }

        /// <summary>
        /// Empty text hides the line. Text starting with OkPrefix shows a green tick with the
        /// current HH:mm and any remaining text; text starting with FailPrefix shows a red cross
        /// with the rest; anything else appears as muted text.
        /// </summary>
        public void SetStatus(string aText)
        {
            // Called off the UI thread, the call is queued on the card's dispatcher and returns
            // before the status changes.
            if (!this.Dispatcher.CheckAccess())
            {
                _ = this.Dispatcher.BeginInvoke(new Action(() => this.SetStatus(aText)));
                return;
            }

            var aValue = aText ?? string.Empty;
            // Old inlines are removed on every call, so each status replaces the previous one.
            this._status.Inlines.Clear();
            this._status.Visibility = aValue.Length == 0 ? Visibility.Collapsed : Visibility.Visible;

            if (aValue.Length == 0)
            {
                return;
            }

            if (aValue.StartsWith(HardwareTester.OkPrefix, StringComparison.Ordinal))
            {
                var aOk = new Run("✓ " + T.Or("lblTestedAt", "getest") + " " + DateTime.Now.ToString("HH:mm")) { FontWeight = FontWeights.SemiBold };
                aOk.SetResourceReference(TextElement.ForegroundProperty, "ChipGreenText");
                this._status.Inlines.Add(aOk);

                // OkPrefix followed by " 2 pages" shows the tick and time, then "  ·  2 pages";
                // OkPrefix alone shows only the tick and time.
                var aRest = aValue.Substring(HardwareTester.OkPrefix.Length).Trim();
                if (aRest.Length > 0)
                {
                    // wat de test erbij zei
                    var aInfo = new Run("  ·  " + aRest);
                    aInfo.SetResourceReference(TextElement.ForegroundProperty, "CardGridMuted");
                    this._status.Inlines.Add(aInfo);
                }
            }
            else if (aValue.StartsWith(HardwareTester.FailPrefix, StringComparison.Ordinal))
            {
                var aBad = new Run("✗ " + aValue.Substring(HardwareTester.FailPrefix.Length).Trim()) { FontWeight = FontWeights.SemiBold };
                aBad.SetResourceReference(TextElement.ForegroundProperty, "ChipRedText");
                this._status.Inlines.Add(aBad);
            }
            else
            {
                var aPlain = new Run(aValue);
                aPlain.SetResourceReference(TextElement.ForegroundProperty, "CardGridMuted");
                this._status.Inlines.Add(aPlain);
            }
        }

        /// <summary>
        /// Tijdens een test die geannuleerd kan worden, wordt de knop "Annuleer".
        /// </summary>
        public void SetTestBusy(bool aBusy, bool aCancellable = false)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                _ = this.Dispatcher.BeginInvoke(new Action(() => this.SetTestBusy(aBusy, aCancellable)));
                return;
            }

            // Busy and cancellable gives the cancel label with the button enabled; busy and not
            // cancellable gives the test label with the button disabled; not busy gives the test
            // label with the button enabled.
            this._test.Content = aBusy && aCancellable ? T.Or("BTNCANCEL", "Annuleer") : T.Or("lblTest", "Test");
            this._test.IsEnabled = !aBusy || aCancellable; // "Test" is uit, "Annuleer" moet aan
        }

        /// <summary>
        /// All combo boxes share the ConfigCombo style through a resource reference.
        /// </summary>
        protected static ComboBox Combo()
        {
            var aCombo = new ComboBox();
            aCombo.SetResourceReference(StyleProperty, "ConfigCombo");
            return aCombo;
        }

        protected static TextBox Field(string aHint)
        {
            // A null or empty hint leaves the box without a tooltip.
            var aBox = new TextBox { ToolTip = string.IsNullOrEmpty(aHint) ? null : aHint };
            aBox.SetResourceReference(StyleProperty, "ConfigText");
            return aBox;
        }
    }
}
