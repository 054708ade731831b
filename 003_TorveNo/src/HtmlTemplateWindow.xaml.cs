/*
 * Shows a modal WPF window in which the HTML screen forms from an Htmls object are listed in a
 * grid, can be added to and are saved under the current employee's name. The constructor sets the
 * title and subtitle, binds the grid to the table's default view and hooks Escape, SaveRequested
 * and AddRequested. Open creates and shows the window and returns whether a save succeeded. Save
 * and Add commit pending edits first, so the table holds the typed text before Update or AddNew
 * runs.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
	// Schermformulieren (andere formulieren) in HTML; de schermsubtitel wordt vooraan in de ondertitel getoond.
	internal sealed partial class HtmlTemplateWindow : ConfigWindow
	{
		/// <summary>
		/// Holds the table the grid edits; Save writes it back with Update.
		/// </summary>
		private readonly Htmls _data;
		private readonly ConnectedUser _user;

		public bool Saved { get; private set; }

		private HtmlTemplateWindow(Window aOwner, ConnectedUser aUser)
		{
			_data = new Htmls(aUser);
			_user = aUser;
			InitializeComponent();
			// An owner that is not visible is not used, and the window centres on screen instead.
			if (aOwner != null && aOwner.IsVisible)
				Owner = aOwner;
			else
				WindowStartupLocation = WindowStartupLocation.CenterScreen;

			// Titel = schermtitel; de schermsubtitel wordt vooraan aan de ondertitel gekoppeld.
			Title = T.Or("lblContracthtml", "Andere formulieren");
			// A failed or blank lookup keeps the fallback title.
			try { string lTitle = _data.ScreenTitle(null); if (!string.IsNullOrWhiteSpace(lTitle)) Title = lTitle; } catch { }
			try
			{
				// A failed or blank lookup keeps the subtitle from the markup; otherwise the
				// subtitle goes on its own line above it.
				string lSub = _data.ScreenSubtitle(null);
				if (!string.IsNullOrWhiteSpace(lSub))
					txtSubtitle.Text = lSub.Trim() + Environment.NewLine + txtSubtitle.Text;
			}
			catch { }

			grid.ItemsSource = _data.GetData().DefaultView;
			PreviewKeyDown += (s, e) =>
			{
				// Escape inside a TextBox is left to that editor, so it does not close the window
				// mid-edit.
				if (e.Key == Key.Escape && !(Keyboard.FocusedElement is TextBox))
				{
					e.Handled = true;
					Close();
				}
			};

			SaveRequested += new Action(Save);
			AddRequested += new Action(Add);
		}

		// Opent de html-schermformulierenlijst; geeft true terug wanneer er opgeslagen werd.
		public static bool Open(Window aOwner, ConnectedUser aUser)
		{
			HtmlTemplateWindow lView;
			try
			{
				lView = new HtmlTemplateWindow(aOwner, aUser);
			}
			catch (Exception e)
			{
				MessageDialog.Warn(aOwner, e.Message);
				return false;
			}
			lView.ShowDialog();
			return lView.Saved;
		}

		// Een in bewerking zijnde cel / rij vastleggen.
		private void CommitEdits()
		{
			(Keyboard.FocusedElement as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
			// The cell and then the row are committed, so the DataRowView leaves edit mode before
			// the table is read.
			grid.CommitEdit(DataGridEditingUnit.Cell, true);
			grid.CommitEdit(DataGridEditingUnit.Row, true);
		}

		private void Save_Click(object sender, RoutedEventArgs e) { Save(); }

		private void Cancel_Click(object sender, RoutedEventArgs e) { Close(); }

		private void Add_Click(object sender, RoutedEventArgs e) { Add(); }

		private void Save()
		{
			CommitEdits();
			try
			{
				_data.Update(_user.CurrentEmployee?.FullName ?? "");
			}
			catch (Exception e)
			{
				DebugLog.Warn("html: opslaan: " + e, "Member");
				MessageDialog.Warn(this, e.Message);
				return;
			}
			// Saved is set only after Update succeeds; on failure the window stays open.
			Saved = true;
			Close();
		}

		private void Add()
		{
			try
			{
				CommitEdits();
				_data.AddNew();
				DataView lView = _data.GetData().DefaultView;
				// The new row is taken to be the last row of the view.
				if (lView.Count == 0)
					return;
				DataRowView lNew = lView[lView.Count - 1];
				grid.SelectedItem = lNew;
				grid.ScrollIntoView(lNew);
				// Background priority lets the grid create the row container first; if there is
				// still no container, no focus is set.
				Dispatcher.BeginInvoke(new Action(() => FirstTextBox(grid.ItemContainerGenerator.ContainerFromItem(lNew) as DataGridRow)?.Focus()), System.Windows.Threading.DispatcherPriority.Background);
			}
			catch (Exception e)
			{
				DebugLog.Warn("html: toevoegen: " + e, "Member");
				MessageDialog.Warn(this, e.Message);
			}
		}

		/// <summary>
		/// Searches depth first and returns the first visible TextBox, or null when there is none.
		/// </summary>
		private static TextBox FirstTextBox(DependencyObject aRoot)
		{
			if (aRoot == null)
				return null;
			for (int lIndex = 0; lIndex < VisualTreeHelper.GetChildrenCount(aRoot); lIndex++)
			{
				DependencyObject lChild = VisualTreeHelper.GetChild(aRoot, lIndex);
				if (lChild is TextBox lTextBox && lTextBox.IsVisible)
					return lTextBox;
				TextBox lDescendant = FirstTextBox(lChild);
				if (lDescendant != null)
					return lDescendant;
			}
			return null;
		}
	}
}
