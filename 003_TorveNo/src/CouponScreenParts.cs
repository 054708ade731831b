/*
 * Builds the pieces of the coupon and voucher screens: window setup, toolbar buttons, a search box
 * with a hint text, an expiry-filter drop-down, DataGrid columns, and helpers that build DataView
 * RowFilter text. The screen keeps the filter choice as one of the three Filter constants.
 * ExpiryDropButton reports the choice through a callback, and ExpiryClause turns it into a
 * RowFilter condition. The grid helpers assume rows are DataRowView items. LinkColumn and
 * OneClickChecks read the row from the cell's DataContext and ignore anything else.
 * GreyWhenExpired and ExpiryClause both treat a date before today as expired, so the grey rows
 * match the filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
	/// <summary>
	/// Bouwstenen voor de coupon- en voucherschermen: vensterlook, zoekvak, vervaldatumfilter,
	/// werklijstkolommen en filterhelpers.
	/// </summary>
	internal static class CouponScreenParts
	{
		/// <summary>Filter op vervaldatum: alles / enkel vervallen / enkel niet vervallen.</summary>
		public const int FilterAll = 0;
		/// <summary>
		/// These values are also indexes into the caption array of ExpiryDropButton, so they must
		/// stay 0, 1 and 2 in that order.
		/// </summary>
		public const int FilterExpired = 1;
		public const int FilterNotExpired = 2;

		#region look

		/// <summary>Zelfde venster-look als de andere configuratieschermen; Escape sluit het venster.</summary>
		public static void InitWindow(Window aWindow, Window aOwner, string aTitle, double aWidth, double aHeight, string aIcon)
		{
			// Owner must be set before the window is shown, or CenterOwner has nothing to center
			// on.
			aWindow.Owner = aOwner;
			aWindow.Title = aTitle ?? string.Empty;
			aWindow.Width = aWidth;
			aWindow.Height = aHeight;
			aWindow.MinWidth = 780;
			aWindow.MinHeight = 420;
			aWindow.WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
			aWindow.ShowInTaskbar = false;
			aWindow.UseLayoutRounding = true;

			PosConfigUi.ConfigWindowLook(aWindow);
			// A missing or invalid icon only leaves the window without an icon and does not stop
			// it from opening.
			try { aWindow.Icon = AppIcons.Source(aIcon, null); }
			catch { /* geen icoon: venster zonder icoon */ }
			// PreviewKeyDown on the window tunnels before the focused control sees the key. Escape
			// therefore closes the window even while a text box or grid cell has focus, and
			// marking it handled stops the child control from also reacting.
			aWindow.PreviewKeyDown += (s, e) =>
			{
				if (e.Key == Key.Escape)
				{
					e.Handled = true;
					aWindow.Close();
				}
			};
		}

		public static TextBlock ScreenTitle(string aText)
		{
			TextBlock tTitle = PosConfigUi.ConfigTitle(aText);
			DockPanel.SetDock(tTitle, Dock.Top);
			return tTitle;
		}

		public static Button SaveButton()
		{
			return PosConfigUi.ConfigSave(T.Or("btnSaveAndClose", "Opslaan en sluiten"), false);
		}

		public static Button BarButton(string aText, UIElement aIcon)
		{
			return PosConfigUi.ConfigBarButton(aText, aIcon, null);
		}

		public static Button AddButton()
		{
			return ConfigCode.Add(null, false);
		}

		public static Button RemoveButton()
		{
			return ConfigCode.Delete();
		}

		public static Button IconButton(string aImage, string aToolTip)
		{
			Button tButton = ConfigCode.IconButton(PosConfigUi.ConfigKindOf(aImage) ?? (PackIconLucideKind)520, aToolTip, null);
			// Callers must enable the button themselves, for example once a row is selected.
			tButton.IsEnabled = false; // knop start uitgeschakeld
			return tButton;
		}

		public static Button ExcelButton()
		{
			Button tButton = ConfigCode.IconButton(PackIconLucideKind.FileSpreadsheet, "Excel", ConfigCode.Green);
			tButton.Margin = new Thickness(0, 0, 16, 0); // ruimte tot de knoppen rechts
			return tButton;
		}

		/// <summary>Zoekvak: afgeronde rand, vergrootglas en hinttekst zolang het vak leeg is.</summary>
		public static Border SearchPill(TextBox aBox, string aCaption, double aWidth)
		{
			Border tPill = new Border
			{
				Width = aWidth,
				Height = 32,
				CornerRadius = new CornerRadius(6),
				BorderThickness = new Thickness(1),
				VerticalAlignment = VerticalAlignment.Center,
				Margin = new Thickness(0, 0, 8, 0),
				ToolTip = aCaption,
			};
			// Resource references follow theme changes at run time, unlike values copied once.
			tPill.SetResourceReference(Border.BackgroundProperty, "CardGridRow");
			tPill.SetResourceReference(Border.BorderBrushProperty, "CardToolBorder");

			DockPanel tInner = new DockPanel { Margin = new Thickness(10, 0, 8, 0) };

			PackIconLucide tSearch = new PackIconLucide { Kind = PackIconLucideKind.Search, Width = 14, Height = 14, VerticalAlignment = VerticalAlignment.Center };
			tSearch.SetResourceReference(Control.ForegroundProperty, "CardGridMuted");
			tInner.Children.Add(tSearch);

			Grid tHostGrid = new Grid { Margin = new Thickness(6, 0, 0, 0) };
			// The hint goes into the grid before the text box, so the box is drawn on top.
			// IsHitTestVisible false lets clicks on the hint reach the box underneath.
			TextBlock lHint = new TextBlock
			{
				Text = aCaption,
				VerticalAlignment = VerticalAlignment.Center,
				IsHitTestVisible = false,
				Margin = new Thickness(2, 0, 0, 0),
			};
			lHint.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
			aBox.BorderThickness = new Thickness(0);
			aBox.Background = Brushes.Transparent;
			aBox.SetResourceReference(Control.ForegroundProperty, "CardGridText");
			aBox.SetResourceReference(TextBoxBase.CaretBrushProperty, "CardGridText");
			aBox.VerticalContentAlignment = VerticalAlignment.Center;
			// The hint is shown again as soon as the box is emptied, for example after Ctrl+A and
			// Delete.
			aBox.TextChanged += (s, e) => lHint.Visibility = aBox.Text.Length == 0 ? Visibility.Visible : Visibility.Collapsed;
			tHostGrid.Children.Add(lHint);
			tHostGrid.Children.Add(aBox);
			tInner.Children.Add(tHostGrid);

			tPill.Child = tInner;
			return tPill;
		}

		/// <summary>
		/// Knop met keuzemenu voor het vervaldatumfilter: tekst = huidige keuze, chevron rechts;
		/// een klik opent het menu met de drie filters.
		/// </summary>
		public static Button ExpiryDropButton(Func<int> aCurrent, Action<int> aChanged)
		{
			// The order of the captions follows FilterAll, FilterExpired and FilterNotExpired.
			// aCurrent() must return 0, 1 or 2, or the lookup below throws.
			string[] tCaptions = new string[] { T.Or("btnNoFilter", "Alles"), T.Or("lblexpired", "Vervallen"), T.Or("lblnotexpired", "Niet vervallen") };
			Button lButton = new Button { MinWidth = 120 };
			lButton.SetResourceReference(FrameworkElement.StyleProperty, "ConfigButton");
			DockPanel lInner = new DockPanel();
			PackIconLucide lChevron = new PackIconLucide
			{
				Kind = PackIconLucideKind.ChevronDown,
				Width = 14,
				Height = 14,
				Margin = new Thickness(0),
				VerticalAlignment = VerticalAlignment.Center,
			};
			DockPanel.SetDock(lChevron, Dock.Right);
			lInner.Children.Add(lChevron);
			TextBlock lText = new TextBlock
			{
				Text = tCaptions[aCurrent()],
				VerticalAlignment = VerticalAlignment.Center,
				Margin = new Thickness(0, 0, 8, 0),
			};
			lInner.Children.Add(lText);
			lButton.Content = lInner;
			lButton.Click += (s, e) =>
			{
				// The menu is rebuilt on every click, so the check mark always shows the value
				// aCurrent returns at that moment.
				ContextMenu lMenu = new ContextMenu { PlacementTarget = lButton, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
				for (int i = 0; i < tCaptions.Length; i++)
				{
					// Copying i gives each Click handler its own index. Capturing the loop
					// variable directly would not give each item its own value.
					int tIndex = i; // closure per item
					MenuItem lMenuItem = new MenuItem
					{
						Header = new TextBlock { Text = tCaptions[i] },
						IsChecked = i == aCurrent()
					};
					lMenuItem.Click += (a, c) =>
					{
						// The caption is updated before aChanged runs, so the button already shows
						// the new filter while the caller refreshes the list.
						lText.Text = tCaptions[tIndex];
						aChanged(tIndex);
					};
					lMenu.Items.Add(lMenuItem);
				}
				lMenu.IsOpen = true;
			};
			return lButton;
		}

		#endregion

		#region werklijst

		public static DataGrid NewGrid()
		{
			DataGrid lGrid = new DataGrid();
			lGrid.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardGrid");
			// Columns come only from the column helpers below. AutoGenerate would add a column for
			// every table field.
			lGrid.AutoGenerateColumns = false;
			lGrid.CanUserAddRows = false;
			lGrid.CanUserDeleteRows = false;
			lGrid.SelectionMode = DataGridSelectionMode.Single;
			return lGrid;
		}

		/// <summary>Vervallen rijen (datum vóór vandaag) krijgen een grijze tekst.</summary>
		public static void GreyWhenExpired(DataGrid aGrid, string aDateField)
		{
			// The trigger is added to the style from ConfigRowStyle, so the base row look is kept
			// and only the foreground changes for expired rows.
			Style tRowStyle = PosConfigUi.ConfigRowStyle(aGrid);
			DataTrigger tTrigger = new DataTrigger
			{
				Binding = new Binding(aDateField) { Converter = new BeforeToday() },
				Value = true,
			};
			// A DBNull or non-date value converts to false, so rows without a date keep the normal
			// colour.
			tTrigger.Setters.Add(new Setter(Control.ForegroundProperty, Brushes.DarkGray));
			tRowStyle.Triggers.Add(tTrigger);
			aGrid.RowStyle = tRowStyle;
		}

		/// <summary>
		/// Tekstkolom; aFormat wordt in de huidige cultuur toegepast, null toont als lege tekst.
		/// </summary>
		public static DataGridTextColumn TextColumn(string aHeader, string aField, double aWidth, bool aReadOnly = true, bool aRight = false, string aFormat = null)
		{
			// ValidatesOnExceptions shows a failed text-to-value conversion as a validation error
			// on the cell instead of throwing. TargetNullValue only applies to null, not to
			// DBNull.
			DataGridTextColumn lColumn = new DataGridTextColumn
			{
				Header = aHeader,
				Binding = new Binding(aField)
				{
					StringFormat = aFormat,
					ConverterCulture = CultureInfo.CurrentCulture,
					ValidatesOnExceptions = true,
					TargetNullValue = string.Empty,
				},
				Width = aWidth,
				IsReadOnly = aReadOnly,
			};
			if (aRight)
			{
				// The style targets the display TextBlock only, so the editing TextBox keeps its
				// default alignment.
				Style lStyle = new Style(typeof(TextBlock));
				lStyle.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right));
				lColumn.ElementStyle = lStyle;
			}
			return lColumn;
		}

		/// <summary>
		/// Vinkjeskolom; de waarde wordt meteen bij het aanvinken naar de bron geschreven.
		/// </summary>
		public static DataGridCheckBoxColumn CheckColumn(string aHeader, string aField, double aWidth)
		{
			return new DataGridCheckBoxColumn
			{
				Header = aHeader,
				Binding = new Binding(aField) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
				Width = aWidth,
			};
		}

		/// <summary>
		/// Datumkolom: weergave dd/MM/yyyy, bewerken met een DatePicker van 24 hoog; sorteert op het ruwe datumveld.
		/// </summary>
		public static DataGridTemplateColumn DateColumn(string aHeader, string aField, double aWidth)
		{
			FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
			lText.SetBinding(TextBlock.TextProperty, new Binding(aField) { StringFormat = "dd/MM/yyyy" });
			lText.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
			lText.SetValue(FrameworkElement.MarginProperty, new Thickness(4, 0, 4, 0));

			FrameworkElementFactory lEdit = new FrameworkElementFactory(typeof(DatePicker));
			lEdit.SetResourceReference(FrameworkElement.StyleProperty, "ExeDatePicker");
			lEdit.SetValue(FrameworkElement.HeightProperty, 24d);
			lEdit.SetBinding(DatePicker.SelectedDateProperty, new Binding(aField)
			{
				Mode = BindingMode.TwoWay,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
				ValidatesOnExceptions = true,
			});

			// Template columns have no binding to sort on. Without SortMemberPath, clicking the
			// header would not sort this column.
			return new DataGridTemplateColumn
			{
				Header = aHeader,
				Width = aWidth,
				CellStyle = PosConfigUi.ConfigCompactCell(),
				SortMemberPath = aField,
				CellTemplate = new DataTemplate { VisualTree = lText },
				CellEditingTemplate = new DataTemplate { VisualTree = lEdit },
			};
		}

		/// <summary>
		/// Keuzekolom: aItems levert de lijst, aValuePath de opgeslagen waarde en aDisplayPath de getoonde tekst.
		/// De combobox neemt de lettergrootte van de DataGrid over.
		/// </summary>
		public static DataGridComboBoxColumn ComboColumn(string aHeader, string aField, object aItems, string aValuePath, string aDisplayPath, double aWidth)
		{
			Style lStyle = new Style(typeof(ComboBox));
			// FindAncestor with level 1 binds to the nearest enclosing DataGrid, so the combo
			// follows the grid's font size even when the grid style changes it.
			lStyle.Setters.Add(new Setter(Control.FontSizeProperty, new Binding("FontSize") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGrid), 1) }));
			return new DataGridComboBoxColumn
			{
				Header = aHeader,
				ItemsSource = aItems as IEnumerable,
				SelectedValuePath = aValuePath,
				DisplayMemberPath = aDisplayPath,
				SelectedValueBinding = new Binding(aField),
				SortMemberPath = aField,
				Width = aWidth,
				ElementStyle = lStyle,
				EditingElementStyle = lStyle,
				CellStyle = PosConfigUi.ConfigCompactCell(),
			};
		}

		/// <summary>
		/// Link-kolom: rechts uitgelijnde, klikbare tekst; een klik roept aClick aan met de rij.
		/// </summary>
		public static DataGridTemplateColumn LinkColumn(string aHeader, string aField, double aWidth, Action<DataRowView> aClick)
		{
			FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
			lText.SetResourceReference(FrameworkElement.StyleProperty, "CardLink");
			lText.SetBinding(TextBlock.TextProperty, new Binding(aField));
			lText.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
			lText.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
			lText.SetValue(FrameworkElement.MarginProperty, new Thickness(4, 0, 4, 0));
			// The handler is attached through the factory, so every generated cell TextBlock gets
			// it. Cells whose DataContext is not a DataRowView ignore the click.
			lText.AddHandler(TextBlock.MouseLeftButtonUpEvent, new MouseButtonEventHandler((s, e) =>
			{
				DataRowView lRow = (s as FrameworkElement)?.DataContext as DataRowView;
				if (lRow != null)
				{
					// Marking the event handled keeps the grid from also treating the click as a
					// cell selection.
					e.Handled = true;
					aClick(lRow);
				}
			}));
			return new DataGridTemplateColumn
			{
				Header = aHeader,
				Width = aWidth,
				SortMemberPath = aField,
				IsReadOnly = true,
				CellTemplate = new DataTemplate { VisualTree = lText },
			};
		}

		/// <summary>
		/// Eén klik in een bewerkbare vinkjescel keert de waarde om (zonder eerst de rij te selecteren)
		/// en meldt de wijziging via aChanged.
		/// </summary>
		public static void OneClickChecks(DataGrid aGrid, Action aChanged)
		{
			// Preview runs before the grid's own handling. That lets the toggle happen without the
			// usual first click that only selects the row or cell.
			aGrid.PreviewMouseLeftButtonDown += (s, e) =>
			{
				if (aGrid.IsReadOnly)
					return;
				DataGridCell tCell = FindParent<DataGridCell>(e.OriginalSource as DependencyObject);
				DataGridCheckBoxColumn lCheckCol = tCell?.Column as DataGridCheckBoxColumn;
				// A click directly on the CheckBox is left alone, because the box toggles itself
				// through its PropertyChanged binding. Toggling here as well would flip the value
				// twice.
				if (lCheckCol == null || lCheckCol.IsReadOnly || e.OriginalSource is CheckBox)
					return;
				DataRowView lRow = tCell.DataContext as DataRowView;
				if (lRow == null)
					return;
				// The field name is taken from the column's binding path. A column bound to a
				// field missing from the table is skipped rather than throwing on the indexer.
				string tField = (lCheckCol.Binding as Binding)?.Path?.Path ?? string.Empty;
				if (tField.Length == 0 || !lRow.Row.Table.Columns.Contains(tField))
					return;
				object lValue = lRow[tField];
				// DBNull and any non-bool value count as unchecked, so a click on such a cell sets
				// it to true.
				int lChecked = (lValue is bool && (bool)lValue) ? 1 : 0;
				// BeginEdit/EndEdit commits the change through the row view, so the DataView and
				// any RowFilter see the new value immediately.
				lRow.BeginEdit();
				lRow[tField] = lChecked == 0;
				lRow.EndEdit();
				// Handled stops the grid from starting an edit or changing the selection for this
				// click.
				e.Handled = true;
				aChanged?.Invoke();
			};
		}

		#endregion

		#region helpers

		/// <summary>Eerste ouder van type TParent, via de visuele boom en anders de logische boom.</summary>
		public static TParent FindParent<TParent>(DependencyObject aChild) where TParent : DependencyObject
		{
			// The search starts at aChild itself, so a matching start element is returned as is.
			DependencyObject lParent = aChild;
			while (lParent != null)
			{
				TParent lFound = lParent as TParent;
				if (lFound != null)
					return lFound;
				// Elements that are not Visuals, such as text content inside a TextBlock, have no
				// visual parent, so the logical tree is used for them.
				lParent = lParent is Visual
					? VisualTreeHelper.GetParent(lParent)
					: LogicalTreeHelper.GetParent(lParent);
			}
			return null;
		}

		/// <summary>Selectie + scrollen na refresh.</summary>
		public static void SelectRow(DataGrid aGrid, DataRowView aRow)
		{
			// A null row leaves the current selection and focus unchanged.
			if (aRow == null)
				return;
			aGrid.SelectedItem = aRow;
			aGrid.ScrollIntoView(aRow);
			if (aGrid.Columns.Count > 0)
				aGrid.CurrentCell = new DataGridCellInfo(aRow, aGrid.Columns[0]);
			// Focus is needed so arrow keys act on the grid right after a refresh.
			aGrid.Focus();
		}

		/// <summary>Escapet tekst voor een LIKE-waarde in een RowFilter: jokers tussen [] en enkele quotes verdubbeld.</summary>
		public static string LikeValue(string aText)
		{
			string lValue = aText ?? string.Empty;
			StringBuilder lReturn = new StringBuilder();
			foreach (char t in lValue)
			{
				// In RowFilter LIKE, * and % are wildcards and brackets quote a character.
				// Wrapping them makes them literal, and doubling ' keeps the value inside the
				// quotes. For example, 50%'s becomes 50[%]''s.
				if (t == '*' || t == '%' || t == '[' || t == ']')
					lReturn.Append('[').Append(t).Append(']');
				else if (t == '\'')
					lReturn.Append("''");
				else
					lReturn.Append(t);
			}
			return lReturn.ToString();
		}

		/// <summary>Datumliteral voor een RowFilter, bv. #05/11/2021# (maand/dag/jaar).</summary>
		public static string DateLiteral(DateTime aDate)
		{
			// The invariant culture fixes the month/day order and the slash separator whatever the
			// user's regional settings are.
			return "#" + aDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#";
		}

		/// <summary>RowFilter-voorwaarde op de vervaldatum volgens het gekozen filter; leeg bij FilterAll.</summary>
		public static string ExpiryClause(int aFilter, string aDateField)
		{
			// Expired uses < and not-expired uses >=, so a date equal to today counts as not
			// expired, just as in BeforeToday.
			if (aFilter == FilterExpired)
				return aDateField + " < " + DateLiteral(DateTime.Today);
			if (aFilter == FilterNotExpired)
				return aDateField + " >= " + DateLiteral(DateTime.Today);
			return string.Empty;
		}

		/// <summary>Vervallen = datum vóór vandaag.</summary>
		private sealed class BeforeToday : IValueConverter
		{
			/// <summary>
			/// Only DateTime values can be expired, so DBNull and null give false. The time part is
			/// compared too, so any time earlier today still counts as not expired.
			/// </summary>
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				return value is DateTime lDate && lDate < DateTime.Today;
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				// The converter only serves the row-style trigger and never writes a value back.
				return Binding.DoNothing;
			}
		}

		#endregion
	}
}
