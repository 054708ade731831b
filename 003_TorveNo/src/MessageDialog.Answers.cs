using System.Windows;

// The desktop uses the maintenance program's MessageDialog (linked from 007); this part adds the
// question with the caller's own answers that only the desktop asks.

namespace ClubMaintenance
{
    public partial class MessageDialog
    {
        /// <summary>
        /// A question with up to two answers and a last, cancelling one. Gives 1 for the first
        /// answer, 2 for the second (when given) and 0 for the last one or a closed dialog.
        /// </summary>
        public static int AskAnswers(Window aOwner, string aTitle, string aText, string aFirst, string aSecond, string aLast)
        {
            MessageDialog lDialog = new MessageDialog(aOwner, aTitle, aText, true, false);
            lDialog.card.Width = double.NaN;
            lDialog.card.MinWidth = 400;
            lDialog.lblText.MaxWidth = 520;
            lDialog.btnYes.Content = aFirst;
            lDialog.btnNo.Content = aSecond;
            lDialog.btnNo.Visibility = string.IsNullOrEmpty(aSecond) ? Visibility.Collapsed : Visibility.Visible;
            lDialog.btnNo.IsCancel = false;
            lDialog.btnCancel.Content = aLast;
            lDialog.btnCancel.Visibility = Visibility.Visible;
            lDialog.btnCancel.IsCancel = true;
            bool? lResult = lDialog.ShowDialog();
            if (lDialog._cancelled || !lResult.HasValue) return 0;
            return lResult.Value ? 1 : 2;
        }
    }
}
