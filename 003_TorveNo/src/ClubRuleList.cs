/*
 * Builds in code the WPF parts of a rule table: a command bar, a header and rows laid on a shared
 * set of column widths, bound editors for days, dates and times, a remove button and an active
 * indicator. Header and Row both lay out their cells through Columns and Place, so giving them the
 * same widths keeps the columns aligned. Each editor binds two-way to a source object by property
 * path. Time boxes push their text only when the binding is updated explicitly, and they carry a
 * tag so IsTime can tell them apart. Layout puts a subtitle above, a help note below and the table
 * in a scroller between.
 */
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace TorveNo
{
    internal static class ClubRuleList
    {
        /// <summary>
        /// Marker set as the Tag of every box Time builds; IsTime compares against it.
        /// </summary>
        private const string TimeTag = "ClubRuleList.Time";
        private static readonly BooleanToVisibilityConverter BoolToVisibility = new BooleanToVisibilityConverter();
        /// <summary>
        /// Built once when the class is initialized and shared by every bin button.
        /// </summary>
        private static readonly Style BinStyle = MakeBinStyle();

        /// <summary>
        /// The right group is added first and the left group last, because with LastChildFill the
        /// last child takes the leftover width; reversing the order would stretch the right group
        /// instead.
        /// </summary>
        public static UIElement CommandBar(IEnumerable<UIElement> aLeft, IEnumerable<UIElement> aRight)
        {
            DockPanel lPanel = new DockPanel { LastChildFill = true };
            StackPanel lRight = new StackPanel { Orientation = Orientation.Horizontal };

            foreach (UIElement lButton in aRight)
            {
                lRight.Children.Add(lButton);
            }

            DockPanel.SetDock(lRight, Dock.Right);
            lPanel.Children.Add(lRight);

            StackPanel lLeft = new StackPanel { Orientation = Orientation.Horizontal };

            foreach (UIElement lButton in aLeft)
            {
                lLeft.Children.Add(lButton);
            }

            lPanel.Children.Add(lLeft);

            return lPanel;
        }

        /// <summary>
        /// Takes the button ConfigCode.Add returns and clears its margin.
        /// </summary>
        public static Button AddButton(string aText)
        {
            Button lButton = ConfigCode.Add(aText, false);
            lButton.Margin = new Thickness(0);
            return lButton;
        }

        /// <summary>
        /// Docking order matters: subtitle on top, help note at the bottom, and the scroller added
        /// last fills what remains. A blank subtitle collapses, while the help note is always
        /// shown.
        /// </summary>
        public static UIElement Layout(string aSubtitle, UIElement aHeader, Panel aRows, string aHelp)
        {
            DockPanel lPanel = new DockPanel();

            TextBlock lTip = ConfigCode.Note(aSubtitle);
            lTip.Margin = new Thickness(0, 0, 0, 12);
            lTip.Visibility = string.IsNullOrWhiteSpace(aSubtitle) ? Visibility.Collapsed : Visibility.Visible;
            DockPanel.SetDock(lTip, Dock.Top);
            lPanel.Children.Add(lTip);

            TextBlock lNote = ConfigCode.Note(aHelp);
            lNote.FontSize = 12;
            lNote.Margin = new Thickness(0, 12, 0, 0);
            DockPanel.SetDock(lNote, Dock.Bottom);
            lPanel.Children.Add(lNote);

            DockPanel lTable = new DockPanel();
            DockPanel.SetDock(aHeader, Dock.Top);
            lTable.Children.Add(aHeader);
            lTable.Children.Add(aRows);

            // With horizontal scrolling disabled the table is held to the visible width, so star
            // columns shrink down to their minimum; Focusable false keeps the scroller out of the
            // keyboard focus order.
            lPanel.Children.Add(new ScrollViewer
            {
                Content = lTable,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                Focusable = false
            });

            return lPanel;
        }

        private static Grid Columns(IList<GridLength> aWidths)
        {
            Grid lGrid = new Grid();

            foreach (GridLength lRow in aWidths)
            {
                // Star columns keep at least 120 pixels so they cannot collapse when space is
                // tight; fixed and auto columns get no minimum.
                lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = lRow, MinWidth = lRow.IsStar ? 120 : 0 });
            }

            return lGrid;
        }

        /// <summary>
        /// A cell's index becomes its column, so a null entry leaves that column empty while later
        /// cells keep their positions. Each placed cell except one at the final index gets an
        /// 8-pixel right margin, replacing any margin it had: with four cells, columns 0 to 2 get
        /// it and column 3 does not.
        /// </summary>
        private static void Place(Grid aGrid, IList<UIElement> aCells)
        {
            for (int lIndex = 0; lIndex < aCells.Count; lIndex++)
            {
                if (aCells[lIndex] == null)
                {
                    continue;
                }

                Grid.SetColumn(aCells[lIndex], lIndex);

                if (aCells[lIndex] is FrameworkElement lElement && lIndex < aCells.Count - 1)
                {
                    lElement.Margin = new Thickness(0, 0, 8, 0);
                }

                aGrid.Children.Add(aCells[lIndex]);
            }
        }

        public static UIElement Header(IList<GridLength> aWidths, IList<string> aTexts)
        {
            Grid lGrid = Columns(aWidths);
            List<UIElement> lCells = new List<UIElement>();

            foreach (string lText in aTexts)
            {
                // Null text shows as empty; text is uppercased with the current culture.
                TextBlock lCell = new TextBlock { Text = (lText ?? string.Empty).ToUpper(CultureInfo.CurrentCulture) };
                lCell.SetResourceReference(Control.StyleProperty, "SettingsTableHeadText");
                lCells.Add(lCell);
            }

            Place(lGrid, lCells);

            Border lBorder = new Border
            {
                Child = lGrid,
                BorderThickness = new Thickness(0, 0, 0, 1),
                Padding = new Thickness(0, 0, 0, 8)
            };

            lBorder.SetResourceReference(Border.BorderBrushProperty, "CardGridRowLine");
            return lBorder;
        }

        public static Border Row(IList<GridLength> aWidths, IList<UIElement> aCells)
        {
            Grid lGrid = Columns(aWidths);
            Place(lGrid, aCells);

            // Each row gets a 1-pixel bottom line in the same brush as the header and 6 pixels of
            // padding above and below.
            Border lBorder = new Border
            {
                Child = lGrid,
                BorderThickness = new Thickness(0, 0, 0, 1),
                Padding = new Thickness(0, 6, 0, 6)
            };

            lBorder.SetResourceReference(Border.BorderBrushProperty, "CardGridRowLine");
            return lBorder;
        }

        // The days a rule repeats on, the same mapping the access rules use: 0 means every day, 8 is Monday through
        // Friday and 9 is Saturday and Sunday.
        public static List<KeyValuePair<int, string>> DayItems()
        {
            return new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(0, T.Or("lblalldays", "Alle dagen")),
                new KeyValuePair<int, string>(1, T.Or("lblmonday", "Maandag")),
                new KeyValuePair<int, string>(2, T.Or("lbltuesday", "Dinsdag")),
                new KeyValuePair<int, string>(3, T.Or("lblwednesday", "Woensdag")),
                new KeyValuePair<int, string>(4, T.Or("lblthursday", "Donderdag")),
                new KeyValuePair<int, string>(5, T.Or("lblfriday", "Vrijdag")),
                new KeyValuePair<int, string>(6, T.Or("lblsaturday", "Zaterdag")),
                new KeyValuePair<int, string>(7, T.Or("lblsunday", "Zondag")),
                new KeyValuePair<int, string>(8, T.Or("lblweekdays", "Weekdagen")),
                new KeyValuePair<int, string>(9, T.Or("lblweekend", "Weekend"))
            };
        }

        public static ComboBox Combo(List<KeyValuePair<int, string>> aItems, object aSource, string aPath)
        {
            // Items show their Value and select by Key, so the bound property receives the int
            // key: picking the weekend item sets it to 9.
            ComboBox lCombo = new ComboBox
            {
                ItemsSource = aItems,
                DisplayMemberPath = "Value",
                SelectedValuePath = "Key",
                VerticalAlignment = VerticalAlignment.Center
            };

            lCombo.SetResourceReference(Control.StyleProperty, "ConfigCombo");

            // The source is updated on every selection change, not when focus leaves.
            lCombo.SetBinding(
                Selector.SelectedValueProperty,
                new Binding(aPath) { Source = aSource, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            return lCombo;
        }

        public static DatePicker Date(object aSource, string aPath)
        {
            DatePicker lPicker = new DatePicker { VerticalAlignment = VerticalAlignment.Center };
            lPicker.SetResourceReference(Control.StyleProperty, "ConfigDate");

            lPicker.SetBinding(
                DatePicker.SelectedDateProperty,
                new Binding(aPath) { Source = aSource, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, ValidatesOnExceptions = true });

            return lPicker;
        }

        public static TextBox Time(object aSource, string aPath, bool aDigitsOnly)
        {
            // MaxLength 5 fits the longest valid entry, "23:59".
            TextBox lBox = new TextBox
            {
                MaxLength = 5,
                TextAlignment = TextAlignment.Right,
                Tag = TimeTag,
                VerticalAlignment = VerticalAlignment.Center
            };

            lBox.SetResourceReference(Control.StyleProperty, "ConfigText");
            lBox.Padding = new Thickness(3, 0, 6, 0);

            lBox.SetBinding(
                TextBox.TextProperty,
                new Binding(aPath) { Source = aSource, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.Explicit, TargetNullValue = string.Empty });

            if (aDigitsOnly)
            {
                // Lets through digits, control characters and a colon; a colon is refused when the
                // box already contains one.
                lBox.PreviewTextInput += (s, e) =>
                {
                    string lCurrent = lBox.Text ?? string.Empty;
                    string lTyped = e.Text ?? string.Empty;

                    for (int lIndex = 0; lIndex < lTyped.Length; lIndex++)
                    {
                        char lChar = lTyped[lIndex];

                        if (!char.IsControl(lChar) && !char.IsDigit(lChar) && lChar != ':')
                        {
                            e.Handled = true;
                            return;
                        }

                        if (lChar == ':' && lCurrent.Contains(":"))
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                };
            }

            return lBox;
        }

        public static bool IsTime(TextBox aBox)
        {
            // Works with a null box and is true only for boxes built by Time.
            return Equals(aBox?.Tag, TimeTag);
        }

        // The grid's standard remove control: a small flat bin, tinted red when the pointer is over it.
        public static Button BinButton()
        {
            Button lButton = new Button
            {
                ToolTip = T.Or("btndelete", "Verwijderen"),
                Width = 28,
                Height = 28,
                Focusable = false,
                Cursor = Cursors.Hand,
                Margin = new Thickness(0),
                VerticalAlignment = VerticalAlignment.Center,
                Style = BinStyle
            };

            PackIconLucide lIcon = new PackIconLucide
            {
                Kind = PackIconLucideKind.Trash,
                Width = 14,
                Height = 14
            };

            // The icon follows the button's Foreground, so the style's default muted colour and
            // its red hover colour reach the icon.
            lIcon.SetBinding(Control.ForegroundProperty, new Binding("Foreground") { Source = lButton });

            lButton.Content = lIcon;
            // The button's content is only an icon, so its tooltip text also serves as its
            // automation name.
            AutomationProperties.SetName(lButton, (string)lButton.ToolTip);

            return lButton;
        }

        private static Style MakeBinStyle()
        {
            // Named "b" so the template's hover trigger can set this border's background.
            FrameworkElementFactory lBorder = new FrameworkElementFactory(typeof(Border), "b");
            lBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(6));
            lBorder.SetValue(Border.BackgroundProperty, Brushes.Transparent);

            FrameworkElementFactory lContent = new FrameworkElementFactory(typeof(ContentPresenter));
            lContent.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            lContent.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            lBorder.AppendChild(lContent);

            ControlTemplate lTemplate = new ControlTemplate(typeof(Button)) { VisualTree = lBorder };

            // The template trigger changes the background on hover, while the style trigger below
            // changes the foreground; both use dynamic resources, so theme brushes are looked up
            // at run time.
            Trigger lHover = new Trigger { Property = UIElement.IsMouseOverProperty, Value = true };
            lHover.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("CardGridSelect"), "b"));
            lTemplate.Triggers.Add(lHover);

            Style lStyle = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter(Control.TemplateProperty, lTemplate),
                    new Setter(Control.ForegroundProperty, new DynamicResourceExtension("CardGridMuted"))
                }
            };

            Trigger lOverBin = new Trigger { Property = UIElement.IsMouseOverProperty, Value = true };
            lOverBin.Setters.Add(new Setter(Control.ForegroundProperty, new DynamicResourceExtension("ChipRedText")));
            lStyle.Triggers.Add(lOverBin);

            return lStyle;
        }

        public static UIElement ActiveDot(object aSource, string aPath)
        {
            double lSize = 8;

            Grid lGrid = new Grid
            {
                Width = lSize,
                Height = lSize,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center
            };

            // The ring is always drawn; the green dot on top shows only while the bound value is
            // true, since the converter maps false to Collapsed.
            Ellipse lRing = new Ellipse();
            lRing.SetResourceReference(Shape.FillProperty, "CardToolBorder");
            Ellipse lDot = new Ellipse();
            lDot.SetResourceReference(Shape.FillProperty, "ChipGreenText");

            lDot.SetBinding(
                UIElement.VisibilityProperty,
                new Binding(aPath) { Source = aSource, Converter = BoolToVisibility });

            lGrid.Children.Add(lRing);
            lGrid.Children.Add(lDot);

            return lGrid;
        }

        // A row added at the end gets its first field focused once it has been laid out.
        public static void FocusLast(Panel aRows)
        {
            if (aRows.Children.Count == 0)
            {
                return;
            }

            FrameworkElement lLast = aRows.Children[aRows.Children.Count - 1] as FrameworkElement;
            lLast?.BringIntoView();

            // Only rows built by Row, a Border around a Grid, get a focused field; other elements
            // are only scrolled into view.
            if (lLast is Border lBorder && lBorder.Child is Grid lGrid)
            {
                // Grid children are in the order Place added them, so this is the leftmost
                // focusable cell that is not a button.
                Control lFirst = lGrid.Children.OfType<Control>().FirstOrDefault(c => c.Focusable && !(c is Button));

                lFirst?.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => lFirst.Focus()));
            }
        }
    }
}
