/*
 * Backs the member screen's info card, its bar and shop bills tab, its links to outside fitness
 * systems, its save and leave steps, and the editing of contract payment lines. Most members here
 * are computed properties with no backing field, so after any change to fields, pins, bills or the
 * search text the code calls RaiseInfoState or RaiseBillFigures to re-notify them. Pins and bills
 * come from the user's parameters and the database. The filtered collection views (InfoFieldsView,
 * BillsView) drive what the grids show. Payment lines are loaded into _payLines by FillPayRows and
 * written back only by SavePaymentEdits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Data;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    public partial class MemberViewModel : ObservableObject, IRecordPhoto
    {
        // --- Weergave ----------------------------------------------------

        private static bool IsEmptyInfo(MemberInfoFieldVm f)
        {
            // A checkbox field counts as empty when it is unchecked. Any other field counts as
            // empty when its value is null, blank or whitespace.
            return f.IsCheck ? !f.IsChecked : string.IsNullOrWhiteSpace(f.Value);
        }

        /// <summary>
        /// An empty search text matches every field. Otherwise the caption must contain the text,
        /// ignoring case under the current culture; a null caption matches only the empty search.
        /// </summary>
        private bool MatchesInfoSearch(MemberInfoFieldVm f)
        {
            return _infoFieldSearch.Length == 0
                || (f.Caption ?? string.Empty).IndexOf(_infoFieldSearch, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// Filter predicate for the info view. A field must match the search, and while hiding of
        /// empties is active an empty field stays visible only when it is marked Red.
        /// </summary>
        private bool InfoFieldVisible(object o)
        {
            return o is MemberInfoFieldVm lField
                && MatchesInfoSearch(lField)
                && (!HideEmptyActive || !IsEmptyInfo(lField) || lField.Red);
        }

        /// <summary>
        /// The card counts as open when the user expanded it or when the fields are set to stay
        /// open.
        /// </summary>
        private bool InfoOpen => _infoExpanded || InfoFieldsAlwaysOpen;

        /// <summary>
        /// The collapsed and expanded states rule each other out and both need fields to exist, so
        /// at most one of the two panels shows.
        /// </summary>
        public bool ShowInfoCollapsed => HasInfoFields && !InfoOpen;
        public bool ShowInfoExpanded => HasInfoFields && InfoOpen;
        public bool HasPinnedInfo => PinnedInfoFields.Count > 0;
        /// <summary>
        /// The hint appears only on a collapsed card with no pins, because the pinned list is then
        /// the only content.
        /// </summary>
        public bool ShowNoPinsHint => HasInfoFields && !InfoOpen && PinnedInfoFields.Count == 0;

        /// <summary>
        /// Open card: shows a filled-versus-total count, for example "· 4 ingevuld van 10".
        /// Collapsed card: shows the pin count, or nothing when there are no pins.
        /// </summary>
        public string InfoHeaderNote
        {
            get
            {
                if (!HasInfoFields) return string.Empty;
                if (InfoOpen)
                    return "· " + string.Format(
                        T.Or("lblfilledof", "{0} ingevuld van {1}"),
                        InfoFields.Count(f => !IsEmptyInfo(f)), InfoFields.Count);
                return PinnedInfoFields.Count > 0
                    ? "· " + string.Format(T.Or("lblpinnedcount", "{0} vastgepind"),
                        PinnedInfoFields.Count)
                    : string.Empty;
            }
        }

        /// <summary>
        /// Collapse label when expanded, otherwise a "show all N" label built from the full field
        /// count rather than the visible count.
        /// </summary>
        public string InfoToggleText => _infoExpanded
            ? T.Or("lblcollapse", "Inklappen")
            : string.Format(T.Or("lblshowallcount", "Alle {0} tonen"), InfoFields.Count);

        /// <summary>Lege velden die de zoekopdracht vindt maar die verborgen blijven.</summary>
        public int HiddenEmptyInfoCount => HideEmptyActive
            ? InfoFields.Count(f => MatchesInfoSearch(f) && IsEmptyInfo(f) && !f.Red)
            : 0;

        /// <summary>
        /// Mirrors InfoFieldVisible. It counts fields that match the search but are hidden only for
        /// being empty. With hiding off it is 0, so the link to show them disappears.
        /// </summary>
        public bool HasHiddenEmptyInfo => InfoOpen && HiddenEmptyInfoCount > 0;

        /// <summary>
        /// A count of exactly 1 gets its own singular text; any other count goes into the plural
        /// format.
        /// </summary>
        public string ShowEmptyInfoText => HiddenEmptyInfoCount == 1
            ? T.Or("lblshowoneemptyfield", "1 leeg veld tonen")
            : string.Format(T.Or("lblshowemptyfields", "{0} lege velden tonen"), HiddenEmptyInfoCount);

        /// <summary>Het aantal veld-kolommen van de kaart 'Gegevens'.</summary>
        public int InfoFieldColumns
        {
            // The setter clamps the value, so 0 or a negative count becomes a single column.
            get => _infoColumns;
            set => Set(ref _infoColumns, Math.Max(1, value));
        }

        /// <summary>
        /// None of these derived properties has a setter that raises its own notification. This
        /// method must run after anything that changes fields, pins, search or hide state, or the
        /// bindings keep showing stale values.
        /// </summary>
        private void RaiseInfoState()
        {
            foreach (string lName in new[]
            {
                nameof(ShowInfoCollapsed), nameof(ShowInfoExpanded), nameof(HasPinnedInfo),
                nameof(ShowNoPinsHint), nameof(InfoHeaderNote), nameof(InfoToggleText),
                nameof(HiddenEmptyInfoCount), nameof(HasHiddenEmptyInfo), nameof(ShowEmptyInfoText),
                nameof(HasInfoFields), nameof(InfoFieldsAlwaysOpen), nameof(ShowInfoToggle),
                nameof(ShowInfoTools)
            })
            {
                OnPropertyChanged(lName);
            }
        }

        /// <summary>
        /// Pins are applied first so that IsPinned and PinnedInfoFields are current before the view
        /// filters and the derived properties are re-read.
        /// </summary>
        private void RefreshInfoState()
        {
            ApplyPins();
            InfoFieldsView.Refresh();
            RaiseInfoState();
        }

        // --- Vastpinnen --------------------------------------------------

        private void ApplyPins()
        {
            // The stored value is a comma list of field numbers. When it is blank, the first
            // DefaultPinned fields are pinned instead. Tokens that fail to parse, or that parse to
            // 0 or less, are dropped, so " 3, x,5" gives [3, 5] and the stored "0" gives no pins
            // at all.
            string lStored = Param(PinnedParam).Trim();
            List<int> lPinned = lStored.Length == 0
                ? InfoFields.Take(DefaultPinned).Select(f => f.Number).ToList()
                : lStored.Split(',')
                    .Select(s => int.TryParse(s.Trim(), out int lNr) ? lNr : 0)
                    .Where(n => n > 0).ToList();

            // Every field is set explicitly, so pins absent from the stored list are cleared, not
            // kept from a previous member.
            foreach (MemberInfoFieldVm lField in InfoFields)
            {
                lField.IsPinned = lPinned.Contains(lField.Number);
            }
            RebuildPinned();
        }

        /// <summary>
        /// Rebuilds the pinned list in the order of InfoFields, not in the order the pins were
        /// stored or toggled.
        /// </summary>
        private void RebuildPinned()
        {
            PinnedInfoFields.Clear();
            foreach (MemberInfoFieldVm lField in InfoFields.Where(f => f.IsPinned))
            {
                PinnedInfoFields.Add(lField);
            }
        }

        /// <summary>
        /// The pin state changes in memory and on screen before anything is saved. If saving fails,
        /// the change is only logged and stays visible for this session.
        /// </summary>
        public void TogglePin(MemberInfoFieldVm aField)
        {
            if (aField == null) return;

            aField.IsPinned = !aField.IsPinned;
            RebuildPinned();
            RaiseInfoState();

            // With nothing pinned, "0" is stored instead of an empty string. ApplyPins reads a
            // blank value as "use the defaults" but reads "0" as an explicit empty pin set.
            string lValue = PinnedInfoFields.Count == 0
                ? "0"
                : string.Join(",", PinnedInfoFields.Select(f => f.Number));
            try
            {
                _user.Parameters.Update(lValue, PinnedParam, EmpName, ClubId);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("extra velden: vastpinnen bewaren: " + lEx.Message, "Members");
            }
        }

        public void ShowEmptyInfoFields() => InfoHideEmpty = false;

        // --- Bar en shop -------------------------------------------------

        public bool ShowBills => Param("enable_member_bills") == "1" && (Emp?.AllowPos ?? false);

        /// <summary>
        /// Loads all bills of the current member into BillRows. It maps payment method ids and POS
        /// point ids to names, then refreshes the view and the derived figures.
        /// </summary>
        private void LoadBills()
        {
            BillRows.Clear();

            Dictionary<int, string> lPayMethods = SearchSources.Names(SearchSources.PayMethods(_user));
            // Id -1 is added by hand so that payments booked on the club balance get a name.
            // BillPayNames would otherwise drop them.
            lPayMethods[-1] = T.Or("lblCredit", "Clubsaldo"); // betalingen met het clubsaldo
            Dictionary<int, string> lPosPoints = SearchSources.Names(SearchSources.PosPoints(_user));
            var lCriteria = new List<FilterKeyValueOperator>
            {
                new FilterKeyValueOperator("MEMBERID", _member.Id, FilterOperatorType.Equals)
            };

            foreach (DataRow lRow in SearchQueries.Bills(_user, ClubId, lCriteria,
                aWithPayIds: true).Rows)
            {
                // A missing invoice id reads as 0 and is stored as null, so HasInvoice and the
                // invoice column see no invoice.
                int lInvoiceId = SearchRowValues.I(lRow, "invoice_id") ?? 0;
                int lPosPointId = SearchRowValues.I(lRow, "pos_point_id") ?? 0;

                BillRows.Add(new MemberBillRowVm
                {
                    Id = SearchRowValues.I(lRow, "bill_id") ?? 0,
                    CreatedOn = SearchRowValues.D(lRow, "created_on"),
                    BookDate = SearchRowValues.D(lRow, "book_date"),
                    Amount = SearchRowValues.M(lRow, "amount"),
                    CreatedBy = SearchRowValues.S(lRow, "created_by"),
                    PosPoint = lPosPoints.TryGetValue(lPosPointId, out string lPos) ? lPos : string.Empty,
                    InvoiceId = lInvoiceId > 0 ? lInvoiceId : (int?)null,
                    Revenue = SearchRowValues.B(lRow, "revenue"),
                    Reason = SearchRowValues.S(lRow, "reason"),
                    PayNames = BillPayNames(SearchRowValues.S(lRow, "pay_ids"), lPayMethods)
                });
            }
            BillsView.Refresh();
            RaiseBillFigures();
        }

        /// <summary>
        /// Turns a comma list of payment ids into distinct names in first-seen order. Null input,
        /// tokens that don't parse and ids without a name are skipped. With a table {3: Cash, 5:
        /// Card}, the input "3,5,3,9" gives [Cash, Card].
        /// </summary>
        private static List<string> BillPayNames(string aIds, Dictionary<int, string> aNames)
        {
            var lNames = new List<string>();
            foreach (string lToken in (aIds ?? string.Empty).Split(','))
            {
                if (int.TryParse(lToken, out int lId) && aNames.TryGetValue(lId, out string lName)
                    && !lNames.Contains(lName))
                {
                    lNames.Add(lName);
                }
            }
            return lNames;
        }

        /// <summary>
        /// Created lazily over BillRows. The filter reads _billSearch each time it runs, so the
        /// view must be refreshed whenever the search changes. Rows are sorted newest CreatedOn
        /// first.
        /// </summary>
        public ICollectionView BillsView
        {
            get
            {
                if (_billsView == null)
                {
                    _billsView = new ListCollectionView(BillRows)
                    {
                        Filter = o => ((MemberBillRowVm)o).Matches(_billSearch)
                    };
                    _billsView.SortDescriptions.Add(new SortDescription(nameof(MemberBillRowVm.CreatedOn),
                        ListSortDirection.Descending));
                }
                return _billsView;
            }
        }

        /// <summary>
        /// Null becomes empty and surrounding spaces are trimmed. The view and figures are
        /// refreshed only when Set reports a real change.
        /// </summary>
        public string BillSearch
        {
            get => _billSearch;
            set
            {
                if (Set(ref _billSearch, (value ?? string.Empty).Trim()))
                {
                    BillsView.Refresh();
                    RaiseBillFigures();
                }
            }
        }

        /// <summary>De rekeningen zoals ze in het raster staan: na filter én sortering.</summary>
        private MemberBillRowVm[] ShownBills =>
            BillsView.Cast<MemberBillRowVm>().ToArray();

        /// <summary>Alleen rekeningen die als omzet tellen.</summary>
        private IEnumerable<MemberBillRowVm> ValidBills => BillRows.Where(r => r.Revenue);

        /// <summary>
        /// The member's bill count is shown in the caption. Before the bills tab has loaded it
        /// comes from _billCount, a separate count query; after that it is the loaded row count.
        /// </summary>
        public string BillsCaption => T.Or("lblBarShopTab", "Bar en shop")
            + (HasMember ? " (" + (_loadedTabs.Contains(TabBills) ? BillRows.Count : _billCount) + ")" : string.Empty);

        /// <summary>
        /// _billCount is reset to 0 first, so a missing member, disabled bills or a failed query
        /// all leave the caption at 0. When it returns early, the caption is not re-notified here.
        /// </summary>
        private void CountBillsForCaption()
        {
            _billCount = 0;
            if (_member == null || !ShowBills) return;

            var lCriteria = new List<FilterKeyValueOperator>
            {
                new FilterKeyValueOperator("MEMBERID", _member.Id, FilterOperatorType.Equals)
            };
            try
            {
                _billCount = SearchQueries.CountBills(_user, ClubId, lCriteria);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("lid: aantal rekeningen: " + lEx.Message, nameof(Member));
            }
            OnPropertyChanged(nameof(BillsCaption));
        }

        /// <summary>
        /// The total, year and average figures use ValidBills over all loaded rows, so they ignore
        /// the search box. Only rows flagged as revenue count.
        /// </summary>
        public string BillsTotalText => KpiMoney(ValidBills.Sum(r => r.Amount));
        public string BillsYearText
        {
            get
            {
                // "This year" is taken from SafeNow, and bills are matched on their Year property.
                // The label in BillsYearLabel uses the same source.
                int year = SafeNow().Year;
                return KpiMoney(ValidBills.Where(r => r.Year == year).Sum(r => r.Amount));
            }
        }

        /// <summary>Het jaar in het label: "Dit jaar (2026)".</summary>
        public string BillsYearLabel => T.Or("lblthisyear", "Dit jaar") + " (" + SafeNow().Year + ")";

        public string BillsAverageText
        {
            get
            {
                // Average throws on an empty sequence, so with no revenue bills a dash is returned
                // first. The average is rounded to 2 decimals before formatting.
                if (!ValidBills.Any()) return "-";
                return KpiMoney(Math.Round(ValidBills.Average(r => r.Amount), 2));
            }
        }

        public string LastBillText
        {
            get
            {
                // DefaultIfEmpty makes Max return default(DateTime) when no bill has a creation
                // date, and that default is then shown as "-".
                DateTime lLast = BillRows.Where(r => r.CreatedOn.HasValue)
                    .Select(r => r.CreatedOn.Value).DefaultIfEmpty().Max();
                return lLast == default ? "-" : lLast.ToString("dd/MM/yyyy");
            }
        }

        /// <summary>
        /// The count, its text and the amount sum below use ShownBills, so unlike the KPI figures
        /// they follow the search filter.
        /// </summary>
        public bool HasShownBills => ShownBills.Length > 0;

        /// <summary>
        /// ResolvePlural picks the plural form for the count first, then "{0}" is replaced with the
        /// number.
        /// </summary>
        public string BillCountText => ClubUtilities.ResolvePlural(
            T.Or("lblbillcount", "{0} rekeningen"), ShownBills.Length)
            .Replace("{0}", ShownBills.Length.ToString());

        /// <summary>Het totaal van de nu getoonde rekeningen (filter én sortering).</summary>
        public string BillAmountSumText => MemberInvoiceRowVm.Money(
            ShownBills.Where(r => r.Revenue).Sum(r => r.Amount));

        /// <summary>De kolommen 'Factuur' en 'Reden' tonen alleen als er iets in staat.</summary>
        public bool ShowBillInvoice => BillRows.Any(r => r.HasInvoice);
        /// <summary>
        /// The reason column also appears when any row is invalid, even if every reason text is
        /// empty.
        /// </summary>
        public bool ShowBillReason => BillRows.Any(r => r.IsInvalid || !r.ReasonEmpty);

        /// <summary>Met één POS-punt zegt de kolom niets.</summary>
        public bool ShowBillPosPoint => BillRows.Select(r => r.PosPoint ?? string.Empty).Distinct().Count() > 1;

        /// <summary>
        /// Call after BillRows or the bill search changes. Every figure here is computed from the
        /// rows and has no notification of its own.
        /// </summary>
        private void RaiseBillFigures()
        {
            foreach (string lName in new[]
            {
                nameof(BillsCaption),
                nameof(BillsTotalText), nameof(BillsYearLabel), nameof(BillsYearText), nameof(BillsAverageText),
                nameof(LastBillText), nameof(HasShownBills), nameof(BillCountText), nameof(BillAmountSumText),
                nameof(ShowBillInvoice), nameof(ShowBillReason), nameof(ShowBillPosPoint)
            })
            {
                OnPropertyChanged(lName);
            }
        }

        // --- Koppelingen -------------------------------------------------

        public bool ShowTechnogym => Param("interface_technogym") == "5";
        /// <summary>
        /// Technogym shows only when its parameter is exactly "5". Egym and Milon show for any
        /// value other than "0".
        /// </summary>
        public bool ShowEgym => Param("interface_egym") != "0";
        public bool ShowMilon => Param("interface_milon") != "0";

        /// <summary>
        /// Returns (success, message). The message is null on success. The external id is re-read
        /// after the call even when the result is not OK, and any exception becomes a failure
        /// carrying its message.
        /// </summary>
        public (bool, string) SendTechnogym()
        {
            if (_member is null) return (false, T.Get("msgPleaseSelectMember"));
            try
            {
                ReturnModel lResult = _member.Send2Technogym(Emp);
                DebugLog.Info("Send2Technogym " + _member.Id + ": " + lResult.Message, "Technogym");
                RefreshInterfaced();
                return lResult.ReturnCode == ReturnCodes.OK ? (true, null) : (false, lResult.Message);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("SendToTechnoGym: " + lEx.Message, "Technogym");
                return (false, lEx.Message);
            }
        }

        public (bool, string) SendEgym()
        {
            if (_member is null) return (false, T.Get("msgPleaseSelectMember"));
            // Egym needs a valid email, so without one a mandatory-field message naming the email
            // field is returned before anything is sent.
            if (!_member.HasValidEmail)
                return (false, T.Get("lblmandatoryfield") + ": " + T.Get("LBLEMAIL"));
            try
            {
                ReturnModel lResult = _member.Send2EgymV2(EmpName);
                if (lResult.ReturnCode != ReturnCodes.OK) return (false, lResult.Message);
            }
            catch (Exception lEx)
            {
                return (false, lEx.Message);
            }
            // Unlike Technogym, the link data is re-read only when the send succeeded.
            RefreshInterfaced();
            return (true, null);
        }

        public (bool, string) RemoveEgymLink()
        {
            if (_member is null) return (false, T.Get("msgPleaseSelectMember"));
            try
            {
                // The external id is cleared locally as well, so the display updates without
                // reloading the member from the database.
                _member.RemoveeEgymID();
                _member.InterfacedMemberId = string.Empty;
            }
            catch (Exception lEx)
            {
                return (false, lEx.Message);
            }
            OnPropertyChanged("InterfacedText");
            return (true, null);
        }

        public (bool, string) SendMilon()
        {
            if (_member is null) return (false, T.Get("msgPleaseSelectMember"));
            try
            {
                // On success, the result message is returned as well, so the caller can show it.
                ReturnModel lResult = _member.Send2Milon(Emp?.AllowMemberUpdate ?? false, CurrentClub, null);
                if (lResult.ReturnCode != ReturnCodes.OK) return (false, lResult.Message);
                RefreshInterfaced();
                return (true, lResult.Message);
            }
            catch (Exception lEx)
            {
                return (false, lEx.Message);
            }
        }

        /// <summary>Het extern id en de status opnieuw uit de database lezen.</summary>
        private void RefreshInterfaced()
        {
            // Loads a fresh Member and copies only the external id and the interface status onto
            // the current instance. Other unsaved edits on _member are left untouched.
            if (_member is null) return;
            try
            {
                using (var lFresh = new Member(_user, _member.Id, false, 0))
                {
                    _member.InterfacedMemberId = lFresh.InterfacedMemberId;
                    _member.TGSInterfaceStatus = lFresh.TGSInterfaceStatus;
                }
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("koppelingen herlezen: " + lEx.Message, "Members");
            }
            // Raised even when the re-read failed, so the display always re-evaluates.
            OnPropertyChanged("InterfacedText");
        }

        // --- Opslaan en verlaten -----------------------------------------

        public event Action<int, string> NameSaved;

        /// <summary>
        /// A photo still waiting in the camera is taken before leaving. A camera error is logged
        /// and does not stop the member from being left, and the result comes from CheckChanged.
        /// </summary>
        private bool LeaveMember()
        {
            try
            {
                CaptureCamera?.Invoke();
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("camera: foto nemen: " + lEx.Message, "Members");
            }
            return CheckChanged();
        }

        /// <summary>
        /// Surname and first name are joined with a newline so different splits stay distinct:
        /// "Ab"+"C" and "A"+"bC" give different keys. A null member gives null.
        /// </summary>
        private static string SavedNameKey(Member aMember)
        {
            return aMember is null
                ? null
                : (aMember.Name ?? string.Empty) + "\n" + (aMember.Firstname ?? string.Empty);
        }

        /// <summary>Na het opslaan herladen; een nieuw of hernoemd lid wordt ook in de
        /// ledenlijst bijgewerkt.</summary>
        private void AfterSave(int aSavedId, bool aNew, string aOldNameKey)
        {
            // The key is rebuilt from the trimmed edit fields, while SavedNameKey does no
            // trimming. A new member is never counted as renamed.
            bool lRenamed = !aNew && aOldNameKey != _lastName.Trim() + "\n" + _firstName.Trim();
            // The flag stays set only while Load runs, and finally resets it even if Load throws.
            // WarnZeroRecurrency checks it to skip its warning during this reload.
            _reloadAfterSave = true;
            bool lLoaded;
            try
            {
                lLoaded = Load(aSavedId);
            }
            finally
            {
                _reloadAfterSave = false;
            }
            // The member list is updated, and NameSaved raised, only after a successful reload of
            // a new or renamed member.
            if (!lLoaded || _member is null || !(aNew || lRenamed)) return;

            try
            {
                new CheckInDesk(_user).RememberSavedMember(_member.Id, _member.Name, _member.Firstname,
                    _member.Barcode, _member.Blocked, aNew);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("ledenlijst bijwerken: " + lEx.Message, "Members");
            }
            NameSaved?.Invoke(_member.Id,
                ((_member.Name ?? string.Empty) + " " + (_member.Firstname ?? string.Empty)).Trim());
        }

        /// <summary>
        /// Uses the loader's ready counts when it has them, and otherwise asks the member for a
        /// single yes/no check. Any error leaves the count at 0, so no warning is shown.
        /// </summary>
        private void WarnZeroRecurrency()
        {
            if (_reloadAfterSave || _member is null) return;

            int lZeroCount = 0;
            try
            {
                MemberLoader lLoader = _member.MemberLoader;
                lZeroCount = lLoader is not null && lLoader.HasCounts
                    ? lLoader.CountAmountZero
                    : (_member.CheckZeroRecurrency() ? 1 : 0);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("nul-bedragen controleren: " + lEx.Message, "Members");
            }
            if (lZeroCount > 0)
                Warn?.Invoke(T.Get("msgCheckForZeroRecur", MoneyText(0m, true), "", ""));
        }

        // --- Lijn aanpassen (tabblad 'Contracten') -----------------------

        public bool CanEditPayLines => SubsEnabled && !_subAdd
            && (Emp?.AllowMemberChangePayLine ?? false);

        /// <summary>Het bedragenpaneel toont de omzetcheckbox alleen aan wie ook
        /// Kassa gebruikt.</summary>
        public bool ShowPayRevenue => Emp?.AllowPos ?? false;

        /// <summary>Betalingen van de geselecteerde rij.</summary>
        private void FillPayRows(MemberSubRowVm aRow)
        {
            // _payLines is cleared before loading, so a null row or a failed load leaves nothing
            // for SavePaymentEdits to write.
            PayRows.Clear();
            _payLines = null;
            if (aRow == null) return;

            try
            {
                _payLines = new MemberPayments(_user, aRow.PaySequence);
                // The payment method list is filled before the rows are built, so
                // PayLineMethodName can find a name for every id used, including deleted ones.
                FillPayLinePayMethods(_payLines.Items.Select(p => p.PayMethodId));

                foreach (MemberPayment lPayment in _payLines.Items)
                {
                    PayRows.Add(new MemberPaymentRowVm
                    {
                        Payment = lPayment,
                        Revenue = lPayment.Revenue,
                        Amount = lPayment.TotalAmount,
                        PayMethod = lPayment.PayMethodDescription,
                        BatchId = lPayment.BatchId,
                        CreatedOn = lPayment.CreatedOn,
                        Note = lPayment.Note,
                        Employee = lPayment.CreatedBy,
                        Edited = PayLineEdited,
                        PayMethodName = PayLineMethodName
                    });
                }
            }
            catch (Exception lEx) { Warn?.Invoke(lEx.Message); }

            // Raised even after a failure, because the pay lines just changed.
            OnPropertyChanged(nameof(CanEditPayLines));
        }

        /// <summary>Betaalwijzen van de betalingen: die van de club, het clubsaldo en
        /// voor een betaalwijze die niet meer bestaat een keuze 'Deleted (...)'.</summary>
        private void FillPayLinePayMethods(IEnumerable<int> aUsed)
        {
            // The list is built in order: an empty choice with id 0, the club's methods with
            // positive ids, the club balance as -1, and then placeholders. For example, if the
            // club has methods 3 and 5 and a payment uses 7, the list ends with "Deleted (7)".
            PayLinePayMethods.Clear();
            PayLinePayMethods.Add(new SearchChoice { Id = 0, Text = string.Empty });

            try
            {
                foreach (PayMethod lMethod in _user.PayMethods.Cast<PayMethod>().Where(p => p.Id > 0))
                    PayLinePayMethods.Add(new SearchChoice { Id = lMethod.Id, Text = lMethod.Description });
            }
            catch (Exception lEx) { DebugLog.Warn("betaalwijzen betalingen: " + lEx.Message, "Members"); }

            // Een betaling kan ook op het clubsaldo geboekt zijn.
            PayLinePayMethods.Add(new SearchChoice { Id = -1, Text = T.Or("lblCredit", "Clubsaldo") });
            // ToList settles the set of missing ids before any placeholder is added. Distinct
            // keeps a method used by several payments from getting more than one placeholder.
            foreach (int lId in aUsed.Distinct().Where(
                id => !PayLinePayMethods.Any(c => (int)c.Id == id)).ToList())
            {
                PayLinePayMethods.Add(new SearchChoice { Id = lId, Text = "Deleted (" + lId + ")" });
            }
        }

        /// <summary>
        /// Only edits reported as counting toward a change mark the contract as changed.
        /// </summary>
        private void PayLineEdited(bool aCountsAsChange)
        {
            if (aCountsAsChange) SubDirty();
        }

        /// <summary>
        /// Does nothing when no pay lines are loaded. SaveChanges returns the ids of lines it
        /// refused because they are invoiced.
        /// </summary>
        private void SavePaymentEdits()
        {
            if (_payLines == null) return;
            try
            {
                // Op een gefactureerde betaling mag niets meer veranderen.
                List<int> lLocked = _payLines.SaveChanges();
                if (lLocked.Count > 0)
                {
                    string lFormat = T.Or("msgposlineinvoicedreadonly",
                        "Deze verkooplijn(en) staan op factuur {0} en kunnen niet meer gewijzigd of verwijderd worden. Verwijder eerst de factuur.");
                    string lIds = string.Join(", ", lLocked);
                    // The warning format may or may not contain "{0}". If it does, the ids replace
                    // it; if it doesn't, they are appended, as in "... (12, 15)".
                    Warn?.Invoke(lFormat.Contains("{0}") ? lFormat.Replace("{0}", lIds) : lFormat + " (" + lIds + ")");
                }
            }
            catch (Exception lEx) { Warn?.Invoke(lEx.Message); }
        }

        /// <summary>Heeft de gekozen soort geen lijnen, dan naar een soort die er wel heeft.</summary>
        private void AutoSwitchSubKind()
        {
            // A contracts filter with no contracts first falls back to the line types. After that
            // the type is checked too.
            if (_subContracts)
            {
                if (_contractCount > 0) return;
                _subContracts = false;
                RaiseSubFilters();
            }

            // The counts are indexed by SubType value. lCurrent is the current type's value minus
            // one and is compared with 0, 1 and 2 below.
            int lSub = _subCounts[(int)SubType.Subscription];
            int lCredit = _subCounts[(int)SubType.VisitsLimited];
            int lPass = _subCounts[(int)SubType.Cost];
            int lCurrent = (int)_subType - 1;

            SubType? lNew = null;
            // The first two cases switch between the first two kinds when the current one has no
            // lines and the other does. The last three switch to a kind when it is the only one
            // with lines and is not current.
            if (lSub == 0 && lCredit > 0 && lCurrent == 0) lNew = SubType.VisitsLimited;
            else if (lSub > 0 && lCredit == 0 && lCurrent == 1) lNew = SubType.Subscription;
            else if (lSub > 0 && lCredit == 0 && lPass == 0 && lCurrent != 0) lNew = SubType.Subscription;
            else if (lSub == 0 && lCredit > 0 && lPass == 0 && lCurrent != 1) lNew = SubType.VisitsLimited;
            else if (lSub == 0 && lCredit == 0 && lPass > 0 && lCurrent != 2) lNew = SubType.Cost;

            // Filters are re-raised only when the type actually changes.
            if (lNew == null || lNew.Value == _subType) return;
            _subType = lNew.Value;
            RaiseSubFilters();
        }

        /// <summary>
        /// A line without an end date never counts as current. Both ends are inclusive and compared
        /// by date only.
        /// </summary>
        private static bool IsCurrentSubLine(MemberSubRowVm r)
        {
            return r.End.HasValue
                && r.Begin.Date <= DateTime.Today && r.End.Value.Date >= DateTime.Today;
        }

        // --- Excl. btw ---------------------------------------------------

        // parameter sub_show_ex_vat, standaard uit.
        public string SubThePayCaption
        {
            // With the ex-VAT setting off, the plain caption is returned. With it on, the caption
            // shows the monthly amount excluding VAT, or stays empty when there is no subscription
            // or no positive pay period.
            get
            {
                if (Param("sub_show_ex_vat") != "1") return T.Or("lblThePay", "Betaling");
                Subscription sub = CurrentSub;
                if (sub == null) return string.Empty;
                int months = sub.PayPeriodMonths ?? 0;
                if (months <= 0) return string.Empty;
                // The price is divided by (100 + VAT) percent and then by the period in months.
                // For example, a price of 242 with VAT 21 over 2 months gives 100 × 242 / 121 / 2
                // = 100.
                decimal lExVat = 100m * Dec(_subPrice)
                    / (100m + (sub.Vat1 ?? 0)) / months;
                return Round(lExVat) + " EUR /mnd";
            }
        }

        public string SubMonthExVatText
        {
            get
            {
                // Uses the same formula as SubThePayCaption, but rounds to 2 decimals and adds
                // month and excl.-VAT labels. Returning early for months ≤ 0 avoids dividing by
                // zero.
                if (Param("sub_show_ex_vat") != "1") return string.Empty;
                Subscription sub = CurrentSub; if (sub == null) return string.Empty;
                int months = sub.PayPeriodMonths ?? 0; if (months <= 0) return string.Empty;
                decimal exVat = 100m * Dec(_subPrice) / (100m + (sub.Vat1 ?? 0)) / months;
                return KpiMoney(Math.Round(exVat, 2)) + " / "
                    + T.Or("lblmonthshort", "mnd") + " " + T.Or("lblexclvat", "excl. btw");
            }
        }

        /// <summary>
        /// Returns null for an id that has no choice in PayLinePayMethods.
        /// </summary>
        private string PayLineMethodName(int aId) =>
            PayLinePayMethods.FirstOrDefault(c => (int)c.Id == aId)?.Text;
    }
}
