/*
 * Creates invoices from several sources: copies of existing invoices, member subscriptions, POS
 * rows, bills, reservations and sales orders. The interactive paths build an InvoicePrefill, open
 * a modal invoice window through ShowNew and Show, and mark the source records as invoiced only
 * when a positive invoice number comes back. SubscriptionsBulk and ForSalesOrders create invoices
 * without opening a window, showing a wait cursor and then a summary. ChooseRelation picks the
 * invoicing dossier for copies and sales orders. Most failures are shown to the user as a warning
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo;

internal static class InvoiceCreate
{
    /// <summary>
    /// Gives an empty string when the user or the employee is null; the result is passed as the
    /// acting employee name for payments, status changes and invoice creation.
    /// </summary>
    private static string Emp(ConnectedUser u) { return u?.CurrentEmployee?.FullName ?? string.Empty; }

    /// <summary>
    /// Gives 0 when there is no current club.
    /// </summary>
    private static int ClubId(ConnectedUser u) { return u?.CurrentClub?.Id ?? 0; }

    private static string Param(ConnectedUser u, string aName)
    {
        // Both a null value and any exception become an empty string, so a caller that parses the
        // result treats a missing or failing parameter as not set.
        try { return u.GetParameterValue(aName, ClubId(u)) ?? string.Empty; }
        catch { return string.Empty; }
    }

    private static bool ExistsInvoiceId(ConnectedUser aUser, int aId)
    {
        // A lookup that throws counts as "no such invoice", so the already-invoiced prompts are
        // skipped instead of blocking.
        try { return aUser.InvoiceFactory.ExistsId(aId); }
        catch { return false; }
    }

    /// <summary>
    /// Returns true, after warning the user, for both a null and an empty selection; callers then
    /// return at once.
    /// </summary>
    private static bool NoRows<TRow>(Window aOwner, ICollection<TRow> aRows)
    {
        if (aRows != null && aRows.Count > 0) return false;
        MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected"));
        return true;
    }

    /// <summary>Opent een factuurvenster; aFill vult het model; true = doorgaan.
    /// Geeft het aangemaakte factuurnummer (0 als geannuleerd).</summary>
    public static int Show(Window aOwner, ConnectedUser aUser, System.Func<InvoiceViewModel, bool> aFill)
    {
        var lView = new InvoiceView(aUser, (Application.Current as App)?.ClientSettings);
        // The fill callback runs before any window exists; if it returns false, 0 comes back and
        // nothing is shown.
        if (!aFill(lView.Vm)) return 0;
        lView.NotAvailable += text => MessageDialog.Info(Window.GetWindow(lView), text + ": " + T.Get("msgNotAvailableYet"));
        var lWin = new Window {
            Width = 1240, Height = 860,
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
            Owner = aOwner,
            ShowInTaskbar = false,
            Content = new System.Windows.Controls.Border { Padding = new Thickness(12, 0, 0, 0), Child = lView }
        };
        try { lWin.Icon = AppIcons.Source("Invoices/invoice32.png"); } catch { /* icon best-effort */ }
        lWin.SetResourceReference(System.Windows.Controls.Control.BackgroundProperty, "Bg");
        // With an invoice the title is its tab caption, otherwise "new [dossier]". It runs on
        // every state change and once here, so the title is set before the window opens.
        System.Action lRefreshTitle = () => lWin.Title = lView.Vm.HasInvoice
            ? lView.Vm.TabCaption
            : ((TorveNo.T.Or("lblnew", "Nieuw")) + " [" + lView.Vm.DossierName + "]");
        lView.Vm.StateChanged += lRefreshTitle;
        lRefreshTitle();
        bool lDeleted = false;
        // A delete closes the window and skips the CanClose check, which would otherwise be able
        // to cancel the close.
        lView.Deleted += () => { lDeleted = true; lWin.Close(); };
        lWin.Closing += (s, e) => { if (!lDeleted && !((IRecordTab)lView).CanClose()) e.Cancel = true; };
        // Unsubscribes so the view model no longer holds the title handler once the window is
        // gone.
        lWin.Closed += (s, e) => lView.Vm.StateChanged -= lRefreshTitle;
        lWin.ShowDialog();
        // ShowDialog blocks until the window closes, so the id read here is final. A deleted
        // invoice reports 0, which callers treat like a cancel.
        return lDeleted ? 0 : lView.Vm.InvoiceId;
    }

    /// <summary>Nieuwe factuur met een (gezette) prefill.</summary>
    public static int ShowNew(Window aOwner, ConnectedUser aUser, InvoicePrefill aPrefill)
    {
        // The prefill is applied and the window always opens.
        return Show(aOwner, aUser, vm => { vm.NewFor(aPrefill); return true; });
    }

    /// <summary>Kiest het (eigen/huis)dossier voor kopieer/maak-factuur; true = doorgaan.</summary>
    public static bool ChooseRelation(Window aOwner, ConnectedUser aUser, out InvoiceRelation aRelation)
    {
        // An error while reading the dossiers is only logged and leaves the list empty.
        aRelation = null;
        var lRels = new List<InvoiceRelation>();
        try
        {
            foreach (var lRel in aUser.InvoiceRelations)
                if (lRel.Active && lRel.HasClubAccess(ClubId(aUser), aUser.CurrentEmployee)) lRels.Add(lRel);
        }
        catch (Exception ex) { DebugLog.Warn("facturen: dossiers: " + ex.Message, "Invoice"); }
        // No eligible dossier means continuing with a null relation. A single dossier is taken
        // without asking. With several, the user picks one; a negative index means cancelled.
        if (lRels.Count == 0) return true;           // generiek
        if (lRels.Count == 1) { aRelation = lRels[0]; return true; }
        int lIdx = CommandLinkWindow.Ask(aOwner, T.Get("lblCopy") + " - " + T.Get("lblInvoicerelation"), null, null,
            lRels.Select(r => r.Description ?? string.Empty).ToArray());
        if (lIdx < 0) return false;
        aRelation = lRels[lIdx];
        return true;
    }

    /// <summary>Kopieert elke geselecteerde factuur naar een nieuwe factuur.</summary>
    public static void Copy(Window aOwner, ConnectedUser aUser, IList<int> aInvoiceIds)
    {
        if (NoRows(aOwner, aInvoiceIds)) return;
        InvoiceRelation lRelation;
        if (!ChooseRelation(aOwner, aUser, out lRelation)) return;
        // The relation is chosen once for all copies. Each id opens its own modal window in turn,
        // and cancelling one copy does not stop the next.
        foreach (var lId in aInvoiceIds.ToList())
            Show(aOwner, aUser, vm => vm.NewCopy(lId, lRelation)); // false = geannuleerd
    }

    /// <summary>Maakt een factuur voor het lid: betalingen van de geselecteerde abonnementen
    /// worden als lijnen voorgesteld. Geeft het factuurnummer (0 = niets aangemaakt).</summary>
    public static int ForSubscriptions(Window aOwner, ConnectedUser aUser, int aMemberId, IList<int> aPaySequences, bool aFromMemberFile)
    {
        // A member id of 0 passes this check; only negative ids are rejected.
        if (NoRows(aOwner, aPaySequences) || aMemberId < 0) return 0; // 0 = geannuleerd (niets aangemaakt)
        Member lMember;
        List<MemberSubscription> lSubs;
        try
        {
            lMember = new Member(aUser, aMemberId);
            lSubs = aPaySequences.Select(seq => new MemberSubscription(aUser, seq, lMember)).ToList();
        }
        catch (Exception ex) { MessageDialog.Warn(aOwner, ex.Message); return 0; }

        bool lTolerateExistingInvoice = false;
        foreach (var lSub in lSubs)
        {
            // From the member file, a subscription whose own invoice still exists asks for
            // confirmation. After a yes, the flag stays set, so payment-level checks are skipped
            // for this subscription and every later one. Any "no" returns 0 with nothing created.
            if (aFromMemberFile && lSub.InvoiceId is int lSubInvoiceId && ExistsInvoiceId(aUser, lSubInvoiceId))
            {
                if (!MessageDialog.Ask(aOwner, T.Get("msgAlreadyinvoiced", lSub.InvoiceId.Value, "", "")))
                    return 0;
                lTolerateExistingInvoice = true;
            }

            if (!(aFromMemberFile && lTolerateExistingInvoice))
            {
                foreach (var lPay in lSub.Payments())
                {
                    if (lPay.InvoiceId is int lExistingId && ExistsInvoiceId(aUser, lExistingId))
                        if (!MessageDialog.Ask(aOwner, T.Get("msgAlreadyinvoiced", lExistingId, "", "")))
                            return 0;
                }
            }
        }

        var lPrefill = new InvoicePrefill(aUser, lMember);
        try { lPrefill.AddMemberSubscriptions(lSubs); }
        catch (Exception ex) { MessageDialog.Warn(aOwner, ex.Message); return 0; }
        int lInvoiceId = ShowNew(aOwner, aUser, lPrefill);
        // On cancel, no payment or subscription is touched.
        if (lInvoiceId <= 0) return 0; // geannuleerd: betalingen NIET als gefactureerd markeren
        try
        {
            int lPosPoint = (Application.Current as App)?.ClientSettings?.PosPointId ?? 0;
            // Unbooking happens only when the club parameter parses as an integer pay-method id.
            bool lUnbookByParam = int.TryParse(Param(aUser, "invoice_pay_id_unbook"), out int lUnbookId);
            foreach (var lSub in lSubs)
            {
                // The subscription itself is marked only from the member file; its payments are
                // marked in both cases.
                if (aFromMemberFile) lSub.SetInvoiced(lInvoiceId);
                decimal lTotal = 0m;
                foreach (var lPay in lSub.Payments())
                {
                    lPay.SetInvoiced(lInvoiceId);
                    lTotal += lPay.TotalAmount;
                }
                // Na een factuur wordt het lid niet tweemaal aangerekend (params club):
                if (lUnbookByParam)
                    lSub.AddPayment(aUser.PayMethods.FindById(lUnbookId), ClubId(aUser), Emp(aUser),
                        -1m * lTotal, aUser.Now, T.Get("lblInvoice") + " " + lInvoiceId, null, "", null, true, null,
                        null, lPosPoint, null, 0, null);
            }
        }
        catch (Exception ex) { MessageDialog.Warn(aOwner, ex.Message); }
        // A marking error only shows a warning; the invoice already exists, so its id is still
        // returned.
        return lInvoiceId;
    }

    /// <summary>Bulk: maakt zonder openen facturen voor de geselecteerde betalingen. False als geannuleerd.</summary>
    public static bool SubscriptionsBulk(Window aOwner, ConnectedUser aUser, IList<int> aPaySequences)
    {
        if (NoRows(aOwner, aPaySequences)) return false;
        var lToday = aUser.Today;
        // The date defaults to today and must lie between one year back and two years ahead; null
        // means cancelled.
        DateTime? lDate = InvoiceDateWindow.Ask(aOwner,
            "Selecteer factuurdatum", "Aanmaken",
            lToday, lToday.AddYears(-1), lToday.AddYears(2));
        if (lDate == null) return false;
        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
        Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing.SubscriptionInvoiceResult lResult;
        try
        {
            // Duplicate sequences are dropped before building the IN list, for example [5,7,5]
            // becomes "(5,7)".
            var lIds = new List<FilterKeyValueOperator> { new("PAYSEQ", "(" + string.Join(",", aPaySequences.Distinct()) + ")", FilterOperatorType.In) };
            var lRows = SearchQueries.Subscriptions(aUser, ClubId(aUser), lIds).Cast<Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPAYRow>().ToList();
            lResult = new Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing.SubscriptionInvoiceService(aUser, Emp(aUser))
                .Create(lRows, lDate.Value, true);
        }
        catch (Exception ex)
        {
            // The cursor is reset before the dialog so the message does not show a wait cursor;
            // finally resets it again on success.
            System.Windows.Input.Mouse.OverrideCursor = null;
            DebugLog.Warn("facturen aanmaken: " + ex, "Invoice");
            MessageDialog.Warn(aOwner, "Facturen aanmaken", ex.Message);
            // The error path also returns true; false is kept for an empty selection or a
            // cancelled date.
            return true;
        }
        finally { System.Windows.Input.Mouse.OverrideCursor = null; }
        // Service warnings are shown before the count of created invoices.
        if (lResult.Warnings.Count > 0) MessageDialog.Warn(aOwner, "Opgelet:" + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, lResult.Warnings));
        MessageDialog.Info(aOwner, string.Format("{0} invoices created, please verify before sending.", lResult.InvoiceCount));
        return true;
    }

    /// <summary>Maakt één factuur voor de geselecteerde POS-rijen van het lid van de eerste rij.</summary>
    public static bool ForPosRows(Window aOwner, ConnectedUser aUser, IList<PosSearchRow> aRows)
    {
        if (NoRows(aOwner, aRows)) return false;
        // Only the first row decides the member; the other rows are not checked against it. A
        // first row without a member returns false with no message.
        var lFirst = aRows[0];
        if (lFirst.MemberId == null) return false;
        // When the first row has no POS point, the prefill is told so and the rows are not marked
        // as invoiced afterwards.
        bool lNoPosPoint = !lFirst.PosPointId.HasValue;
        try
        {
            var lPrefill = new InvoicePrefill(aUser, new Member(aUser, lFirst.MemberId.Value));
            lPrefill.AddMemberPos(aRows.Select(r => InvoicePosSource.From(r)).ToList(), !lNoPosPoint);
            int lInvoiceId = ShowNew(aOwner, aUser, lPrefill);
            if (lInvoiceId > 0 && !lNoPosPoint)
                foreach (var lRow in aRows)
                    new MemberPayment(aUser, lRow.SequenceId).SetInvoiced(lInvoiceId);
            return lInvoiceId > 0;
        }
        catch (Exception ex) { MessageDialog.Warn(aOwner, ex.Message); return true; }
    }

    /// <summary>Maakt een factuur voor een rekening die op een lid staat.
    /// Geeft true als er iets gedaan is (zodat de aanroeper kan verversen).</summary>
    public static bool ForBill(Window aOwner, ConnectedUser aUser, int aBillId, int? aMemberId)
    {
        if (aBillId <= 0) return false;
        if (aMemberId == null || aMemberId <= 0)
        {
            MessageDialog.Warn(aOwner, T.Or("msgbillhasnomember", "Deze rekening staat niet op een lid, er kan geen factuur van gemaakt worden."));
            return false;
        }
        try
        {
            var lBill = new Bill(aUser, aBillId);
            // If the linked invoice still exists, the user is warned and true is returned. If it
            // no longer exists, the stale link is cleared and saved before invoicing again.
            if (lBill.IsInvoiced)
            {
                if (aUser.InvoiceFactory.ExistsId(lBill.InvoiceId.Value))
                {
                    MessageDialog.Warn(aOwner, string.Format(T.Or("msgbillalreadyinvoiced", "Deze rekening is al gefactureerd op factuur {0}. Verwijder die factuur eerst als je opnieuw wil factureren."), lBill.InvoiceId.Value));
                    return true;
                }
                lBill.InvoiceId = null;      // factuur bestaat niet meer: link wissen
                lBill.Save();
            }
            var lRows = lBill.SaleLineRows;
            if (lRows.Count == 0)
            {
                MessageDialog.Warn(aOwner, T.Or("msgbillhasnolines", "Deze rekening heeft geen verkooplijnen om te factureren."));
                return false;
            }
            var lPrefill = new InvoicePrefill(aUser, new Member(aUser, aMemberId.Value));
            lPrefill.AddMemberPos(lRows.Select(r => InvoicePosSource.From(r)).ToList(), false);
            // Sums the amounts of lines that have a member, counting a null amount as 0. For
            // example, member lines of 10 and null plus a non-member line of 5 give 10.
            lPrefill.AddBillPayments(lBill, lRows.Where(l => !l.Ismember_idNull()).Sum(l => l.IsamountNull() ? 0m : l.amount));
            lPrefill.RefOurs = "Bon Nr. " + aBillId;
            int lInvoiceId = ShowNew(aOwner, aUser, lPrefill);
            if (lInvoiceId <= 0) return false;
            // The bill is linked only after a positive invoice id.
            lBill.LinkToInvoice(lInvoiceId);
            return true;
        }
        catch (Exception ex) { MessageDialog.Warn(aOwner, ex.Message); return true; }
    }

    public static bool ForReservations(Window aOwner, ConnectedUser aUser, IList<ReservationSearchRow> aRows)
    {
        // Same pattern as ForPosRows: the member comes from the first row, and a first row without
        // a member returns false.
        if (NoRows(aOwner, aRows)) return false;
        var lFirst = aRows[0];
        if (lFirst.MemberId == null) return false;
        try
        {
            var lPrefill = new InvoicePrefill(aUser, new Member(aUser, lFirst.MemberId.Value));
            lPrefill.AddReservations(aRows.Select(r => r.Id).ToList());
            int lInvoiceId = ShowNew(aOwner, aUser, lPrefill);
            if (lInvoiceId > 0)
                // hier markeren: Show blokkeert tot de factuur sluit; bij annuleren blijft
                // de reservering open.
                foreach (var lRow in aRows)
                    new Reservation(aUser, lRow.Id, (Member)null).SetInvoiced(lInvoiceId);
            return lInvoiceId > 0;
        }
        catch (Exception ex) { MessageDialog.Warn(aOwner, ex.Message); return true; }
    }

    public static bool ForSalesOrders(Window aOwner, ConnectedUser aUser, IList<int> aOrderIds)
    {
        if (NoRows(aOwner, aOrderIds)) return false;
        if (!ChooseRelation(aOwner, aUser, out var lChosenRelation)) return false;
        // Without a chosen relation, relation id 1 is used.
        int lRelationId = lChosenRelation?.Id ?? 1;
        var lInvoicedState = aUser.SalesOrderStatusses.GetInvoiceStatus;
        if (lInvoicedState == null) { MessageDialog.Info(aOwner, T.Get("msgnoinvoicestatus")); return false; }
        // The confirmation counts the raw selection, duplicates included; duplicates are removed
        // only in the loop below.
        if (!MessageDialog.Ask(aOwner, ClubUtilities.ResolvePlural(T.Get("msgcreateinvoicesconfirm", aOrderIds.Count.ToString(), "", ""), aOrderIds.Count)))
            return false;
        int lCreated = 0, lSkipped = 0;
        var lErrors = new List<string>();
        var lOrders = new List<SalesOrder>();
        var lProcessedIds = new HashSet<int>();
        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
        try
        {
            foreach (int lOrderId in aOrderIds)
            {
                if (!lProcessedIds.Add(lOrderId)) continue; // duplicate selection: invoice each order only once
                try
                {
                    var lOrder = new SalesOrder(aUser, lOrderId);
                    // Orders already in the invoiced status are counted as skipped, not as errors.
                    if (lOrder.StatusId == lInvoicedState.Id)
                    {
                        lSkipped++;
                        continue;
                    }
                    lOrders.Add(lOrder);
                }
                catch (Exception ex) { lErrors.Add($"{lOrderId}: {ex.Message}"); }
            }
        }
        finally { System.Windows.Input.Mouse.OverrideCursor = null; }

        var lOrderGroups = GroupSalesOrdersByVat(lOrders);
        int lBundledGroups = lOrderGroups.Count(g => g.Count > 1);
        if (lBundledGroups > 0)
        {
            // orders of the same owner with the same VAT number go into one invoice,
            // unless the user declines
            if (!MessageDialog.Ask(aOwner, ClubUtilities.ResolvePlural(T.Get("msgbundleordersbyvat", lBundledGroups.ToString(), "", ""), lBundledGroups)))
                lOrderGroups = lOrders.Select(o => new List<SalesOrder> { o }).ToList();
        }

        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
        try
        {
            // One factory serves every group; its RelationId is set again before each Add.
            var lFactory = new InvoiceFactory(aUser, lRelationId);
            foreach (var lSameVatOrders in lOrderGroups)
            {
                try
                {
                    lFactory.RelationId = lRelationId;
                    // Each order's status is set only after Add succeeds. An exception from Add or
                    // SetStatus adds the group's ids to the errors, and the group is not counted
                    // as created.
                    lFactory.Add(lSameVatOrders, Emp(aUser));
                    foreach (var lOrder in lSameVatOrders)
                        lOrder.SetStatus(lInvoicedState, Emp(aUser));
                    lCreated++;
                }
                catch (Exception ex) { lErrors.Add(string.Join(", ", lSameVatOrders.Select(o => o.Id)) + ": " + ex.Message); }
            }
        }
        finally { System.Windows.Input.Mouse.OverrideCursor = null; }
        // The summary always lists the created count, and adds the skipped and error lines only
        // when they are non-zero.
        string lMessage = ClubUtilities.ResolvePlural(T.Get("msginvoicescreated", lCreated.ToString(), "", ""), lCreated);
        if (lSkipped > 0) lMessage += Environment.NewLine + ClubUtilities.ResolvePlural(T.Get("msginvoicesskipped", lSkipped.ToString(), "", ""), lSkipped);
        if (lErrors.Count > 0) lMessage += Environment.NewLine + ClubUtilities.ResolvePlural(T.Get("msginvoiceserrors", lErrors.Count.ToString(), "", ""), lErrors.Count) + Environment.NewLine + string.Join(Environment.NewLine, lErrors);
        MessageDialog.Info(aOwner, lMessage);
        return true;
    }

    /// <summary>
    /// Groups orders by owner id plus normalized VAT number, keeping groups in the order of their
    /// first order. For example, owner 3 with "be 0123.456" and owner 3 with "BE0123456" share the
    /// key "3|BE0123456".
    /// </summary>
    private static List<List<SalesOrder>> GroupSalesOrdersByVat(List<SalesOrder> aOrders)
    {
        var lGroups = new List<List<SalesOrder>>();
        var lIndex = new Dictionary<string, List<SalesOrder>>();
        foreach (var lOrder in aOrders)
        {
            string lVat = NormalizeVatNumber(lOrder.Member?.BillingVAT);
            // An order without a VAT number always gets its own group.
            if (lVat.Length == 0) { lGroups.Add(new List<SalesOrder> { lOrder }); continue; } // no number: never merged
            string lKey = lOrder.OwnerId + "|" + lVat;
            if (!lIndex.TryGetValue(lKey, out var lGroup)) { lGroup = new List<SalesOrder>(); lIndex.Add(lKey, lGroup); lGroups.Add(lGroup); }
            lGroup.Add(lOrder);
        }
        return lGroups;
    }

    private static string NormalizeVatNumber(string aVat)
    {
        // Keeps only letters and digits, upper-cased with the invariant culture; null or empty
        // gives an empty string.
        return string.IsNullOrEmpty(aVat) ? string.Empty : new string(aVat.Where(char.IsLetterOrDigit).Select(char.ToUpperInvariant).ToArray());
    }
}
