/*
 * A modal dialog that lets the user pick which Sales overview columns are shown and how many days
 * of finished leads to include, reading and writing the given ClientSettings. The constructor
 * builds the controls and loads the current values while _loading blocks dirty tracking; after
 * that, any switch or day change marks the window dirty. Saving writes the values and closes with
 * DialogResult true, and any other close asks whether to save if something was edited. Edit shows
 * the dialog and returns whether the values were written.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.Logon;
using MahApps.Metro.IconPacks;

namespace TorveNo;

/// <summary>
/// Welke kolommen het Sales-overzicht toont, per pc (ClientSettings bewaart het).
/// </summary>
public sealed class SalesDashboardSettingsWindow : ConfigWindow
{
    /// <summary>
    /// Upper bound for the number of days; Clamp keeps every value within 0..1000.
    /// </summary>
    private const int MaxDays = 1000;

    private readonly ClientSettings _s;

    /// <summary>
    /// _edited drives the save prompt on close, _closingDecided skips that prompt after Save, and
    /// _saved is what Edit returns.
    /// </summary>
    private bool _edited;
    private bool _closingDecided;
    private bool _saved;

    private readonly Button   _save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
    private readonly CheckBox _chkNew         = new CheckBox();
    private readonly CheckBox _chkInterrupted = new CheckBox();
    private readonly CheckBox _chkLate        = new CheckBox();
    private readonly CheckBox _chkToday       = new CheckBox();
    private readonly CheckBox _chkPlanned     = new CheckBox();
    private readonly CheckBox _chkFinished    = new CheckBox();
    /// <summary>
    /// MaxLength 4 still allows typing up to 9999, which Days clamps to 1000.
    /// </summary>
    private readonly TextBox  _days = new TextBox { Width = 72, MaxLength = 4, IsEnabled = false };

    /// <summary>
    /// Stays true until the stored values are loaded, so the Checked and TextChanged events that
    /// loading raises do not mark the window dirty.
    /// </summary>
    private bool _loading = true;

    private SalesDashboardSettingsWindow(Window aOwner, ClientSettings aSettings)
    {
        _s = aSettings;
        // An invisible owner is not used, and the window then centres on the screen.
        if ((aOwner != null) && aOwner.IsVisible) Owner = aOwner;
        Title                   = T.Or("chkSettings", "Instellingen");
        Width                   = 520;
        MinWidth                = 440;
        SizeToContent           = SizeToContent.Height;
        ResizeMode              = ResizeMode.NoResize;
        WindowStartupLocation   = Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
        // A missing icon is ignored, and the window opens without it.
        try { Icon = AppIcons.Source("Sales/sales.png"); } catch { }

        _days.SetResourceReference(StyleProperty, "ConfigNumber");
        // Typed input is limited to digits; Up and Down step the value by one within 0..1000, so
        // Down at 0 stays 0.
        _days.PreviewTextInput += (s, e) => e.Handled = !e.Text.All(char.IsDigit);
        _days.PreviewKeyDown   += (s, e) =>
        {
            if      (e.Key == Key.Up)   { _days.Text = Clamp(Days + 1).ToString(); e.Handled = true; }
            else if (e.Key == Key.Down) { _days.Text = Clamp(Days - 1).ToString(); e.Handled = true; }
        };
        _days.TextChanged += (s, e) => MarkEdited();
        // A paste is cancelled unless it is a string of digits only.
        DataObject.AddPastingHandler(_days, (s, e) =>
        {
            var lText = e.DataObject.GetData(typeof(string)) as string;
            if ((lText == null) || !lText.All(char.IsDigit)) e.CancelCommand();
        });

        CommandBar = BuildCommandBar();
        Content    = BuildContent();

        _chkNew.IsChecked         = _s.SalesDashboardNewLeads;
        _chkInterrupted.IsChecked = _s.SalesDashboardInterrupted;
        _chkLate.IsChecked        = _s.SalesDashboardToLate;
        _chkToday.IsChecked       = _s.SalesDashboardToday;
        _chkPlanned.IsChecked     = _s.SalesDashboardPlanned;
        _chkFinished.IsChecked    = _s.SalesDashboardFinished;
        _days.IsEnabled           = _s.SalesDashboardFinished;
        // A stored value outside 0..1000 is shown clamped.
        _days.Text                = Clamp(_s.SalesDashboardFinishedDays).ToString();
        _loading = false;

        Closing       += Window_Closing;
        SaveRequested += Save;
        // Escape closes through Window_Closing, so unsaved edits still trigger the prompt.
        PreviewKeyDown += (s, e) => { if (e.Key != Key.Escape) return; e.Handled = true; Close(); };
    }

    private static int Clamp(int d) => System.Math.Max(0, System.Math.Min(MaxDays, d));

    /// <summary>
    /// An empty or unparsable box counts as 0, and a parsed value is clamped, so "2500" gives 1000.
    /// </summary>
    private int Days => int.TryParse(_days.Text, out var d) ? Clamp(d) : 0;

    private UIElement BuildCommandBar()
    {
        var lPanel = new StackPanel { Orientation = Orientation.Horizontal };
        _save.IsEnabled = true;
        _save.Click += (s, e) => Save();
        lPanel.Children.Add(_save);
        var lCancel = ConfigCode.TextButton(T.Or("btnNeoCancel", "Annuleren"));
        lCancel.ToolTip = "Esc";
        lCancel.Click += (s, e) => Close();
        lPanel.Children.Add(lCancel);
        return lPanel;
    }

    private UIElement BuildContent()
    {
        var lStack = new StackPanel { Margin = new Thickness(0, 0, 0, 4) };

        var lIntro = ConfigCode.Note(T.Or("lblSalesBoardSettingsHelp", "Welke kolommen Overzicht toont (op deze pc)."));
        lIntro.Margin = new Thickness(0, 0, 0, 14);
        lStack.Children.Add(lIntro);

        // Three columns: a fixed 28 px icon column, the switches taking the remaining width, and
        // an auto-sized column used only by the days box.
        var lGrid = new Grid();
        lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(28) });
        lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        var lRows = new[]
        {
            (PackIconLucideKind.SquarePlus,      _chkNew,         T.Or("lblNewLeads", "Nieuwe leads")),
            (PackIconLucideKind.CircleX,         _chkInterrupted, T.Or("lblInterrupted", "Onderbroken")),
            (PackIconLucideKind.ClockAlert,      _chkLate,        T.Or("lblPlannedToLate", "Gepland te laat")),
            (PackIconLucideKind.Sun,             _chkToday,       T.Or("lbltoday", "Vandaag")),
            (PackIconLucideKind.Calendar,        _chkPlanned,     T.Or("lblplanned", "Gepland")),
            (PackIconLucideKind.CircleCheck,     _chkFinished,    T.Or("lblFinished", "Afgewerkt")),
        };
        for (int lI = 0; lI < lRows.Length; lI++)
        {
            lGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Every row but the first gets 12 px of top spacing on both the icon and the switch.
            var lMargin = new Thickness(0, lI == 0 ? 0 : 12, 0, 0);

            var lIcon = new PackIconLucide
            {
                Kind = lRows[lI].Item1, Width = 16, Height = 16,
                VerticalAlignment = VerticalAlignment.Center, Margin = lMargin,
            };
            lIcon.SetResourceReference(Control.ForegroundProperty, "Text3");
            Grid.SetRow(lIcon, lI);
            lGrid.Children.Add(lIcon);

            var lCheck = lRows[lI].Item2;
            Switch(lCheck, lRows[lI].Item3);
            lCheck.Margin              = lMargin;
            lCheck.VerticalAlignment   = VerticalAlignment.Center;
            Grid.SetRow(lCheck, lI);
            Grid.SetColumn(lCheck, 1);
            lGrid.Children.Add(lCheck);
        }

        // Aantal dagen achter "Afgewerkt".
        var lDays = new StackPanel
        {
            Orientation = Orientation.Horizontal, Margin = new Thickness(12, 12, 0, 0),
            VerticalAlignment = VerticalAlignment.Center,
        };
        lDays.Children.Add(_days);
        var lUnit = new TextBlock
        {
            Text = T.Or("lblDays", "dagen").ToLower(), FontSize = 12.5,
            Margin = new Thickness(8, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center,
        };
        lUnit.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
        lDays.Children.Add(lUnit);
        // The days box sits in the last row, beside the Finished switch.
        Grid.SetRow(lDays, lRows.Length - 1);
        Grid.SetColumn(lDays, 2);
        lGrid.Children.Add(lDays);

        // The days box is enabled only while Finished is checked; the constructor sets its initial
        // state itself.
        _chkFinished.Checked   += (s, e) => _days.IsEnabled = true;
        _chkFinished.Unchecked += (s, e) => _days.IsEnabled = false;

        lStack.Children.Add(lGrid);

        var lHelp = ConfigCode.Note(T.Or("lblSalesBoardFinishedHelp", "Afgewerkt toont de leads die in zoveel dagen afgewerkt werden."));
        lHelp.Margin   = new Thickness(0, 14, 0, 0);
        lHelp.FontSize = 12;
        lStack.Children.Add(lHelp);

        return lStack;
    }

    private void Switch(CheckBox aCheck, string aLabel)
    {
        aCheck.SetResourceReference(StyleProperty, "ConfigSwitch");
        var lText = new TextBlock { Text = aLabel, FontSize = 13, FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap };
        lText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
        aCheck.Content = lText;
        // Every switch toggle marks the window dirty once loading is done.
        aCheck.Checked   += (s, e) => MarkEdited();
        aCheck.Unchecked += (s, e) => MarkEdited();
    }

    private void MarkEdited()
    {
        if (_loading) return;
        _edited = true;
        RecordState = ConfigRecordState.Dirty;
    }

    private void Window_Closing(object sender, CancelEventArgs e)
    {
        // Nothing is asked if Save already decided the close or if nothing was edited.
        if (_closingDecided || !_edited) return;
        var lAnswer = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null,
            T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
        // A null answer means the prompt was dismissed, which keeps the window open; choosing
        // "Niet opslaan" lets it close without writing.
        if (lAnswer == null) { e.Cancel = true; return; }
        if (lAnswer == true) Write();
    }

    /// <summary>
    /// Also wired to SaveRequested. Setting DialogResult on the modal window closes it, and
    /// _closingDecided stops Window_Closing from asking again.
    /// </summary>
    private void Save() { Write(); _closingDecided = true; DialogResult = true; }

    private void Write()
    {
        // An unchecked or indeterminate switch is stored as false.
        _s.SalesDashboardNewLeads      = _chkNew.IsChecked == true;
        _s.SalesDashboardInterrupted   = _chkInterrupted.IsChecked == true;
        _s.SalesDashboardToLate        = _chkLate.IsChecked == true;
        _s.SalesDashboardToday         = _chkToday.IsChecked == true;
        _s.SalesDashboardPlanned       = _chkPlanned.IsChecked == true;
        _s.SalesDashboardFinished      = _chkFinished.IsChecked == true;
        _s.SalesDashboardFinishedDays  = Days;
        // Clears the edited state, and _saved makes Edit report true, even when the write came
        // from the close prompt.
        _edited = false;
        _saved  = true;
    }

    public static bool Edit(Window aOwner, ClientSettings aSettings)
    {
        // Without settings, the dialog is not shown and false is returned.
        if (aSettings == null) return false;
        var dlg = new SalesDashboardSettingsWindow(aOwner, aSettings);
        dlg.ShowDialog();
        return dlg._saved;
    }
}
