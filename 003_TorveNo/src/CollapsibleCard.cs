/*
 * An Expander that starts open and, when PersistKey is set, remembers per key whether the user
 * collapsed it. On the first Loaded event it reads the stored flag from the application's
 * ClientSettings and collapses if that flag is true. After that, each expand or collapse writes
 * the new state back through a dispatcher callback. The _restored flag sets the order: nothing is
 * saved until the restore has run, so state set before loading is never written. The
 * header-related dependency properties hold values for the control's style and have no logic in
 * this class.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TorveNo;

public class CollapsibleCard : Expander
{
   public static readonly DependencyProperty HeaderRightProperty =
      DependencyProperty.Register("HeaderRight", typeof(object), typeof(CollapsibleCard));

   public static readonly DependencyProperty SummaryProperty =
      DependencyProperty.Register("Summary", typeof(object), typeof(CollapsibleCard));

   public static readonly DependencyProperty PersistKeyProperty =
      DependencyProperty.Register("PersistKey", typeof(string), typeof(CollapsibleCard));

   public static readonly DependencyProperty HeaderDividerProperty =
      DependencyProperty.Register("HeaderDivider", typeof(bool), typeof(CollapsibleCard));
   public static readonly DependencyProperty HeaderHeightProperty = DependencyProperty.Register(
      "HeaderHeight",
      typeof(double),
      typeof(CollapsibleCard),
      new PropertyMetadata(30d));
   public static readonly DependencyProperty HeaderFontSizeProperty = DependencyProperty.Register(
      "HeaderFontSize",
      typeof(double),
      typeof(CollapsibleCard),
      new PropertyMetadata(13d));
   public static readonly DependencyProperty HeaderFontWeightProperty = DependencyProperty.Register(
      "HeaderFontWeight",
      typeof(FontWeight),
      typeof(CollapsibleCard),
      new PropertyMetadata(FontWeights.SemiBold));
   public static readonly DependencyProperty ChevronMarginProperty = DependencyProperty.Register(
      "ChevronMargin",
      typeof(Thickness),
      typeof(CollapsibleCard),
      new PropertyMetadata(new Thickness(5, 1, 0, 0)));
   public double HeaderHeight { get => (double) GetValue(HeaderHeightProperty); set => SetValue(HeaderHeightProperty, value); }
   public double HeaderFontSize { get => (double) GetValue(HeaderFontSizeProperty); set => SetValue(HeaderFontSizeProperty, value); }
   public System.Windows.FontWeight HeaderFontWeight { get => (System.Windows.FontWeight) GetValue(HeaderFontWeightProperty); set => SetValue(HeaderFontWeightProperty, value); }
   public System.Windows.Thickness ChevronMargin { get => (System.Windows.Thickness) GetValue(ChevronMarginProperty); set => SetValue(ChevronMarginProperty, value); }

   public object HeaderRight
   {
      get => GetValue(HeaderRightProperty);
      set => SetValue(HeaderRightProperty, value);
   }

   public object Summary
   {
      get => GetValue(SummaryProperty);
      set => SetValue(SummaryProperty, value);
   }

   public string PersistKey
   {
      get => (string) GetValue(PersistKeyProperty);
      set => SetValue(PersistKeyProperty, value);
   }

   public bool HeaderDivider
   {
      get => (bool) GetValue(HeaderDividerProperty);
      set => SetValue(HeaderDividerProperty, value);
   }

   static CollapsibleCard()
   {
      // The style key override makes WPF look for a style keyed on CollapsibleCard instead of the
      // Expander style. The IsExpanded override makes each card open by default unless XAML or
      // Restore changes it.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(CollapsibleCard), new FrameworkPropertyMetadata(typeof(CollapsibleCard)));
      // Standaard is de kaart open — de gebruiker kan hem inklappen
      IsExpandedProperty.OverrideMetadata(typeof(CollapsibleCard), new FrameworkPropertyMetadata(true));
   }

   /// <summary>
   /// Set the first time Restore runs. It blocks a second restore when Loaded fires again, which
   /// WPF does when the card is re-added to the tree. It also blocks Persist until that first
   /// restore has happened.
   /// </summary>
   private bool _restored;

   public CollapsibleCard()
   {
      Loaded += (s, e) => Restore();
   }

   public static readonly DependencyProperty FilterBadgeProperty =
      DependencyProperty.Register("FilterBadge", typeof(string), typeof(CollapsibleCard));

   public string FilterBadge
   {
      get => (string) GetValue(FilterBadgeProperty);
      set => SetValue(FilterBadgeProperty, value);
   }

   /// <summary>
   /// Null when the running application is not App or has no ClientSettings. Restore and Persist
   /// then do nothing, because their calls are null-conditional.
   /// </summary>
   private static Drabezo.TorveNo.Logon.ClientSettings Settings => (Application.Current as App)?.ClientSettings;

   private void Restore()
   {
      if (_restored) return;
      _restored = true;
      // _restored is already true here, so a card without a key still skips persisting later
      // through the key check in Persist.
      if (string.IsNullOrEmpty(PersistKey)) return;
      try
      {
         // Only a stored true collapses the card; false or null keeps the default open state.
         // Collapsing here raises OnCollapsed, and since _restored is already set, Persist writes
         // the same collapsed value back. Exceptions from reading are swallowed so loading goes
         // on.
         if (Settings?.GetPanelCollapsed(PersistKey) == true)
            IsExpanded = false;
      }
      catch { }
   }

   protected override void OnExpanded()
   {
      base.OnExpanded();
      Persist();
   }

   protected override void OnCollapsed()
   {
      base.OnCollapsed();
      Persist();
   }

   private void Persist()
   {
      // Key and state are copied now, so the deferred write stores the state as it was at this
      // toggle even if the card changes again before the callback runs. Write errors are
      // swallowed.
      if (!_restored || string.IsNullOrEmpty(PersistKey)) return;
      bool lCollapsed = !IsExpanded;
      string lKey = PersistKey;
      // Uitstellen: niet opslaan tijdens het openen/sluiten zelf, maar op de achtergrond
      Dispatcher.BeginInvoke(new Action(() =>
      {
         try { Settings?.SetPanelCollapsed(lKey, lCollapsed); } catch { }
      }), System.Windows.Threading.DispatcherPriority.Background);
   }
}
