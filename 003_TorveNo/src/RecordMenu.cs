using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TorveNo
{
   /// <summary>
   /// Helpers for the drop-down menu behind a record card action: builds the menu items
   /// (icon, translated label, click, enabled) and opens a menu beneath its button.
   /// </summary>
   internal static class RecordMenu
   {
      public static FrameworkElement Icon (string aIcon)
      {
         // Menu icons are built at a fixed 15-unit size.
         return AppIcons.Element(aIcon, 15.0d);
      }

      public static MenuItem Item (string aKey, string aFallback, string aIcon, Action aClick, bool aEnabled = true)
      {
         // The label is the translation of aKey, with aFallback when T.Or returns no translation
         // for it.
         MenuItem lItem = new MenuItem {Header = T.Or(aKey, aFallback), IsEnabled = aEnabled};
         // A null icon name leaves the item without an icon.
         lItem.Icon = (aIcon == null) ? null : Icon(aIcon);
         lItem.Click += (s, a) => { aClick(); };
         return lItem;
      }

      /// <summary>
      /// Opens a context menu beneath an action button; a menu without items stays closed.
      /// </summary>
      public static void Drop (FrameworkElement aTarget, ContextMenu aMenu)
      {
         aMenu.PlacementTarget = aTarget;
         aMenu.Placement = PlacementMode.Bottom;
         // WPF would open an empty menu as a bare frame, so a menu with no items is kept closed.
         aMenu.IsOpen = aMenu.Items.Count > 0;
      }
   }
}
