using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Brush = System.Windows.Media.Brush;

namespace TorveNo
{
   /// <summary>
   /// Save state of a records card, shown by the config window.
   /// </summary>
   public enum ConfigRecordState
   {
      None,     // Nothing to show (no card)
      Saved,    // Unchanged since loading
      Dirty,    // Changed, savable
      Invalid,  // Changed and incomplete/invalid
      New       // A record being added
   }

   /// <summary>
   /// Base class for the config windows: styled by "ConfigWindowStyle", centred on its owner,
   /// with the keyboard rule of a records form — <c>Ctrl+S</c> and <c>Ctrl+N</c> work with the
   /// cursor anywhere, <c>Alt+←</c>/<c>Alt+→</c> step the records — and a save prompt on close.
   /// </summary>
   public class ConfigWindow : Window
   {
      public ConfigWindow ()
      {
         this.SetResourceReference(StyleProperty, "ConfigWindowStyle");
         WindowStartupLocation = WindowStartupLocation.CenterOwner;
         PreviewKeyDown += OnKeys;
      }

      #region Adorner areas
      public static readonly DependencyProperty CommandBarProperty = DependencyProperty.Register(
         nameof(CommandBar), typeof(object), typeof(ConfigWindow));
      public object CommandBar
      {
         get { return GetValue(CommandBarProperty); }
         set { SetValue(CommandBarProperty, value); }
      }

      public static readonly DependencyProperty RecordBarProperty = DependencyProperty.Register(
         nameof(RecordBar), typeof(object), typeof(ConfigWindow));
      public object RecordBar
      {
         get { return GetValue(RecordBarProperty); }
         set { SetValue(RecordBarProperty, value); }
      }

      public static readonly DependencyProperty RecordListProperty = DependencyProperty.Register(
         nameof(RecordList), typeof(object), typeof(ConfigWindow));
      public object RecordList
      {
         get { return GetValue(RecordListProperty); }
         set { SetValue(RecordListProperty, value); }
      }

      /// <summary>
      /// Width of the record-list column in a two-pane records window. Each window sizes its own column.
      /// </summary>
      public static readonly DependencyProperty RecordListWidthProperty = DependencyProperty.Register(
         nameof(RecordListWidth), typeof(double), typeof(ConfigWindow), new PropertyMetadata(260.0d));
      public double RecordListWidth
      {
         get { return (double) GetValue(RecordListWidthProperty); }
         set { SetValue(RecordListWidthProperty, value); }
      }

      public static readonly DependencyProperty TabsProperty = DependencyProperty.Register(
         nameof(Tabs), typeof(object), typeof(ConfigWindow));
      public object Tabs
      {
         get { return GetValue(TabsProperty); }
         set { SetValue(TabsProperty, value); }
      }

      /// <summary>Save state of the edited card.</summary>
      public static readonly DependencyProperty RecordStateProperty = DependencyProperty.Register(
         nameof(RecordState), typeof(ConfigRecordState), typeof(ConfigWindow), new PropertyMetadata(ConfigRecordState.None));
      public ConfigRecordState RecordState
      {
         get { return (ConfigRecordState) GetValue(RecordStateProperty); }
         set { SetValue(RecordStateProperty, value); }
      }

      /// <summary>
      /// The content area scrolls when its content does not fit — the default. A window that
      /// keeps its own region scrolling clears it.
      /// </summary>
      public static readonly DependencyProperty ContentScrollsProperty = DependencyProperty.Register(
         nameof(ContentScrolls), typeof(bool), typeof(ConfigWindow), new PropertyMetadata(true));
      public bool ContentScrolls
      {
         get { return (bool) GetValue(ContentScrollsProperty); }
         set { SetValue(ContentScrollsProperty, value); }
      }
      #endregion

      #region Keys
      /// <summary>
      /// Ctrl+S. Handled in the preview phase, so it works even while a multi-line TextBox has focus.
      /// </summary>
      public event Action SaveRequested;
      /// <summary>Ctrl+N.</summary>
      public event Action AddRequested;
      public event Action PreviousRequested;
      public event Action NextRequested;

      private void OnKeys (object sender, KeyEventArgs e)
      {
         // With Alt held WPF reports Key.System, and the real key is in SystemKey.
         Key lKey = (e.Key == Key.System) ? e.SystemKey : e.Key;
         ModifierKeys lMods = Keyboard.Modifiers;
         Action lAction = null;
         // The modifiers must match exactly, so Ctrl+Shift+S does not count as a save.
         if ((lMods == ModifierKeys.Control) && (lKey == Key.S)) lAction = SaveRequested;
         else if ((lMods == ModifierKeys.Control) && (lKey == Key.N)) lAction = AddRequested;
         else if ((lMods == ModifierKeys.Alt) && (lKey == Key.Left)) lAction = PreviousRequested;
         else if ((lMods == ModifierKeys.Alt) && (lKey == Key.Right)) lAction = NextRequested;
         // Other keys pass through untouched.
         if (lAction == null) return;
         // Marked handled in the preview phase so that focused controls do not get the shortcut
         // too.
         e.Handled = true;
         // WPF commits a pending edit only when a TextBox loses focus — a shortcut causes no
         // focus loss, so commit the focused TextBox first; a no-op for other controls.
         (Keyboard.FocusedElement as System.Windows.Controls.TextBox)?.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty)?.UpdateSource();
         // Only after the pending edit is committed does the handler see the current value.
         lAction();
      }
      #endregion

