/*
 * Base window for roster dialogs. The constructor builds a DockPanel root with a bordered action
 * bar docked at the top and a vertically scrolling Form filling the rest, so the buttons stay
 * visible however long the form grows. Subclasses add buttons with AddPrimary, AddCancel and
 * AddRight, and add form rows with AddRow. Field and Columns build those rows. Escape or the
 * cancel button ends the dialog with DialogResult false, and Fail reports an exception both to the
 * log and to the user.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace TorveNo {
    /// <summary>
    /// Gemeenschappelijke schaal van de roosterdialoogvensters: een vaste actiebalk bovenaan (altijd
    /// zichtbaar) en daaronder een scrollend veld — de knoppen vallen zo niet meer weg als het formulier
    /// langer wordt dan het venster.
    /// </summary>
    internal class RosterDialog : Window {
        /// <summary>
        /// Assigned in the constructor. As the last child of the root DockPanel, it fills all space
        /// below the bar.
        /// </summary>
        protected readonly ScrollViewer Scroller;
        /// <summary>
        /// Left-docked group of buttons, shown in the order they are added.
        /// </summary>
        protected readonly StackPanel Actions = new StackPanel { Orientation = Orientation.Horizontal };
        /// <summary>
        /// Naast de knoppen links kan er ook iets rechts in de actiebalk staan, zonder
        /// het velddeel eronder mee te nemen.
        /// </summary>
        protected readonly DockPanel ActionBar = new DockPanel { LastChildFill = false };
        /// <summary>
        /// The scrolled content. AddRow appends each row here.
        /// </summary>
        protected readonly StackPanel Form = new StackPanel { Margin = new Thickness(20, 16, 20, 20) };

        protected RosterDialog(Window aOwner, string aTitle, double aWidth, double aHeight) {
            Owner = aOwner;
            Title = aTitle;
            Width = aWidth;
            Height = aHeight;
            // The minimum never exceeds the requested width: 600 gives 480, while 400 gives 400.
            MinWidth = Math.Min(aWidth, 480);
            MinHeight = 320;
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            FontFamily = new FontFamily("Segoe UI");
            UseLayoutRounding = true;
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            // Resource references are resolved dynamically, so these brushes follow whatever
            // "BgElev" and "Text" currently hold.
            SetResourceReference(BackgroundProperty, "BgElev");
            SetResourceReference(TextElement.ForegroundProperty, "Text");

            DockPanel lRoot = new DockPanel();
            Border lBar = new Border {
                BorderThickness = new Thickness(0, 0, 0, 1), Padding = new Thickness(20, 12, 20, 12),
                Child = ActionBar
            };
            lBar.SetResourceReference(Border.BackgroundProperty, "CardFooterBg");
            lBar.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
            // The bar must be added before Scroller, because the DockPanel lets its last child
            // fill the remaining space.
            DockPanel.SetDock(lBar, Dock.Top);
            // Because ActionBar has LastChildFill false, Actions keeps its natural width and
            // right-docked elements from AddRight can sit at the far edge.
            DockPanel.SetDock(Actions, Dock.Left);
            ActionBar.Children.Add(Actions);
            lRoot.Children.Add(lBar);
            Scroller = new ScrollViewer {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                Focusable = false,
                Content = Form
            };
            lRoot.Children.Add(Scroller);
            Content = lRoot;
            // The preview event sees Escape before focused child controls such as text boxes.
            // Marking it handled stops further processing.
            PreviewKeyDown += (s, e) => {
                if (e.Key == System.Windows.Input.Key.Escape) {
                    DialogResult = false;
                    e.Handled = true;
                }
            };
        }

        protected Button AddPrimary(string aText, RoutedEventHandler aClick) {
            Button lBtn = RosterUi.Primary(aText, aClick);
            lBtn.Margin = new Thickness(0, 0, 8, 0);
            // Pressing Enter in a field does not activate this button; only a click does.
            lBtn.IsDefault = false;
            Actions.Children.Add(lBtn);
            return lBtn;
        }

        protected Button AddCancel(string aText = null) {
            // The label comes from the "btnCancel" text, falling back to "Annuleren". The click
            // closes the dialog the same way Escape does.
            Button lBtn = RosterUi.Tool(aText ?? T.Or("btnCancel", "Annuleren"), (s, e) => { DialogResult = false; }, null);
            Actions.Children.Add(lBtn);
            return lBtn;
        }

        /// <summary>Rechts in de actiebalk.</summary>
        protected void AddRight(UIElement aElement) {
            // Successive right-docked elements line up leftwards from the right edge, in the order
            // they are added.
            DockPanel.SetDock(aElement, Dock.Right);
            ActionBar.Children.Add(aElement);
        }

        protected void AddRow(UIElement aElement, double aBottom = 14) {
            // Only an all-zero margin is replaced, so elements that set their own margin keep it.
            // With the default, the bottom gap is 14.
            if (aElement is FrameworkElement lFe && lFe.Margin == new Thickness(0, 0, 0, 0)) {
                lFe.Margin = new Thickness(0, 0, 0, aBottom);
            }
            Form.Children.Add(aElement);
        }

        protected static StackPanel Field(string aLabel, UIElement aInput) {
            // Places the label above the input.
            return new StackPanel { Children = { RosterUi.FieldLabel(aLabel), aInput } };
        }

        /// <summary>Naast elkaar op een rij; een breedte van 0 of minder maakt de kolom automatisch.</summary>
        protected static Grid Columns(params Tuple<UIElement, double>[] aCols) {
            Grid lGrid = new Grid();
            for (int lI = 0; lI < aCols.Length; lI++) {
                if (lI > 0) {
                    lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
                }
                lGrid.ColumnDefinitions.Add(new ColumnDefinition {
                    Width = aCols[lI].Item2 <= 0 ? GridLength.Auto : new GridLength(aCols[lI].Item2, GridUnitType.Star)
                });
                // Count - 1 is the index of the column just added. For widths (2, 0) the columns
                // are star 2, a 12-pixel gap, then Auto, so the second element lands in column 2.
                Grid.SetColumn(aCols[lI].Item1, lGrid.ColumnDefinitions.Count - 1);
                lGrid.Children.Add(aCols[lI].Item1);
            }
            return lGrid;
        }

        /// <summary>
        /// The log gets the full exception with aWhat as context, while the user sees only its
        /// Message.
        /// </summary>
        protected void Fail(Exception ex, string aWhat) {
            DebugLog.Warn("rooster: " + aWhat + ": " + ex, "Roster");
            MessageDialog.Warn(this, ex.Message, null);
        }
    }
}
