using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubMaintenance
{
    /// <summary>
    /// The change history of the parameters (General.STPARAMETERHISTORY), newest first, filtered
    /// on the parameter name or a value.
    /// </summary>
    public partial class ParameterHistoryWindow : Window
    {
        private ICollectionView _view;

        public ParameterHistoryWindow(ConnectedUser aUser)
        {
            InitializeComponent();
            try
            {
                var lItems = aUser.Parameters.GetHistory().OrderByDescending(h => h.CreatedOn).ToList();
                _view = CollectionViewSource.GetDefaultView(lItems);
                _view.Filter = Matches;
                grid.ItemsSource = _view;
            }
            catch (Exception ex)
            {
                (Application.Current as App)?.LogException(ex);
                MessageDialog.Warn(this, T.Get("lblError"), ex.Message);
            }
            UpdateCount();
        }

        private bool Matches(object aItem)
        {
            string lFilter = txtFilter.Text.Trim();
            if (lFilter.Length == 0 || !(aItem is ParameterHistoryItem lItem)) return true;
            return Contains(lItem.Name, lFilter) || Contains(lItem.OldValue, lFilter) || Contains(lItem.NewValue, lFilter);
        }

        private static bool Contains(string aText, string aPart) =>
            aText != null && aText.IndexOf(aPart, StringComparison.OrdinalIgnoreCase) >= 0;

        private void Filter_TextChanged(object sender, TextChangedEventArgs e)
        {
            _view?.Refresh();
            UpdateCount();
        }

        private void UpdateCount()
        {
            lblCount.Text = T.Get("msgRecordsFound", _view?.Cast<object>().Count() ?? 0);
        }
    }
}
