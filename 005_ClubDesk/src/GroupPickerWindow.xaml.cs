using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Kiest een bargroep (onder welke groep een verkoop geboekt wordt), of
    /// maakt er een nieuwe aan.
    /// </summary>
    public partial class GroupPickerWindow : Window
    {
        /// <summary>Geselecteerde groep (null bij annuleren).</summary>
        public PosGroup Selected { get; private set; }

        /// <summary>Maakt een nieuwe bargroep aan en geeft hem terug; bij falen null
        /// met de meldingstekst in error. Optioneel — zonder handler tonen we
        /// geen "nieuwe bargroep"-knop.</summary>
        public delegate PosGroup CreateGroupHandler(string name, out string error);

        readonly CreateGroupHandler _createGroup;

        public GroupPickerWindow(IEnumerable<PosGroup> groups,
                                 CreateGroupHandler createGroup = null)
        {
            InitializeComponent();
            _createGroup = createGroup;
            // Without a create handler the button is hidden, so NewGroup_Click only runs when
            // _createGroup is set.
            if(createGroup == null) btnNewGroup.Visibility = Visibility.Collapsed;

            var rows = new List<GroupRowVm>();
            if(groups != null)
            {
                foreach(var g in groups)
                {
                    // Null entries are skipped; when nothing is left, the empty message appears
                    // instead of a blank list.
                    if(g == null) continue;
                    rows.Add(new GroupRowVm
                    {
                        Group = g,
                        Name = g.Description,
                        Color = GroupColor.From(g)
                    });
                }
            }
            icGroups.ItemsSource = rows;
            if(rows.Count == 0) lblEmpty.Visibility = Visibility.Visible;
        }

        void NewGroup_Click(object sender, RoutedEventArgs e)
        {
            var box = new TextInputWindow("Nieuwe bargroep", "")
            { Owner = this };
            if(box.ShowDialog() != true) return;

            // Reached only if the handler is missing despite the button; the picker then closes as
            // cancelled.
            if(_createGroup == null) { DialogResult = false; return; } // nooit anders bij zichtbare knop
            string error;
            PosGroup created = _createGroup(box.Value, out error);
            if(created == null)
            {
                // A failed create keeps the picker open and reuses the empty-list label for the
                // message, falling back to a generic text when error is blank.
                lblEmpty.Text = string.IsNullOrWhiteSpace(error)
                    ? "Bargroep aanmaken mislukt." : error;
                lblEmpty.Visibility = Visibility.Visible;
                return;
            }
            Selected = created;
            // A newly created group is returned as the selection straight away, without showing it
            // in the list first.
            DialogResult = true; // direct als selectie de lijst sluiten
        }

        void Group_Click(object sender, RoutedEventArgs e)
        {
            if((sender as FrameworkElement)?.Tag is GroupRowVm vm)
            {
                Selected = vm.Group;
                DialogResult = true;
            }
        }

        void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;

        private sealed class GroupRowVm
        {
            public PosGroup Group { get; set; }
            public string Name { get; set; }
            public Brush Color { get; set; }
        }
    }
}
