/*
 * Shows a modal list of terminals together with the amount to charge. Clicking a row sets Selected
 * and closes with DialogResult true. Escape or Cancel closes with false and leaves Selected null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Club_Desk
{
    public partial class TerminalPickerWindow : System.Windows.Window
    {
        /// <summary>
        /// Wraps one terminal for binding. IsLast marks the row whose key equals the last-used key
        /// passed in by the caller.
        /// </summary>
        private sealed class RowVm
        {
            public PaymentTerminalDef Def { get; set; }
            public string Title => Def.Title;
            public string Sub => Def.Sub;
            public string Glyph => Def.Glyph;
            public bool IsLast { get; set; }
        }

        public PaymentTerminalDef Selected { get; private set; }

        public TerminalPickerWindow(IEnumerable<PaymentTerminalDef> terminals, decimal amount, string lastUsedKey)
        {
            InitializeComponent();

            lblAmount.Text = Currency.Fmt(amount);
            var rows = (terminals ?? Enumerable.Empty<PaymentTerminalDef>())
                .Where(t => t != null)
                .Select(t => new RowVm { Def = t, IsLast = t.Key == lastUsedKey })
                .ToList();
            icTerminals.ItemsSource = rows;
            // The count excludes null entries, because it is taken after the filter.
            lblSub.Text = T.Get("msgChooseTerminalOf", rows.Count, "", "");
        }

        private void Terminal_Click(object sender, RoutedEventArgs e)
        {
            // A click whose sender has no RowVm in its Tag is ignored, and the window stays open.
            if (!((sender as FrameworkElement)?.Tag is RowVm row)) return;
            DebugLog.Ui($"terminal gekozen: {row.Title} ({row.Def.Key})", "TerminalPicker");
            Selected = row.Def;
            DialogResult = true;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape) DialogResult = false;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;
    }
}
