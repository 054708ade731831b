/*
 * Creates or edits one scheduled job in a WPF dialog. The constructor reads which stored
 * procedures take a @message_id or @config parameter, the procedure names and the email templates,
 * builds a job (a default one when the id is zero or below), fills the controls and records a
 * Snapshot of them. Save_Click runs Validate first and returns early with a message if it reports
 * a problem; otherwise it copies the controls into the job, calls Update, works out SavedId and
 * writes an audit entry. The audit diff for an edit pairs the Snapshot taken after Fill with one
 * taken after the save, so both must list the same fields in the same order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubMaintenance
{
    public partial class JobEditWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly Job _job;
        private readonly bool _new;
        private readonly HashSet<string> _withTemplate;
        private readonly HashSet<string> _withConfig;
        /// <summary>
        /// Label and value pairs as first shown. Save_Click zips them by position with a new
        /// Snapshot, so adding a field to Snapshot changes both lists alike.
        /// </summary>
        private readonly List<(string, string)> _before;

        /// <summary>
        /// Stays 0 until a save succeeds; for a new job it comes from a lookup after Update, not
        /// from the job object.
        /// </summary>
        public int SavedId { get; private set; }

        public JobEditWindow(ConnectedUser aUser, int aJobId)
        {
            InitializeComponent();
            _user = aUser;

            // Dragging works only when the press lands on a Border. DragMove can throw if the
            // button is no longer down, and the empty catch keeps that from ending the click.
            MouseLeftButtonDown += (s, e) =>
            {
                if (e.ButtonState == MouseButtonState.Pressed && e.OriginalSource is Border)
                {
                    try { DragMove(); }
                    catch { }
                }
            };

            var lBusiness = new Jobs(_user);
            _withTemplate = lBusiness.ProceduresWithParameter("@message_id");
            _withConfig = lBusiness.ProceduresWithParameter("@config");

            // If the names cannot be read the list is empty, yet the job's own procedure is still
            // inserted below so the dialog can show it.
            List<string> lProcedures;
            try
            {
                lProcedures = lBusiness.GetStoredProcedureNames()
                                       .OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToList();
            }
            catch
            {
                lProcedures = new List<string>();
            }

            // Any id of zero or below means a new job.
            _new = (aJobId <= 0);
            _job = _new ? NewJob() : new Job(_user, aJobId);

            // A procedure that is not on the list still has to show.
            var lCurrent = Safe(() => _job.JobContent).Trim();
            // The comparison ignores case, so "dbo.Fees" and "DBO.FEES" count as the same entry
            // and nothing is inserted; a name not found goes to index 0.
            if ((lCurrent.Length > 0)
                && !lProcedures.Any(p => string.Equals(p, lCurrent, StringComparison.OrdinalIgnoreCase)))
            {
                lProcedures.Insert(0, lCurrent);
            }

            cmbProcedure.ItemsSource = lProcedures;
            cmbTemplate.ItemsSource = TemplateItems();

            // AbbreviatedDayNames starts on Sunday, so Monday is index 1 and Sunday index 0.
            // Snapshot records these labels, so the audit text follows the current culture.
            var lNames = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;
            chkMon.Content = lNames[1];
            chkTue.Content = lNames[2];
            chkWed.Content = lNames[3];
            chkThu.Content = lNames[4];
            chkFri.Content = lNames[5];
            chkSat.Content = lNames[6];
            chkSun.Content = lNames[0];

            Fill(lCurrent);
            // Taken after Fill so it holds the loaded job, including any template reset made by
            // UpdateProcedureFields.
            _before = Snapshot();

            Loaded += (s, e) => { txtName.Focus(); txtName.SelectAll(); };
        }

        // A new job starts inactive, on every day of the week.
        private Job NewJob()
        {
            return new Job(_user)
            {
                Active = false,
                LastRunFailed = false,
                JobTypeId = 0,
                Interval = null,
                Monday = true,
                Tuesday = true,
                Wednesday = true,
                Thursday = true,
                Friday = true,
                Saturday = true,
                Sunday = true
            };
        }

        // The templates that are neither deleted nor print-only. The current
        // job's template is always in the list, even when it is missing, so
        // editing cannot lose it silently.
        private List<TemplateItem> TemplateItems()
        {
            // Id 0 stands for no template; Save_Click turns it into a null MessageId.
            var lItems = new List<TemplateItem>
            {
                new TemplateItem { Id = 0, Text = T.Get("lblMpNoTemplate") }
            };
            try
            {
                // Entries read as description plus id, e.g. "Reminder (#12)", so templates with
                // the same description stay apart.
                lItems.AddRange(_user.EmailTemplates
                    .Where(t => !t.IsDeleted && (t.Type != TemplateType.Folder))
                    .OrderBy(t => t.Description, StringComparer.CurrentCultureIgnoreCase)
                    .Select(t => new TemplateItem { Id = t.Id, Text = $"{t.Description} (#{t.Id})" }));
            }
            catch
            {
                // lookups not readable, the dialog still opens without them
            }

            if ((_job != null)
                && _job.HasMessageId
                && lItems.All(i => i.Id != _job.MessageId.Value))
            {
                lItems.Add(new TemplateItem { Id = _job.MessageId.Value, Text = "#" + _job.MessageId.Value });
            }

            return lItems;
        }

        private void Fill(string aProcedure)
        {
            var lName = Safe(() => _job.Description);
            lblTitle.Text = _new ? T.Get("lblNewJob") : lName;
            lblSubtitle.Text = _new ? _user.DatabaseName : $@"Id {_job.Id}   ·   {_user.DatabaseName}";

            txtName.Text = lName;
            // FirstOrDefault hands back the list's own string, so the selection matches an item by
            // reference; with no match the selection stays null.
            cmbProcedure.SelectedItem = ((List<string>)cmbProcedure.ItemsSource)
                                        .FirstOrDefault(p => string.Equals(p, aProcedure, StringComparison.OrdinalIgnoreCase));
            cmbTemplate.SelectedValue = _job.HasMessageId ? _job.MessageId.Value : 0;
            txtConfig.Text = _job.JsonConfig;
            chkActive.IsChecked = _job.Active;

            // A new job is offered 06:00; an existing job without a time shows blank, which
            // Validate rejects in once-a-day mode.
            txtTime.Text = _job.RunTimestamp.HasValue ? _job.RunTimestamp.Value.ToString(@"hh\:mm")
                                                       : (_new ? "06:00" : string.Empty);
            // Minutes are rounded, e.g. 1.5 hours shows "90"; without an interval the box holds 60
            // so switching modes gives a usable value.
            txtInterval.Text = _job.HasInterval ? ((int)Math.Round(_job.Interval.Value.TotalMinutes)).ToString()
                                                : "60";
            if (_job.HasInterval)
            {
                rbInterval.IsChecked = true;
            }
            else
            {
                rbOnce.IsChecked = true;
            }

            chkMon.IsChecked = _job.Monday; chkTue.IsChecked = _job.Tuesday; chkWed.IsChecked = _job.Wednesday;
            chkThu.IsChecked = _job.Thursday; chkFri.IsChecked = _job.Friday; chkSat.IsChecked = _job.Saturday;
            chkSun.IsChecked = _job.Sunday;
            dpFrom.SelectedDate = _job.HasValidFrom ? _job.ValidFrom : (DateTime?)null;
            dpTo.SelectedDate = _job.HasValidUntil ? _job.ValidUntil : (DateTime?)null;

            UpdateProcedureFields();
            UpdateRepeat();
        }

        // A value that cannot be read as text counts as empty.
        private static string Safe(Func<string> aGet)
        {
            // Only InvalidCastException is caught; a null result also becomes empty, and other
            // exceptions still propagate.
            try { return aGet() ?? string.Empty; }
            catch (System.InvalidCastException) { return string.Empty; }
        }

        private string Procedure => (((cmbProcedure.SelectedItem as string) ?? string.Empty).Trim());

        // Takes the brackets off the procedure name.
        private static string Bare(string aProcedure)
        {
            // For example "[dbo].[Fees]" becomes "dbo.Fees", the form the parameter sets are
            // checked in.
            return (aProcedure ?? string.Empty).Trim().Replace("[", string.Empty).Replace("]", string.Empty);
        }

        private bool TakesTemplate => _withTemplate.Contains(Bare(Procedure));
        private bool TakesConfig => _withConfig.Contains(Bare(Procedure));

        // What the chosen procedure actually reads decides which of the
        // procedure-specific fields are offered.
        private void UpdateProcedureFields()
        {
            // When the procedure has no @message_id the template goes back to 0, so Save_Click
            // stores a null MessageId.
            cmbTemplate.IsEnabled = TakesTemplate;
            if (!TakesTemplate)
            {
                cmbTemplate.SelectedValue = 0;
            }

            // The config box also stays visible when it already holds text, so a stored config is
            // not hidden by a procedure change.
            var lWithConfig = TakesConfig || (txtConfig.Text.Trim().Length > 0);
            lblConfig.Visibility = txtConfig.Visibility = lWithConfig ? Visibility.Visible : Visibility.Collapsed;
        }

        private void UpdateRepeat()
        {
            // IsChecked is nullable; comparing with true treats null as unchecked.
            var lInterval = (rbInterval.IsChecked == true);
            txtTime.Visibility = lInterval ? Visibility.Collapsed : Visibility.Visible;
            txtInterval.Visibility = lInterval ? Visibility.Visible : Visibility.Collapsed;
            lblWhen.Text = T.Get(lInterval ? "lbleveryn" : "lblprinthours");
            lblWhenUnit.Text = lInterval ? T.Get("lblNsetUnitMinutes") : T.Get("msgJobTimeHint");
        }

        // What the job row holds right now, in the dialog's own words - for the
        // audit diff after a save.
        private List<(string, string)> Snapshot()
        {
            // Checked days are joined in Monday-to-Sunday order with spaces, e.g. "Mon Wed Fri".
            string Day(CheckBox k) => (k.IsChecked == true) ? Convert.ToString(k.Content) : null;
            var lInterval = (rbInterval.IsChecked == true);
            var lDays = string.Join(" ", new[] { chkMon, chkTue, chkWed, chkThu, chkFri, chkSat, chkSun }
                                             .Select(Day).Where(d => d != null));
            return new List<(string, string)>
            {
                (T.Get("lblName"), txtName.Text.Trim()),
                (T.Get("lblJobProcedure"), Procedure),
                (T.Get("lbltemplate"), (cmbTemplate.SelectedValue is int i && (i > 0)) ? "#" + i : string.Empty),
                (T.Get("lblJobConfig"), txtConfig.Text.Trim()),
                (T.Get("lblActive"), Audit.OnOff(chkActive.IsChecked == true)),
                (T.Get("lblNsetPayJobRepeat"), T.Get(lInterval ? "lblNsetTaskEveryFewMinutes" : "lblNsetTaskOncePerDay")),
                (T.Get("lblprinthours"), lInterval ? string.Empty : NormalTime(txtTime.Text)),
                (T.Get("lbleveryn"), lInterval ? txtInterval.Text.Trim() : string.Empty),
                (T.Get("lbldays"), lDays),
                (T.Get("LBLVALIDFROM"), dpFrom.SelectedDate?.ToString(@"dd/MM/yyyy") ?? string.Empty),
                (T.Get("lblValidUntil"), dpTo.SelectedDate?.ToString(@"dd/MM/yyyy") ?? string.Empty),
            };
        }

        private static bool TryTime(string aText, out TimeSpan aTime)
        {
            // Accepts "6:30" or "06:30"; text such as "6.30" or "24:00" fails.
            return TimeSpan.TryParseExact((aText ?? string.Empty).Trim(), new[] { @"h\:mm", @"hh\:mm" },
                                          CultureInfo.InvariantCulture, out aTime)
                   && (aTime >= TimeSpan.Zero) && (aTime < TimeSpan.FromDays(1));
        }

        // A valid time is written with two-digit hours, anything else as typed.
        private static string NormalTime(string aText)
        {
            // "6:05" becomes "06:05"; unparsable text such as "abc" is kept trimmed.
            return TryTime(aText, out TimeSpan lTime) ? lTime.ToString(@"hh\:mm") : ((aText ?? string.Empty).Trim());
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            TimeSpan? lTime;
            int lMinutes;
            var lProblem = Validate(out lTime, out lMinutes);
            if (lProblem != null)
            {
                ShowError(lProblem);
                return;
            }

            var lInterval = (rbInterval.IsChecked == true);

            _job.Description = txtName.Text.Trim();
            _job.JobContent = Procedure;

            // A template id is stored only for a procedure that reads @message_id and only when it
            // is above 0.
            _job.MessageId = (TakesTemplate && (cmbTemplate.SelectedValue is int i) && (i > 0)) ? i : (int?)null;

            if (txtConfig.Text.Trim() != _job.JsonConfig)
            {
                _job.JsonConfig = txtConfig.Text.Trim();
            }

            _job.Active = (chkActive.IsChecked == true);

            // In interval mode RunTimestamp keeps its loaded value; in once-a-day mode the
            // interval is cleared and the validated time is stored.
            if (lInterval)
            {
                _job.Interval = TimeSpan.FromMinutes(lMinutes);
            }
            else
            {
                _job.Interval = null;
                _job.RunTimestamp = lTime;
            }

            _job.Monday = (chkMon.IsChecked == true); _job.Tuesday = (chkTue.IsChecked == true); _job.Wednesday = (chkWed.IsChecked == true);
            _job.Thursday = (chkThu.IsChecked == true); _job.Friday = (chkFri.IsChecked == true); _job.Saturday = (chkSat.IsChecked == true);
            _job.Sunday = (chkSun.IsChecked == true);

            // Only the date part is kept; an empty picker clears the stored value through the
            // Set...Empty call.
            if (dpFrom.SelectedDate.HasValue) { _job.ValidFrom = dpFrom.SelectedDate.Value.Date; } else { _job.SetValidFromEmpty(); }
            if (dpTo.SelectedDate.HasValue) { _job.ValidUntil = dpTo.SelectedDate.Value.Date; } else { _job.SetValidUntilEmpty(); }

            var lEditor = _user.CurrentEmployee?.FullName ?? "Club Maintenance";

            try
            {
                // The cursor is reset in the catch before ShowError so the message appears with
                // the normal cursor; finally resets it on success too.
                Mouse.OverrideCursor = Cursors.Wait;
                _job.Update(lEditor);

                // A new job's id is the highest one saved under its description.
                SavedId = _new ? new Jobs(_user).Where(j => Safe(() => j.Description) == _job.Description)
                                                .Select(j => j.Id).DefaultIfEmpty(0).Max() : _job.Id;
            }
            catch (Exception x)
            {
                Mouse.OverrideCursor = null;
                ShowError(x.Message);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            if (_new)
            {
                Audit.Log(_user, "auditJobAdded", string.Empty, $@"{SavedId} {_job.Description} ({_job.JobContent})", 0);
            }
            else
            {
                // Each entry is (label, before, after), with the label prefixed by the job id,
                // e.g. ("#7 Name", "Old", "New").
                Audit.LogChanges(_user, "auditJobEdited",
                    _before.Zip(Snapshot(), (b, a) => (b.Item1, b.Item2, a.Item2))
                           .Select(c => ($"#{_job.Id} {c.Item1}", c.Item2, c.Item3)), 0);
            }

            // Setting DialogResult closes a window opened with ShowDialog and returns true to the
            // caller.
            DialogResult = true;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure is returned; aTime is set only in
        /// once-a-day mode and aMinutes only in interval mode.
        /// </summary>
        private string Validate(out TimeSpan? aTime, out int aMinutes)
        {
            aTime = null;
            aMinutes = 0;

            if (txtName.Text.Trim().Length == 0)
            {
                // The Tag marks the box; Field_Changed clears it on the next edit.
                txtName.Tag = true;
                return T.Get("msgJobNameRequired");
            }
            if (Procedure.Length == 0)
            {
                return T.Get("msgJobProcedureRequired");
            }
            // The procedure must exist in the database, not just be picked from the list.
            if (!_user.ObjectExists(Procedure))
            {
                return T.Get("lblJobProcMissing") + ": " + Procedure;
            }

            if (rbInterval.IsChecked == true)
            {
                // 1 to 1439 minutes, so a value below one day; "1440" or "0" is rejected.
                if (!int.TryParse(txtInterval.Text.Trim(), out aMinutes) || (aMinutes < 1) || (aMinutes > 1439))
                {
                    txtInterval.Tag = true;
                    return T.Get("msgNsetTaskEveryRange");
                }
            }
            else if (!TryTime(txtTime.Text, out TimeSpan lTime))
            {
                txtTime.Tag = true;
                return T.Get("msgJobTimeInvalid");
            }
            else
            {
                aTime = lTime;
            }

            if (!new[] { chkMon, chkTue, chkWed, chkThu, chkFri, chkSat, chkSun }.Any(c => c.IsChecked == true))
            {
                return T.Get("msgNsetOneDay");
            }

            // Only an end strictly before the start is rejected, so a one-day range is valid.
            if (dpFrom.SelectedDate.HasValue && dpTo.SelectedDate.HasValue
                && (dpTo.SelectedDate.Value < dpFrom.SelectedDate.Value))
            {
                return T.Get("msgJobValidRange");
            }

            var lJson = txtConfig.Text.Trim();
            if (lJson.Length > 0)
            {
                var lError = JsonError(lJson);
                if (lError != null)
                {
                    txtConfig.Tag = true;
                    return T.Get("msgJobConfigInvalid", lError, "", "");
                }
            }

            return null;
        }

        // The reader's message when the text is not valid JSON, otherwise null.
        private static string JsonError(string aJson)
        {
            try
            {
                // Reading to the end makes the reader parse the whole text; the maximum quotas
                // keep size limits from raising errors of their own.
                using (var lReader = JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(aJson),
                                                                              XmlDictionaryReaderQuotas.Max))
                {
                    while (lReader.Read())
                    {
                    }
                }
                return null;
            }
            catch (Exception x)
            {
                return x.Message;
            }
        }

        private void Procedure_Changed(object sender, SelectionChangedEventArgs e)
        {
            // Selection events raised while the constructor fills the combo are skipped; Fill
            // calls UpdateProcedureFields itself.
            if (!IsLoaded)
            {
                return;
            }
            UpdateProcedureFields();
            lblError.Visibility = Visibility.Collapsed;
        }

        private void Repeat_Changed(object sender, RoutedEventArgs e)
        {
            if (lblWhen == null)
            {
                return; // InitializeComponent raises it
            }
            UpdateRepeat();
            if (IsLoaded) { lblError.Visibility = Visibility.Collapsed; }
        }

        private void Day_Click(object sender, RoutedEventArgs e)
        {
            lblError.Visibility = Visibility.Collapsed;
        }

        private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed text other than digits is blocked; Validate still checks the range.
            e.Handled = !e.Text.All(char.IsDigit);
        }

        private void Time_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Digits and colons only; the format itself is checked by TryTime.
            e.Handled = !e.Text.All(c => char.IsDigit(c) || (c == ':'));
        }

        private void Field_Changed(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox t)
            {
                // Clearing the Tag removes the mark Validate set on this box.
                t.Tag = null;
            }
            if (IsLoaded) { lblError.Visibility = Visibility.Collapsed; }
        }

        private void ShowError(string aText)
        {
            lblError.Text = aText;
            lblError.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Id 0 means no template; other ids are template ids, shown even when the template is
        /// missing.
        /// </summary>
        public class TemplateItem
        {
            public int Id { get; set; }
            public string Text { get; set; }
        }
    }
}
