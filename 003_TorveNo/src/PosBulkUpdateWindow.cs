/*
 * Two modal bulk-edit windows. The first applies amount, VAT, payment method, revenue group, date,
 * description and club changes to selected point-of-sale rows. The second adds, subtracts or sets
 * loyalty points for selected members. Each window is opened through its static Open, which
 * refuses an empty selection, shows the dialog and returns Saved. Start validates the inputs and
 * then updates each item separately, collecting failures per item. It shows up to 20 of those
 * errors and closes the window.
 */
using System; using System.Collections.Generic; using System.Linq; using System.Windows; using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
namespace TorveNo { internal sealed class PosBulkUpdateWindow : Window { private readonly ConnectedUser _user; private readonly System.Collections.Generic.List<PosSearchRow> _rows; private readonly System.Windows.Controls.Button _advanced; private readonly System.Windows.Controls.StackPanel _single; private readonly System.Windows.Controls.StackPanel _split; private bool _isAdvanced; private static readonly decimal MaxAmount = 1000m; private readonly string _fixed = T.Get("lblFixedAmount"); public bool Saved { get; private set; }
/// <summary>
/// Check mark that Advanced_Click shows while split mode is active; the constructor adds it inside
/// the Advanced button.
/// </summary>
private readonly TextBlock _advancedMark = new TextBlock { Text = "✓", FontWeight = FontWeights.Bold, Margin = new Thickness(7, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Visibility = Visibility.Collapsed };
/// <summary>
/// Operator pickers: _cmbAmount serves single mode, while _cmbAmount1 and _cmbAmount2 serve split
/// mode. FillChoices gives each one "+", "-" and the fixed-amount label.
/// </summary>
private readonly ComboBox _cmbAmount = SearchBulkUi.MakeComboBox(120); private readonly ComboBox _cmbAmount1 = SearchBulkUi.MakeComboBox(120); private readonly ComboBox _cmbAmount2 = SearchBulkUi.MakeComboBox(120);
/// <summary>
/// _num1 holds the single-mode amount; _num2 and _num3 hold the two split amounts, matched by
/// position to _cmbAmount1 and _cmbAmount2.
/// </summary>
private readonly TextBox _num1 = SearchBulkUi.MakeNumberBox(80, false); private readonly TextBox _num2 = SearchBulkUi.MakeNumberBox(80, false); private readonly TextBox _num3 = SearchBulkUi.MakeNumberBox(80, false);
/// <summary>
/// VAT pickers; each gets an empty first entry that is selected by default, and Start only applies
/// a VAT rate whose text parses.
/// </summary>
private readonly ComboBox _vat = SearchBulkUi.MakeComboBox(80); private readonly ComboBox _vat1 = SearchBulkUi.MakeComboBox(80); private readonly ComboBox _vat2 = SearchBulkUi.MakeComboBox(80);
private readonly ComboBox _pay = SearchBulkUi.MakeComboBox(240); private readonly ComboBox _revenue = SearchBulkUi.MakeComboBox(240); private readonly ComboBox _club = SearchBulkUi.MakeComboBox(240);
private readonly CheckBox _chkDate = SearchBulkUi.MakeCheckBox(false); private readonly DatePicker _date = SearchBulkUi.MakeDatePicker(160); private readonly TextBox _description = SearchBulkUi.MakeTextBox(240, 0);
/// <summary>
/// Builds the command bar, the single-amount zone, the disabled split zone and the shared details
/// rows.
/// </summary>
private PosBulkUpdateWindow(Window aOwner, ConnectedUser aUser, System.Collections.Generic.List<PosSearchRow> aRows) { _user = aUser; _rows = aRows;
SearchBulkUi.InitWindow(this, aOwner, T.Or("lblbulkoperations", "Bulkbewerkingen"), "Sidebar/memberedit.png");
var page = new DockPanel { Margin = new Thickness(12) }; page.Children.Add(SearchBulkUi.ScreenTitle(Title));
/* Commandobalk: Starten | Geavanceerd + hoeveel regels een bedrag hebben en het totaal daarvan */
var bar = SearchBulkUi.Bar(); var run = SearchBulkUi.BarButton(T.Or("LBLSTART", "Starten"), "Reports/gear_run.png"); run.Click += (s, e) => Start(); bar.Children.Add(run);
_advanced = SearchBulkUi.BarButton(T.Or("lblAdvanced", "Geavanceerd"), "Invoices/gear.png"); _advanced.Click += (s, e) => Advanced_Click();
// If the button content is not a StackPanel, the check mark is simply never shown.
var ac = _advanced.Content as StackPanel; if (ac != null) ac.Children.Add(_advancedMark); bar.Children.Add(_advanced);
// Counts and sums only rows with a nonzero amount; for amounts 5, 0 and -2 this gives 2 sales
// totalling 3.
int payCount = 0; decimal total = 0m; foreach (var r in _rows.Where(r => r.Amount != 0m)) { payCount++; total += r.Amount; }
bar.Children.Add(SearchBulkUi.Subtitle(ClubUtilities.ResolvePlural(T.Get("msgPaysFound", payCount, "", ""), payCount)));
// Falls back to plain two-decimal formatting when currency rounding throws.
string totalText; try { totalText = aUser.RoundMoneyCurrency(total); } catch { totalText = total.ToString("N2"); }
var totalLabel = SearchBulkUi.Subtitle(totalText); totalLabel.Margin = new Thickness(12, 0, 0, 0); bar.Children.Add(totalLabel);
page.Children.Add(bar);
FillChoices();
/* Een bronzone: enkelvoudig bedrag of dubbel bedrag (gesplitst, geavanceerd). (v7.0.9) */
var single = SearchBulkUi.Rows(130); SearchBulkUi.AddRow(single, T.Or("lblamount", "Bedrag"), _cmbAmount, Gap(), _num1); SearchBulkUi.AddRow(single, T.Or("lblvat", "BTW"), _vat);
_single = new StackPanel(); _single.Children.Add(single);
var split = SearchBulkUi.Rows(130);
SearchBulkUi.AddRow(split, T.Or("lblamount", "Bedrag") + " 1", _cmbAmount1, Gap(), _num2); SearchBulkUi.AddRow(split, T.Or("lblvat", "BTW") + " 1", _vat1);
SearchBulkUi.AddRow(split, T.Or("lblamount", "Bedrag") + " 2", _cmbAmount2, Gap(), _num3); SearchBulkUi.AddRow(split, T.Or("lblvat", "BTW") + " 2", _vat2);
// The split zone starts disabled; Advanced_Click keeps exactly one of the two zones enabled.
_split = new StackPanel { IsEnabled = false, Margin = new Thickness(0, 6, 0, 0) }; _split.Children.Add(split);
var own = SearchBulkUi.Rows(130); SearchBulkUi.AddSection(own, T.Or("lblDetails", "Details"));
SearchBulkUi.AddRow(own, T.Or("LBLPAYWAY", "Betaalmiddel"), _pay); SearchBulkUi.AddRow(own, T.Or("lblRevenueGroup", "Omzetgroep"), _revenue); SearchBulkUi.AddRow(own, T.Or("LBLCREATEDON", "Datum"), _chkDate, _date);
SearchBulkUi.AddRow(own, T.Or("lbldescription", "Omschrijving"), _description); SearchBulkUi.AddRow(own, T.Or("lblClub", "Club"), _club);
var body = new StackPanel(); body.Children.Add(_single); body.Children.Add(_split); body.Children.Add(own);
page.Children.Add(SearchBulkUi.Card(T.Or("lblbulkoperations", "Bulkbewerkingen"), body));
Content = page;
}
private static FrameworkElement Gap() { return new Border { Width = 8 }; }
/// <summary>
/// Each operator picker starts on "+". Fixed mode is recognised by comparing the selection with the
/// _fixed text.
/// </summary>
private void FillChoices() { foreach (var c in new[] { _cmbAmount, _cmbAmount1, _cmbAmount2 }) { c.Items.Add("+"); c.Items.Add("-"); c.Items.Add(_fixed); c.SelectedIndex = 0; }
// VAT options are read for the current club, or for id 0 when there is none; any failure leaves
// only the empty entry.
string vat; try { vat = _user.GetParameterValue("vat_options", _user.CurrentClub != null ? _user.CurrentClub.Id : 0) ?? string.Empty; } catch { vat = string.Empty; }
// Options are separated by ';', trimmed, and blank pieces are dropped, so " 21;6;;" yields the
// entries "", "21" and "6".
foreach (var c in new[] { _vat, _vat1, _vat2 }) { c.Items.Add(string.Empty); foreach (var t in vat.Split(';')) if (t.Trim().Length > 0) c.Items.Add(t.Trim()); c.SelectedIndex = 0; }
// A load failure is logged and leaves the picker without items.
try { _pay.ItemsSource = SearchBulkUi.Choices(_user.PayMethods.GetData(true), "pay_id", "description"); } catch (Exception ex) { DebugLog.Warn("verkopen bulk: betaalmiddelen: " + ex.Message, "Search"); }
try { _revenue.ItemsSource = SearchBulkUi.Choices(_user.RevenueGroups.GetData(true), "revenue_id", "description"); } catch (Exception ex) { DebugLog.Warn("verkopen bulk: omzetgroepen: " + ex.Message, "Search"); }
_club.ItemsSource = SearchBulkUi.Clubs(_user);
_pay.SelectedIndex = _pay.Items.Count > 0 ? 0 : -1; _revenue.SelectedIndex = _revenue.Items.Count > 0 ? 0 : -1; _club.SelectedIndex = 0;
DateTime today; try { today = _user.Now.Date; } catch { today = DateTime.Today; }
_date.SelectedDate = today; SearchBulkUi.Enables(_chkDate, _date); }
/// <summary>Geavanceerd: enkelvoudig opent het gesplitte bedrag. (v7.0.9)</summary>
private void Advanced_Click() { _isAdvanced = !_isAdvanced; _single.IsEnabled = !_isAdvanced; _split.IsEnabled = _isAdvanced; _advancedMark.Visibility = _isAdvanced ? Visibility.Visible : Visibility.Collapsed; }
/// <summary>
/// Decimal places for the single amount, falling back to 2 if the user setting throws.
/// </summary>
private int Decimals { get { try { return _user.NumberOfDecimals; } catch { return 2; } } }
private void Start() { /* Lijnen op een factuur zijn niet te wijzigen (v7.0.9) */
// If any row is already on an invoice, the whole run stops before anything changes. The message
// lists the distinct invoice ids, and its plural form follows the count of invoiced rows, not the
// count of invoices.
var locked = _rows.Where(r => r.InvoiceId > 0).Select(r => r.InvoiceId.Value).Distinct().ToList(); if (locked.Count > 0) { MessageDialog.Warn(this, string.Format(ClubUtilities.ResolvePlural(T.Or("msgposlineinvoicedreadonly", "Deze verkooplijn(en) staan op factuur {0} en kunnen niet meer gewijzigd of verwijderd worden. Verwijder eerst de factuur."), _rows.Count(r => r.InvoiceId > 0)), string.Join(", ", locked))); return; }
decimal amount = 0m; decimal amount1 = 0m; decimal amount2 = 0m;
// Only the active zone is validated, within 0 to MaxAmount: split amounts allow 2 decimals, the
// single amount uses Decimals.
if (_isAdvanced) { if (!SearchBulkUi.TryNumber(this, _num2, 0m, MaxAmount, 2, out amount1)) return; if (!SearchBulkUi.TryNumber(this, _num3, 0m, MaxAmount, 2, out amount2)) return; }
else if (!SearchBulkUi.TryNumber(this, _num1, 0m, MaxAmount, Decimals, out amount)) return;
// Below, payment method and club are applied only when their id is above zero.
int payId = SearchBulkUi.ChosenId(_pay), revenueId = SearchBulkUi.ChosenId(_revenue), clubId = SearchBulkUi.ChosenId(_club);
// A date is applied only when the checkbox is ticked and a date is picked.
DateTime? date = _chkDate.IsChecked == true && _date.SelectedDate.HasValue ? _date.SelectedDate.Value.Date : (DateTime?)null;
string desc = _description.Text ?? string.Empty;
// The has-flags decide whether a VAT rate is written at all; the empty entry leaves VAT untouched.
decimal vat; bool hasVat = SearchBulkUi.TryNumber(_vat.SelectedItem as string, out vat);
decimal vat1; bool hasVat1 = SearchBulkUi.TryNumber(_vat1.SelectedItem as string, out vat1);
decimal vat2; bool hasVat2 = SearchBulkUi.TryNumber(_vat2.SelectedItem as string, out vat2);
var errors = new System.Collections.Generic.List<string>();
// Wait cursor for the loop; the finally block always restores it.
System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
// Rows without a revenue id, a sequence id or a POS point are skipped without reporting an error.
try { foreach (var row in _rows.Where(r => r.RevenueId > 0 && r.SequenceId > 0 && r.PosPointId.HasValue)) { try {
    // The payment is reloaded and checked for an invoice again, and such a line is reported and
    // skipped.
    var p = new MemberPayment(_user, row.SequenceId); if (p.IsInvoiced) { errors.Add(row.SequenceId + ": " + T.Or("msgposlineinvoicedreadonly", "Gefactureerd")); continue; }
    // A new date keeps the old hour and minute, so 14:35 on the old day becomes 14:35 on the
    // chosen day; seconds are not carried over.
    if (payId > 0) p.PayMethodId = payId; if (date != null && date.Value != p.CreatedOn.Date) p.CreatedOn = date.Value.AddHours(p.CreatedOn.Hour).AddMinutes(p.CreatedOn.Minute);
    // The revenue group is set only when the selected choice has text, whereas the payment method
    // and club need an id above zero.
    var rev = _revenue.SelectedItem as SearchChoice; if (rev != null && !string.IsNullOrEmpty(rev.Text)) p.RevenueGroupId = revenueId; if (clubId > 0) p.OwnerId = clubId;
    // In split mode each amount changes independently through its own operator, and the fixed flag
    // is not used.
    if (_isAdvanced) { bool fixed1; var v1 = Apply(_cmbAmount1, p.Amount1, amount1, out fixed1); if (v1.HasValue) p.Amount1 = v1.Value; var v2 = Apply(_cmbAmount2, p.Amount2, amount2, out fixed1); if (v2.HasValue) p.Amount2 = v2.Value; if (hasVat1) p.Vat1 = vat1; if (hasVat2) p.Vat2 = vat2; }
    else { bool fixed1; var v = Apply(_cmbAmount, p.Amount1, amount, out fixed1); if (v.HasValue) p.Amount1 = v.Value; if (fixed1) p.Amount2 = 0m; if (hasVat) p.Vat1 = vat; }
    // An empty description leaves the existing one. Saved turns true after the first successful
    // Update.
    if (desc.Length > 0) p.Description = desc; p.Update(); Saved = true;
} catch (Exception ex) { errors.Add(row.SequenceId + ": " + ex.Message); } } } finally { System.Windows.Input.Mouse.OverrideCursor = null; }
// The window closes whether or not errors occurred; only the first 20 errors are shown.
if (errors.Count > 0) MessageDialog.Warn(this, string.Join(Environment.NewLine, errors.Take(20))); Close(); }
/// <summary>
/// Returns the new amount, or null to leave the current one. aFixed tells the caller that fixed
/// mode was chosen.
/// </summary>
private decimal? Apply(ComboBox aOp, decimal aCurrent, decimal aValue, out bool aFixed) { aFixed = false; var op = aOp.SelectedItem as string ?? string.Empty;
// Fixed mode returns the value even when it is 0, whereas "+" or "-" with 0 means no change;
// current 10 with "-" and 3 gives 7.
if (op == _fixed) { aFixed = true; return aValue; } if (aValue == 0m) return null; if (op == "+") return aCurrent + aValue; if (op == "-") return aCurrent - aValue; return null; }
/// <summary>
/// The selection is copied into a new list. A null or empty selection shows a warning and returns
/// false without opening the window.
/// </summary>
public static bool Open(Window aOwner, ConnectedUser aUser, System.Collections.Generic.IList<PosSearchRow> aRows) { var rows = aRows != null ? aRows.ToList() : null; if (rows == null) rows = new System.Collections.Generic.List<PosSearchRow>(); if (rows.Count == 0) { MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected")); return false; }
var w = new PosBulkUpdateWindow(aOwner, aUser, rows); w.ShowDialog(); return w.Saved; }
} }
namespace TorveNo { internal sealed class MemberPointsBulkWindow : Window { private readonly ConnectedUser _user; private readonly List<int> _ids;
/// <summary>
/// Points per run are capped at MaxPoints. The "set to" operator is recognised by comparing the
/// selection with the _equals text.
/// </summary>
private static readonly decimal MaxPoints = 1000m; private readonly string _equals = T.Get("OPEQUALS"); public bool Saved { get; private set; }
private readonly ComboBox _op = SearchBulkUi.MakeComboBox(120); private readonly TextBox _points = SearchBulkUi.MakeNumberBox(90);
private MemberPointsBulkWindow(Window aOwner, ConnectedUser aUser, List<int> aIds) { _user = aUser; _ids = aIds;
SearchBulkUi.InitWindow(this, aOwner, T.Or("lblpoints", "Punten"), "Search/Clubs32.png");
var page = new DockPanel { Margin = new Thickness(12) }; page.Children.Add(SearchBulkUi.ScreenTitle(Title));
var bar = SearchBulkUi.Bar(); var run = SearchBulkUi.BarButton(T.Or("LBLSTART","Starten"), "Reports/gear_run.png"); run.Click += (s, e) => Start(); bar.Children.Add(run);
// The subtitle shows the number of members that will be processed.
bar.Children.Add(SearchBulkUi.Subtitle(ClubUtilities.ResolvePlural(T.Get("lblMembersFound", _ids.Count, "", ""), _ids.Count)));
page.Children.Add(bar);
_op.Items.Add("+"); _op.Items.Add("-"); _op.Items.Add(_equals); _op.SelectedIndex = 0;
var grid = SearchBulkUi.Rows(130);
SearchBulkUi.AddRow(grid, T.Or("lblpoints", "Punten"), _op, new Border { Width = 8 }, _points);
page.Children.Add(SearchBulkUi.Card(T.Or("lblpoints", "Punten"), grid));
Content = page;
}
/// <summary>
/// Points must be a whole number from 0 to MaxPoints, and the value is then cast to int.
/// </summary>
private void Start() { decimal d; if (!SearchBulkUi.TryNumber(this, _points, 0m, MaxPoints, 0, out d)) return; int points = (int)d; string op = _op.SelectedItem as string ?? string.Empty;
// The current employee's name is recorded with each points change, or an empty string if no
// employee is set.
string employee = _user.CurrentEmployee != null ? _user.CurrentEmployee.FullName : string.Empty; var errors = new List<string>();
Mouse.OverrideCursor = Cursors.Wait; try {
// Each member is loaded and changed on its own; a failure is noted under its id, and the loop
// moves on.
foreach (int id in _ids) { try { var m = new Member(_user, id, false, 0);
// "+" or "-" with 0 points changes nothing and leaves Saved false.
if (op == "+" && points > 0) { m.AddPoints(points, PointsType.PointsManualyAdded, string.Empty, employee); Saved = true; }
else if (op == "-" && points > 0) { m.AddPoints(-points, PointsType.PointsManualyAdded, string.Empty, employee); Saved = true; }
else if (op == _equals) { m.AddPoints(-m.Points, PointsType.PointsManualyAdded, string.Empty, employee); if (points > 0) m.AddPoints(points, PointsType.PointsManualyAdded, string.Empty, employee); Saved = true; }
} catch (Exception ex) { errors.Add(id + ": " + ex.Message); } } } finally { Mouse.OverrideCursor = null; }
// As in the sales window, the window closes after showing at most 20 errors.
if (errors.Count > 0) MessageDialog.Warn(this, string.Join(Environment.NewLine, errors.Take(20))); Close(); }
/// <summary>
/// Ids of zero or below are dropped first, so a selection holding only such ids counts as empty.
/// </summary>
public static bool Open(Window aOwner, ConnectedUser aUser, IEnumerable<int> aMemberIds) { var ids = aMemberIds != null ? aMemberIds.Where(i => i > 0).ToList() : null; if (ids == null) ids = new List<int>(); if (ids.Count == 0) { MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected")); return false; } var w = new MemberPointsBulkWindow(aOwner, aUser, ids); w.ShowDialog(); return w.Saved; }
} }
