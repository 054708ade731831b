using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TorveNo
{
	/// <summary>
	/// Houdt een <see cref="IList"/> in sync met de selectie van een MultiSelector-grid
	/// (DataGrid / ListBox). Gebruik met #Items="{Binding SomeViewModel.SelectedRows}".
	/// </summary>
	public static class GridSelection
	{
		public static readonly DependencyProperty ItemsProperty =
			DependencyProperty.RegisterAttached("Items", typeof(IList), typeof(GridSelection),
				new PropertyMetadata(null, OnItemsChanged));

		public static IList GetItems(DependencyObject d) => (IList)d.GetValue(ItemsProperty);
		public static void SetItems(DependencyObject d, IList v) => d.SetValue(ItemsProperty, v);

		private static void OnItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Only MultiSelector controls are handled; the property does nothing on other
			// elements.
			if (!(d is MultiSelector grid))
				return;

			// Eerst los: anders worden er meerdere keren handlers gekoppeld.
			grid.SelectionChanged -= OnSelectionChanged;

			// A null value only detaches, so clearing the binding stops syncing.
			if (e.NewValue != null)
				grid.SelectionChanged += OnSelectionChanged;
		}

		private static void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var grid = (MultiSelector)sender;
			var list = GetItems(grid);
			if (list == null)
				return;

			foreach (var item in e.RemovedItems)
				list.Remove(item);

			foreach (var item in e.AddedItems)
			{
				// Skips items already in the list so the bound list never holds duplicates.
				if (!list.Contains(item))
					list.Add(item);
			}

			// Wat niet meer in grid.SelectedItems zit, ook uit de lijst halen.
			for (var i = list.Count - 1; i >= 0; i--)
			{
				if (!grid.SelectedItems.Contains(list[i]))
					list.RemoveAt(i);
			}

			// Bound commands may depend on the selection, so their CanExecute is asked again.
			CommandManager.InvalidateRequerySuggested();
		}
	}
}
