/*
 * Collects input for a server-side report, fetches the report file and opens it. ReportRunner.Show
 * sets a wait cursor and awaits ShowWebAsync, which loads the parameter definitions on a
 * background task and decides whether the club (owner) parameter is asked for. It then shows
 * WebReportWindow modally. That window builds one input control per parameter and, on download,
 * fills Values and OutputFormat, saving the chosen format per report in the client settings. The
 * runner then adds a hidden owner value if needed, requests the report off the UI thread, writes
 * the bytes to a temp file and opens it through the shell.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Models;

namespace TorveNo
{
    /// <summary>
    /// Modal dialog whose results (Values, OutputFormat) are only meaningful after ShowDialog
    /// returned true.
    /// </summary>
    internal sealed class WebReportWindow : CardWindow
    {
        /// <summary>
        /// Pairs each shown parameter with its control in display order, so Download can read the
        /// values back in the same order.
        /// </summary>
        private readonly List<Tuple<ReportParameterField, FrameworkElement>> _fields = new List<Tuple<ReportParameterField, FrameworkElement>>();
        private readonly ComboBox _format;
        /// <summary>
        /// Per-report settings key, e.g. report id 12 gives "report_format_12", so each report
        /// remembers its own format.
        /// </summary>
        private readonly string _formatKey;

        public List<ReportParameter> Values { get; } = new List<ReportParameter>();
        public string OutputFormat { get; private set; } = "pdf";

        public WebReportWindow(Window aOwner, ConnectedUser aUser, Report aReport, IEnumerable<ReportParameterField> aParameters, bool aAskOwner = true)
            : base(aOwner, aReport.Description, T.Or("lbldownload", "Downloaden"), Png("Reports/custom_reports_32.png"), 40d, 40d, 560d)
        {
            StackPanel lParams = new StackPanel { Margin = new Thickness(0d, 4d, 0d, 6d) };
            int lDateIndex = 0;

            foreach (ReportParameterField lParam in aParameters)
            {
                // A null Field becomes an empty string, so both Contains checks below are safe;
                // matching is case-insensitive.
                string lName = (lParam.Field ?? string.Empty).ToLower();
                // A skipped owner parameter gets no control and no entry in _fields; ShowWebAsync
                // supplies its value instead.
                if (!aAskOwner && lName.Contains("owner"))
                    continue;

                string lLabel;
                FrameworkElement lInput;
                if (lName.Contains("owner"))
                {
                    lLabel = T.Or("lblclub", "Club");
                    ComboBox lBox = new ComboBox { Width = 240d, HorizontalAlignment = HorizontalAlignment.Left, DisplayMemberPath = "Description" };
                    lBox.SetResourceReference(StyleProperty, "ExeComboBox");
                    // Any failure while filling the clubs is swallowed, leaving the box partly
                    // filled or unselected; Download then falls back to the current club id.
                    try
                    {
                        foreach (Club lClub in aUser.Clubs)
                            lBox.Items.Add(lClub);
                        // Preselects the user's current club, or a club with id 0 when there is no
                        // current club.
                        Club lDefault = lBox.Items.Cast<Club>().FirstOrDefault<Club>((Club c) => c.Id == (aUser.CurrentClub?.Id ?? 0));
                        lBox.SelectedItem = lDefault;
                    }
                    catch
                    {
                    }
                    lInput = lBox;
                }
                else if (lParam.FieldType == 9)
                {
                    lDateIndex++;
                    // The first date parameter is labelled as a start date and every later one as
                    // an end date, e.g. three dates give from, to, to.
                    lLabel = lDateIndex == 1 ? T.Or("lblfrom", "Van") : T.Or("lblto", "Tot");
                    DatePicker lDate = new DatePicker { SelectedDate = DateTime.Today, Width = 190d, HorizontalAlignment = HorizontalAlignment.Left };
                    lDate.SetResourceReference(StyleProperty, "ExeDatePicker");
                    lInput = lDate;
                }
                else
                {
                    // A blank or whitespace-only field name falls back to a generic filter label.
                    lLabel = string.IsNullOrEmpty(lParam.Field?.Trim()) ? T.Or("lblfilter", "Filter") : lParam.Field;
                    TextBox lText = new TextBox { Width = 240d, HorizontalAlignment = HorizontalAlignment.Left };
                    lText.SetResourceReference(StyleProperty, "ExeTextBox");
                    // Numeric input: a typed chunk is rejected unless all its characters are
                    // digits or a dot, and a dot only while the box has none yet, so "1.5" can be
                    // typed but a second dot cannot.
                    if (lParam.FieldType == 6)
                        lText.PreviewTextInput += (object s, TextCompositionEventArgs e) => e.Handled = !e.Text.All<char>((char ch) => char.IsDigit(ch) || (ch == '.' && !lText.Text.Contains(".")));
                    lInput = lText;
                }
                _fields.Add(Tuple.Create(lParam, lInput));
                lParams.Children.Add(Row(lLabel, lInput, 150d, 0d));
            }

            _formatKey = "report_format_" + aReport.Id;
            _format = new ComboBox { Width = 240d, HorizontalAlignment = HorizontalAlignment.Left, DisplayMemberPath = "Item2", SelectedValuePath = "Item1" };
            _format.SetResourceReference(StyleProperty, "ExeComboBox");
            _format.Items.Add(Tuple.Create("pdf", "PDF"));
            _format.Items.Add(Tuple.Create("xlsx", "Excel"));
            // Anything stored other than "xlsx", including the empty string from a failed read,
            // selects PDF.
            _format.SelectedValue = ReadFormat() == "xlsx" ? "xlsx" : "pdf";
            lParams.Children.Add(Row(T.Or("lblFileFormat", "Bestandsformaat"), _format, 150d, 0d));

            Body = lParams;
            StackPanel lButtons = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0d, 6d, 0d, 0d)
            };
            // aUser is captured so Download can fall back to the current club when no club is
            // selected.
            lButtons.Children.Add(DialogButton(T.Or("lblDownloadCaption", "Downloaden"), (object s, RoutedEventArgs e) => this.Download(aUser), true));
            Footer = lButtons;
        }

        private void Download(ConnectedUser aUser)
        {
            // Cleared first so repeated clicks do not append duplicate parameters.
            Values.Clear();
            foreach (Tuple<ReportParameterField, FrameworkElement> lField in _fields)
            {
                string lValue;
                switch (lField.Item2)
                {
                    case DatePicker lDate:
                        // The invariant culture keeps the slashes literal and the order
                        // day/month/year in every locale; an unset picker sends today.
                        lValue = (lDate.SelectedDate ?? DateTime.Today).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                        break;
                    case ComboBox lBox:
                        Club lSelected = lBox.SelectedItem as Club;
                        // No selected club (empty list or failed fill) sends the current club id,
                        // or 0.
                        int lClubId = lSelected != null ? lSelected.Id : (aUser.CurrentClub?.Id ?? 0);
                        lValue = lClubId.ToString();
                        break;
                    case TextBox lText:
                        lValue = lText.Text ?? string.Empty;
                        break;
                    default:
                        lValue = string.Empty;
                        break;
                }
                // The parameter is sent under its original Field name, not the display label.
                Values.Add(new ReportParameter(lField.Item1.Field, lValue));
            }
            // SelectedValue is the Item1 code ("pdf" or "xlsx"); no selection falls back to "pdf".
            OutputFormat = _format.SelectedValue as string ?? "pdf";
            try
            {
                (Application.Current as App)?.ClientSettings?.WriteGuiClientSetting(_formatKey, OutputFormat);
            }
            catch (Exception lEx)
            {
                // Saving the preference is best effort: a failure is only logged and the dialog
                // still closes.
                DebugLog.Warn("rapportformaat: " + lEx.Message, "Reports");
            }
            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            DialogResult = true;
        }

        private string ReadFormat()
        {
            try
            {
                Drabezo.TorveNo.Logon.ClientSettings lSettings = (Application.Current as App)?.ClientSettings;
                // Reads the key from the "Gui" section of the settings ini file; missing settings
                // or a failed read yield an empty string.
                return lSettings?.INIRead(lSettings.IniFilePath, "Gui", _formatKey) ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
    }

    internal static class ReportRunner
    {
        /// <summary>
        /// async void, so every exception must be handled here; nothing reaches the caller.
        /// </summary>
        public static async void Show(Window aOwner, ConnectedUser aUser, Report aReport, Action aOpened = null)
        {
            if (aReport == null)
                return;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                await ShowWebAsync(aOwner, aUser, aReport, aOpened);
            }
            catch (Exception lError)
            {
                // The cursor is reset before the message box, so the warning is not shown under a
                // wait cursor.
                Mouse.OverrideCursor = null;
                DebugLog.Warn("rapport " + aReport.Description + ": " + lError, "Reports");
                MessageDialog.Warn(aOwner, aReport.Description, lError.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private static async System.Threading.Tasks.Task ShowWebAsync(Window aOwner, ConnectedUser aUser, Report aReport, Action aOpened)
        {
            // Runs the parameter request on the thread pool so the UI stays responsive while
            // waiting.
            ReportParameterFieldsResponse lResponse = await System.Threading.Tasks.Task.Run(() => aReport.GetReportParams());
            if (lResponse == null || lResponse.StatusCode != ReturnCodes.Success)
            {
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(aOwner, aReport.Description, "Something went wrong: " + lResponse?.Message);
                return;
            }
            List<ReportParameterField> lParameters = lResponse.Parameters?.Parameters ?? new List<ReportParameterField>();
            ReportParameterField lOwner = lParameters.FirstOrDefault<ReportParameterField>((ReportParameterField p) => (p.Field ?? string.Empty).ToLower().Contains("owner"));
            // The owner is asked for unless there are no parameters or the only parameter is the
            // owner, e.g. [owner] gives false and [owner, date] gives true.
            bool lAskOwner = lParameters.Count > 0 && (lParameters.Count != 1 || lOwner == null);

            // Cleared before the modal dialog, which would otherwise open under the wait cursor.
            Mouse.OverrideCursor = null;
            WebReportWindow lDialog = new WebReportWindow(aOwner, aUser, aReport, lParameters, lAskOwner);
            if (!lDialog.ShowDialog().GetValueOrDefault())
                return;

            List<ReportParameter> lValues = lDialog.Values;
            // When the owner was hidden, its value is the current club id (0 without one); with no
            // parameters lOwner is null and nothing is added.
            if (!lAskOwner && lOwner != null)
                lValues.Add(new ReportParameter(lOwner.Field, (aUser.CurrentClub?.Id ?? 0).ToString()));

            Mouse.OverrideCursor = Cursors.Wait;
            ReportParameters lParams = new ReportParameters
            {
                EmployeeId = aUser.CurrentEmployee?.Id ?? 0,
                ReportId = aReport.Id,
                Parameters = lValues,
                FullName = aUser.CurrentEmployee?.FullName ?? string.Empty,
                ClubId = aUser.CurrentClub?.Id ?? 0,
                LanguageId = aUser.CurrentEmployee?.LanguageId,
                OutputFormat = lDialog.OutputFormat
            };

            ReportResponse lReport = await System.Threading.Tasks.Task.Run(() => aReport.GetReport(lParams));
            Mouse.OverrideCursor = null;
            // A successful status without file bytes is still treated as a failure.
            if (lReport == null || lReport.StatusCode != ReturnCodes.Success || lReport.FileBytes == null)
            {
                MessageDialog.Warn(aOwner, aReport.Description, lReport?.Message ?? string.Empty);
                return;
            }
            // The extension comes from the server's file name; without one, ".pdf" is used.
            string lExtension = System.IO.Path.GetExtension(lReport.FileName ?? string.Empty);
            if (string.IsNullOrEmpty(lExtension))
                lExtension = ".pdf";
            // A GUID in "N" form (32 hex digits) makes each temp file name unique, so earlier
            // downloads are not overwritten.
            string lFilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cp_" + Guid.NewGuid().ToString("N") + lExtension);
            System.IO.File.WriteAllBytes(lFilePath, lReport.FileBytes);
            // The callback runs after the file is written but before it is launched.
            aOpened?.Invoke();
            // UseShellExecute lets the operating system open the file with its associated
            // application.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(lFilePath) { UseShellExecute = true });
        }
    }
}
