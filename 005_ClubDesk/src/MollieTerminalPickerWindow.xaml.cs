/*
 * Lets the user pick the Mollie terminal used for card payments. Once the window has loaded, Load
 * fetches the terminals on a background task. It maps each entry that has an ID to a row, marks
 * rows as active or as the currently configured terminal, and shows them. An exception, a null
 * result or an empty list all go through Fail, which shows the message and a Retry button; Retry
 * simply runs Load again. Without a ConnectedUser the window shows fixed sample rows instead.
 * Clicking a row stores its ID and name and closes the dialog with a true result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Integrations.Mollie;

namespace Club_Desk
{
    /// <summary>
    /// Kiest de Mollie-terminal voor de fysieke kaartbetalingen.
    ///
    /// Lijst via `Terminals.GetMollieTerminals`. Lukt het opvragen niet, dan
    /// volgt een melding met de knop "Opnieuw proberen". Zonder verbinding
    /// toont het venster voorbeeldterminals.
    /// </summary>
    public partial class MollieTerminalPickerWindow : Window
    {
        readonly ConnectedUser _cu;   // null = voorbeeldweergave zonder verbinding
        readonly int _ownerId;
        /// <summary>
        /// Null becomes empty and surrounding spaces are removed, so it can be compared
        /// case-insensitively with each trimmed terminal ID.
        /// </summary>
        readonly string _currentId;

        /// <summary>Gekozen terminal-ID (null bij annuleren/sluiten).</summary>
        public string SelectedId { get; private set; }

        /// <summary>Naam (description) van de gekozen terminal.</summary>
        public string SelectedDescription { get; private set; }

        public MollieTerminalPickerWindow(ConnectedUser cu, int ownerId, string currentId)
        {
            InitializeComponent();
            _cu = cu;
            _ownerId = ownerId;
            _currentId = (currentId ?? string.Empty).Trim();

            Loaded += (s, e) => Load();
        }

        /// <summary>Haalt alle terminals onder het Mollie-account op.</summary>
        async void Load()
        {
            DebugLog.Method("owner " + _ownerId + " · huidige terminal '" + _currentId + "'");
            // Resets the status text, list and Retry button first, so a retry starts from the same
            // blank state as the first load.
            btnRetry.Visibility = Visibility.Collapsed;
            icTerminals.ItemsSource = null;
            lblStatus.Visibility = Visibility.Visible;
            lblStatus.Text = T.Get("msgFetchingMollieTerminals");

            // The preview path never contacts the service.
            if(_cu == null) { Fill(SamplePreview()); return; }

            MollieTerminals result = null;
            string error = null;
            try
            {
                // The blocking fetch runs on a pool thread. The continuation after await returns
                // to the UI thread, so the following lines may touch controls.
                result = await Task.Run(() =>
                    new Terminals(_cu).GetMollieTerminals(_ownerId));
            }
            catch(Exception ex)
            {
                error = ex.Message;
                DebugLog.Error("Mollie-terminals ophalen mislukt: " + ex.Message, "MollieTerminalPicker");
            }

            if(error != null)
            {
                Fail("Terminals ophalen mislukt: " + error);
                return;
            }
            // A null result without an exception is treated as the club having no Mollie Connect
            // link.
            if(result == null)
            {
                Fail("Geen Mollie Connect-koppeling gevonden voor deze club. Koppel "
                     + "Mollie eerst in de clubinstellingen.");
                return;
            }

            var list = new List<TerminalRowVm>();
            if(result.Embedded != null)
            {
                foreach(var t in result.Embedded)
                {
                    // Entries without an ID are skipped because the ID is the value that gets
                    // selected. Name falls back to the ID when the description is blank.
                    if(t == null || string.IsNullOrWhiteSpace(t.Id)) continue;
                    list.Add(new TerminalRowVm
                    {
                        Id = t.Id.Trim(),
                        Name = string.IsNullOrWhiteSpace(t.Description) ? t.Id : t.Description,
                        Sub = Describe(t),
                        IsActive = string.Equals(t.Status, "active", StringComparison.OrdinalIgnoreCase),
                        IsCurrent = string.Equals(t.Id.Trim(), _currentId, StringComparison.OrdinalIgnoreCase)
                    });
                }
            }
            DebugLog.Info("Mollie-terminals: " + list.Count, "MollieTerminalPicker");
            Fill(list);
        }

        /// <summary>Tweede regel per terminal: merk + model + serienummer (wat de
        /// magazijnier op het toestel aflezen kan om de juiste herkend te hebben).</summary>
        static string Describe(MollieTerminal t)
        {
            var parts = new List<string>();
            // Null parts join as empty and the trim removes a stray space, so Brand "PAX" with no
            // model gives "PAX". With both missing the make is empty and is left out.
            string make = string.Join(" ", new[] { t.Brand, t.Model }).Trim();
            if(make.Length > 0) parts.Add(make);
            if(!string.IsNullOrWhiteSpace(t.SerialNumber))
                parts.Add("nr. " + t.SerialNumber.Trim());
            parts.Add(t.Id); // volledige ID — dat is wat straks wordt vastgelegd
            // For example, make "PAX A920" with serial "123" gives "PAX A920 · nr. 123 · "
            // followed by the ID.
            return string.Join(" · ", parts);
        }

        void Fill(List<TerminalRowVm> rows)
        {
            icTerminals.ItemsSource = rows;
            // The list is assigned before the check, and an empty one still goes to Fail so the
            // Retry button appears. This also covers a result whose entries were all skipped.
            if(rows.Count == 0) { Fail("Geen terminals gevonden op dit Mollie-account."); return; }
            lblStatus.Visibility = Visibility.Collapsed;
        }

        void Fail(string message)
        {
            lblStatus.Visibility = Visibility.Visible;
            lblStatus.Text = message;
            btnRetry.Visibility = Visibility.Visible;
        }

        static List<TerminalRowVm> SamplePreview()
        {
            // Voorbeeldterminals zodat de kiezer ook zonder verbinding te bekijken is.
            return new List<TerminalRowVm>
            {
                new TerminalRowVm { Id = "term_7MgL4wea46qkRcoTZjWEH",
                    Name = "Kassa bar", Sub = "PAX A920 · nr. 1234567890 · term_7MgL4wea46qkRcoTZjWEH",
                    IsActive = true, IsCurrent = true },
                new TerminalRowVm { Id = "term_2ZbQ9pLm31vkXdoRYhTNC",
                    Name = "Kassa onthaal", Sub = "PAX A35 · nr. 9876543210 · term_2ZbQ9pLm31vkXdoRYhTNC",
                    IsActive = true },
                new TerminalRowVm { Id = "term_5KcW8nRt72jyBvsUQeMPA",
                    Name = "Reserve toestel", Sub = "PAX A920 · term_5KcW8nRt72jyBvsUQeMPA",
                    IsActive = false },
            };
        }

        void Terminal_Click(object sender, RoutedEventArgs e)
        {
            var row = (sender as FrameworkElement)?.Tag as TerminalRowVm;
            // Clicks whose sender carries no TerminalRowVm in its Tag are ignored.
            if(row == null) return;
            DebugLog.Ui("terminal gekozen: " + row.Name + " (" + row.Id + ")", "MollieTerminalPicker");
            SelectedId = row.Id;
            // This is the row's Name, which is the description or, failing that, the ID.
            SelectedDescription = row.Name;
            DialogResult = true;
        }

        void Retry_Click(object sender, RoutedEventArgs e) => Load();

        void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;

        private sealed class TerminalRowVm
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string Sub { get; set; }
            public bool IsActive { get; set; }
            public bool IsCurrent { get; set; }
            /// <summary>
            /// Localised label text chosen by IsActive.
            /// </summary>
            public string StatusText => T.Get(IsActive ? "lblActive" : "lblNotActive");
        }
    }
}
