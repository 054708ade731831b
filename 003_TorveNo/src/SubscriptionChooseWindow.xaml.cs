/*
 * Shows a modal grid of a member's subscription rows and returns the PaySequence of the picked
 * row. Choose builds the window, and the constructor splits the caller's title into a question and
 * a member name for the header. Select, or a double-click on a row, stores the sequence and closes
 * with DialogResult true. Escape and Cancel close with false, which Choose turns into null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo {

  //Pick one running subscription when prolonging without naming one.
  public partial class SubscriptionChooseWindow : ConfigWindow {

    private int? _chosen;

    /// <summary>
    /// A non-zero decimal is formatted through Money; zero, null or any non-decimal value shows a
    /// dash.
    /// </summary>
    public static readonly IValueConverter MoneyOrDash = new DocFuncConverter(v => (v is decimal && (decimal)v != 0m) ? (object)MemberInvoiceRowVm.Money((decimal)v) : (object)"-");
    /// <summary>
    /// Amounts up to half a cent count as not positive, so 0.004 gives false and 0.01 gives true.
    /// </summary>
    public static readonly IValueConverter IsPositive = new DocFuncConverter(v => v is decimal && (decimal)v > 0.005m);

    private SubscriptionChooseWindow(Window aOwner, string aTitle, List<MemberSubRowVm> aRows) {
      InitializeComponent();
      // An owner that is not visible is not used; the window then centres on the screen.
      if (aOwner != null && aOwner.IsVisible) Owner = aOwner; else WindowStartupLocation = WindowStartupLocation.CenterScreen;
      Present(aTitle, aRows);
      PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; DialogResult = false; } };
    }

    //The caller title is the question followed by the member in [].
    private void Present(string aTitle, List<MemberSubRowVm> aRows) {
      string lQuestion = aTitle ?? string.Empty;
      string lMember = string.Empty;
      // For "Prolong? [A B]", the bracket index is found, the substring drops " [" and the closing
      // "]" to give "A B", and the question becomes "Prolong?". A bracket at index 0, or a title
      // without a final "]", keeps the whole title as the question.
      int lBracket = lQuestion.LastIndexOf(" [", StringComparison.Ordinal);
      if (lBracket > 0 && lQuestion.EndsWith("]")) {
        lMember = lQuestion.Substring(lBracket + 2, lQuestion.Length - lBracket - 3).Trim();
        lQuestion = lQuestion.Substring(0, lBracket).Trim();
      }
      int lMemberId = 0;
      // The member id comes from the first row that has a Line; when there is no such row, or the
      // lookup throws, the id is 0.
      try { lMemberId = aRows.FirstOrDefault(r => r.Line != null)?.Line.MemberId ?? 0; } catch { }
      Title = MemberHeader.WindowTitle(lQuestion, lMember);
      hdr.FullName = lMember;
      hdr.MemberId = lMemberId;
      hdr.Visibility = lMember.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
      lblQuestion.Text = lQuestion;
      grid.ItemsSource = aRows;
      // The first row is preselected so Select works at once; an empty list leaves nothing
      // selected, and Select then does nothing.
      grid.SelectedItem = aRows.FirstOrDefault();
    }

    private void Select_Click(object sender, RoutedEventArgs e) {
      MemberSubRowVm lRow = grid.SelectedItem as MemberSubRowVm;
      if (lRow == null) return;
      _chosen = lRow.PaySequence;
      DialogResult = true;
    }

    private void Grid_DoubleClick(object sender, MouseButtonEventArgs e) {
      // Only a double-click whose source has a row as its data context selects; a double-click on
      // anything else is ignored.
      if (((e.OriginalSource as FrameworkElement)?.DataContext as MemberSubRowVm) != null) Select_Click(sender, e);
    }

    private void Cancel_Click(object sender, RoutedEventArgs e) { DialogResult = false; }

    //The chosen PaySequence, or null when cancelled.
    public static int? Choose(Window aOwner, string aTitle, List<MemberSubRowVm> aRows) {
      SubscriptionChooseWindow lWindow = new SubscriptionChooseWindow(aOwner, aTitle, aRows);
      // Any way of closing other than Select returns null.
      if (lWindow.ShowDialog() != true) return null;
      return lWindow._chosen;
    }
  }
}
