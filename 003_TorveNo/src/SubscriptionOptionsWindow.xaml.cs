using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DL = Drabezo.TorveNo.DataLayer;

namespace TorveNo {
  //Lets the user tick the options of a subscription. None clears every option and confirms.
  public partial class SubscriptionOptionsWindow : ConfigWindow {

    private readonly List<SubOptionChoice> _choices;
    private bool _applying;
    private bool _ready;

    private SubscriptionOptionsWindow(Window aOwner, List<SubOptionChoice> aChoices) {
      InitializeComponent();
      if (aOwner != null && aOwner.IsVisible) Owner = aOwner; else WindowStartupLocation = WindowStartupLocation.CenterScreen;
      _choices = aChoices;
      lstOptions.ItemsSource = aChoices;
      // With no options only the message and Cancel remain, so the dialog can only be cancelled.
      bool lNone = aChoices.Count == 0;
      lblNone.Visibility = lNone ? Visibility.Visible : Visibility.Collapsed;
      btnOk.Visibility = lNone ? Visibility.Collapsed : Visibility.Visible;
      btnNone.Visibility = btnOk.Visibility;
      PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; DialogResult = false; } };
      //Only once on screen: while initializing, SelectionChanged can still fire with a zero
      //effect because the event args only start to report the net change then.
      ContentRendered += (s, e) => _ready = true;
    }

    //Ticking an exclusive option clears and disables every other option.
    private void Options_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      // _applying stops the changes made below from re-entering this handler through the
      // IsSelected binding.
      if (_applying || !_ready) return;
      // Both added and removed items matter: unticking an exclusive option must re-enable the
      // rest.
      var lChanged = e.AddedItems.OfType<SubOptionChoice>().Concat(e.RemovedItems.OfType<SubOptionChoice>());
      List<SubOptionChoice> lExclusive = lChanged.Where(c => c.Exclusive).ToList();
      if (lExclusive.Count == 0) return;
      _applying = true;
      try {
        foreach (SubOptionChoice lChosen in lExclusive)
          foreach (SubOptionChoice lOpt in _choices.Where(o => o != lChosen))
            if (lChosen.IsChecked) {
              // Clearing IsChecked also deselects the item through the two-way IsSelected binding.
              lOpt.IsChecked = false; lOpt.IsEnabled = false;
            } else {
              //The exclusive option was unticked: the others become available again, unless blocked.
              lOpt.IsEnabled = !lOpt.Blocked;
            }
      } finally {
        _applying = false;
      }
    }

    private void Ok_Click(object sender, RoutedEventArgs e) { DialogResult = true; }

    private void None_Click(object sender, RoutedEventArgs e) {
      _applying = true;
      // Every option is cleared under _applying so no exclusive handling runs; blocked ones stay
      // disabled.
      try { foreach (SubOptionChoice lOpt in _choices) { lOpt.IsChecked = false; lOpt.IsEnabled = !lOpt.Blocked; } } finally { _applying = false; }
      DialogResult = true;
    }

    private void Cancel_Click(object sender, RoutedEventArgs e) { DialogResult = false; }

    public static List<SubOptionChoice> Choose(Window aOwner, List<SubOptionChoice> aChoices) {
      SubscriptionOptionsWindow lWindow = new SubscriptionOptionsWindow(aOwner, aChoices);
      // Null means cancelled; an empty list means confirmed with no option ticked, as None does.
      if (lWindow.ShowDialog() != true) return null;
      return aChoices.Where(c => c.IsChecked).ToList();
    }
  }
}
