/*
 * Shows the configured payment terminals as clickable rows for one amount and returns the terminal
 * the user picks. The constructor wraps each non-null definition in a row model that also marks
 * the last used terminal by key, binds the rows to the list and fills the subtitle with their
 * count. A click reads the row from the element's Tag, stores its definition in Selected and
 * closes the dialog with true. Escape and Cancel close with false and leave Selected null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// Kiezen welke geconfigureerde terminal dit debet afhandelt. Het bedrag en, als die er
    /// is, de laatst gebruikte terminal staan erbij.
    /// </summary>
    public partial class TerminalPickerWindow : Window
    {
        private sealed class RowVm
        {
            public PaymentTerminalDef Def { get; set; }
            public string Title => Def.Title;
            public string Sub => Def.Sub;
            public PackIconLucideKind Glyph => Def.Glyph;
            /// <summary>Dit is de laatst gebruikte terminal.</summary>
            public bool IsLast { get; set; }
        }

        /// <summary>Gekozen terminal, of <c>null</c> bij annuleren.</summary>
        public PaymentTerminalDef Selected { get; private set; }

        public TerminalPickerWindow(IEnumerable<PaymentTerminalDef> terminals, decimal amount, string lastUsedKey)
        {
            InitializeComponent();
            lblAmount.Text = Currency.Fmt(amount);
            // A null list gives no rows, and null entries are dropped before the rows are counted.
            List<RowVm> lRows = (terminals ?? Enumerable.Empty<PaymentTerminalDef>())
                .Where(t => t != null)
                .Select(t => new RowVm { Def = t, IsLast = t.Key == lastUsedKey })
                .ToList();
            icTerminals.ItemsSource = lRows;
            lblSub.Text = T.Get("msgChooseTerminalOf", lRows.Count);
        }

        private void Terminal_Click(object sender, RoutedEventArgs e)
        {
            // Only an element whose Tag is a row model selects a terminal; any other sender is
            // ignored.
            if (!((sender as FrameworkElement)?.Tag is RowVm lRow))
                return;
            DebugLog.Ui("terminal gekozen: " + lRow.Title + " (" + lRow.Def.Key + ")", "TerminalPicker");
            Selected = lRow.Def;
            DialogResult = true;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                DialogResult = false;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;
    }
}
