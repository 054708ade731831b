using Club_BarTender_Wpf.ViewsModel;

namespace Club_BarTender_Wpf.Views
{
    /// <summary>
    /// A message popup: a text with OK/close buttons, or the amounts due, received and returned.
    /// </summary>
    public partial class MessageFormUserControl : BaseUserControl
    {
        public MessageFormUserControl(string aDescription, bool aOnlyOk = false, object buttonType = null, bool copyIcon = false)
        {
            InitializeComponent();
            DataContext = new MessageFormUserControlViewModel(aDescription, aOnlyOk, buttonType, copyIcon);
        }

        public MessageFormUserControl(string aDescription, string a1stText, string a2ndText, string a3ndText, string a11stText, string a12ndText, string a13ndText)
        {
            InitializeComponent();
            DataContext = new MessageFormUserControlViewModel(aDescription, a1stText, a2ndText, a3ndText, a11stText, a12ndText, a13ndText, this);
        }
    }
}
