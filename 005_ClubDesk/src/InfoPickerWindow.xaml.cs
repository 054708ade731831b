/*
 * Dialog that lets the cashier tick any number of info options of a POS item and shows the summed
 * supplement as ticks change. Each option becomes an InfoRowVm whose label carries its extra
 * amount. Clicks toggle IsSelected and recompute the total, and OK returns the ticked options in
 * list order through SelectedInfos.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    public partial class InfoPickerWindow : Window
    {
        /// <summary>
        /// Starts as an empty list, so a cancelled dialog leaves no selection.
        /// </summary>
        public List<PosItemInfo> SelectedInfos { get; private set; } = new List<PosItemInfo>();

        private readonly List<InfoRowVm> _rows = new List<InfoRowVm>();

        public InfoPickerWindow()
        {
            InitializeComponent();
        }

        internal void SeedPreview()
        {
            lblArticle.Text = "Cheeseburger";
            _rows.Add(new InfoRowVm { Label = "Extra kaas   +€ 0,50" });
            _rows.Add(new InfoRowVm { Label = "Bacon   +€ 1,00", IsSelected = true });
            _rows.Add(new InfoRowVm { Label = "Gebakken ei   +€ 0,80" });
            _rows.Add(new InfoRowVm { Label = "Zonder ui" });
            _rows.Add(new InfoRowVm { Label = "Extra pittig" });
            icInfos.ItemsSource = _rows;
            lblTotal.Text = "Supplement € 1,00";
        }

        public InfoPickerWindow(PosItem item, string articleName)
        {
            InitializeComponent();
            lblArticle.Text = articleName ?? string.Empty;
            try
            {
                // Null entries are skipped; if reading the options throws, the rows built so far
                // are kept and the dialog still opens.
                foreach (PosItemInfo i in item.Infos.Infos)
                {
                    if (i == null) continue;
                    // A zero ExtraAmount leaves the label as bare text; a nonzero one appends "
                    // +" and the amount formatted by Currency.Fmt.
                    string label = i.InfoText
                                   + (i.ExtraAmount != 0 ? "   +" + Currency.Fmt(i.ExtraAmount) : string.Empty);
                    _rows.Add(new InfoRowVm { Info = i, Label = label });
                }
            }
            catch { }
            icInfos.ItemsSource = _rows;
            UpdateTotal();
        }

        private void Info_Click(object sender, RoutedEventArgs e)
        {
            var v = (sender as FrameworkElement)?.Tag as InfoRowVm;
            if (v == null) return;    // meerdere tegelijk, toggle
            v.IsSelected = !v.IsSelected;
            UpdateTotal();
        }

        private void UpdateTotal()
        {
            // Rows without Info, such as preview rows, count as zero; ticking options of 1.00 and
            // 0.80 shows a supplement of 1.80, and none ticked shows no supplement.
            decimal extra = _rows.Where(r => r.IsSelected)
                                 .Sum(r => r.Info?.ExtraAmount ?? 0m);
            lblTotal.Text = extra == 0 ? "Geen supplement" : "Supplement " + Currency.Fmt(extra);
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // A selected row whose Info is unset, as in the preview, yields a null entry.
            SelectedInfos = _rows.Where(r => r.IsSelected).Select(r => r.Info).ToList();
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private class InfoRowVm : ObservableObject
        {
            public PosItemInfo Info;
            public string Label { get; set; }

            private bool _selected;
            public bool IsSelected
            {
                get { return _selected; }
                // Goes through the base class's Set with the property name, so the bound tick can
                // refresh.
                set { Set(ref _selected, value, nameof(IsSelected)); }
            }
        }
    }
}
