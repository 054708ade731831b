using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TorveNo
{
    // Gives the fixed-width columns of a grid marked with GridColumnMinimums.IsEnabled
    // a minimum width, as long as the grid also has star columns.
    //
    // HOW: when the grid loads - and again whenever its columns change while it is
    // loaded - every column with an absolute width gets a MinWidth of its own
    // width, or of WideMinimum for a column at least WideWidth wide. An existing,
    // larger MinWidth is left alone.
    public static class GridColumnMinimums
    {
        private const double WideWidth = 300;
        private const double WideMinimum = 180;

        /// <summary>
        /// Hooking happens only when the value becomes true; setting it back to false leaves the
        /// handlers attached, and setting it true again would attach them twice.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached(
                "IsEnabled", typeof(bool), typeof(GridColumnMinimums),
                new PropertyMetadata(false, (d, e) =>
                {
                    if (d is DataGrid lGrid && e.NewValue is true) Hook(lGrid);
                }));

        public static bool GetIsEnabled(DependencyObject d) => (bool)d.GetValue(IsEnabledProperty);
        public static void SetIsEnabled(DependencyObject d, bool aValue) => d.SetValue(IsEnabledProperty, aValue);

        private static void Hook(DataGrid aGrid)
        {
            aGrid.Loaded += (_, __) => Apply(aGrid);
            aGrid.Columns.CollectionChanged += (_, __) =>
            {
                if (aGrid.IsLoaded) Apply(aGrid);
            };
        }

        private static void Apply(DataGrid aGrid)
        {
            // Without a star column there is nothing to squeeze the fixed columns, so the grid is
            // left as it is.
            if (!aGrid.Columns.Any(lColumn => lColumn.Width.IsStar)) return;

            foreach (DataGridColumn lColumn in aGrid.Columns)
            {
                // Auto, SizeToCells, SizeToHeader and star widths have no fixed value to take a
                // minimum from.
                if (!lColumn.Width.IsAbsolute) continue;

                // Never above what the column starts at; a wide column gets the
                // fixed WideMinimum instead of its full width.
                double lWidth = lColumn.Width.Value;
                // A 120 column gets MinWidth 120; a 450 column gets 180, so it can still give up
                // 270.
                double lMinimum = lWidth >= WideWidth ? WideMinimum : lWidth;

                // Raising only, so running again on a column change never lowers a minimum set in
                // XAML or earlier.
                if (lMinimum > lColumn.MinWidth) lColumn.MinWidth = lMinimum;
            }
        }
    }
}
