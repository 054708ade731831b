/*
 * Once the attached property turns true on a DataGrid, Loaded and column-collection changes are
 * hooked so the minimum widths are reapplied. Only grids with at least one star-sized column get
 * minimums, which stop star columns from squeezing fixed columns.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ClubMaintenance {
  public static class GridColumnMinimums {
    public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.RegisterAttached("IsEnabled", typeof(bool),
            typeof(GridColumnMinimums), new PropertyMetadata(false, (d, e) => {
              DataGrid lGrid = d as DataGrid;
              if (lGrid == null) {
                return;
              }
              // Setting false does nothing here; handlers stay attached.
              if (e.NewValue is bool && (bool)e.NewValue) {
                Hook(lGrid);
              }
            }));

    public static bool GetIsEnabled(DependencyObject d) {
      return (bool)d.GetValue(IsEnabledProperty);
    }

    public static void SetIsEnabled(DependencyObject d, bool aValue) {
      d.SetValue(IsEnabledProperty, aValue);
    }

    private static void Hook(DataGrid aGrid) {
      aGrid.Loaded += (s, e) => Apply(aGrid);
      aGrid.Columns.CollectionChanged += (s, e) => {
        // Changes before loading are skipped because the Loaded handler applies them anyway.
        if (aGrid.IsLoaded) {
          Apply(aGrid);
        }
      };
    }

    private const double WideWidth = 300;
    private const double WideMinimum = 180;

    private static void Apply(DataGrid aGrid) {
      if (!aGrid.Columns.Any(c => c.Width.IsStar)) {
        return;
      }
      // Fixed-width columns get their width as minimum; wide ones are capped.
      foreach (DataGridColumn lColumn in aGrid.Columns) {
        if (lColumn.Width.IsAbsolute) {
          double lWidth = lColumn.Width.Value;
          // A 120-pixel column gets MinWidth 120; a 400-pixel column gets 180. MinWidth is only
          // raised, never lowered.
          double lMinimum = lWidth >= WideWidth ? WideMinimum : lWidth;
          if (lMinimum > lColumn.MinWidth) {
            lColumn.MinWidth = lMinimum;
          }
        }
      }
    }
  }
}
