using Club_BarTender_Wpf.ViewsModel;

namespace Club_BarTender_Wpf.Views
{
    /// <summary>
    /// Waits for the Mollie card terminal to pay the amount sent to it.
    /// </summary>
    public partial class MollieMessageFormUserControl : BaseUserControl
    {
        public MollieMessageFormUserControl(int aMemberId, double aAmount, string aText)
        {
            InitializeComponent();
            DataContext = new MollieMessageFormUserControlViewModel(aMemberId, aAmount, aText, this);
        }
    }
}
