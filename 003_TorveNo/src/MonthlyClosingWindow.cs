using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing;

namespace TorveNo {
  /// <summary>
  /// De maandafsluiting (MNUMONTHLYCLOSING): de stappen van MonthlyClosingStep in volgorde, met hun
  /// bewaarde status (MonthlyClosingState), een voorbeeld per stap, uitvoeren of overslaan, en bij
  /// Close de samenvatting en de mails (MonthlyClosingReport).
  /// </summary>
  internal sealed class MonthlyClosingWindow : ConfigWindow {
    private readonly ConnectedUser _user;
    private readonly MonthlyClosingContext _context;
    private readonly MonthlyClosingState _state;
    private readonly MonthlyClosingRunResults _results = new MonthlyClosingRunResults();
    private readonly DataGrid _steps = new DataGrid();
    private readonly ObservableCollection<MonthlyClosingLogLine> _log = new ObservableCollection<MonthlyClosingLogLine>();

    public MonthlyClosingWindow(Window aOwner, ConnectedUser aUser) {
      _user = aUser;
      Owner = aOwner;
      if (aOwner == null) WindowStartupLocation = WindowStartupLocation.CenterScreen;
      Title = T.Or("MNUMONTHLYCLOSING", "Maandafsluiting");
      Width = 980;
      Height = 620;
      MinWidth = 700;
      MinHeight = 440;
      ContentScrolls = false;

      _context = MonthlyClosingContext.For(aUser, DateTime.Today);
      _state = new MonthlyClosingState(aUser, _context);

      DockPanel bar = new DockPanel();
      Button bPreview = ConfigCode.TextButton(T.Or("lblpreview", "Voorbeeld"));
      bPreview.Click += (s, e) => Run(false);
      Button bRun = ConfigCode.Primary("lblexecute", "Uitvoeren");
      bRun.Click += (s, e) => Run(true);
      Button bSkip = ConfigCode.TextButton(T.Or("lblskip", "Overslaan"));
      bSkip.Click += (s, e) => Skip();
      StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
      buttons.Children.Add(bPreview);
      buttons.Children.Add(bSkip);
      buttons.Children.Add(bRun);
      DockPanel.SetDock(buttons, Dock.Right);
      bar.Children.Add(buttons);
      bar.Children.Add(ConfigCode.Note(string.Format("{0:dd/MM/yyyy} - {1:dd/MM/yyyy}", _context.PreviousMonthStart, _context.PreviousMonthEnd)));
      CommandBar = bar;

      _steps.AutoGenerateColumns = false;
      _steps.CanUserAddRows = false;
      _steps.CanUserDeleteRows = false;
      _steps.IsReadOnly = true;
      _steps.SelectionMode = DataGridSelectionMode.Single;
      _steps.Columns.Add(new DataGridTextColumn { Header = T.Or("lblstep", "Stap"), Binding = new Binding("Step"), Width = 150 });
      _steps.Columns.Add(new DataGridTextColumn { Header = T.Or("lblstatus", "Status"), Binding = new Binding("Status"), Width = 90 });
      _steps.Columns.Add(new DataGridTextColumn { Header = T.Or("lblsummary", "Samenvatting"), Binding = new Binding("Summary"), Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
      _steps.Columns.Add(new DataGridTextColumn { Header = T.Or("lblEmployee", "Medewerker"), Binding = new Binding("Employee"), Width = 120 });
      _steps.Columns.Add(new DataGridTextColumn { Header = T.Or("lbldate", "Datum"), Binding = new Binding("CompletedOn") { StringFormat = "dd/MM/yyyy HH:mm" }, Width = 120 });

      DataGrid log = new DataGrid { AutoGenerateColumns = false, IsReadOnly = true, CanUserAddRows = false, Height = 160, ItemsSource = _log };
      log.Columns.Add(new DataGridTextColumn { Header = T.Or("lbltime", "Tijd"), Binding = new Binding("Time"), Width = 70 });
      log.Columns.Add(new DataGridTextColumn { Header = T.Or("lblmessage", "Bericht"), Binding = new Binding("Message"), Width = new DataGridLength(1, DataGridLengthUnitType.Star) });

      DockPanel root = new DockPanel();
      Border logCard = ConfigCode.GridCard(log);
      logCard.Margin = new Thickness(0, 10, 0, 0);
      DockPanel.SetDock(logCard, Dock.Bottom);
      root.Children.Add(logCard);
      root.Children.Add(ConfigCode.GridCard(_steps));
      Content = root;

      Loaded += (s, e) => {
        // Only an administrator in the portal database runs the monthly closing.
        if (!MonthlyClosingContext.IsAllowed(_user, _user.CurrentEmployee)) {
          MessageDialog.Warn(this, Title, T.Or("msgNoAccess", "Geen toegang."));
          Close();
          return;
        }
        try {
          _state.Load();
        } catch (Exception ex) {
          Log(ex.Message, true);
        }
        Refresh();
        _steps.SelectedItem = _state[_state.FirstOpenStep];
      };
    }

    private string EmployeeName {
      get { return _user.CurrentEmployee == null ? string.Empty : _user.CurrentEmployee.FullName; }
    }

    private void Refresh() {
      object lSelected = _steps.SelectedItem;
      _steps.ItemsSource = null;
      _steps.ItemsSource = _state.Steps;
      _steps.SelectedItem = lSelected;
    }

    private void Log(string aMessage, bool aError = false) {
      _log.Add(new MonthlyClosingLogLine { Time = DateTime.Now.ToString("HH:mm:ss"), Message = aMessage, IsError = aError });
    }

    private MonthlyClosingStep? SelectedStep {
      get { return (_steps.SelectedItem as MonthlyClosingStepState)?.Step; }
    }

    private void Skip() {
      MonthlyClosingStep? lStep = SelectedStep;
      if (lStep == null) return;
      if (!MessageDialog.Ask(this, Title, T.Or("lblskip", "Overslaan") + ": " + lStep.Value + "?")) return;
      _state.MarkSkipped(lStep.Value, T.Or("lblskipped", "Overgeslagen"), EmployeeName);
      Log(lStep.Value + ": " + T.Or("lblskipped", "Overgeslagen"));
      Refresh();
    }

    /// <summary>Toont het voorbeeld van de gekozen stap of voert ze uit en bewaart de uitkomst.</summary>
    private void Run(bool aExecute) {
      MonthlyClosingStep? lStep = SelectedStep;
      if (lStep == null) return;
      if (aExecute && !MessageDialog.Ask(this, Title, T.Or("lblexecute", "Uitvoeren") + ": " + lStep.Value + "?")) return;
      System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
      try {
        string lSummary = RunStep(lStep.Value, aExecute, out IEnumerable<int> lIds);
        if (lSummary == null) return;
        Log(lStep.Value + ": " + lSummary);
        if (aExecute) _state.MarkDone(lStep.Value, lSummary, EmployeeName, lIds);
      } catch (Exception ex) {
        DebugLog.Warn("maandafsluiting: " + lStep.Value + ": " + ex, "MonthlyClosing");
        Log(lStep.Value + ": " + ex.Message, true);
        if (aExecute) _state.MarkFailed(lStep.Value, ex.Message, EmployeeName);
      } finally {
        System.Windows.Input.Mouse.OverrideCursor = null;
        Refresh();
      }
    }

    private string RunStep(MonthlyClosingStep aStep, bool aExecute, out IEnumerable<int> aIds) {
      aIds = null;
      switch (aStep) {
        case MonthlyClosingStep.MirorelSepa:
        case MonthlyClosingStep.TorveNoSepa: {
          int lOwner = aStep == MonthlyClosingStep.MirorelSepa ? MonthlyClosingContext.MirorelOwnerId : MonthlyClosingContext.TorveNoOwnerId;
          Club lClub = _user.Clubs.FindByClubId(lOwner);
          string lClubName = lClub == null ? string.Empty : lClub.NameANSI;
          SepaCollectionRequest lRequest = new SepaCollectionRequest {
            OwnerId = lOwner,
            PeriodEnd = _context.PeriodEndFor(lOwner),
            CollectionDate = _context.CollectionDateFor(lOwner),
            BatchName = _context.BatchNameFor(lClubName),
            Employee = EmployeeName
          }.ApplyParameters(_user, lClubName);
          SepaCollectionService lService = new SepaCollectionService(_user);
          SepaCollectionPreview lPreview = lService.Preview(lRequest);
          if (!aExecute) {
            Show(aStep, lPreview.Lines.Select(l => new { l.Row.member_id, l.Amount, l.Iban, l.Bic, l.MandateId, l.Amendment, l.Comment }));
            return string.Format("{0} x, {1:N2}", lPreview.Lines.Count, lPreview.TotalAmount);
          }
          Microsoft.Win32.SaveFileDialog lSave = new Microsoft.Win32.SaveFileDialog { FileName = lRequest.BatchName + ".xml", Filter = "SEPA (*.xml)|*.xml" };
          if (lSave.ShowDialog(this) != true) return null;
          lRequest.TargetFilePath = lSave.FileName;
          SepaCollectionResult lResult = lService.Execute(lRequest, lPreview);
          if (aStep == MonthlyClosingStep.MirorelSepa) _results.MirorelSepa = lResult; else _results.TorveNoSepa = lResult;
          foreach (string lWarning in lResult.Warnings) Log(lWarning, true);
          aIds = new[] { lResult.BatchId };
          return string.Format("{0}: {1} x, {2:N2}", lResult.BatchName, lResult.TransactionCount, lResult.TotalAmount);
        }
        case MonthlyClosingStep.MirorelInvoices:
        case MonthlyClosingStep.TorveNoInvoices: {
          int lOwner = aStep == MonthlyClosingStep.MirorelInvoices ? MonthlyClosingContext.MirorelOwnerId : MonthlyClosingContext.TorveNoOwnerId;
          SubscriptionInvoiceService lService = new SubscriptionInvoiceService(_user, EmployeeName);
          var lRows = lService.LoadRows(lOwner, _context.PeriodEndFor(lOwner));
          if (!aExecute) {
            SubscriptionInvoicePreview lPreview = lService.Preview(lRows, DateTime.Today);
            Show(aStep, lPreview.Groups.Select(g => new { g.CustomerName, Lines = g.Rows.Count, g.Total, g.VatTotal, g.WillBeInvoiced }));
            foreach (string lWarning in lPreview.Warnings) Log(lWarning, true);
            return string.Format("{0} x, {1:N2}", lPreview.InvoiceCount, lPreview.TotalInclVat);
          }
          SubscriptionInvoiceResult lResult = lService.Create(lRows, DateTime.Today, true);
          if (aStep == MonthlyClosingStep.MirorelInvoices) _results.MirorelInvoices = lResult; else _results.TorveNoInvoices = lResult;
          foreach (string lWarning in lResult.Warnings) Log(lWarning, true);
          aIds = lResult.CreatedInvoiceIds;
          return string.Format("{0} x, {1:N2}", lResult.InvoiceCount, lResult.TotalInclVat);
        }
        case MonthlyClosingStep.SmsUsage: {
          SmsUsageService lService = new SmsUsageService(_user, EmployeeName);
          List<string> lLog = new List<string>();
          var lRows = new SpryngUsageService(_user).LoadRows(_context.PreviousMonthStart, _context.PreviousMonthEnd, lLog);
          foreach (string lLine in lLog) Log(lLine);
          SmsUsagePreview lPreview = lService.Preview(lRows, _context.PreviousMonthStart, new SmsUsagePreview().Provider);
          foreach (string lProblem in lPreview.Problems) Log(lProblem, true);
          if (!aExecute) {
            Show(aStep, lPreview.Clubs);
            return string.Format("{0} x", lPreview.ClubCount);
          }
          SmsUsageResult lResult = lService.Execute(lPreview);
          _results.SmsUsage = lResult;
          foreach (string lProblem in lResult.Problems) Log(lProblem, true);
          return string.Format("{0} x, {1:N2}", lResult.CreatedCount, lResult.TotalAmountInclVat);
        }
        case MonthlyClosingStep.MollieImport: {
          Microsoft.Win32.OpenFileDialog lOpen = new Microsoft.Win32.OpenFileDialog { Filter = "CSV (*.csv)|*.csv" };
          if (lOpen.ShowDialog(this) != true) return null;
          DataTable lTable = MonthlyClosingFileReaders.ReadMollieCsv(lOpen.FileName, out List<string> lProblems);
          foreach (string lProblem in lProblems) Log(lProblem, true);
          if (!aExecute) {
            new MonthlyClosingDetailWindow(this, aStep.ToString(), lTable).ShowDialog();
            return string.Format("{0} x", lTable.Rows.Count);
          }
          MollieImportResult lResult = new MollieTransactionService(_user).Import(lTable);
          _results.MollieImport = lResult;
          return string.Format("{0} / {1}", lResult.InsertedCount, lResult.ReadCount);
        }
        case MonthlyClosingStep.MollieInvoices: {
          MollieTransactionService lService = new MollieTransactionService(_user);
          List<MollieInvoiceClient> lClients = lService.GetClients().Where(c => c.Selected).ToList();
          MollieInvoicePreview lPreview = lService.PreviewInvoices(lClients, _context.PreviousMonthStart);
          if (!aExecute) {
            Show(aStep, lPreview.Lines.Select(l => new { l.Name, l.TransactionCount, l.TransactionAmount, l.MarginInclVat, l.AlreadyInvoiced, l.Problem }));
            return string.Format("{0} x", lPreview.InvoiceCount);
          }
          MollieInvoiceResult lResult = lService.CreateInvoices(lPreview);
          _results.MollieInvoices = lResult;
          foreach (string lMessage in lResult.Messages) Log(lMessage);
          foreach (string lProblem in lResult.Problems) Log(lProblem, true);
          return string.Format("{0} x, {1:N2}", lResult.CreatedCount, lResult.TotalInclVat);
        }
        default: {
          MonthlyClosingReport lReport = new MonthlyClosingReport(_user, _context);
          MonthlyClosingSummary lSummary = lReport.BuildSummary(_results);
          foreach (string lProblem in lSummary.Problems) Log(lProblem, true);
          if (!aExecute) {
            WebReportWindowShow(lReport.BuildSummaryHtml(lSummary, EmployeeName));
            return string.Format("{0} x, {1:N2}", lSummary.InvoiceCount, lSummary.InvoiceTotalInclVat);
          }
          Log(lReport.QueueSepaMail(_results, EmployeeName));
          Log(lReport.QueueSummaryMail(lSummary, EmployeeName));
          return string.Format("{0} x, {1:N2}", lSummary.InvoiceCount, lSummary.InvoiceTotalInclVat);
        }
      }
    }

    /// <summary>De samenvatting als html in de standaardbrowser.</summary>
    private static void WebReportWindowShow(string aHtml) {
      string lFile = Path.Combine(Path.GetTempPath(), "monthlyclosing_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".html");
      File.WriteAllText(lFile, aHtml ?? string.Empty);
      System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(lFile) { UseShellExecute = true });
    }

    /// <summary>Toont de lijnen van een voorbeeld in <see cref="MonthlyClosingDetailWindow"/>.</summary>
    private void Show(MonthlyClosingStep aStep, IEnumerable aItems) {
      DataTable lTable = new DataTable(aStep.ToString());
      PropertyInfo[] lProperties = null;
      foreach (object lItem in aItems) {
        if (lProperties == null) {
          lProperties = lItem.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0 && IsPlain(p.PropertyType)).ToArray();
          foreach (PropertyInfo lProperty in lProperties) lTable.Columns.Add(lProperty.Name, Nullable.GetUnderlyingType(lProperty.PropertyType) ?? lProperty.PropertyType);
        }
        DataRow lRow = lTable.NewRow();
        foreach (PropertyInfo lProperty in lProperties) lRow[lProperty.Name] = lProperty.GetValue(lItem) ?? DBNull.Value;
        lTable.Rows.Add(lRow);
      }
      new MonthlyClosingDetailWindow(this, Title + " - " + aStep, lTable).ShowDialog();
    }

    private static bool IsPlain(Type aType) {
      Type lType = Nullable.GetUnderlyingType(aType) ?? aType;
      return lType.IsPrimitive || lType == typeof(string) || lType == typeof(decimal) || lType == typeof(DateTime);
    }
  }
}
