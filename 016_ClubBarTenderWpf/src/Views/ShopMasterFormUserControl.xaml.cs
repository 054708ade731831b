using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.ViewsModel;

namespace Club_BarTender_Wpf.Views
{
    /// <summary>
    /// Waits for the ShopMaster terminal to receive the amount sent to it.
    /// </summary>
    public partial class ShopMasterFormUserControl : BaseUserControl
    {
        public ShopMasterFormUserControl(string aDescription, decimal aAmount, Member aMember)
        {
            InitializeComponent();
            DataContext = new ShopMasterFormUserControlViewModel(aDescription, aAmount, aMember, this);
        }
    }
}
