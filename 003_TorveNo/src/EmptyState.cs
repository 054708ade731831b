/*
 * Holds the values for an empty-state display as dependency properties, so that a style or binding
 * can read them: an icon kind, a title, a short text, an action of any type and two switches. The
 * class has no rendering code, so how these values appear depends on the style applied to the
 * control. In XAML, element content goes into Action because of the ContentProperty attribute.
 * Create sets the same four values from code.
 */
using MahApps.Metro.IconPacks;
using System.Windows;
using System.Windows.Controls;

namespace TorveNo
{
   /// <summary>Controle voor de leegstandsvoorstelling: pictogram (optioneel), titel, korte tekst en
   /// eventuele actieknop. Neemt standaard geen focus.</summary>
   [System.Windows.Markup.ContentProperty(nameof(Action))]
   public class EmptyState : Control
   {
      /// <summary>
      /// When no icon is set, the default is SearchX.
      /// </summary>
      public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
         nameof(Icon), typeof(PackIconLucideKind), typeof(EmptyState),
         new PropertyMetadata(PackIconLucideKind.SearchX));

      public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
         nameof(Title), typeof(string), typeof(EmptyState));

      public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
         nameof(Text), typeof(string), typeof(EmptyState));

      /// <summary>
      /// Typed as object so it can hold a button, text or any other content. Child content in XAML
      /// is assigned here.
      /// </summary>
      public static readonly DependencyProperty ActionProperty = DependencyProperty.Register(
         nameof(Action), typeof(object), typeof(EmptyState));

      /// <summary>
      /// Defaults to true, so the icon is shown unless an instance turns it off.
      /// </summary>
      public static readonly DependencyProperty ShowIconProperty = DependencyProperty.Register(
         nameof(ShowIcon), typeof(bool), typeof(EmptyState), new PropertyMetadata(true));

      /// <summary>
      /// Defaults to false. Nothing in this class reads it, so its effect depends on the style.
      /// </summary>
      public static readonly DependencyProperty CompactProperty = DependencyProperty.Register(
         nameof(Compact), typeof(bool), typeof(EmptyState), new PropertyMetadata(false));

      static EmptyState()
      {
         // Overrides the Focusable default for this type only, so the control cannot take keyboard
         // focus unless an instance sets it back. Child elements such as an action button keep
         // their own focus behaviour.
         FocusableProperty.OverrideMetadata(typeof(EmptyState), new FrameworkPropertyMetadata(false));
      }

      public PackIconLucideKind Icon
      {
         get => (PackIconLucideKind)GetValue(IconProperty);
         set => SetValue(IconProperty, value);
      }

      public string Title
      {
         get => (string)GetValue(TitleProperty);
         set => SetValue(TitleProperty, value);
      }

      public string Text
      {
         get => (string)GetValue(TextProperty);
         set => SetValue(TextProperty, value);
      }

      public object Action
      {
         get => GetValue(ActionProperty);
         set => SetValue(ActionProperty, value);
      }

      public bool Compact
      {
         get => (bool)GetValue(CompactProperty);
         set => SetValue(CompactProperty, value);
      }

      /// <summary>Of het pictogram wordt weergegeven. Standaard ja.</summary>
      public bool ShowIcon
      {
         get => (bool)GetValue(ShowIconProperty);
         set => SetValue(ShowIconProperty, value);
      }

      /// <summary>Maakt een leegstandsvoorstelling met pictogram, titel en optioneel tekst en actie.</summary>
      public static EmptyState Create(PackIconLucideKind aIcon, string aTitle, string aText = null, object aAction = null)
      {
         // Text and Action stay null when they are omitted, and ShowIcon and Compact keep their
         // registered defaults.
         return new EmptyState { Icon = aIcon, Title = aTitle, Text = aText, Action = aAction };
      }
   }
}
