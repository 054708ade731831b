/*
 * Offers other subscription lines as tickable choices during a suspension and returns the ticked
 * ones. SuspendAlsoChoice raises a change notification for IsChecked, so the list's checkboxes and
 * the choice objects stay in step. The window itself only binds the list and closes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TorveNo {
  //Ask which other nominal subscriptions follow a suspension. Mirrors SubOptionChoice.
  public class SuspendAlsoChoice : ObservableObject {

    public Drabezo.TorveNo.BusinessLayer.MemberSubscription Line { get; set; }
    public string Text { get; set; }
    public string Extra { get; set; }

    private bool _checked;
    public bool IsChecked { get { return _checked; } set { Set(ref _checked, value); } }

  }

  public partial class SuspendAlsoWindow : ConfigWindow {

    private SuspendAlsoWindow(Window aOwner, List<SuspendAlsoChoice> aChoices) {
      InitializeComponent();
      // An owner that is not visible is not used; the window then centres on the screen.
      if (aOwner != null && aOwner.IsVisible) Owner = aOwner; else WindowStartupLocation = WindowStartupLocation.CenterScreen;
      lstLines.ItemsSource = aChoices;
      PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; DialogResult = false; } };
    }

    private void Ok_Click(object sender, RoutedEventArgs e) { DialogResult = true; }

    private void Cancel_Click(object sender, RoutedEventArgs e) { DialogResult = false; }

    //Returns the ticked nominal subscriptions (each is suspended too), or an empty list when cancelled.
    public static List<SuspendAlsoChoice> Choose(Window aOwner, List<SuspendAlsoChoice> aChoices) {
      SuspendAlsoWindow lWindow = new SuspendAlsoWindow(aOwner, aChoices);
      // A caller cannot tell a cancel from an OK with nothing ticked, because both return an empty
      // list.
      if (lWindow.ShowDialog() != true) return new List<SuspendAlsoChoice>();
      // The returned items are the same choice objects that were passed in, filtered on their
      // IsChecked flag.
      return aChoices.Where(c => c.IsChecked).ToList();
    }

  }

}
