/*
 * Builds the activities bar's data from the club's calendar and member reservations, books members
 * onto sessions, and puts today's reservations on the main member's account as lines of table 1.
 * LoadGroup builds the party (the main member plus the members on their wristband chips).
 * LoadSessions uses that party to mark each session as fully booked, partly booked, full or open.
 * AddTodaysReservations writes account lines keyed by calendar id and member id, stores a non-main
 * member as "RES#<id>" in ext_info, and ReservationMemberId reads that key back. OpenAmount is
 * shared by AddTodaysReservations and ChangeQuantity, and the Safe* helpers turn exceptions into
 * default values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Leest aankomende sessies (kalenderitems) op voor de activiteitenbalk, boekt leden erop en zet de reservaties van
    /// vandaag op de rekening van het hoofdlid.
    /// </summary>
    internal static class PosActivitiesLoader
    {
        /// <summary>
        /// pos_source van de reservatielijnen die hier op de rekening gezet worden.
        /// </summary>
        public const string PosSourceMarker = "RESERVATION";

        /// <summary>
        /// Prefix in ext_info voor reservatielijnen van een ander lid dan het hoofdlid, gevolgd door het member_id van dat lid.
        /// </summary>
        public const string ResMemberPrefix = "RES#";

        /// <summary>
        /// Returns true only when there is a current employee whose AllowPlanner flag is set; a
        /// null user or any exception while reading yields false instead of throwing.
        /// </summary>
        public static bool Allowed(ConnectedUser cu)
        {
            try
            {
                Employee e = cu == null ? null : cu.CurrentEmployee;
                return e != null && e.AllowPlanner;
            }
            catch { return false; }
        }

        /// <summary>Een geboekt sessie-artikel (niet een kassa-akte, niet een gewone kassalijn)?</summary>
        public static bool IsActivityLine(PosTableLine l)
        {
            return PosTableLine.IsActivity(l);
        }

        /// <summary>
        /// Een reservatielijn die als betaald gemarkeerd is?
        /// </summary>
        public static bool IsPaidReservationLine(PosTableLine l)
        {
            return PosTableLine.IsReservationPaid(l);
        }

        /// <summary>
        /// Staat de parameter "checkin_add_reservations" aan, zodat de reservaties van vandaag bij het inchecken op de
        /// rekening gezet worden?
        /// </summary>
        public static bool AddReservationsEnabled(ConnectedUser cu)
        {
            // Only the exact parameter value "1" turns the option on; a null user, any other value
            // or an exception counts as off.
            try { return cu == null ? false : cu.GetParameterValue("checkin_add_reservations", 0) == "1"; } catch { return false; }
        }

        /// <summary>
        /// Returns how many lines were added; lines removed during the cleanup are not counted.
        /// </summary>
        public static int AddTodaysReservations(ConnectedUser cu, Member aHost, IList<Member> aPersons, string aEmployee)
        {
            var pMethod = $"host {(aHost?.MemberId ?? 0)} · {(aPersons != null ? aPersons.Count : 0)} perso(o)n(en)";
            DebugLog.Method(pMethod);
            // With no user, a missing or non-positive main member, or an empty person list,
            // returns 0 before the table is read.
            if (cu == null || aHost == null || aHost.MemberId <= 0 || aPersons == null || aPersons.Count == 0) return 0;
            int added = 0;
            try
            {
                // Club id 0 is used when there is no current club.
                int clubId = cu.CurrentClub?.Id ?? 0;
                // Uses table 1 from the user's table collection, or a new PosTable for id 1 when
                // it is not found there.
                var table = cu.PosTables?.FindById(1) ?? new PosTable(cu, 1);
                // Refreshes first so the duplicate check and the cleanup below see the lines
                // currently stored.
                table.RefreshItems();
                /* Bestaande activiteiten- en reservatielijnen van het hoofdlid met een calendar_id — geen dubbele lijnen bij
                   herhaalde checkins. */
                var openLines = table.GetLines().Where(l =>
                {
                    if (l == null) return false;
                    // Skips lines tied to an employee and lines of any member other than the main
                    // member.
                    if (l.EmpId.HasValue || l.MemberId != aHost.MemberId) return false;
                    if (!l.CalId.HasValue || l.CalId.Value <= 0) return false;
                    return IsActivityLine(l) || IsPaidReservationLine(l);
                }).ToList();
                var openKeys = new HashSet<string>(openLines.Select(l => l.CalId.Value + "|" + ReservationMemberId(l)));
                // Holds only members whose reservations were read without error, so a failed read
                // never leads to their lines being removed below.
                var touchedMemberIds = new HashSet<int>();
                // Collects all of today's non-cancelled reservations, including sessions already
                // over, so a paid line for a finished session today is kept.
                var keptReservationKeys = new HashSet<string>();
                // Captured once so the date filter and the stop-time filter compare against the
                // same moment.
                var now = DateTime.Now;
                /* Elk lid maar één keer, ook als het meermaals in de lijst staat. */
                foreach (var p in aPersons.Where(x => x != null && x.MemberId > 0)
                                          .GroupBy(x => x.MemberId).Select(g => g.First()))
                {
                    // Any person other than the main member gets their name added to the item text
                    // and the "RES#" prefix in ext_info.
                    bool isChild = p.MemberId != aHost.MemberId;
                    List<Reservation> upcoming;
                    try
                    {
                        // Keeps non-cancelled reservations whose start falls on today's date.
                        var rs = new MemberReservations(cu, p.MemberId).Where(r => r != null && !r.Cancelled && r.StartTime.Date == now.Date).ToList();
                        foreach (var r in rs) keptReservationKeys.Add(r.CalendarId + "|" + p.MemberId);
                        // Reached only after the read succeeds; if it throws, the member is
                        // skipped and never marked as touched.
                        touchedMemberIds.Add(p.MemberId);
                        // Sessions still running (stop after now) are included; sorting by start
                        // adds the lines in time order.
                        upcoming = rs.Where(r => r.StopTime > now).OrderBy(r => r.StartTime).ToList();
                    }
                    catch (Exception ex) { DebugLog.Warn("reservaties lezen mislukt (lid " + p.MemberId + "): " + ex.Message, "Activities"); continue; }
                    foreach (var r in upcoming)
                    {
                        // HashSet.Add returns false when the key already exists, either from an
                        // existing line or from a line added earlier in this loop.
                        if (!openKeys.Add(r.CalendarId + "|" + p.MemberId)) continue; // dezelfde sessie al op rekening
                        CalendarItem ci;
                        // A reservation whose calendar item cannot be loaded is skipped.
                        try { ci = r.CalendarItem; } catch { continue; } // kalenderitem bestaat niet meer
                        if (ci == null) continue;
                        decimal open = OpenAmount(r, ci, p);
                        // A quantity of 0 or less is treated as 1.
                        int qty = Math.Max(1, r.Quantity);
                        string name = string.IsNullOrWhiteSpace(ci.Description) ? T.Get("lblActivity") : ci.Description;
                        // Artikelnaam: "uur naam", aangevuld met het aantal personen en de naam van het lid als dat niet het hoofdlid is.
                        string item = ci.StartTime.ToString("HH:mm") + " " + name;
                        // The person count is added only when more than one place is reserved.
                        if (qty > 1) item += " · " + T.Get("lblPersonsCount", qty, "", "");
                        if (isChild) item = item + " · " + SafeName(p);
                        /* Niets meer open: de lijn komt met bedrag 0 op de rekening. Nog iets open: alleen sessies met een
                           programma. */
                        var amount = open;
                        // For example, an open amount of 12.50 on a session without a program adds
                        // no line, while an open amount of 0 adds a line whether or not there is a
                        // program.
                        if (amount > decimal.Zero)
                        {
                            bool hasProgram = false;
                            // If reading HasProgram throws, the session counts as having no
                            // program.
                            try { hasProgram = ci.HasProgram; } catch { }
                            if (!hasProgram) continue;
                        }
                        else if (r.AmountCharged.GetValueOrDefault() > decimal.Zero || r.PaySequence.GetValueOrDefault() > 0)
                        {
                            item = item + " · " + T.Get("lblAlreadyPaid");
                        }
                        /* item_number = het hoofdlid; een ander lid staat als targeting in ext_info ("RES#<member_id>"). */
                        table.AddItem(0, item, qty, amount, aHost.MemberId, aEmployee ?? string.Empty, SafeVat(ci), SafeRevenueId(ci), string.Empty, (isChild ? ResMemberPrefix + p.MemberId : string.Empty), clubId, null, 0, string.Empty, null, null, null, amount <= decimal.Zero ? PosSourceMarker + "_PAID" : PosSourceMarker, SafeSetId(ci), ci.Id);
                        added++;
                    }
                }
                /* Betaalde reservatielijnen van gelezen leden waarvan de reservatie vandaag niet meer bestaat, opruimen. */
                int removed = 0;
                // Only paid reservation lines that existed before this run are checked, never the
                // lines just added.
                foreach (var l in openLines.Where(IsPaidReservationLine))
                {
                    int removeMemberId = ReservationMemberId(l);
                    // For example, line "7|42" is deleted when member 42 was read and has no
                    // reservation today on calendar 7. If member 42's read failed, the line stays.
                    if (touchedMemberIds.Contains(removeMemberId) && !keptReservationKeys.Contains(l.CalId.Value + "|" + removeMemberId))
                    {
                        // A failed delete is logged and the loop goes on with the next line.
                        try { table.DeleteItem(l.SequenceNo, l.ItemName, cu.CurrentEmployee, false); removed++; }
                        catch (Exception ex) { DebugLog.Warn("vervallen reservatielijn verwijderen mislukt: " + ex.Message, "Activities"); }
                    }
                }
                // The table is written only when something changed, so a repeated checkin with
                // nothing new causes no update.
                if (added > 0 || removed > 0)
                {
                    if (added > 0 && !table.Active) table.Active = true; // een nog inactieve tafel wordt bij de eerste lijn actief
                    table.Update();
                    table.RefreshItems();
                }
            }
            catch (Exception ex) { DebugLog.Warn("reservaties op de rekening zetten mislukt: " + ex.Message, "Activities"); }
            // Also reached after a caught failure, in which case it logs the lines added before
            // the error.
            DebugLog.Info("reservaties op de rekening gezet: " + added, "Activities");
            return added;
        }

        /// <summary>
        /// Openstaand bedrag = bedrag van de reservatie (of kost met reductie maal aantal), min wat al werd aangerekend
        /// (Reservation.AmountCharged). 0 als alles al is voldaan of er al een betaling (pay-sequence) is.
        /// </summary>
        static decimal OpenAmount(Reservation r, CalendarItem ci, Member p)
        {
            // Any pay sequence above 0 makes the open amount 0, whatever was charged.
            if (r.PaySequence.GetValueOrDefault() > 0) return 0m;
            decimal full;
            // An explicit reservation amount overrides the computed cost. Otherwise the reduced
            // cost is multiplied by the quantity (at least 1), and a failure gives 0.
            if (r.Amount.HasValue) full = r.Amount.Value;
            else { try { full = ci.CostWithReduction(p) * Math.Max(1, r.Quantity); } catch { full = 0m; } }
            // For example, no Amount, a reduced cost of 8.333 and quantity 3 give 24.999. With 10
            // charged, that leaves 14.999, which is returned rounded as 15.00.
            decimal open = full - r.AmountCharged.GetValueOrDefault();
            // A negative result, from overcharging, is returned as 0.
            return open <= decimal.Zero ? 0m : Math.Round(open, 2);
        }

        /// <summary>Het lid achter een activiteitenlijn (member_id in ext_info, anders het hoofdlid zelf).</summary>
        public static int ReservationMemberId(PosTableLine l)
        {
            if (l == null) return 0;
            // Null ext_info is treated as empty, and surrounding spaces are trimmed before the
            // prefix check.
            string info = (l.ExtraInfo ?? string.Empty).Trim();
            int id;
            // The prefix match ignores case and the number is trimmed, so "res# 42" gives 42. A
            // non-numeric or non-positive id falls back to the line's own member id.
            if (info.StartsWith(ResMemberPrefix, StringComparison.OrdinalIgnoreCase)
                && int.TryParse(info.Substring(ResMemberPrefix.Length).Trim(), out id) && id > 0) return id;
            return l.MemberId;
        }

        /// <summary>
        /// Het gezelschap: het hoofdlid + de leden achter zijn polsbandjes (naam uit het bandje of anders uit het lid).
        /// </summary>
        public static List<GroupMemberVm> LoadGroup(ConnectedUser cu, Member aHost, string aHostName)
        {
            DebugLog.Method("member " + (aHost?.MemberId ?? 0));
            var res = new List<GroupMemberVm>();
            // Invalid input returns an empty list, without even the main member.
            if (cu == null || aHost == null || aHost.MemberId <= 0) return res;
            // The main member is always first; the given name wins over the stored name unless it
            // is blank.
            res.Add(new GroupMemberVm { MemberId = aHost.MemberId, IsHost = true,
                Name = string.IsNullOrWhiteSpace(aHostName) ? SafeName(aHost) : aHostName,
                Initials = InitialsOf(string.IsNullOrWhiteSpace(aHostName) ? SafeName(aHost) : aHostName) });
            try
            {
                // Chips that are null, have a non-positive child id, or point to someone already
                // in the list (the main member included) are skipped.
                foreach (var chip in PosCheckinsLoader.LoadMemberChips(cu, aHost.MemberId))
                {
                    if (chip == null || chip.ChildMemberId <= 0) continue;
                    if (res.Any(p => p.MemberId == chip.ChildMemberId)) continue;
                    string name = chip.ChildName;
                    if (string.IsNullOrWhiteSpace(name))
                    {
                        // Missing chip names are read from the member record; if that fails,
                        // "#<id>" is shown.
                        try { name = new Member(cu, chip.ChildMemberId).FullName; }
                        catch { name = "#" + chip.ChildMemberId; }
                    }
                    res.Add(new GroupMemberVm { MemberId = chip.ChildMemberId, IsHost = false, Name = name, Initials = InitialsOf(name) });
                }
            }
            catch (Exception ex) { DebugLog.Warn("polsbandjes lezen mislukt: " + ex.Message, "Activities"); }
            DebugLog.Info("gezelschap: " + res.Count + " perso(o)n(en)", "Activities");
            return res;
        }

        static string SafeName(Member m) { try { return m.FullName ?? string.Empty; } catch { return string.Empty; } }

        static string InitialsOf(string aName)
        {
            // Splits on spaces only. "jan van dam" gives "JD", "anna" gives "A", and an empty or
            // blank name gives "?".
            var parts = (aName ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "?";
            if (parts.Length == 1) return parts[0].Substring(0, 1).ToUpperInvariant();
            return (parts[0].Substring(0, 1) + parts[parts.Length - 1].Substring(0, 1)).ToUpperInvariant();
        }

        /// <summary>
        /// Aankomende sessies van vandaag.
        /// </summary>
        public static List<ActivityVm> LoadToday(ConnectedUser cu, Member member, IList<GroupMemberVm> aGroup = null)
        {
            // One day ahead means from now until midnight tonight.
            return LoadSessions(cu, member, 1, aGroup);
        }

        /// <summary>
        /// Sessies vanaf nu over aDaysAhead dagen: niet geannuleerd, van dit centrum, met toegang voor de medewerker, niet
        /// privé, gratis of met een programma en met capaciteit.
        /// </summary>
        public static List<ActivityVm> LoadSessions(ConnectedUser cu, Member member, int aDaysAhead, IList<GroupMemberVm> aGroup = null)
        {
            var pMethod = "member " + (member?.MemberId ?? 0) + " · " + aDaysAhead + " dag(en)";
            DebugLog.Method(pMethod);
            var res = new List<ActivityVm>();
            if (cu == null) return res;
            Employee emp = cu.CurrentEmployee;
            int ownerId = cu.CurrentClub?.Id ?? 0;
            DateTime now = DateTime.Now;
            DateTime today = now.Date;
            List<CalendarItem> items;
            try
            {
                // Any aDaysAhead below 1 is treated as 1. If loading the calendar items fails, an
                // empty list is returned.
                items = new CalendarItems(cu, now, today.AddDays(Math.Max(1, aDaysAhead)), 0, true).GetItems;
            }
            catch (Exception ex) { DebugLog.Warn("activiteiten laden mislukt: " + ex.Message, "Activities"); return res; }

            /* Het hele gezelschap, of anders alleen het lid. */
            var memberIds = new List<int>();
            // The group's ids take precedence; the single member is used only when no group is
            // given.
            if (aGroup != null && aGroup.Count > 0) memberIds.AddRange(aGroup.Where(p => p != null && p.MemberId > 0).Select(p => p.MemberId));
            else if (member != null && member.MemberId > 0) memberIds.Add(member.MemberId);
            // At least 1, so with no ids at all a session counts as fully booked once any party
            // booking is found.
            int partyTotal = Math.Max(1, memberIds.Count);
            /* Welke personen al geboekt zijn, per kalenderitem. */
            var alreadyBooked = new Dictionary<int, HashSet<int>>();
            // Maps each calendar id to the party members holding a non-cancelled reservation on
            // it, on any date. A failed read for one member is logged and the others still count.
            foreach (int mid in memberIds)
            {
                try
                {
                    foreach (var r in new MemberReservations(cu, mid).Where(r => r != null && !r.Cancelled))
                    {
                        HashSet<int> s;
                        if (!alreadyBooked.TryGetValue(r.CalendarId, out s)) alreadyBooked[r.CalendarId] = s = new HashSet<int>();
                        s.Add(mid);
                    }
                }
                catch (Exception ex) { DebugLog.Warn("reservaties lezen mislukt (lid " + mid + "): " + ex.Message, "Activities"); }
            }
            foreach (var ci in items)
            {
                if (ci == null || ci.Cancelled) continue;
                CalendarGroup group;
                try { group = ci.CalendarGroup; } catch { continue; }
                if (group == null) continue;
                // With no current club (owner id 0), sessions of every club pass this filter.
                if (ownerId > 0 && group.OwnerId != ownerId) continue;     // niet van dit centrum
                if (emp != null && !group.HasAccess(emp)) continue;        // Employee-toegang
                // If the privacy check throws, the session is treated as not private.
                try { if (ci.IsEffectivelyPrivate) continue; } catch { }
                // The price uses the single member's reduction, even when a group is given. A
                // failure leaves 0, so the session counts as free.
                decimal cost = 0m; try { cost = ci.CostWithReduction(member); } catch { }
                bool paid = false; try { paid = ci.HasProgram; } catch { }
                // For example, a 10.00 session without a program is dropped, while a free session
                // without a program is kept.
                if (!paid && cost > decimal.Zero) continue;                // geen programma en niet gratis
                int full = ci.MaxReservations;
                if (full <= 0) continue;                                   // geen capaciteit
                // For example, 12 maximum with 9 booked leaves 3 free places; the result is never
                // below 0.
                int free = Math.Max(0, full - ci.BookedItems);
                // A room with a maximum capacity can lower this further. For example, capacity 20
                // with 18 current room reservations caps free places at 2.
                try { int? cap = ci.RoomId > 0 ? ci.Room?.MaxCapacity : null; if (cap.HasValue) free = Math.Min(free, Math.Max(0, cap.Value - ci.CountCurrentReservationsRoomId)); }
                catch (Exception ex) { DebugLog.Warn("zaalcapaciteit lezen mislukt (cal " + ci.Id + "): " + ex.Message, "Activities"); }
                // Sessions with no party bookings get an empty set, so the checks below never see
                // null.
                HashSet<int> bookedSet; alreadyBooked.TryGetValue(ci.Id, out bookedSet); bookedSet = bookedSet ?? new HashSet<int>();
                // For example, a party of 3 with 3 booked counts as fully booked; with 1 booked it
                // is partly booked.
                bool allBooked = bookedSet.Count >= partyTotal;            // hele gezelschap al geboekt
                string room = string.Empty;
                try
                {
                    string rn = ci.Room?.Description;
                    // The room and employee text is optional; any exception leaves it empty.
                    string en = ci.HasEmployee ? ci.Employee?.FullName : null;
                    if (!string.IsNullOrWhiteSpace(rn) && !string.IsNullOrWhiteSpace(en)) room = rn + " · " + en;
                    else if (!string.IsNullOrWhiteSpace(rn)) room = rn;
                    else if (!string.IsNullOrWhiteSpace(en)) room = en;
                }
                catch { }
                string name = string.IsNullOrWhiteSpace(ci.Description) ? T.Get("lblActivity") : ci.Description;
                // A session is running when now is at or after the start and before the stop.
                bool running = now >= ci.StartTime && now < ci.StopTime;   // nu bezig
                // Sessions on another day get a weekday and date prefix.
                var dayPrefix = ci.StartTime.Date == today ? string.Empty : ci.StartTime.ToString("ddd dd/MM") + " · ";
                var sub = dayPrefix + T.Get("lblUntilTime", ci.StopTime.ToString("HH:mm"));
                if (room.Length > 0) sub += " · " + room;
                // The order of precedence is: fully booked, then partly booked ("n of total"),
                // then full, then free places. A partly booked party sees the partial text even
                // when no places are left.
                string stateTok = allBooked ? T.Get("lblReserved") : (bookedSet.Count > 0 ? T.Get("msgBookedOfParty", bookedSet.Count, partyTotal.ToString(), "") : (free <= 0 ? T.Get("lblFull") : T.Get("msgPlacesFree", free)));
                res.Add(new ActivityVm
                {
                    CalId = ci.Id, SetId = SafeSetId(ci), Price = cost, RevenueId = SafeRevenueId(ci), Vat = SafeVat(ci),
                    Start = ci.StartTime, Name = name, TimeFmt = ci.StartTime.ToString("HH:mm"),
                    /* Datum alleen voor sessies die niet vandaag vallen. */
                    LabelFmt = (ci.StartTime.Date == today ? ci.StartTime.ToString("HH:mm") : ci.StartTime.ToString("dd/MM HH:mm")) + " " + name,
                    SubTitle = sub, PriceFmt = Currency.Fmt(cost), StateFmt = stateTok,
                    Bookable = free > 0 && !allBooked, AlreadyBooked = allBooked, BookedMemberIds = bookedSet, FreePlaces = free, Running = running,
                    Haystack = (name + " " + SafeSetId(ci) + " " + ci.StartTime.ToString("ddd dd/MM HH:mm") + " " + room).ToLowerInvariant()
                });
            }
            DebugLog.Info("sessies geladen: " + res.Count + " over " + Math.Max(1, aDaysAhead) + " dag(en)", "Activities");
            // Sorted by start time only after all filtering.
            return res.OrderBy(r => r.Start).ToList();
        }

        /// <summary>
        /// Alle actieve, verkoopbare activiteiten van dit centrum, per activiteit (`SetId`) met een aparte rij per
        /// prijscategorie; zonder prijscategorieën één rij met Cost1. De prijs krijgt de statusreductie van het lid.
        /// </summary>
        public static List<ActivityGroupVm> LoadAllActivities(ConnectedUser cu, Member member)
        {
            DebugLog.Method("member " + (member?.MemberId ?? 0));
            var res = new List<ActivityGroupVm>();
            if (cu == null) return res;
            List<Activity> list;
            // A missing activity collection gives an empty list; a failed load returns at once.
            try { list = cu.Activities?.GetActivityList() ?? new List<Activity>(); }
            catch (Exception ex) { DebugLog.Warn("activiteitenlijst laden mislukt: " + ex.Message, "Activities"); return res; }
            Dictionary<string, List<ActivityPrice>> priceLookup;
            // If the price categories cannot be loaded, an empty case-insensitive lookup is used,
            // so every activity falls back to a single Cost1 row.
            try { priceLookup = ActivityPrices.AllActiveBySetId(cu); }
            catch (Exception ex) { DebugLog.Warn("prijscategorieën laden mislukt: " + ex.Message, "Activities"); priceLookup = new Dictionary<string, List<ActivityPrice>>(StringComparer.OrdinalIgnoreCase); }
            foreach (var a in list)
            {
                if (a == null) continue;
                // An activity whose Active flag cannot be read is skipped.
                bool active; try { active = a.Active; } catch { continue; }
                if (!active) continue;
                string setId = a.SetId ?? string.Empty;
                // The set id is used both as the lookup key and as the row name, so activities
                // without one are left out.
                if (setId.Length == 0) continue;
                // If reading the revenue id throws after VAT was read, the VAT value is kept and
                // the revenue id stays 0.
                decimal vat = 0m; int revId = 0; try { vat = a.Vat; revId = a.RevenueId; } catch { }

                List<ActivityPrice> prices;
                priceLookup.TryGetValue(setId, out prices);
                // Each price category becomes its own row with the member's reduction applied, and
                // the continue skips the Cost1 row.
                if (prices != null && prices.Count > 0)
                {
                    foreach (var p in prices)
                    {
                        if (p == null) continue;
                        decimal red = Reduced(a, p.Cost, member); // reductie ook op een prijscategorie
                        res.Add(new ActivityGroupVm { SetId = setId, PriceId = p.Id, Price = red, RevenueId = revId, Vat = vat, AskPrice = false, Name = setId, Category = p.Description ?? string.Empty, PriceFmt = Currency.Fmt(red), Haystack = (setId + " " + p.Description).ToLowerInvariant() });
                    }
                    continue;
                }
                decimal legacy = 0m; try { legacy = Reduced(a, a.Cost1, member); } catch { }
                // A zero or negative Cost1 makes the row ask for a price, and its price text comes
                // from "chkAskPrice" instead of an amount.
                res.Add(new ActivityGroupVm { SetId = setId, PriceId = 0, Price = legacy, RevenueId = revId, Vat = vat, AskPrice = legacy <= decimal.Zero, Name = setId, Category = string.Empty, PriceFmt = legacy > decimal.Zero ? Currency.Fmt(legacy) : T.Get("chkAskPrice"), Haystack = (setId).ToLowerInvariant() });
            }
            DebugLog.Info("verkoopbare activiteiten: " + res.Count, "Activities");
            // Rows are ordered by name (culture-aware, ignoring case), then by PriceId within the
            // same name.
            return res.OrderBy(r => r.Name, StringComparer.CurrentCultureIgnoreCase).ThenBy(r => r.PriceId).ToList();
        }

        /// <summary>Bedrag met de statusreductie van het lid; zonder lid of bij een fout het bedrag zelf.</summary>
        static decimal Reduced(Activity a, decimal aCost, Member member)
        {
            // Without a member the cost is returned unchanged; a failing reduction also returns
            // the cost as given.
            if (member == null) return aCost;
            try { return a.ApplyStatusReduction(aCost, member); } catch { return aCost; }
        }

        /// <summary>
        /// An empty set id is returned as null, as is a set id that cannot be read.
        /// </summary>
        static string SafeSetId(CalendarItem ci) { try { return string.IsNullOrEmpty(ci.SetId) ? null : ci.SetId; } catch { return null; } }
        /// <summary>
        /// Revenue id and VAT come only from a session's program; without one, or on error, they
        /// are 0.
        /// </summary>
        static int SafeRevenueId(CalendarItem ci) { try { return ci.HasProgram ? ci.Program.RevenueId : 0; } catch { return 0; } }
        static decimal SafeVat(CalendarItem ci) { try { return ci.HasProgram ? ci.Program.Vat : 0m; } catch { return 0m; } }

        /// <summary>
        /// Lid op een sessie vastzetten (Reservation.AddAsEmployee) door de aangemelde medewerker, zonder betaling.
        /// Geeft de reservatie terug of null; aError is dan gevuld.
        /// </summary>
        public static Reservation Book(ConnectedUser cu, Member aMember, int aCalId, out string aError)
        {
            var pMethod = "member " + (aMember?.MemberId ?? 0) + " · cal " + aCalId;
            DebugLog.Method(pMethod);
            aError = null;
            // Every invalid input gives the same "needs member" error.
            if (cu == null || aMember == null || aMember.MemberId <= 0 || aCalId <= 0) { aError = T.Get("msgActivityNeedsMember"); return null; }
            Employee emp = cu.CurrentEmployee;
            // Booking requires a logged-on employee, who is passed to AddAsEmployee.
            if (emp == null) { aError = T.Get("msgNoEmployeeLoggedOn"); return null; }
            try
            {
                var ci = new CalendarItem(cu, aCalId);
                // Books as unpaid, as ReservationByEmployeeType.AddAsUnpaid says; no payment is
                // made here.
                ReturnModel rm = aMember.Reservations.AddAsEmployee(ReservationByEmployeeType.AddAsUnpaid, ci, 1, emp, false, string.Empty, string.Empty, null, true, null, string.Empty, null, false);
                if (rm == null || rm.ReturnCode != ReturnCodes.Ok)
                {
                    // Uses the returned message when there is one, otherwise the generic failure
                    // text.
                    aError = string.IsNullOrWhiteSpace(rm?.Message) ? T.Get("msgReservationFailed") : rm.Message;
                    return null;
                }
                // When the created object is not a Reservation, the new booking is looked up again
                // through Find.
                return rm.BusinessObjectCreated as Reservation ?? Find(cu, aMember.MemberId, aCalId);
            }
            catch (Exception ex) { DebugLog.Warn("reserveren mislukt: " + ex.Message, "Activities"); aError = ex.Message; return null; }
        }

        /// <summary>De bestaande (niet-geannuleerde) reservatie van dit lid op deze sessie, of null.</summary>
        public static Reservation Find(ConnectedUser cu, int aMemberId, int aCalId)
        {
            if (cu == null || aMemberId <= 0 || aCalId <= 0) return null;
            // Returns the first non-cancelled reservation on the calendar item. A read failure
            // also returns null, so callers see it as not found.
            try { return new MemberReservations(cu, aMemberId).FirstOrDefault(r => r != null && !r.Cancelled && r.CalendarId == aCalId); }
            catch (Exception ex) { DebugLog.Warn("reservatie zoeken mislukt: " + ex.Message, "Activities"); return null; }
        }

        /// <summary>
        /// Het aantal plaatsen op een bestaande reservatie instellen (UpdateReservationQuantity) en het openstaande bedrag
        /// teruggeven. Bij verhogen wordt de capaciteit gecontroleerd, tenzij "planner_allow_emp_max_capacity" aan staat.
        /// </summary>
        public static bool ChangeQuantity(ConnectedUser cu, int aMemberId, int aCalId, int aQuantity, out decimal aOpenAmount, out string aError)
        {
            var pMethod = "member " + aMemberId + " · cal " + aCalId + " · " + aQuantity + " plaats(en)";
            DebugLog.Method(pMethod);
            aOpenAmount = 0m;
            aError = null;
            // A quantity below 1 is rejected before any lookup.
            if (aQuantity < 1) { aError = T.Get("msgReservationFailed"); return false; }
            Reservation r = Find(cu, aMemberId, aCalId);
            if (r == null) { aError = T.Get("msgReservationNotFound", aCalId, string.Empty, string.Empty); return false; }
            try
            {
                int delta = aQuantity - r.Quantity;
                // Only an increase is checked, and only while the parameter is not "1". For
                // example, going from 2 to 5 places asks the check for 3 extra places.
                if (delta > 0 && cu.GetParameterValue("planner_allow_emp_max_capacity", 0) != "1")
                {
                    var check = r.CalendarItem.CheckMaxQuantityAndRoomCapacity(r.Member, delta);
                    if (check != null && check.ReturnCode != ReturnCodes.Ok)
                    {
                        aError = string.IsNullOrWhiteSpace(check.Message) ? T.Get("lblFull") : check.Message;
                        return false;
                    }
                }
                // The quantity is written only when it changes. A failure to touch the calendar
                // item's last-modified time is ignored.
                if (delta != 0) { r.UpdateReservationQuantity(aQuantity); try { r.CalendarItem.UpdateLastModified(); } catch { } } /* sync-alert */
                // The open amount is always recomputed, also when the quantity was left unchanged.
                aOpenAmount = OpenAmount(r, r.CalendarItem, r.Member);
                return true;
            }
            catch (Exception ex) { DebugLog.Warn("aantal plaatsen wijzigen mislukt: " + ex.Message, "Activities"); aError = ex.Message; return false; }
        }

        /// <summary>Reservatie verwijderen (geen actie op de rekening).</summary>
        public static bool Unbook(ConnectedUser cu, int aMemberId, int aCalId, out string aError)
        {
            var pMethod = "member " + aMemberId + " · cal " + aCalId;
            DebugLog.Method(pMethod);
            aError = null;
            Reservation r = Find(cu, aMemberId, aCalId);
            // A reservation that no longer exists counts as success with no error, so unbooking
            // twice is harmless.
            if (r == null) return true; // al verwijderd
            // Deletes first, then touches the calendar item; a failure to touch it does not turn
            // the result into a failure.
            try { r.Delete(); try { new CalendarItem(cu, aCalId).UpdateLastModified(); } catch { } /* sync-alert */ return true; }
            catch (Exception ex) { DebugLog.Warn("reservatie verwijderen mislukt: " + ex.Message, "Activities"); aError = ex.Message; return false; }
        }

        /// <summary>
        /// De reservatie betalen (Reservation.Pay) met het gegeven bedrag, betaalwijze, kassapunt en bon.
        /// </summary>
        public static bool Pay(ConnectedUser cu, int aMemberId, int aCalId, decimal aAmount, int aPayId, string aEmployee, int aPosPointId, int aBillId, out string aError, int? aCreditSequenceNo = null)
        {
            var pMethod = "member " + aMemberId + " · cal " + aCalId + " · " + Currency.Fmt(aAmount) + " · bon " + aBillId;
            DebugLog.Method(pMethod);
            aError = null;
            Reservation r = Find(cu, aMemberId, aCalId);
            // Fails with a "not found" error when the member has no non-cancelled reservation on
            // this calendar item.
            if (r == null) { aError = T.Get("msgReservationNotFound", aCalId, string.Empty, string.Empty); return false; }
            // Passes the amount, pay method, point and bill ids on unchanged, with the text "Club
            // Desk <point id>" and the optional credit sequence number.
            try { r.Pay(aAmount, aPayId, aEmployee ?? string.Empty, "Club Desk " + aPosPointId, null, null, aPosPointId, aBillId, null, aCreditSequenceNo); return true; }
            catch (Exception ex) { DebugLog.Warn("reservatie betalen mislukt: " + ex.Message, "Activities"); aError = ex.Message; return false; }
        }
    }
}
