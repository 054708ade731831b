/*
 * Turns a Border into a segmented tray of buttons through attached properties. Setting Enabled on
 * a Border hooks its Loaded and SizeChanged events. Each time one of these fires, Apply collects
 * the buttons inside the tray, gives each the "ToolGroupSegment" template and a fixed size, and
 * then orders the visible buttons from left to right. It then sets dividers and corner radii, so
 * that only the outer ends of the group are rounded. Buttons use Compact and Dense to choose their
 * sizes. The Corner value is written to each button for whatever template reads it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.IconPacks;

namespace TorveNo;

/// <summary>
/// Wijst aan een groep naast elkaar geplaatste knoppen een segmentvorm toe. Het sjabloon en de randkleuren worden
/// dynamisch geladen.</summary>
internal static class ToolGroupSegments
{
   public const double TrayHeight = 34;
   /// <summary>Vierkante grootte van een ordinaire groepknop zonder extra inhoudelijke breedte.</summary>
   private const double SegmentSize = 34;
   private const double IconSize = 16;
   private const double InnerRadius = 6;
   private const double CompactWidth = 24;
   private const double CompactIcon = 13;
   /// <summary>Hoogte van een paneelhulpmiddel in dicht werkmodus.</summary>
   private const double DenseSize = 30;
   private const double DenseIcon = 14;
   /// <summary>
   /// Only acts on a Border. On any other element the change handler does nothing.
   /// </summary>
   public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
      "Enabled", typeof(bool), typeof(ToolGroupSegments), new PropertyMetadata(false, EnabledChanged));
   /// <summary>
   /// Apply writes this onto each visible button. Nothing in this class reads it back.
   /// </summary>
   public static readonly DependencyProperty CornerProperty = DependencyProperty.RegisterAttached(
      "Corner", typeof(CornerRadius), typeof(ToolGroupSegments), new PropertyMetadata(default(CornerRadius)));
   public static readonly DependencyProperty CompactProperty = DependencyProperty.RegisterAttached(
      "Compact", typeof(bool), typeof(ToolGroupSegments), new PropertyMetadata(false));
   public static readonly DependencyProperty PrimaryProperty = DependencyProperty.RegisterAttached(
      "Primary", typeof(bool), typeof(ToolGroupSegments), new PropertyMetadata(false));
   /// <summary>Dichtere vaste hoogte voor werkpanelen.</summary>
   public static readonly DependencyProperty DenseProperty = DependencyProperty.RegisterAttached(
      "Dense", typeof(bool), typeof(ToolGroupSegments), new PropertyMetadata(false));

   public static bool GetEnabled(DependencyObject d)
   {
      return (bool)d.GetValue(EnabledProperty);
   }

   public static void SetEnabled(DependencyObject d, bool value)
   {
      d.SetValue(EnabledProperty, value);
   }

   public static CornerRadius GetCorner(DependencyObject d)
   {
      return (CornerRadius)d.GetValue(CornerProperty);
   }

   public static void SetCorner(DependencyObject d, CornerRadius value)
   {
      d.SetValue(CornerProperty, value);
   }

   public static bool GetCompact(DependencyObject d)
   {
      return (bool)d.GetValue(CompactProperty);
   }

   public static void SetCompact(DependencyObject d, bool value)
   {
      d.SetValue(CompactProperty, value);
   }

   public static bool GetPrimary(DependencyObject d)
   {
      return (bool)d.GetValue(PrimaryProperty);
   }

   public static void SetPrimary(DependencyObject d, bool value)
   {
      d.SetValue(PrimaryProperty, value);
   }

   public static bool GetDense(DependencyObject d)
   {
      return (bool)d.GetValue(DenseProperty);
   }

   public static void SetDense(DependencyObject d, bool value)
   {
      d.SetValue(DenseProperty, value);
   }

   private static void EnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
      // Non-Border elements are ignored, even when Enabled is set on them.
      if (d is not Border tray)
         return;

      // Unsubscribes first, so that setting true more than once never attaches the handlers twice,
      // and setting false leaves them detached.
      tray.Loaded -= Tray_Changed;
      tray.SizeChanged -= Tray_Changed;
      if (!(bool)e.NewValue)
         return;

      tray.Loaded += Tray_Changed;
      tray.SizeChanged += Tray_Changed;
   }

   private static void Tray_Changed(object sender, RoutedEventArgs e)
   {
      // The cast holds because only Borders are ever subscribed.
      Apply((Border)sender);
   }

   private static void Apply(Border aTray)
   {
      // If the template resource cannot be found, nothing in the tray is changed.
      if (aTray.TryFindResource("ToolGroupSegment") is not ControlTemplate template)
         return;

      var dense = GetDense(aTray);
      if (dense)
      {
         // Only dense trays get a fixed height, here 30. Other trays keep their own height.
         Set(aTray, FrameworkElement.HeightProperty, DenseSize);
         // A binding or resource reference already set locally is an Expression and is kept.
         // Otherwise the brush follows the "Border" resource.
         if (aTray.ReadLocalValue(Border.BorderBrushProperty) is not Expression)
            aTray.SetResourceReference(Border.BorderBrushProperty, "Border");
      }

      var buttons = new List<Button>();
      Collect(aTray, buttons);
      foreach (Button lButton in buttons)
         Shape(lButton, template, dense);

      // Only visible buttons take part, sorted by their x position within the tray, so collapsed
      // buttons never become first or last, and the on-screen order wins over the order in the
      // tree.
      var sichtbaar = buttons.Where(x => x.IsVisible).OrderBy(x => x.TranslatePoint(new Point(), aTray).X).ToList();
      for (int i = 0; i < sichtbaar.Count; i++)
      {
         bool first = i == 0;
         bool last = i == sichtbaar.Count - 1;
         // The first button has no border, and each later button gets a 1-pixel left divider.
         Set(sichtbaar[i], Control.BorderThicknessProperty, first ? new Thickness(0) : new Thickness(1, 0, 0, 0));
         // CornerRadius runs top-left, top-right, bottom-right, bottom-left. The first button
         // rounds its left corners and the last its right corners, and a lone button rounds all
         // four with radius 6.
         Set(sichtbaar[i], CornerProperty,
            new CornerRadius(first ? InnerRadius : 0, last ? InnerRadius : 0, last ? InnerRadius : 0, first ? InnerRadius : 0));
      }
   }

   /// <summary>
   /// Walks the visual tree depth first, so it only finds buttons once the tree has been built,
   /// which the Loaded hook ensures.
   /// </summary>
   private static void Collect(DependencyObject aParent, List<Button> aButtons)
   {
      int count = VisualTreeHelper.GetChildrenCount(aParent);
      for (int i = 0; i < count; i++)
      {
         DependencyObject child = VisualTreeHelper.GetChild(aParent, i);
         // The search stops at a button, so buttons nested inside buttons are not collected.
         if (child is Button button)
         {
            aButtons.Add(button);
            continue;
         }
         // A nested Border with Enabled set is its own tray. Skipping it keeps its buttons out of
         // this group's first/last ordering.
         if (child is Border b && GetEnabled(b))
            continue;
         Collect(child, aButtons);
      }
   }

   private static void Shape(Button b, ControlTemplate aTemplate, bool aDense)
   {
      // The template is swapped and the border brush is linked only once. Later runs find the same
      // template and skip this step.
      if (!ReferenceEquals(b.Template, aTemplate))
      {
         b.Template = aTemplate;
         b.SetResourceReference(Control.BorderBrushProperty, aDense ? "Border" : "ExeFlatBorder");
      }

      var iconOnly = !HasText(b.Content);
      var compact = GetCompact(b);
      // Example: in a dense tray an icon-only button gets height 28 and width 30. A button with
      // text gets width NaN (auto), a minimum of 30 and 12-pixel side padding.
      var size = aDense ? DenseSize : SegmentSize;
      var icon = compact ? CompactIcon : aDense ? DenseIcon : IconSize;
      Set(b, FrameworkElement.HeightProperty, size - 2);
      Set(b, FrameworkElement.MarginProperty, new Thickness());
      Set(b, FrameworkElement.MinWidthProperty, compact ? (double)CompactWidth : size);
      // Compact takes precedence: width 24 and a 13-pixel icon, whether or not the button has
      // text.
      Set(b, FrameworkElement.WidthProperty, compact ? CompactWidth : iconOnly ? size : double.NaN);
      Set(b, Control.PaddingProperty, iconOnly || compact ? new Thickness() : new Thickness(12, 0, 12, 0));
      Set(b, FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
      // Icons are resized only when the icon is the button's direct content. Icons inside panels
      // keep their size.
      if (b.Content is PackIconLucide lIcon)
      {
         Set(lIcon, FrameworkElement.WidthProperty, icon);
         Set(lIcon, FrameworkElement.HeightProperty, icon);
         Set(lIcon, FrameworkElement.MarginProperty, new Thickness());
      }
   }

   /// <summary>
   /// Recurses through containers and reports whether any visible text is present.
   /// </summary>
   private static bool HasText(object aContent)
   {
      if (aContent == null)
         return false;

      if (aContent is string text)
         return !string.IsNullOrWhiteSpace(text);
      if (aContent is TextBlock block)
         return block.Visibility != Visibility.Collapsed && !string.IsNullOrWhiteSpace(block.Text);
      // A panel counts as text if at least one of its children does.
      if (aContent is Panel panel)
         return panel.Children.Cast<object>().Any(HasText);
      if (aContent is Decorator decorator)
         return HasText(decorator.Child);
      if (aContent is ContentControl content)
         return HasText(content.Content);
      if (aContent is PackIconLucide)
         return false;
      if (aContent is System.Windows.Controls.Image)
         return false;

      // Any other content type counts as text, so such a button gets an automatic width and
      // padding.
      return true;
   }

   /// <summary>
   /// Apply runs on every SizeChanged event. Skipping equal values means a repeated run does not
   /// write its own results again, such as the tray height, which itself affects the size.
   /// </summary>
   private static void Set(DependencyObject d, DependencyProperty p, object aValue)
   {
   // Zet alleen als de waarde veranderd is.
      if (!Equals(d.GetValue(p), aValue))
         d.SetValue(p, aValue);
   }
}
