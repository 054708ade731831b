/*
 * Edits a member number with a search button and shows that member's bracketed full name beside
 * it. MemberId, Operator and MemberId2 are two-way dependency properties that the text boxes
 * update on every keystroke. Changes to MemberId or Operator refresh the name label. When
 * UseOperator is set, Loaded rebuilds the panel into one framed row: an operator chip, the number,
 * a dash and a second number for a range. The rebuild waits for Loaded because UseOperator is a
 * plain property with no change callback.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
    /// <summary>
    /// Vak voor een lidnummer, met de naam van dat lid ernaast.
    /// Met UseOperator komt er een operator voor, en bij een reeks een tweede lidnummer.
    /// </summary>
    public class MemberIdField : StackPanel
    {
        /// <summary>
        /// Each change runs ShowName, so the label follows typing and search results.
        /// </summary>
        public static readonly DependencyProperty MemberIdProperty =
            DependencyProperty.Register(nameof(MemberId), typeof(string), typeof(MemberIdField),
                new FrameworkPropertyMetadata(string.Empty,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, _) => ((MemberIdField)d).ShowName()));

        public string MemberId { get => (string)GetValue(MemberIdProperty); set => SetValue(MemberIdProperty, value); }

        /// <summary>
        /// Before the chip exists, OperatorChanged only refreshes the name.
        /// </summary>
        public static readonly DependencyProperty OperatorProperty =
            DependencyProperty.Register(nameof(Operator), typeof(string), typeof(MemberIdField),
                new FrameworkPropertyMetadata(string.Empty,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, _) => ((MemberIdField)d).OperatorChanged()));

        public string Operator { get => (string)GetValue(OperatorProperty); set => SetValue(OperatorProperty, value); }

        /// <summary>
        /// Only shown for the ".." operator. No callback runs on change, and its number never gets
        /// a name label.
        /// </summary>
        public static readonly DependencyProperty MemberId2Property =
            DependencyProperty.Register(nameof(MemberId2), typeof(string), typeof(MemberIdField),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string MemberId2 { get => (string)GetValue(MemberId2Property); set => SetValue(MemberId2Property, value); }

        // Vak voor het tweede lidnummer (tot en met) — alleen bij een reeks
        private readonly Grid _host;
        /// <summary>
        /// These three stay null until BuildOperator runs; OperatorChanged tests _chip before it
        /// touches the others.
        /// </summary>
        private OperatorChip _chip;
        private TextBox _box2;
        private TextBlock _dash;

        /// <summary>Bij een zoekveld mag hij kiezen, bij omschrijvingen staat het veld er alleen.</summary>
        public bool UseOperator { get; set; }

        /// <summary>
        /// The right padding of 24 keeps the digits clear of the search button, which sits over the
        /// box's right edge.
        /// </summary>
        private readonly TextBox _box = new TextBox { Padding = new Thickness(4, 0, 24, 0), MaxLength = 10, Margin = new Thickness(0) };
        private readonly TextBlock _name = new TextBlock
        {
            FontSize = 12, VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(8, 0, 0, 0), MaxWidth = 300, TextTrimming = TextTrimming.CharacterEllipsis
        };

        /// <summary>Hoe een paneel met leden-opzoeken wordt geopend (pictogram op het vak).</summary>
        public static Func<Window, int?> SearchMember { get => _searchMember; set => _searchMember = value ?? DefaultSearchMember; }

        /// <summary>
        /// With no connected user this returns null, and the click handler then leaves MemberId
        /// unchanged.
        /// </summary>
        private static readonly Func<Window, int?> DefaultSearchMember = aOwner =>
        {
            var lUser = (Application.Current as App)?.ConnectedUser;
            return lUser == null ? null : BarMemberPickWindow.Ask(aOwner, lUser);
        };
        /// <summary>
        /// The SearchMember setter turns null into this default.
        /// </summary>
        private static Func<Window, int?> _searchMember = DefaultSearchMember;

        public MemberIdField()
        {
            Orientation = Orientation.Horizontal;

            // Het lidnummervak met het zoekknopje erin
            var lNumber = new Grid { Width = 110 };
            _box.SetResourceReference(StyleProperty, "ExeTextBox");
            _box.Margin = new Thickness(0);
            // Any typed text that holds a non-digit character is rejected as a whole.
            _box.PreviewTextInput += (s, e) => e.Handled = !e.Text.All(char.IsDigit);
            _box.SetBinding(TextBox.TextProperty,
                new Binding(nameof(MemberId)) { Source = this, Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            var lSearch = new Button
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 0, 3, 0),
                ToolTip = T.Or("btnSearch", "Zoeken")
            };
            lSearch.SetResourceReference(StyleProperty, "ExeFieldIconButton");
            lSearch.Content = new Image { Source = AppIcons.Source("Invoices/search_16.png"), Width = 14, Height = 14 };
            lSearch.Click += (s, e) =>
            {
                var lOwner = Window.GetWindow(this);
                int? lId = (SearchMember ?? DefaultSearchMember)(lOwner);
                if (lId.HasValue)
                    MemberId = lId.Value.ToString();
            };
            lNumber.Children.Add(_box);
            lNumber.Children.Add(lSearch);

            _name.SetResourceReference(TextBlock.ForegroundProperty, "ExeSubtleText");
            Children.Add(lNumber);
            Children.Add(_name);
            // Kept so that BuildOperator can move the number grid into the operator row.
            _host = lNumber;

            _box.TextChanged += (s, e) =>
            {
                // With UseOperator set, the first typed digit sets the operator to "=" if none was
                // chosen yet.
                if (UseOperator && _box.Text.Length > 0 && string.IsNullOrEmpty(Operator))
                    Operator = "=";
            };

            // Pas bij het openen, als alle eigenschappen gezet zijn — nooit in de constructor
            Loaded += (s, e) => { if (UseOperator && _chip == null) BuildOperator(); };
        }

        /// <summary>
        /// Builds four auto-width columns: chip, number, dash and second number. The row is wrapped
        /// in OperatorChip.Frame and the name label is put after it. Ends with OperatorChanged so
        /// the range parts match the current Operator.
        /// </summary>
        private void BuildOperator()
        {
            // Clearing is required because _host and _name are still children of this panel, and a
            // WPF element can have only one parent.
            Children.Clear();

            // Operator, lidnummer, streep en tweede lidnummer samen in één kader
            var lRow = new Grid();
            for (int i = 0; i < 4; i++)
                lRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            _chip = new OperatorChip(
                () => SearchViewModelBase<object>.BetweenOperators,
                OperatorChip.Caption,
                () => Operator,
                o => Operator = o,
                () => "=");
            _chip.Picked += o =>
            {
                // Na de keuze de cursor naar het lidnummer; bij een reeks met al een
                // eerste nummer naar het tweede
                var lNext = o == ".." && _box.Text.Length > 0 ? (TextBox)_box2 : _box;
                // The focus change is queued on the dispatcher, so it runs after the current pick
                // handling returns.
                Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => { lNext.Focus(); lNext.SelectAll(); }));
            };
            lRow.Children.Add(_chip);

            // Het lidnummervak zonder eigen kader in de reeks
            _host.Width = 92;
            _host.Margin = new Thickness(0);
            _box.BorderThickness = new Thickness(0);
            _box.Background = System.Windows.Media.Brushes.Transparent;
            _box.Height = 24;
            Grid.SetColumn(_host, 1);
            lRow.Children.Add(_host);

            _dash = new TextBlock { Text = "–", Margin = new Thickness(2, 0, 2, 0), VerticalAlignment = VerticalAlignment.Center, Visibility = Visibility.Collapsed };
            _dash.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            Grid.SetColumn(_dash, 2);
            lRow.Children.Add(_dash);

            _box2 = new TextBox { Width = 80, MaxLength = 10, Visibility = Visibility.Collapsed };
            _box2.SetResourceReference(TextBox.StyleProperty, "ExeTextBox");
            _box2.Margin = new Thickness(0);
            _box2.BorderThickness = new Thickness(0);
            _box2.Background = System.Windows.Media.Brushes.Transparent;
            _box2.Height = 24;
            _box2.PreviewTextInput += (s, e) => e.Handled = !e.Text.All(char.IsDigit);
            _box2.SetBinding(TextBox.TextProperty,
                new Binding(nameof(MemberId2)) { Source = this, Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            Grid.SetColumn(_box2, 3);
            lRow.Children.Add(_box2);

            var frame = OperatorChip.Frame(lRow);
            frame.HorizontalAlignment = HorizontalAlignment.Left;
            Children.Add(frame);
            Children.Add(_name);
            OperatorChanged();
        }

        private void OperatorChanged()
        {
            if (_chip == null) { ShowName(); return; }

            // Bij een reeks komt het tweede lidnummer erbij, met streep ertussen
            bool lBetween = Operator == "..";
            // Only ".." shows the dash and the second box. Other operators hide them, but
            // MemberId2 keeps its value.
            _box2.Visibility = _dash.Visibility = lBetween ? Visibility.Visible : Visibility.Collapsed;

            _chip.Refresh();
            ShowName();
        }

        private void ShowName()
        {
            string lName = string.Empty;
            var lUser = (System.Windows.Application.Current as App)?.ConnectedUser;
            // For example, "0042" parses to 42 and gets a name. Operators other than "=", a zero
            // value or a non-number leave the label empty.
            if ((string.IsNullOrEmpty(Operator) || Operator == "=") && lUser != null &&
                int.TryParse(MemberId, out int lId) && lId > 0)
            {
                // Bij een leeg of fout nummer gewoon niets tonen
                try { lName = $"[{new Member(lUser, lId, false, 0).FullName}]"; } catch { }
            }
            // An empty string also clears any name shown earlier.
            _name.Text = lName;
        }
    }
}
