/*
 * Shows stock for every club in one grid, with a club picker and a club-name column, and lets the
 * user edit minimum and stock values and save them per owning club. LoadRows wraps each StockLines
 * data row in a BarStockRow tagged with its club name. The picker drives both InScope, which
 * filters rows by owner, and ShowClubColumn, which shows the club column only when all clubs are
 * selected. SaveRow writes each row for its owning club and updates the cached PosItems only for
 * the current club.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    // Voorraad over alle clubs, met een clubkeuze en een clubkolom.
    internal sealed class BarStockMultiClubWindow : BarStockWindowBase
    {
        /// <summary>
        /// Holds the StockLines from the last load; its GetData table supplies the DataRows that
        /// each BarStockRow wraps and edits in place.
        /// </summary>
        private StockLines _lines;
        /// <summary>
        /// Stays null unless AddBarButtons creates the button, so SelectionChanged has to check for
        /// null.
        /// </summary>
        private Button _pieces;

        private readonly ComboBox _club = new ComboBox();
        /// <summary>
        /// Maps club id to description so LoadRows can give each row a readable club name.
        /// </summary>
        private readonly Dictionary<int, string> _clubNames = new Dictionary<int, string>();

        public BarStockMultiClubWindow(Window aOwner, ConnectedUser aUser)
            : base(aOwner, aUser, 1020, 780)
        {
            Init();
        }

        protected override void LoadRows()
        {
            try
            {
                // Filled before the rows are built; if reading the clubs fails, the rows still
                // load but with empty club names.
                foreach (Club club in _user.Clubs)
                    _clubNames[club.Id] = club.Description;
            }
            catch (Exception e) { DebugLog.Warn("stock: clubs: " + e.Message, "PosStock"); }
            try
            {
                // Uses club id 0 when there is no current club; every row reads its stock from the
                // "stock_value" column.
                _lines = new StockLines(_user, _user.CurrentClub?.Id ?? 0);
                foreach (DataRow dr in _lines.GetData(false).Rows)
                {
                    // A missing or non-integer owner becomes 0, which matches no club name and
                    // gives an empty club column.
                    int owner = dr["owner"] is int n ? n : 0;
                    _rows.Add(new BarStockRow(dr, "stock_value", _clubNames.TryGetValue(owner, out string name) ? name : string.Empty));
                }
            }
            catch (Exception e)
            {
                // Rows added before the exception stay in the grid, and the message is both logged
                // and shown to the user.
                DebugLog.Warn("stock: lijst: " + e.Message, "PosStock");
                MessageDialog.Warn(this, e.Message);
            }
        }

        protected override void AddColumns()
        {
            _grid.Columns.Add(ArticleColumn());
            _grid.Columns.Add(MoneyColumn("lblpurchaseprice", "Aankoopprijs", nameof(BarStockRow.PurchaseCostValue)));
            _grid.Columns.Add(MoneyColumn("lblcost", "Prijs", nameof(BarStockRow.Cost)));
            _grid.Columns.Add(MinStockColumn());
            _grid.Columns.Add(StockColumn("lblstock"));
            _grid.Columns.Add(BarColumn());
            _grid.Columns.Add(ClubColumn());
            // Runs after the columns exist, so the club column starts with the visibility that
            // fits the picker's current value.
            ShowClubColumn();
        }

        // Stukkenbeheer: alleen zichtbaar voor club-member 5
        protected override void AddBarButtons(StackPanel aBar)
        {
            bool admin = false;
            // Any exception while reading the current club leaves admin false, so the button is
            // simply not added.
            try { admin = _user?.CurrentClub?.ClubMemberId == 5; } catch { }
            if (!admin) return;
            aBar.Children.Add(ConfigCode.Sep());
            _pieces = PosStockUi.TextIconButton(PackIconLucideKind.Package2, T.Or("lblStockPieces", "Stuks"), null);
            _pieces.ToolTip = T.Or("lblPiecesHelp", "De afzonderlijke stuks (met een volgnummer) van het gekozen artikel");
            // Stays disabled until SelectionChanged sees a current row.
            _pieces.IsEnabled = false;
            _pieces.Click += delegate { StockItems(); };
            aBar.Children.Add(_pieces);
        }

        protected override void SelectionChanged()
        {
            if (_pieces != null) _pieces.IsEnabled = CurrentRow != null;
        }

        protected override void AddBarPickers(StackPanel aBar)
        {
            aBar.Children.Add(ConfigCode.BarLabel(T.Or("lblclub", "Club")));
            _club.SetResourceReference(StyleProperty, "ConfigCombo");
            _club.Width = 200;
            _club.Margin = new Thickness(0, 0, 16, 0);
            _club.VerticalAlignment = VerticalAlignment.Center;
            _club.DisplayMemberPath = "Value";
            _club.SelectedValuePath = "Key";
            // Key 0 stands for all clubs, both in InScope and in ShowClubColumn.
            var items = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(0, "Multi-Club") };
            try
            {
                Employee employee = _user.CurrentEmployee;
                foreach (Club club in _user.Clubs)
                {
                    if (!club.Active) continue;
                    // Inactive clubs and clubs the employee may not access are left out; with no
                    // current employee, every active club is listed.
                    if (employee != null && !employee.HasClubAccess(club.Id)) continue;
                    items.Add(new KeyValuePair<int, string>(club.Id, club.Description));
                }
            }
            catch (Exception e) { DebugLog.Warn("stock: clubkeuze: " + e.Message, "PosStock"); }
            _club.ItemsSource = items;
            try { _club.SelectedValue = _user.CurrentClub?.Id ?? 0; } catch { }
            // Falls back to all clubs when the current club is not in the list or cannot be read,
            // for example a club that is inactive.
            if (_club.SelectedIndex < 0) _club.SelectedIndex = 0;
            // A new choice must update the column visibility and re-run the filter, because
            // InScope reads the picker directly.
            _club.SelectionChanged += delegate { ShowClubColumn(); ApplyFilter(); };
            aBar.Children.Add(_club);
        }

        private void ShowClubColumn()
        {
            if (_clubColumn == null) return;
            // Null or non-integer values count as 0, so the club column is visible for
            // "Multi-Club" or when nothing is selected.
            _clubColumn.Visibility = (_club.SelectedValue is int id ? id : 0) == 0
                ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override bool InScope(BarStockRow aRow)
        {
            int id = _club.SelectedValue is int n ? n : 0;
            // With a single club chosen, only rows whose Owner matches it pass; the base checks
            // still apply after that.
            if (id > 0 && aRow.Owner != id) return false;
            return base.InScope(aRow);
        }

        protected override void SaveRow(BarStockRow aRow, string aEmployee)
        {
            var item = new PosItem(_user, aRow.ItemId);
            int? stock = StockToWrite(aRow, item, aRow.Owner);
            // Writes to the row's owning club, not the current one; a null minimum is saved as 0.
            item.UpdateStockWithHistory(aEmployee, stock, aRow.Owner, aRow.MinStock ?? 0);
            // PosItems alleen bijwerken als de eigen club geraakt wordt.
            if (aRow.Owner != (_user.CurrentClub?.Id ?? 0)) return;
            // Rows that are not in the cache are skipped; a null stock clears the cached value
            // instead of setting it.
            PosItem cached = _user.PosItems.FindById(aRow.ItemId);
            if (cached == null) return;
            if (stock.HasValue) cached.Stock = stock.Value;
            else cached.ClearStockValue();
        }

        private void StockItems()
        {
            BarStockRow row = CurrentRow;
            // An item id of 0 or less means the row has no usable item, so no pieces window is
            // opened.
            if (row == null || row.ItemId <= 0)
            {
                MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."));
                return;
            }
            BarStockItemsWindow dialog;
            try
            {
                dialog = new BarStockItemsWindow(this, _user, row.ItemId);
            }
            catch (Exception e)
            {
                // Building the window can fail; the full exception goes to the log and only the
                // message is shown.
                DebugLog.Warn("stock: stukken: " + e.ToString(), "PosStock");
                MessageDialog.Warn(this, e.Message);
                return;
            }
            dialog.ShowDialog();
        }
    }
}
