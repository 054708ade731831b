/*
 * Holds the state for dragging item tiles around each group's grid and writing their new cells
 * back. Groups come from PosLayoutLoader.LoadEditor when a user is given, or from two built-in
 * sample groups otherwise, and the first group is selected at construction. Each tile keeps its
 * pixel position in X and Y, and a change there marks it Moved. Save walks every group's tiles,
 * turns each moved tile's position into a 1-based column and row, calls Update on its item, then
 * raises Saved.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>Eén tegel op een eigen raster-cel van de groep.</summary>
    public class LayoutTileVm : ObservableObject
    {
        /// <summary>
        /// Edge length of one grid cell in pixels; tile positions, canvas sizes and the column/row
        /// conversion all use it.
        /// </summary>
        public const double Cell = 110;
        public LayoutGroupItem Item { get; set; }
        public string Name { get; set; }
        public bool Moved { get; set; }      // tijdens editeren verplaatst?
        public double W { get; set; }        // pixels
        public double H { get; set; }
        private double _x, _y;
        /// <summary>
        /// Moved is set only when Set reports a changed value, so assigning the same position again
        /// leaves the flag alone.
        /// </summary>
        public double X { get => _x; set { if (Set(ref _x, value)) Moved = true; } }
        public double Y { get => _y; set { if (Set(ref _y, value)) Moved = true; } }
        /// <summary>Raster-index, 1-based (Col 1 = links).</summary>
        public int Col => (int)System.Math.Round(_x / Cell) + 1;
        /// <summary>
        /// Rounds the pixel offset to the nearest cell, so Y = 220 gives 220 / 110 = 2, which is
        /// Row 3.
        /// </summary>
        public int Row => (int)System.Math.Round(_y / Cell) + 1;
    }

    public class LayoutEditGroupVm : ObservableObject
    {
        private bool _isSelected;
        public int GroupId { get; set; }
        public string Name { get; set; }
        /// <summary>Het raster van DEZE groep: ColumnCount × RowCount.</summary>
        public int ColumnCount { get; set; } = 1;
        public int RowCount { get; set; } = 1;
        /// <summary>
        /// Canvas size follows the grid, so 4 columns give 440 px, which the window uses as the
        /// drag bound.
        /// </summary>
        public double CanvasW => ColumnCount * LayoutTileVm.Cell;
        public double CanvasH => RowCount * LayoutTileVm.Cell;
        public ObservableCollection<LayoutTileVm> Tiles { get; } = new ObservableCollection<LayoutTileVm>();
        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }
    }

    /// <summary>Vrije editor voor de tegels. Per groep zie je het
    /// raster (ColumnCount × RowCount); tegels sleep je om te verplaatsen.
    /// Opslaan = kolom/rij per item via LayoutGroupItem.Update.</summary>
    public class LayoutEditorViewModel : ObservableObject
    {
        private LayoutEditGroupVm _selected;
        public ICommand SelectGroupCommand { get; }
        public ICommand SaveCommand { get; }
        /// <summary>Opgeslagen — het venster sluit terug naar de tegel-editor.</summary>
        public event System.Action Saved;

        /// <summary>De groepen van dit POS-punt.</summary>
        public ObservableCollection<LayoutEditGroupVm> Groups { get; } = new ObservableCollection<LayoutEditGroupVm>();

        public LayoutEditorViewModel(ConnectedUser cu, int posPointId)
        {
            // Without a connected user the editor fills itself with sample groups instead of
            // loading.
            foreach (var g in cu != null
                ? PosLayoutLoader.LoadEditor(cu, posPointId)
                : (IEnumerable<LayoutEditGroupVm>)SampleGroups())
                Groups.Add(g);
            SelectGroupCommand = new RelayCommand(o => Select(o as LayoutEditGroupVm));
            SaveCommand = new RelayCommand(() => Save());
            // With no groups FirstOrDefault yields null, which Select ignores, so Selected stays
            // null and GridInfo is empty.
            Select(System.Linq.Enumerable.FirstOrDefault(Groups));
        }

        /// <summary>
        /// GridInfo is derived from the selection, so its change is announced whenever the selected
        /// group actually changes.
        /// </summary>
        public LayoutEditGroupVm Selected { get => _selected; private set { if (Set(ref _selected, value)) OnPropertyChanged(nameof(GridInfo)); } }

        public bool HasGroups => Groups.Count > 0;
        public bool NoGroups => Groups.Count == 0;

        /// <summary>Het raster van de geselecteerde groep.</summary>
        public string GridInfo => _selected == null
            ? ""
            : $"{_selected.Name} · {_selected.ColumnCount} × {_selected.RowCount} raster";

        private void Select(LayoutEditGroupVm g)
        {
            if (g == null) return;
            DebugLog.Method($"group {g.GroupId} · {g.Name}");
            // Exactly one group carries IsSelected, matched by reference.
            foreach (var x in Groups) x.IsSelected = ReferenceEquals(x, g);
            Selected = g;
        }

        private void Save()
        {
            // Opslaan = kolom/rij van iedere verplaatste tegel per item terugzetten.
            DebugLog.Method($"groups {Groups.Count}");
            foreach (var g in Groups)
                foreach (var t in g.Tiles)
                    if (t.Moved && t.Item != null)
                    {
                        // Moved is cleared only after Update returns; if a step throws, the flag
                        // stays set so the next save tries that tile again, and the remaining
                        // tiles are still processed.
                        try { t.Item.Column = t.Col; t.Item.Row = t.Row; t.Item.Update(); t.Moved = false; }
                        catch { /* enkele item niet kunnen vastleggen */ }
                    }
            // Saved fires after the loop even when some items could not be stored.
            Saved?.Invoke();
        }

        static List<LayoutEditGroupVm> SampleGroups()
        {
            var coffee = new[] { "Espresso", "Dubbele espresso", "Cappuccino", "Caffè latte", "Flat white", "Americano", "Groene thee", "Warme choco" };
            var drinks = new[] { "Plat water", "Bruiswater", "Cola", "Cola Zero", "Ice tea", "Energiedrank", "Sinaasappelsap", "Kokoswater" };
            return new List<LayoutEditGroupVm>
            {
                SampleGroup(1, "Koffie & thee", 4, 2, coffee),
                SampleGroup(2, "Dranken", 4, 2, drinks),
            };
        }

        static LayoutEditGroupVm SampleGroup(int id, string name, int cols, int rows, string[] names)
        {
            const double cell = LayoutTileVm.Cell;
            var g = new LayoutEditGroupVm { GroupId = id, Name = name, ColumnCount = cols, RowCount = rows };
            for (int i = 0; i < names.Length; i++)
            {
                // Fills row by row: with 4 columns the sixth name (i = 5) lands at col 1, row 1,
                // so X = Y = 110.
                int col = i % cols, row = i / cols;
                // Moved = false comes after X and Y in the initializer, undoing the flag their
                // setters just raised.
                g.Tiles.Add(new LayoutTileVm { Name = names[i], W = cell, H = cell, X = col * cell, Y = row * cell, Moved = false });
            }
            return g;
        }
    }
}