      #region Standard close behaviour
      /// <summary>
      /// The save action offered when the window is closed with unsaved changes. Without it no
      /// prompt is shown.
      /// </summary>
      protected System.Action SaveBeforeClose { get; set; }

      /// <summary>
      /// The changed-content test behind the close prompt; by default the save state.
      /// </summary>
      protected virtual bool HasUnsavedChanges => (RecordState == ConfigRecordState.Dirty);

      private bool _closeConfirmed;

      /// <summary>
      /// Closes the window without the save prompt, for a caller that has already saved.
      /// </summary>
      protected void CloseSaved ()
      {
         _closeConfirmed = true;
         Close();
      }

      protected override void OnClosing (System.ComponentModel.CancelEventArgs e)
      {
         // CloseSaved, or an earlier "don't save" answer, skips the prompt.
         if (!_closeConfirmed && SaveBeforeClose != null && HasUnsavedChanges)
         {
            (Keyboard.FocusedElement as System.Windows.Controls.TextBox)?.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty)?.UpdateSource();
            bool? lAnswer = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"),
                              null, T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
            // A null answer (the dialog dismissed) cancels the close and keeps the edits.
            if (lAnswer == null) { e.Cancel = true; return; }
            if (lAnswer == true)
            {
               e.Cancel = true;  // save FIRST; the save action decides about closing
               // Run after the closing handler returns, as WPF does not allow calling Close from
               // inside Closing; the save action must close the window itself, for example with
               // CloseSaved.
               Dispatcher.BeginInvoke(SaveBeforeClose);
               return;
            }
            // Set so that a second Closing does not prompt again.
            _closeConfirmed = true;  // explicit answer: close straight away
         }
         base.OnClosing(e);
      }
      #endregion
   }

   /// <summary>
   /// Change detection for the settings windows: bindings may write a loaded value back, leaving
   /// a row modified although its content equals the original. This compares the values.
   /// </summary>
   public static class ConfigChanges
   {
      /// <summary>
      /// True when the table holds a genuine change: an added or deleted row, or a modified row
      /// (or one with a proposed version) whose new value differs from its original. Detached
      /// rows are ignored, as are the columns named in aIgnore.
      /// </summary>
      public static bool HasRealChanges (System.Data.DataTable aTable, params string[] aIgnore)
      {
         if (aTable == null) return false;
         foreach (System.Data.DataRow lRow in aTable.Rows)
         {
            // An added or deleted row counts as a change with no value comparison.
            if ((lRow.RowState == System.Data.DataRowState.Added) || (lRow.RowState == System.Data.DataRowState.Deleted)) return true;
            if (lRow.RowState == System.Data.DataRowState.Detached) continue;
            bool lProposed = lRow.HasVersion(System.Data.DataRowVersion.Proposed);
            if ((lRow.RowState != System.Data.DataRowState.Modified) && (!lProposed)) continue;
            // A row with no original version compares against its current values.
            System.Data.DataRowVersion lOld = lRow.HasVersion(System.Data.DataRowVersion.Original) ? System.Data.DataRowVersion.Original : System.Data.DataRowVersion.Current;
            // A pending edit is compared through its proposed version.
            System.Data.DataRowVersion lNew = lProposed ? System.Data.DataRowVersion.Proposed : System.Data.DataRowVersion.Current;
            foreach (System.Data.DataColumn lColumn in aTable.Columns)
            {
               if ((aIgnore != null) && (System.Array.IndexOf(aIgnore, lColumn.ColumnName) >= 0)) continue;
               if (!SameValue(lRow[lColumn, lOld], lRow[lColumn, lNew])) return true;
            }
         }
         return false;
      }

      /// <summary>Equality that compares byte arrays by content and treats null, DBNull and empty text as equal; other types use Equals.</summary>
      public static bool SameValue (object a, object b)
      {
         // Byte arrays differ by reference, so they are compared by content.
         if (a is byte[] lArrayA && b is byte[] lArrayB) return (lArrayA.Length == lArrayB.Length) && lArrayA.SequenceEqual(lArrayB);
         // A null, a DBNull and an empty string written back by a binding do not count as a
         // change.
         if (IsNullOrEmptyText(a) && IsNullOrEmptyText(b)) return true;
         return object.Equals(a, b);
      }

      private static bool IsNullOrEmptyText (object o)
      {
         return (o == null) || (o == DBNull.Value) || ((o is string lT) && (lT.Length == 0));
      }
   }

   /// <summary>
   /// An item of a records list pane: a name, an optional second line, a right-side extra,
   /// an optional dot and chip, a marker for a new record and a greyed look for inactive ones.
   /// </summary>
   public sealed class ConfigRecordListItem
   {
      public int Id { get; set; }
      public string Name { get; set; }
      public string SubLine { get; set; }
      public string Extra { get; set; }
      public Brush Dot { get; set; }
      public bool Inactive { get; set; }
      public string Chip { get; set; }
      public bool IsNew { get; set; }

      /// <summary>
      /// A new record shows its marker in place of the dot.
      /// </summary>
      public Visibility DotVisibility => ((Dot != null) && !IsNew) ? Visibility.Visible : Visibility.Collapsed;
      public Visibility NewVisibility => IsNew ? Visibility.Visible : Visibility.Collapsed;
      public Visibility SubLineVisibility => string.IsNullOrEmpty(SubLine) ? Visibility.Collapsed : Visibility.Visible;
      public Visibility ChipVisibility => string.IsNullOrEmpty(Chip) ? Visibility.Collapsed : Visibility.Visible;

      /// <summary>Keyboard search uses the name.</summary>
      public override string ToString () { return Name; }
   }
}
