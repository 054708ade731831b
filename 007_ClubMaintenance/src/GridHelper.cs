using System;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ClubMaintenance {
  internal static class GridHelper {

    // Escapes the LIKE wildcard and quote characters in search text.
    public static string EscapeLike(string aText) {
      if (string.IsNullOrEmpty(aText)) {
        return aText;
      }
      // The bracket is escaped first, otherwise brackets added for the other characters would be
      // escaped again.
      return aText.Replace("[", "[[]").Replace("%", "[%]").Replace("*", "[*]").Replace("'", "''");
    }

    // Selects the first or last row and scrolls it into view.
    public static void ShowEdge(DataGrid aGrid, bool aLast) {
      if (aGrid.Items.Count == 0) {
        return;
      }
      object lItem = aGrid.Items[aLast ? aGrid.Items.Count - 1 : 0];
      aGrid.SelectedItem = lItem;
      // Layout is brought up to date before scrolling so the row is in the generated list.
      aGrid.UpdateLayout();
      aGrid.ScrollIntoView(lItem);
    }

    // Commits the grid's open row edit, cancelling it if validation refuses.
    public static void EndEdit(DataGrid aGrid) {
      if (!aGrid.CommitEdit(DataGridEditingUnit.Row, true)) {
        aGrid.CancelEdit(DataGridEditingUnit.Row);
      }
    }

    // Keeps the label showing the number of rows in the grid.
    public static void BindCount(DataGrid aGrid, TextBlock aLabel) {
      ((INotifyCollectionChanged)aGrid.Items).CollectionChanged += (s, e) => aLabel.Text =
          T.Get("msgRecordsFound", aGrid.Items.Cast<object>().Count(o => o != CollectionView.NewItemPlaceholder), "", "");
    }

    /// <summary>
    /// Up to 1 GB shows whole megabytes, e.g. 0.5 gives 512 MB; above, 1.234 gives 1.23 GB.
    /// </summary>
    public static string FormatGb(decimal aGb) {
      if (aGb <= 1) {
        return Math.Round(aGb * 1024, 0).ToString(CultureInfo.CurrentCulture) + " MB";
      }
      return Math.Round(aGb, 2).ToString(CultureInfo.CurrentCulture) + " GB";
    }

    /// <summary>
    /// Below 1024 MB shows megabytes; 2048 gives 2 GB.
    /// </summary>
    public static string FormatMb(decimal aMb) {
      if (aMb < 1024) {
        return Math.Round(aMb, 2).ToString(CultureInfo.CurrentCulture) + " MB";
      }
      return Math.Round(aMb / 1024, 2).ToString(CultureInfo.CurrentCulture) + " GB";
    }
  }
}
