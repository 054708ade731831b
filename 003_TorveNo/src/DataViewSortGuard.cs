using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TorveNo
{
    // Indexer-bound columns have a SortMemberPath of the form "[Column]". When the grid shows
    // a table view, the brackets are stripped before the header click sorts, so the view
    // sorts on the plain column name.
    public static class DataViewSortGuard
    {
        /// <summary>
        /// Only one plain bracketed name matches; dotted or nested paths are left as they are.
        /// </summary>
        private static readonly Regex IndexerPath = new Regex(@"^\[([^.\[\]]+)\]$");

        public static void Register()
        {
            EventManager.RegisterClassHandler(
                typeof(DataGridColumnHeader),
                UIElement.PreviewMouseLeftButtonDownEvent,
                new MouseButtonEventHandler(Header_PreviewMouseLeftButtonDown),
                handledEventsToo: true);
        }

        private static void Header_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is DataGridColumnHeader lHeader) || lHeader.Column == null)
            {
                return;
            }

            // Only table item sources; a header without a column is skipped above.
            System.Collections.IEnumerable lItems = null;
            // The header is inside the grid's visual tree, so walking up finds its grid.
            for (DependencyObject lParent = lHeader; lParent != null; lParent = VisualTreeHelper.GetParent(lParent))
            {
                if (lParent is DataGrid lGrid)
                {
                    lItems = lGrid.Items.SourceCollection;
                    break;
                }
            }

            // Table views, and sources that return a list like a DataTable, sort by column name
            // rather than by indexer.
            if (lItems is System.ComponentModel.ITypedList || lItems is System.ComponentModel.IListSource)
            {
                Match lMatch = IndexerPath.Match(lHeader.Column.SortMemberPath ?? string.Empty);
                if (lMatch.Success)
                {
                    // The rewrite is permanent, so later clicks find no brackets and skip it.
                    lHeader.Column.SortMemberPath = lMatch.Groups[1].Value;
                }
            }
        }
    }
}
