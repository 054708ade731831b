using Club_BarTender_Wpf.ViewsModel;
using System.Windows.Controls;

namespace Club_BarTender_Wpf.Views
{
    /// <summary>
    /// One tab of article tiles. The group's own grid is kept as the cached layout while a search
    /// result is shown in its place.
    /// </summary>
    public partial class SalePage : Page
    {
        public Grid cachedLayout;
        public bool isCachedRequired;

        public SalePage() : this(null)
        {
        }

        public SalePage(Grid groupGrid)
        {
            InitializeComponent();
            DataContext = new SaleViewModel();
            cachedLayout = groupGrid;
            SetPosItems(groupGrid);
        }

        public void SetPosItems(Grid grid)
        {
            if (grid == cachedLayout)
            {
                isCachedRequired = false;
            }
            PosItemsHost.Content = null;
            PosItemsHost.Content = grid;
        }
    }
}
