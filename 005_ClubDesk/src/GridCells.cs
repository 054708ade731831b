using System.Windows;
using System.Windows.Controls;

namespace Club_Desk
{
    /// <summary>Attached row and column counts for a Grid used as items panel: the definitions follow the bound counts.</summary>
    public static class GridCells
    {
        public static readonly DependencyProperty RowsProperty = DependencyProperty.RegisterAttached(
            "Rows", typeof(int), typeof(GridCells), new PropertyMetadata(0, (d, e) => Build(d as Grid)));

        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.RegisterAttached(
            "Columns", typeof(int), typeof(GridCells), new PropertyMetadata(0, (d, e) => Build(d as Grid)));

        public static int GetRows(DependencyObject d) => (int)d.GetValue(RowsProperty);
        public static void SetRows(DependencyObject d, int value) => d.SetValue(RowsProperty, value);
        public static int GetColumns(DependencyObject d) => (int)d.GetValue(ColumnsProperty);
        public static void SetColumns(DependencyObject d, int value) => d.SetValue(ColumnsProperty, value);

        private static void Build(Grid grid)
        {
            if (grid == null) return;
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Clear();
            for (int i = 0; i < GetRows(grid); i++) grid.RowDefinitions.Add(new RowDefinition());
            for (int i = 0; i < GetColumns(grid); i++) grid.ColumnDefinitions.Add(new ColumnDefinition());
        }
    }
}
