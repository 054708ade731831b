/*
 * Edits the reminder settings of one invoice relation, which are kept as a JSON string in its
 * ReminderConfig property. The constructor builds a command bar and a form of digit-only boxes,
 * then LoadConfig parses that JSON, clamps each value into its range and fills the boxes, using
 * defaults when a key is missing or the JSON cannot be read. SaveConfig checks the CC/BCC lists,
 * reads every box back through the same ranges, writes compact JSON to the relation and sets
 * Saved. RunNow saves first, asks the business layer how many reminders are due and runs them
 * after the user confirms. The checkbox switches all input boxes on or off through
 * UpdateEnabledState.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TorveNo
{
    /// <summary>
    /// Rappel-instellingen per factuurdossier.
    /// </summary>
    internal sealed class InvoiceReminderConfigWindow : ConfigWindow
    {
        /// <summary>
        /// Read for the global "reminder_max_per_run" parameter in LoadConfig and passed to the
        /// count and run calls in RunNow.
        /// </summary>
        private readonly ConnectedUser _user;
        /// <summary>
        /// Its ReminderConfig string is read once in LoadConfig and replaced on every successful
        /// SaveConfig.
        /// </summary>
        private readonly InvoiceRelation _relation;

        // True na een geslaagde opslag.
        public bool Saved { get; private set; }

        /// <summary>
        /// Unchecking only disables the boxes; their values are still written by SaveConfig.
        /// </summary>
        private readonly CheckBox _enabled = new CheckBox();
        /// <summary>
        /// Digit-only boxes; the ranges are applied on load and on save, not while typing.
        /// </summary>
        private readonly TextBox _reminders = NumberBox();
        private readonly TextBox _day1 = NumberBox();
        private readonly TextBox _day2 = NumberBox();
        private readonly TextBox _day3 = NumberBox();
        private readonly TextBox _gap = NumberBox();
        private readonly TextBox _maxAge = NumberBox();
        private readonly TextBox _term = NumberBox();
        private readonly TextBox _minAmount = NumberBox();
        private readonly TextBox _maxPerRun = NumberBox();
        /// <summary>
        /// Free text holding addresses separated by semicolons, checked only in SaveConfig.
        /// </summary>
        private readonly TextBox _cc = new TextBox();
        private readonly TextBox _bcc = new TextBox();

        public InvoiceReminderConfigWindow(Window aOwner, ConnectedUser aUser, InvoiceRelation aRelation)
        {
            _user = aUser;
            _relation = aRelation;
            this.Owner = aOwner;
            // A null description becomes an empty string, so the title still ends with the
            // separator.
            this.Title = T.Or("lblReminders", "Rappels") + " · " + (aRelation.Description ?? string.Empty).Trim();
            this.Width = 780;
            this.MinWidth = 700;
            this.SizeToContent = SizeToContent.Height;
            this.WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            try { this.Icon = AppIcons.Source("Menu/lblinvoicerelations.png", null); }
            catch { /* icoon is enkel cosmetisch */ }

            _enabled.SetResourceReference(FrameworkElement.StyleProperty, "ConfigCheck");
            _enabled.Content = T.Or("lblReminderEnabled", "Rappels inschakelen voor dit dossier");
            // Both events are hooked before LoadConfig runs, so setting IsChecked to true while
            // loading already refreshes the boxes.
            _enabled.Checked += delegate { UpdateEnabledState(); };
            _enabled.Unchecked += delegate { UpdateEnabledState(); };
            _cc.SetResourceReference(FrameworkElement.StyleProperty, "ConfigText");
            _bcc.SetResourceReference(FrameworkElement.StyleProperty, "ConfigText");

            // The form is built before LoadConfig, because LoadConfig writes straight into the
            // boxes the form holds.
            CommandBar = BuildCommandBar();
            this.Content = BuildForm();
            // Venster sluit alleen na een GESLAAGDE opslag.
            SaveRequested += delegate { if (SaveConfig()) Close(); };

            // Escape sluit het venster (zonder opslaan).
            this.PreviewKeyDown += delegate (object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Escape) { e.Handled = true; Close(); }
            };

            // Runs last, so every box and the checkbox exist and their handlers are attached.
            LoadConfig();
        }

        private UIElement BuildCommandBar()
        {
            StackPanel lRow = new StackPanel { Orientation = Orientation.Horizontal };
            Button lSave = new Button
            {
                ToolTip = "Ctrl+S",
                IsDefault = true,
                Content = CommandContent(PackIconLucideKind.Save, T.Or("btnSaveAndClose", "Opslaan en sluiten")),
            };
            lSave.SetResourceReference(FrameworkElement.StyleProperty, "ConfigPrimary");
            // IsDefault lets Enter trigger this button; a failed save returns false and the window
            // stays open with the user's input.
            lSave.Click += delegate { if (SaveConfig()) Close(); };   // blijf bij fout open
            lRow.Children.Add(lSave);
            Button lCancel = new Button { Content = T.Or("btnNeoCancel", "Annuleren") };
            lCancel.SetResourceReference(FrameworkElement.StyleProperty, "ConfigButton");
            // Nothing is written to the relation until SaveConfig succeeds, so closing here
            // discards all edits made since the last save.
            lCancel.Click += delegate { Close(); };
            lRow.Children.Add(lCancel);
            Rectangle lSep = new Rectangle();
            lSep.SetResourceReference(FrameworkElement.StyleProperty, "ConfigSep");
            lRow.Children.Add(lSep);
            Button lRun = new Button
            {
                Content = CommandContent(PackIconLucideKind.Play, T.Or("btnRunRemindersNow", "Rappels nu uitvoeren")),
            };
            lRun.SetResourceReference(FrameworkElement.StyleProperty, "ConfigButton");
            // RunNow saves before it counts or sends anything, so this button can also persist the
            // form.
            lRun.Click += delegate { RunNow(); };
            lRow.Children.Add(lRun);
            return lRow;
        }

        /// <summary>
        /// Builds the button content from a 14-pixel icon followed by the label text.
        /// </summary>
        private static StackPanel CommandContent(PackIconLucideKind aKind, string aText)
        {
            return new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Children =
                {
                    new PackIconLucide
                    {
                        Kind = aKind,
                        Width = 14,
                        Height = 14,
                        Margin = new Thickness(0, 0, 6, 0),
                        VerticalAlignment = VerticalAlignment.Center,
                    },
                    new TextBlock
                    {
                        Text = aText,
                        VerticalAlignment = VerticalAlignment.Center,
                    },
                },
            };
        }

        private UIElement BuildForm()
        {
            string lDays = T.Or("lblAutomationUnit_days", "dagen");

            ConfigForm lForm = new ConfigForm { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
            lForm.Children.Add(new ConfigSection { Text = T.Or("lblReminders", "Rappels") });
            // The checkbox gets no label of its own; its Content carries the text.
            ConfigForm.SetColumn(_enabled, 1);
            ConfigForm.SetNewRow(_enabled, true);
            lForm.Children.Add(_enabled);

            AddLabel(lForm, T.Or("lblReminderCount", "Aantal herinneringen (1-3)"));
            AddField(lForm, _reminders, 1, null);
            AddLabel(lForm, T.Or("lblReminderDaysAfterDue", "1e / 2e / 3e rappel na vervaldatum"));
            // The three day boxes share one label, so the tooltips tell them apart.
            AddField(lForm, _day1, 1, lDays).ToolTip = T.Or("lblReminderDueDay1", "Dagen na vervaldatum: 1e rappel");
            AddField(lForm, _day2, 1, lDays).ToolTip = T.Or("lblReminderDueDay2", "Dagen na vervaldatum: 2e rappel");
            AddField(lForm, _day3, 1, lDays).ToolTip = T.Or("lblReminderDueDay3", "Dagen na vervaldatum: 3e rappel");
            AddLabel(lForm, T.Or("lblReminderGap", "Min. dagen tussen rappels"));
            AddField(lForm, _gap, 1, lDays);
            AddLabel(lForm, T.Or("lblReminderMaxAge", "Max. ouderdom factuur"));
            AddField(lForm, _maxAge, 1, lDays);
            AddLabel(lForm, T.Or("lblPayPeriod", "Betaaltermijn"));
            AddField(lForm, _term, 1, lDays);
            AddLabel(lForm, T.Or("lblReminderMinAmount", "Min. bedrag"));
            // The minimum amount is stored as a whole number, since the box accepts digits only.
            AddField(lForm, _minAmount, 1, "€");
            AddLabel(lForm, T.Or("lblReminderMaxPerRun", "Max. mails per ronde (0 = onbeperkt)"));
            AddField(lForm, _maxPerRun, 1, null);

            lForm.Children.Add(new ConfigSection { Text = T.Or("TABEMAIL", "E-mail") });
            AddLabel(lForm, T.Or("lblReminderCc", "CC (adressen met ; )"));
            // Address boxes span 4 where the numeric boxes span 1.
            AddField(lForm, _cc, 4, null);
            AddLabel(lForm, T.Or("lblReminderBcc", "BCC (adressen met ; )"));
            AddField(lForm, _bcc, 4, null);
            return lForm;
        }

        private static void AddLabel(ConfigForm aForm, string aText)
        {
            TextBlock lLabel = new TextBlock { Text = aText };
            lLabel.SetResourceReference(FrameworkElement.StyleProperty, "ConfigLabel");
            aForm.Children.Add(lLabel);
        }

        /// <summary>
        /// Returns the field so callers can set a ToolTip on it in the same statement.
        /// </summary>
        private static FrameworkElement AddField(ConfigForm aForm, FrameworkElement aField, int aSpan, string aSuffix)
        {
            ConfigForm.SetSpan(aField, aSpan);
            if (aSuffix != null) ConfigForm.SetSuffix(aField, aSuffix);
            aForm.Children.Add(aField);
            return aField;
        }

        private static TextBox NumberBox()
        {
            // Seven digits allow at most 9,999,999, which GetVal parses as a long and then clamps.
            TextBox lBox = new TextBox { MaxLength = 7 };
            lBox.SetResourceReference(FrameworkElement.StyleProperty, "ConfigNumber");
            lBox.PreviewTextInput += delegate (object sender, TextCompositionEventArgs e)
            {
                // Rejects any typed text with a non-digit character, so minus signs and decimal
                // separators never get in.
                if (!e.Text.All(char.IsDigit)) e.Handled = true;
            };
            DataObject.AddPastingHandler(lBox, delegate (object sender, DataObjectPastingEventArgs e)
            {
                // A paste with no string data, or with any non-digit, is cancelled; an empty
                // string passes because All is true on no characters.
                string lText = e.DataObject.GetDataPresent(typeof(string)) ? (string)e.DataObject.GetData(typeof(string)) : null;
                if (lText == null || !lText.All(char.IsDigit)) e.CancelCommand();
            });
            return lBox;
        }

        private void UpdateEnabledState()
        {
            bool lEnabled = _enabled.IsChecked == true;
            // The CC and BCC boxes follow the checkbox as well, not just the numeric ones.
            foreach (TextBox lBox in new[] { _reminders, _day1, _day2, _day3, _gap, _maxAge, _term, _minAmount, _maxPerRun, _cc, _bcc })
            {
                lBox.IsEnabled = lEnabled;
            }
        }

        private static void SetVal(TextBox aBox, int aValue, int aMin, int aMax)
        {
            // Clamps before display: for reminders (1..3) a stored 5 shows as "3" and a stored -2
            // as "1".
            aBox.Text = Math.Max(aMin, Math.Min(aMax, aValue)).ToString(CultureInfo.InvariantCulture);
        }

        private static int GetVal(TextBox aBox, int aMin, int aMax)
        {
            // Empty or unparseable text falls back to aMin: an empty gap box saves 0, and "400" in
            // a day box saves 365.
            string lTyped = aBox.Text == null ? null : aBox.Text.Trim();
            long lValue;
            if (!long.TryParse(lTyped, NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue)) lValue = aMin;
            return (int)Math.Max(aMin, Math.Min(aMax, lValue));
        }

        private static int GetInt(JObject aObj, string aKey, int aDefault)
        {
            int lValue;
            // The token's text must parse as an int, so a JSON string "10" works but 7.5 or a JSON
            // null falls back to aDefault.
            return aObj[aKey] != null && int.TryParse(aObj[aKey].ToString(), out lValue) ? lValue : aDefault;
        }

        private void LoadConfig()
        {
            JObject lConfig = null;
            try
            {
                string lJson = _relation.ReminderConfig;
                // A blank string skips parsing and leaves every field at its default.
                if (!string.IsNullOrWhiteSpace(lJson)) lConfig = JObject.Parse(lJson);
            }
            catch (Exception lRaised)
            {
                // A parse error is only logged; the window opens with defaults, and the next save
                // replaces the unreadable JSON.
                DebugLog.Warn("rappels: config lezen: " + lRaised.Message, "Invoice");
            }
            lConfig = lConfig ?? new JObject();

            // A missing "enabled" key gives null, which counts as unchecked.
            _enabled.IsChecked = lConfig.Value<bool?>("enabled") == true;
            SetVal(_reminders, GetInt(lConfig, "reminders", 3), 1, 3);
            SetVal(_day1, GetInt(lConfig, "day1", 7), 1, 365);
            SetVal(_day2, GetInt(lConfig, "day2", 14), 1, 365);
            SetVal(_day3, GetInt(lConfig, "day3", 21), 1, 365);
            SetVal(_gap, GetInt(lConfig, "gapDays", 5), 0, 90);
            SetVal(_maxAge, GetInt(lConfig, "maxAgeDays", 90), 1, 3650);
            SetVal(_term, GetInt(lConfig, "paymentTermDays", 14), 0, 365);
            SetVal(_minAmount, GetInt(lConfig, "minAmount", 0), 0, 1000000);
            // Stays 1 when the parameter is missing, is not a number, or the lookup throws.
            int lGlobalMaxPerRun = 1;
            try
            {
                lGlobalMaxPerRun = int.TryParse(_user.GetParameterValue("reminder_max_per_run", 0), out int lPerRun) ? lPerRun : 1;
            }
            catch { }
            // Example: parameter "25" and no "maxPerRun" key shows 25; a stored value always wins
            // over the parameter.
            SetVal(_maxPerRun, GetInt(lConfig, "maxPerRun", lGlobalMaxPerRun), 0, 9999);
            _cc.Text = lConfig.Value<string>("cc") ?? string.Empty;
            _bcc.Text = lConfig.Value<string>("bcc") ?? string.Empty;
            // Called explicitly because setting IsChecked to false on an already unchecked box
            // raises no Unchecked event, which would leave the boxes enabled.
            UpdateEnabledState();
        }

        /// <summary>
        /// Bewaart de rappel-instellingen op het dossier. Geeft bij een fout false terug,
        /// zodat het venster open blijft.
        /// </summary>
        private bool SaveConfig()
        {
            foreach (TextBox lCandidateBox in new[] { _cc, _bcc })
            {
                string lCandidateList = lCandidateBox.Text == null ? string.Empty : lCandidateBox.Text;
                foreach (string lCandidate in lCandidateList.Split(';'))
                {
                    if (lCandidate.Trim().Length > 0 && !lCandidate.Contains("@"))
                    {
                        MessageDialog.Warn(this, T.Or("lblReminders", "Rappels"),
                            "'" + lCandidate.Trim() + "' " + T.Or("msgReminderInvalidAddress", "is geen geldig e-mailadres (scheid meerdere adressen met ; )."));
                        lCandidateBox.Focus();
                        // Returns before the JSON is built, so the relation keeps its previous
                        // settings.
                        return false;
                    }
                }
            }

            // Every numeric key is written even when reminders are off, so the values survive
            // switching them off and on again.
            JObject lConfig = new JObject
            {
                ["enabled"] = _enabled.IsChecked == true,
                ["reminders"] = GetVal(_reminders, 1, 3),
                ["day1"] = GetVal(_day1, 1, 365),
                ["day2"] = GetVal(_day2, 1, 365),
                ["day3"] = GetVal(_day3, 1, 365),
                ["gapDays"] = GetVal(_gap, 0, 90),
                ["maxAgeDays"] = GetVal(_maxAge, 1, 3650),
                ["paymentTermDays"] = GetVal(_term, 0, 365),
                ["minAmount"] = GetVal(_minAmount, 0, 1000000),
            };
            // Always written, so after the first save this relation no longer falls back to the
            // global per-run parameter.
            lConfig["maxPerRun"] = GetVal(_maxPerRun, 0, 9999);
            // Blank lists are left out; LoadConfig turns a missing key back into an empty box.
            if (_cc.Text.Trim().Length > 0) lConfig["cc"] = _cc.Text.Trim();
            if (_bcc.Text.Trim().Length > 0) lConfig["bcc"] = _bcc.Text.Trim();

            try
            {
                // Any exception from this assignment is logged in full and its message shown;
                // Saved keeps its old value and the window stays open.
                _relation.ReminderConfig = lConfig.ToString(Formatting.None);
            }
            catch (Exception lRaised)
            {
                DebugLog.Warn("rappels: config opslaan: " + lRaised.ToString(), "Invoice");
                MessageDialog.Warn(this, T.Or("lblReminders", "Rappels"), lRaised.Message);
                return false;
            }
            // Set only after the assignment succeeded; a save done by RunNow also sets it, even if
            // the run is then cancelled.
            Saved = true;
            return true;
        }

        private void RunNow()
        {
            try
            {
                // The run works from the stored settings, so unsaved edits are persisted first; a
                // failed save has already shown its warning.
                if (!SaveConfig()) return;
                // The finally block restores the cursor even when the count throws, before the
                // outer catch reports the error.
                Mouse.OverrideCursor = Cursors.Wait;
                int lPending;
                try
                {
                    lPending = InvoiceRelation.CountDueReminders(_user);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
                // With nothing due the user only gets an explanation and no send is attempted.
                if (lPending == 0)
                {
                    MessageDialog.Info(this, T.Or("lblReminders", "Rappels"),
                        T.Or("msgNoRemindersDue", "Er zijn momenteel geen rappels te versturen (geen vervallen facturen, of rappels staan uit voor alle dossiers)."));
                    return;
                }
                // The count and its text go through ResolvePlural together; answering no leaves
                // the saved settings in place and sends nothing.
                if (!MessageDialog.Ask(this, T.Or("lblReminders", "Rappels"),
                    lPending.ToString() + " " + ClubUtilities.ResolvePlural(T.Or("msgRemindersReady", "rappelmail(s) klaar om te versturen (max per ronde al toegepast)."), lPending)
                    + Environment.NewLine + Environment.NewLine
                    + T.Or("msgRunNow", "Nu uitvoeren?")))
                {
                    return;
                }
                Mouse.OverrideCursor = Cursors.Wait;
                int? lQueued;
                try
                {
                    // A null result means no mails were queued and gets its own message; otherwise
                    // the number queued is reported.
                    lQueued = InvoiceRelation.RunReminders(_user);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
                MessageDialog.Info(this, T.Or("lblReminders", "Rappels"), !lQueued.HasValue
                    ? T.Or("msgNoRemindersQueued", "Geen mails klaargezet (weekend, of er loopt al een ronde).")
                    : lQueued.Value.ToString() + " " + ClubUtilities.ResolvePlural(T.Or("msgRemindersQueued", "rappelmail(s) klaargezet voor verzending."), lQueued.Value));
            }
            catch (Exception lRaised)
            {
                // Any exception from saving, counting or running ends up here: the cursor is
                // reset, the full exception logged and its message shown, with the window left
                // open.
                Mouse.OverrideCursor = null;
                DebugLog.Warn("rappels: uitvoeren: " + lRaised.ToString(), "Invoice");
                MessageDialog.Warn(this, T.Or("lblReminders", "Rappels"), lRaised.Message);
            }
        }
    }
}
