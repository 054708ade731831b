/*
 * Shows a modal, read-only grid of the payments recorded against one calendar item, with a header
 * naming the activity and a footer with the row count and summed amount. Open checks the user and
 * id, then the constructor builds the command bar and layout before Fill loads the data, so every
 * control Fill writes to already exists. Fill turns each payment into an ActivityPaymentsLine,
 * looking up the pay method name in a dictionary it builds first. The resulting _rows list is
 * shared with Member_Click, which passes every distinct member id along when it opens a member.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    internal sealed class ActivityPaymentsWindow : ConfigWindow
    {
        private readonly ConnectedUser _user;
        /// <summary>
        /// Read once at construction and used only to decide whether the member column gets a click
        /// handler; Member_Click checks the employee setting again before it navigates.
        /// </summary>
        private readonly bool _allowMember;
        private readonly DataGrid _grid = new DataGrid();
        private readonly TextBlock _count = new TextBlock();
        private readonly TextBlock _total = new TextBlock();
        private readonly TextBlock _activity = new TextBlock();
        /// <summary>
        /// Starts empty, so if loading fails the grid, count and total still bind to a list and
        /// show zero rows and a zero total.
        /// </summary>
        private List<ActivityPaymentsLine> _rows = new List<ActivityPaymentsLine>();

        private ActivityPaymentsWindow(Window aOwner, ConnectedUser aUser, int aCalendarItemId)
        {
            _user = aUser;
            // A null user or employee gives false, which turns the member links off.
            _allowMember = aUser?.CurrentEmployee?.AllowMember ?? false;
            Owner = aOwner;
            Title = T.Or("lblpayments", "Betalingen");
            Width = 900;
            Height = 520;
            MinWidth = 680;
            MinHeight = 380;
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            // Any exception from the icon lookup is swallowed so the window still opens.
            try { Icon = AppIcons.Source("Activity/cashier.png"); }
            catch { /* ignore missing icon */ }

            ContentScrolls = false;
            // The layout must be built before Fill, because Fill writes to _activity, _count,
            // _total and _grid, which Build places and configures.
            CommandBar = BuildCommandBar();
            Content = Build();
            Fill(aCalendarItemId);
            // Handled at preview level, which runs before child controls such as the grid see the
            // key; marking it handled stops further routing.
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    e.Handled = true;
                    Close();
                }
            };
        }

        public static void Open(Window aOwner, ConnectedUser aUser, int aCalendarItemId)
        {
            // A null user or a non-positive id opens nothing. ShowDialog is modal, so Open returns
            // only after the window closes.
            if (aUser == null || aCalendarItemId <= 0)
                return;
            new ActivityPaymentsWindow(aOwner, aUser, aCalendarItemId).ShowDialog();
        }

        private UIElement BuildCommandBar()
        {
            StackPanel lBar = new StackPanel { Orientation = Orientation.Horizontal };
            Button lClose = ConfigCode.TextButton(T.Or("btnClose", "Sluiten"));
            lClose.ToolTip = "Esc";
            lClose.Click += (s, e) => Close();
            lBar.Children.Add(lClose);
            return lBar;
        }

        private UIElement Build()
        {
            DockPanel lRoot = new DockPanel();
            // Stays collapsed until Fill has read the calendar item's description and start time.
            _activity.SetResourceReference(FrameworkElement.StyleProperty, "ConfigNote");
            _activity.Margin = new Thickness(2, 0, 2, 10);
            _activity.Visibility = Visibility.Collapsed;
            DockPanel.SetDock(_activity, Dock.Top);
            lRoot.Children.Add(_activity);

            // The status bar docks at the bottom with the total on the right. The grid card is
            // added last, so DockPanel gives it the space between the header and the status bar.
            DockPanel lStatus = new DockPanel { Margin = new Thickness(2, 10, 2, 0) };
            _total.FontSize = 13;
            _total.FontWeight = FontWeights.SemiBold;
            _total.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            DockPanel.SetDock(_total, Dock.Right);
            lStatus.Children.Add(_total);
            _count.SetResourceReference(FrameworkElement.StyleProperty, "ConfigNote");
            lStatus.Children.Add(_count);
            DockPanel.SetDock(lStatus, Dock.Bottom);
            lRoot.Children.Add(lStatus);

            _grid.AutoGenerateColumns = false;
            _grid.CanUserAddRows = false;
            _grid.CanUserDeleteRows = false;
            _grid.IsReadOnly = true;
            _grid.SelectionMode = DataGridSelectionMode.Single;
            AddColumns();
            lRoot.Children.Add(ConfigCode.GridCard(_grid));
            return lRoot;
        }

        private void AddColumns()
        {
            // A null handler, used when the employee may not open members, leaves the member id as
            // plain text. Both link columns sort on the numeric id, not on the displayed text.
            _grid.Columns.Add(LinkColumn(T.Or("lblmemberid3", "Lid Nr."), "MemberText", "MemberId", _allowMember ? Member_Click : null));
            _grid.Columns.Add(LinkColumn(T.Or("lblOrderNo", "Order"), "OrderText", "OrderId", Order_Click));

            Style lRight = new Style(typeof(TextBlock));
            lRight.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right));
            // Amounts are right-aligned and formatted as currency with two decimals.
            _grid.Columns.Add(new DataGridTextColumn
            {
                Header = T.Or("lblamount", "Bedrag"),
                Binding = new Binding("Amount") { StringFormat = "C2", Mode = BindingMode.OneWay },
                Width = 100,
                ElementStyle = lRight
            });
            _grid.Columns.Add(new DataGridTextColumn
            {
                Header = T.Or("LBLPAYWAY", "Betaalwijze"),
                Binding = new Binding("PayMethod") { Mode = BindingMode.OneWay },
                Width = 150
            });
            _grid.Columns.Add(new DataGridTextColumn
            {
                Header = T.Or("lbldescription3", "Omschrijving"),
                Binding = new Binding("Description") { Mode = BindingMode.OneWay },
                Width = new DataGridLength(1.0, DataGridLengthUnitType.Star),
                MinWidth = 150
            });
            // Day, month and four-digit year, then the time on a 24-hour clock.
            _grid.Columns.Add(new DataGridTextColumn
            {
                Header = T.Or("lblcreatedon", "Aangemaakt op"),
                Binding = new Binding("CreatedOn") { StringFormat = "dd/MM/yyyy HH:mm", Mode = BindingMode.OneWay },
                Width = 130
            });
        }

        /// <summary>Kolom met optioneel klikbare linktekst (zoals op de bestellingen-pagina).</summary>
        private static DataGridTemplateColumn LinkColumn(string aHeader, string aTextPath, string aSortPath, MouseButtonEventHandler aClick)
        {
            // Each cell stacks two TextBlocks in one Grid cell. The grey dash is visible only when
            // the bound text is null or empty, so a row without an order shows "-" instead of a
            // blank cell.
            FrameworkElementFactory lRoot = new FrameworkElementFactory(typeof(Grid));
            FrameworkElementFactory lMany = new FrameworkElementFactory(typeof(TextBlock));
            lMany.SetValue(TextBlock.TextProperty, "-");
            lMany.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
            lMany.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            lMany.SetBinding(UIElement.VisibilityProperty, new Binding(aTextPath) { Mode = BindingMode.OneWay, Converter = new EmptyToVisibleConverter() });
            lRoot.AppendChild(lMany);

            FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
            // The link style, hand cursor and click handler are added only when a handler is
            // given.
            if (aClick != null)
            {
                lText.SetResourceReference(FrameworkElement.StyleProperty, "ExeGridLinkText");
                lText.SetValue(FrameworkElement.CursorProperty, Cursors.Hand);
                lText.AddHandler(UIElement.MouseLeftButtonUpEvent, aClick);
            }
            lText.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
            lText.SetBinding(TextBlock.TextProperty, new Binding(aTextPath) { Mode = BindingMode.OneWay });
            lRoot.AppendChild(lText);

            // SortMemberPath makes the column sort on the underlying number, so order 10 comes
            // after 9 instead of before it as it would when sorted as text.
            return new DataGridTemplateColumn
            {
                Header = aHeader,
                CellTemplate = new DataTemplate { VisualTree = lRoot },
                Width = 90,
                SortMemberPath = aSortPath
            };
        }

        private void Fill(int aCalendarItemId)
        {
            // If reading the pay methods fails, the error is only logged and the dictionary stays
            // empty, so payments still load with blank method names. A duplicate id keeps the last
            // description.
            Dictionary<int, string> lMethods = new Dictionary<int, string>();
            try
            {
                foreach (PayMethod lMethod in _user.PayMethods)
                    lMethods[lMethod.Id] = lMethod.Description;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("activiteit betalingen: betaalwijzen: " + ex.Message, "Activity");
            }

            try
            {
                // A failure to build the item or read its payments is logged with the full
                // exception and shown to the user; _rows then stays empty.
                CalendarItem lItem = new CalendarItem(_user, aCalendarItemId, 0);
                try
                {
                    string lDescription = lItem.Description ?? string.Empty;
                    string lStart = lItem.StartTime.ToString("ddd dd/MM/yyyy HH:mm", CultureInfo.CurrentCulture);
                    // A description "X" gives "X · " followed by the start time. An empty or
                    // whitespace-only description shows only the start time.
                    _activity.Text = string.IsNullOrWhiteSpace(lDescription) ? lStart : lDescription + " · " + lStart;
                    _activity.Visibility = Visibility.Visible;
                }
                catch (Exception ex) { DebugLog.Warn("activiteit betalingen: kop: " + ex.Message, "Activity"); }

                _rows = lItem.Payments
                    .Select(lPayment =>
                    {
                        string lMethodName;
                        // An unknown pay method id gives an empty name instead of an error.
                        return new ActivityPaymentsLine(lPayment, lMethods.TryGetValue(lPayment.PayMethodId, out lMethodName) ? lMethodName : string.Empty);
                    })
                    .ToList();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("activiteit betalingen: " + ex, "Activity");
                MessageDialog.Warn(Owner, ex.Message);
            }

            // Runs after both try blocks, so the grid and footer are set even when loading failed.
            _grid.ItemsSource = _rows;
            _count.Text = ClubUtilities.ResolvePlural(T.Get("msgRecordsFound", _rows.Count, "", ""), _rows.Count);
            // For example, amounts 10.00 and 2.50 give the label followed by 12.50 in the current
            // culture's currency format. An empty list gives zero.
            _total.Text = T.Or("lbltotal", "Totaal") + " " + _rows.Sum(r => r.Amount).ToString("C2");
        }

        private void Member_Click(object sender, MouseButtonEventArgs e)
        {
            // A row without a positive member id is ignored and the event is left unhandled.
            if ((sender as FrameworkElement)?.DataContext is not ActivityPaymentsLine lRow || lRow.MemberId <= 0)
                return;
            // Marked handled before the permission check, so the click is used up even if access
            // was revoked after the window opened.
            e.Handled = true;
            if (!(_user.CurrentEmployee?.AllowMember ?? false))
                return;

            // Distinct positive ids in row order. For example, rows for members 7, 7 and 3 give
            // [7, 3], sent along with the id of the clicked row.
            List<int> lMemberIds = _rows.Where(x => x.MemberId > 0).Select(x => x.MemberId).Distinct().ToList();
            // Uses OpenMemberWindow when it is set and falls back to OpenMember otherwise.
            if (ShellLinks.OpenMemberWindow != null)
                ShellLinks.OpenMemberWindow(lRow.MemberId, lMemberIds);
            else
                ShellLinks.OpenMember(lRow.MemberId, lMemberIds);
        }

        private void Order_Click(object sender, MouseButtonEventArgs e)
        {
            // A row with no order or a non-positive order id is ignored.
            if ((sender as FrameworkElement)?.DataContext is not ActivityPaymentsLine lRow || lRow.OrderId is not int lOrderId || lOrderId <= 0)
                return;
            e.Handled = true;
            WebOrderWindow.Open(this, _user, lOrderId);
        }

        private sealed class EmptyToVisibleConverter : IValueConverter
        {
            /// <summary>
            /// Returns Visible for null or empty text, and for any value that is not a string, so
            /// the dash shows exactly when the link text is empty.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
                => string.IsNullOrEmpty(value as string) ? Visibility.Visible : Visibility.Collapsed;

            /// <summary>
            /// The bindings are one-way, so nothing is ever converted back.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
                => Binding.DoNothing;
        }
    }

    /// <summary>
    /// A read-only copy of one payment for display. The Text properties feed the link columns,
    /// while MemberId and OrderId are used for sorting and navigation.
    /// </summary>
    internal sealed class ActivityPaymentsLine
    {
        public ActivityPaymentsLine(MemberPayment aPayment, string aPayMethod)
        {
            MemberId = aPayment.MemberId;
            OrderId = aPayment.OrderId;
            Amount = aPayment.TotalAmount;
            // A null pay method or description becomes an empty string.
            PayMethod = aPayMethod ?? string.Empty;
            Description = aPayment.Description ?? string.Empty;
            CreatedOn = aPayment.CreatedOn;
        }

        public int MemberId { get; }
        /// <summary>
        /// Never empty, even for id 0, so the member column never shows the dash.
        /// </summary>
        public string MemberText => MemberId.ToString();
        public int? OrderId { get; }
        /// <summary>
        /// An empty string when there is no order, which makes the cell show the dash.
        /// </summary>
        public string OrderText => OrderId.HasValue ? OrderId.Value.ToString() : string.Empty;
        public decimal Amount { get; }
        public string PayMethod { get; }
        public string Description { get; }
        public DateTime CreatedOn { get; }
    }
}
