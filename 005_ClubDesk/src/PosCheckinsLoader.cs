using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Integrations.Unitouch;

namespace Club_Desk
{
    /// <summary>
    /// Aanwezigen en vertrokkenen van vandaag, opgebouwd op de objecten die
    /// TorveNo zelf gebruikt: <see cref="MemberCheckIns.GetDeskCheckIns"/>, aangevuld
    /// met bandjes, status en de open rekening op tafel 1.
    /// </summary>
    static class PosCheckinsLoader
    {
        /// <summary>Load: alle aanwezigen en vertrokkenen uit TorveNo over het lokale GetDeskCheckIns.</summary>
        public static DeskData Load(ConnectedUser cu)
        {
            DebugLog.Method();
            var data = new DeskData();
            if (cu == null) return data;

            var clubId = cu.CurrentClub?.Id ?? 0;
            List<MemberCheckIn> all;
            try
            {
                // Lokaal object Drabezo.TorveNo.BusinessLayer.MemberCheckIns.
                all = new MemberCheckIns(cu).GetDeskCheckIns(clubId);
            }
            catch
            {
                // A read error gives the same empty DeskData as having no check-ins, so callers
                // cannot tell the two apart.
                return data; // lezen mislukt: lege lijst
            }
            if (all == null) return data;

            // Counts checkout records, not persons: someone who left twice or has returned still
            // counts.
            data.CheckedOutToday = all.Count(c => c != null && c.CheckOutTime.HasValue);
            var tabs = BuildTabLookup(cu);
            // One index for all rows, so bands are not read per member.
            var bands = BandIndex.Build(cu); // lidnr → chips, in één keer
            data.Bands = bands;

            // Aanwezig: in de vestiging, nog niet afgemeld.
            foreach (var grp in all.Where(c => c != null && !c.CheckOutTime.HasValue)
                                   .GroupBy(PersonId))
            {
                // Several open check-ins of one person become one row; the first is used.
                var c = grp.First();
                // A member without lines on table 1 keeps tab 0, the default from TryGetValue.
                tabs.TryGetValue(grp.Key, out decimal tab);
                var vm = new CheckinVm
                {
                    MemberId = grp.Key,
                    Name = PersonName(cu, c, grp.Key),
                    Plan = c.Subscription,
                    CheckInTime = c.CheckInTime,
                    OpenTab = tab,
                    IsCheckedIn = true,
                    CheckInMessage = c.CheckInMessage,
                    CheckInResult = c.Status,
                    // Bandjesgast: rij is van het account.
                    LoggedOnMemberId = c.ChildMemberId > 0 ? c.MemberId : 0,
                    GuestOfMemberId = c.ChildMemberId > 0 ? c.MemberId : 0,
                    GuestOfName = c.ChildMemberId > 0 ? c.FullName : null
                };
                EnrichRow(cu, vm, bands);
                data.Present.Add(vm);
            }
            data.Present = data.Present.OrderByDescending(x => x.CheckInTime).ToList();
            // A person with an open check-in counts as present only; their earlier checkouts of
            // today are left out of the departed list.
            var presentIds = new HashSet<int>(data.Present.Select(p => p.MemberId));
            // Vertrokken: vandaag afgemeld en niet opnieuw aanwezig.
            foreach (var grp in all.Where(c => c != null && c.CheckOutTime.HasValue
                                            && !presentIds.Contains(PersonId(c)))
                                   .GroupBy(PersonId))
            {
                // Of several checkouts today, the latest one gives the departed row.
                var c = grp.OrderByDescending(x => x.CheckOutTime).First();
                var vm = new CheckinVm
                {
                    MemberId = grp.Key,
                    Name = PersonName(cu, c, grp.Key),
                    Plan = c.Subscription,
                    CheckInTime = c.CheckInTime,
                    CheckOutTime = c.CheckOutTime,
                    IsCheckedIn = false,
                    CheckInMessage = c.CheckInMessage,
                    CheckInResult = c.Status,
                    LoggedOnMemberId = c.ChildMemberId > 0 ? c.MemberId : 0,
                    GuestOfMemberId = c.ChildMemberId > 0 ? c.MemberId : 0,
                    GuestOfName = c.ChildMemberId > 0 ? c.FullName : null
                };
                EnrichRow(cu, vm, bands);
                data.CheckedOut.Add(vm);
            }
            data.CheckedOut = data.CheckedOut
                .OrderByDescending(x => x.CheckOutTime).ToList();

            return data;
        }

        /// <summary>
        /// Wie er op dit moment aanwezig is, als lidnrs. Zelfde lokale lezing als in
        /// <see cref="Load"/>.
        /// </summary>
        public static HashSet<int> PresentPersonIds(ConnectedUser cu)
        {
            var ids = new HashSet<int>();
            if (cu == null) return ids;
            try
            {
                foreach (var c in new Drabezo.TorveNo.BusinessLayer.MemberCheckIns(cu)
                    .GetDeskCheckIns(cu.CurrentClub?.Id ?? 0)
                    ?? new List<MemberCheckIn>())
                    if (c != null && !c.CheckOutTime.HasValue) ids.Add(PersonId(c));
            }
            catch (Exception ex)
            {
                DebugLog.Warn("aanwezigen lezen mislukt: " + ex.Message, "Desk");
            }
            return ids;
        }

        /// <summary>
        /// Ligt er vandaag voor dit rekeninglid een aanmelding open, voor hemzelf of voor
        /// een bandje op z'n rekening?
        /// </summary>
        public static bool AccountHasPresent(ConnectedUser cu, int aAccountMemberId)
        {
            if (cu == null || aAccountMemberId <= 0) return false;
            try
            {
                var all = new Drabezo.TorveNo.BusinessLayer.MemberCheckIns(cu)
                    .GetDeskCheckIns(cu.CurrentClub?.Id ?? 0)
                    ?? new List<MemberCheckIn>();
                // Matches only on MemberId, the account column, so open check-ins of wristband
                // guests on this account count too.
                return all.Any(c => c != null && !c.CheckOutTime.HasValue
                                    && c.MemberId == aAccountMemberId);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("aanwezigen op rekening " + aAccountMemberId + " lezen mislukt: "
                              + ex.Message, "Desk");
                // A read error answers false, the same as "nobody present".
                return false;
            }
        }

        /// <summary>
        /// De aanwezige rij van dit lid, opgebouwd zoals <see cref="Load"/> hem opbouwt.
        /// </summary>
        public static CheckinVm PresentRowFor(ConnectedUser cu, int aMemberId)
        {
            if (cu == null || aMemberId <= 0) return null;
            try
            {
                // Builds the full desk list, tabs and bands included, just to find one row; null
                // when the member is not present or on error.
                return Load(cu).Present
                    .FirstOrDefault(r => r != null && r.MemberId == aMemberId);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("aanwezige rij voor lid " + aMemberId + " mislukt: " + ex.Message,
                              "Desk");
                return null;
            }
        }

        /// <summary>
        /// De MemberId van de persoon. Bandjesgasten staan op hun eigen
        /// lid-id in de checkins, net als in TorveNo.
        /// </summary>
        private static int PersonId(MemberCheckIn c)
            => c.ChildMemberId > 0 ? c.ChildMemberId : c.MemberId;

        /// <summary>
        /// Naam in TorveNo-stijl: bandjesgast naar Member(db, ChildMemberId).FullName,
        /// anders de volledige naam op de checkin.
        /// </summary>
        private static string PersonName(ConnectedUser cu, MemberCheckIn c, int personId)
        {
            if (c.ChildMemberId > 0)
            {
                // For a wristband guest the name on the check-in is the account holder's, so the
                // guest's own name is read.
                string n = SafeMemberName(cu, personId);
                if (!string.IsNullOrWhiteSpace(n)) return n;
            }
            else if (!string.IsNullOrWhiteSpace(c.FullName))
            {
                return c.FullName;
            }
            // Fallback when no usable name is found, for example "Lid #42".
            return "Lid #" + personId;
        }

        /// <summary>Vandaagse reserveringen (barman), per lid één rij, aangevuld met de
        /// live gegevens van wie aanwezig of vandaag vertrokken is.</summary>
        public static List<CheckinVm> LoadReservations(ConnectedUser cu,
            IList<CheckinVm> present, BandIndex bands = null, IList<CheckinVm> gone = null)
        {
            DebugLog.Method($"present {present?.Count ?? 0} · vertrokken {gone?.Count ?? 0}");
            var res = new List<CheckinVm>();
            if (cu == null) return res;
            // Meegegeven bandjesindex hergebruiken, anders er zelf één bouwen.
            bands = bands ?? BandIndex.Build(cu);
            List<Reservation> all;
            try
            {
                all = new Drabezo.TorveNo.BusinessLayer.MemberReservations(cu)
                    .GetBartenderReservations(cu.CurrentClub?.Id ?? 0);
            }
            catch
            {
                return res; // lezen mislukt: lege lijst
            }
            if (all == null) return res;

            // One row per member, ordered by that member's earliest start time of today.
            foreach (var grp in all.GroupBy(r => r.MemberId).OrderBy(g => g.Min(r => r.StartTime)))
            {
                var rs = grp.OrderBy(r => r.StartTime).ToList();
                var first = rs[0];
                // Per boeking (kalender) de tijd, omschrijving en het aantal personen
                // (Quantity, minstens 1).
                var slots = rs.GroupBy(r => r.CalendarId)
                    .Select(s => new
                    {
                        Booking = s.First(),
                        Persons = s.Sum(r => r.Quantity > 0 ? r.Quantity : 1)
                    }).ToList();
                var now = DateTime.Now;
                var vm = new CheckinVm
                {
                    MemberId = first.MemberId,
                    Name = string.IsNullOrWhiteSpace(first.FullName)
                        ? "Lid #" + first.MemberId : first.FullName,
                    ResSubline = string.Join(" · ", slots.Select(s =>
                        s.Booking.StartTime.ToString("HH:mm") + " " + s.Booking.Description
                        + (s.Persons > 1 ? " ×" + s.Persons : string.Empty))),
                    ResPresent = rs.Any(r => r.Present),
                    ResPersons = slots.Max(s => s.Persons),
                    IsReservationRow = true,
                    ResNextStart = rs.Where(r => r.StopTime > now)
                        .Select(r => (DateTime?)r.StartTime).FirstOrDefault()
                };
                CopyLiveOrDefer(cu, vm, present, bands, gone);
                res.Add(vm);
            }
            return res;
        }

        /// <summary>
        /// Een rij voor precies dit lid, opgebouwd uit het lokale Member-object en
        /// verrijkt met bandjes en status. Voor wie zojuist is ingecheckt.
        /// </summary>
        public static CheckinVm RowForMember(ConnectedUser cu, int memberId)
        {
            DebugLog.Method("member " + memberId);
            if (cu == null || memberId <= 0) return null;
            try
            {
                var m = new Drabezo.TorveNo.BusinessLayer.Member(cu, memberId);
                var row = new CheckinVm
                {
                    MemberId = memberId,
                    Name = string.IsNullOrWhiteSpace(m.FullName)
                        ? "Lid #" + memberId : m.FullName
                };
                Enrich(cu, row);
                return row;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("desk-rij voor lid " + memberId + " mislukt: " + ex.Message, "Desk");
                return null;
            }
        }

        /// <summary>
        /// Neemt de live gegevens over van de aanwezige rij van dit lid; zonder aanwezige rij
        /// die van vandaag vertrokken, en dan de bandjes uit de index.
        /// </summary>
        private static void CopyLiveOrDefer(ConnectedUser cu, CheckinVm vm,
            IList<CheckinVm> present, BandIndex bands, IList<CheckinVm> gone = null)
        {
            var live = present != null
                ? present.FirstOrDefault(c => c.MemberId == vm.MemberId) : null;
            if (live != null)
            {
                vm.IsCheckedIn = true;
                vm.CheckInTime = live.CheckInTime;
                vm.OpenTab = live.OpenTab;
                vm.Plan = live.Plan;
                vm.Bracelet = live.Bracelet;
                vm.BraceletExtra = live.BraceletExtra;
                vm.GuestOfMemberId = live.GuestOfMemberId;
                // Copied wholesale from the live present row: GuestOf* and LoggedOnMemberId come
                // from that row, so no separate band or host lookup is done for someone who is
                // present.
                vm.GuestOfName = live.GuestOfName;
                vm.LoggedOnMemberId = live.LoggedOnMemberId;
                vm.MemberStatus = live.MemberStatus;
                vm.StatusKnown = live.StatusKnown;
                vm.CheckInMessage = live.CheckInMessage;
                vm.CheckInResult = live.CheckInResult;
                return;
            }

            // Vandaag vertrokken: de gegevens van vandaag overnemen.
            var past = gone != null
                ? gone.FirstOrDefault(c => c.MemberId == vm.MemberId) : null;
            if (past != null)
            {
                vm.CheckInTime = past.CheckInTime;
                vm.CheckOutTime = past.CheckOutTime;
                vm.Plan = past.Plan;
                vm.CheckInMessage = past.CheckInMessage;
                vm.CheckInResult = past.CheckInResult;
            }
            // Only rows without a present row reach this: the departed fields above do not include
            // bands or host, so those always come from the index.
            EnrichBands(cu, vm, bands);
        }

        /// <summary>Desk-verrijking bovenop het gedeelde client-object: bandjes, gastheer en
        /// status van het lid.
        /// </summary>
        internal static void Enrich(ConnectedUser cu, CheckinVm vm)
        {
            DebugLog.Method("member " + vm?.MemberId);
            EnrichBands(cu, vm, null);
            EnrichStatus(cu, vm);
        }

        /// <summary>
        /// Bracelet en BraceletExtra uit de bandjes, via de gedeelde index als die er is;
        /// zonder bandje de gastheer op wiens rekening het lid staat.
        /// </summary>
        private static void EnrichBands(ConnectedUser cu, CheckinVm vm, BandIndex bands)
        {
            try
            {
                // Zonder index (een enkele kaart, niet het raster) de bandjes van het lid zelf lezen.
                var chips = bands != null
                    ? bands.ChipsOf(vm.MemberId)
                    : new MemberChips(cu, vm.MemberId).Items
                        .Where(c => c.ChipId > 0)
                        .Select(c => c.ChipId).ToList();

                if (chips != null && chips.Count > 0)
                {
                    // The first chip is shown; BraceletExtra is the number of other chips: three
                    // chips give 1 shown and 2 extra.
                    vm.Bracelet = chips[0].ToString();
                    vm.BraceletExtra = chips.Count - 1;
                }
                else
                {
                    // Geen eigen bandje: op wiens rekening staat hij.
                    int? host = bands != null
                        ? bands.HostOf(vm.MemberId)
                        : MemberChips.HostMemberIdByChild(cu, vm.MemberId);
                    // No chip and no host leaves the guest fields as they were.
                    if (host.HasValue)
                    {
                        vm.GuestOfMemberId = host.Value;
                        vm.GuestOfName = SafeMemberName(cu, host.Value);
                    }
                }
            }
            catch { /* bandjes laden faalt nooit zichtbaar */ }
        }

        internal static void EnrichStatus(ConnectedUser cu, CheckinVm vm)
        {
            DebugLog.Method("member " + vm?.MemberId);
            try
            {
                // De status uit het lokale Member-object.
                var lid = new Member(cu, vm.MemberId);
                vm.MemberStatus = StatusOf(lid);
            }
            catch
            {
                // A read failure shows as no subscription, and StatusKnown is still set.
                vm.MemberStatus = CheckinStatus.NoSubscription;
            }
            vm.StatusKnown = true;
        }

        /// <summary>Status van het lid: negatief saldo, geldig abonnement of geen abonnement.</summary>
        internal static CheckinStatus StatusOf(Member m)
        {
            // A negative credit wins over a valid subscription.
            if (m.Credit < 0) return CheckinStatus.OpenBalance;
            return (m.Subscriptions?.GetActiveSubscription?.Count ?? 0) > 0
                ? CheckinStatus.Valid : CheckinStatus.NoSubscription;
        }

        /// <summary>
        /// Verrijkt één rij van de lijst: de bandjes uit de gedeelde index, de status
        /// alleen voor wie geen oordeel van de incheck meedraagt.
        /// </summary>
        private static void EnrichRow(ConnectedUser cu, CheckinVm vm, BandIndex bands)
        {
            EnrichBands(cu, vm, bands);
            // Levert de incheck het oordeel mee, dan is het ledenobject overbodig.
            if (vm.HasCheckInVerdict) { vm.StatusKnown = true; return; }
            EnrichStatus(cu, vm);
        }

        /// <summary>Opengebleven tab per MemberId gesommeerd op tafel 1.</summary>
        private static Dictionary<int, decimal> BuildTabLookup(ConnectedUser cu)
        {
            DebugLog.Method();

            var dict = new Dictionary<int, decimal>();
            try
            {
                // Rekening op tafel 1: PosTable(1).GetLines() op het lokale object.
                var table = cu.PosTables?.FindById(1);
                if (table != null)
                {
                    table.RefreshItems();
                    // Lines with an EmpId or without a member are not part of a member tab.
                    // Example: two lines of 3.50 and 1.00 for member 12 give 4.50.
                    var lines = table.GetLines()
                        .Where(l => !l.EmpId.HasValue && l.MemberId > 0);
                    foreach (var grp in lines.GroupBy(l => l.MemberId))
                        dict[grp.Key] = grp.Sum(l => l.Amount);
                }
            }
            catch { /* tafel kan ontbreken of leeg zijn: geen saldo, niet falen */ }

            return dict;
        }

        /// <summary>
        /// Opengebleven rekening die dit account meebetaalt: de eigen tafellijnen van het
        /// rekeninglid plus die van z'n bandjesgasten zonder eigen bandje. Geeft
        /// "known=false" als het lezen mislukt.
        /// </summary>
        public static decimal OpenAccountAmount(ConnectedUser cu, int hostMemberId,
            out bool known, out int openLines)
            => OpenAccountAmount(cu, hostMemberId, out known, out openLines, out _);

        /// <summary>Variant die ook teruggeeft op wiens naam de andere open lijnen staan.</summary>
        public static decimal OpenAccountAmount(ConnectedUser cu, int hostMemberId,
            out bool known, out int openLines, out string aOnWhom)
        {
            known = false;
            openLines = 0;
            aOnWhom = string.Empty;
            if (cu == null || hostMemberId <= 0) return 0;
            try
            {
                var party = new List<int> { hostMemberId };
                var chips = LoadMemberChips(cu, hostMemberId, out bool chipsFailed);
                // A failed chip read leaves known false, so callers can tell "unknown" apart from
                // a real total of 0.
                if (chipsFailed) return 0; // leesfout: onbekend
                foreach (var c in chips)
                {
                    // Bandjesgasten tellen mee, tenzij ze zelf een eigen bandje dragen.
                    if (c != null && c.ChildMemberId > 0 && !party.Contains(c.ChildMemberId)
                        && !KeepsOwnBand(cu, c.ChildMemberId))
                        party.Add(c.ChildMemberId);
                }

                // Tafel 1 en alle tafels van de zalen van de eigen club of zonder eigenaar.
                var tables = new List<PosTable>();
                var t1 = cu.PosTables?.FindById(1);
                // Without table 1 the total is unknown: 0 is returned with known still false.
                if (t1 == null) return 0;
                tables.Add(t1);
                try
                {
                    int ownClubId = cu.CurrentClub?.Id ?? 0;
                    if (cu.PosRooms != null)
                        foreach (PosRoom room in cu.PosRooms)
                        {
                            if (room == null) continue;
                            // OwnerId 0 is a room without an owner and counts along with the rooms
                            // of the own club.
                            if (room.OwnerId != 0 && room.OwnerId != ownClubId) continue;
                            foreach (var rt in room.Tables ?? new List<PosTable>())
                            {
                                // Table 1 is already in the list; ids of 1 or less and tables
                                // already added are skipped, so no line is counted twice.
                                if (rt == null || rt.Id <= 1) continue;
                                if (tables.Any(x => x.Id == rt.Id)) continue;
                                tables.Add(rt);
                            }
                        }
                }
                catch (Exception scanEx)
                {
                    DebugLog.Warn("tafels van de zalen niet leesbaar: " + scanEx.Message, "Desk");
                    // A failed room scan makes the whole amount unknown instead of returning only
                    // table 1.
                    return 0;
                }

                var lines = new List<PosTableLine>();
                foreach (var tbl in tables)
                {
                    tbl.RefreshItems();
                    // Lines with an EmpId are left out; only lines of the host and the counted
                    // guests remain. Example: host 5.00, guest 2.50 gives 7.50 with openLines 2.
                    lines.AddRange(tbl.GetLines().Where(l => !l.EmpId.HasValue
                                                             && party.Contains(l.MemberId)));
                }

                openLines = lines.Count;
                known = true;
                // The host's own lines are left out of the names, so an empty string means every
                // open line belongs to the host.
                aOnWhom = NameOpenOwners(cu, lines, hostMemberId);
                return lines.Sum(l => l.Amount);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("open rekening van " + hostMemberId + " niet leesbaar: " + ex.Message,
                              "Desk");
                return 0;
            }
        }

        /// <summary>Draagt dit lid zelf een eigen bandje (zonder ChildMemberId)?</summary>
        private static bool KeepsOwnBand(ConnectedUser cu, int memberId)
        {
            try
            {
                foreach (var c in new MemberChips(cu, memberId).Items)
                    if (c != null && c.ChipId > 0 && c.ChildMemberId == 0) return true;
                return false;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("bandjes van " + memberId + " niet leesbaar: " + ex.Message, "Desk");
                return false;
            }
        }

        /// <summary>Op wiens naam staan de open lijnen, buiten de rekeninghouder zelf?
        /// Elke eigenaar één keer, met naam en lidnr.
        /// </summary>
        private static string NameOpenOwners(ConnectedUser cu, List<PosTableLine> lines, int hostMemberId)
        {
            var names = new List<string>();
            try
            {
                foreach (var id in lines.Select(l => l.MemberId).Distinct())
                {
                    if (id == hostMemberId || id <= 0) continue;
                    string name;
                    try { name = new Member(cu, id).FullName; }
                    catch { name = string.Empty; } // leeg toont alleen het nummer
                    names.Add(string.IsNullOrWhiteSpace(name)
                        ? "#" + id : name + " (#" + id + ")");
                }
            }
            catch { }
            return string.Join(", ", names);
        }

        /// <summary>
        /// Afmelden: Member.CheckOut, daarna gaan de bandjes eraf en wordt Unitouch gesynct.
        /// </summary>
        public static bool CheckOut(ConnectedUser cu, int memberId)
        {
            DebugLog.Method("member " + memberId);
            if (cu == null || memberId <= 0) return false;
            try
            {
                // Chips onthouden vóór ze verwijderd worden, voor de sync naar Unitouch.
                var chipIds = new List<int>();
                // The chip ids are read before CheckOut and RemoveAllForMember, because afterwards
                // the member has no chips left to report to Unitouch.
                try { chipIds = new MemberChips(cu, memberId).Items.Where(c => c.ChipId > 0)
                    .Select(c => c.ChipId).Distinct().ToList(); } catch { }

                // Only this call decides the result: a failure here returns false, while failures
                // while removing chips or syncing are swallowed and still return true.
                new Drabezo.TorveNo.BusinessLayer.Member(cu, memberId).CheckOut();
                try { new MemberChips(cu, memberId).RemoveAllForMember(); } catch { }
                try { UnitouchService.QueueChipSync(cu, memberId, chipIds); } catch { }
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Instelling clubdesk_checkin_requires_wristband: moet er bij het inchecken een
        /// bandje gekoppeld worden? Standaard uit.
        /// </summary>
        public static bool WristbandRequired(ConnectedUser cu)
        {
            // Without a connection the result follows App.UiPreview.
            if (cu == null) return App.UiPreview;
            try
            {
                // Only the exact value "1" turns this on; any other value or a read error leaves
                // it off.
                return cu.GetParameterValue("clubdesk_checkin_requires_wristband", 0) == "1";
            }
            catch { return false; }
        }

        /// <summary>
        /// Een bandje van een klant voor de desk: chip + UID + naam + locker.
        /// </summary>
        internal sealed class ChipRow
        {
            public int ChipId;
            public string Uid;
            public int ChildMemberId;
            public string ChildName;
            public int? LockerId;
            public int LockerDoor;
        }

        /// <summary>
        /// De bandjes van een lid, met UID, naam van de bandjesgast en lockerdeur.
        /// </summary>
        public static List<ChipRow> LoadMemberChips(ConnectedUser cu, int memberId)
            => LoadMemberChips(cu, memberId, out _);

        /// <summary>
        /// Zoals <see cref="LoadMemberChips(ConnectedUser, int)"/>; <paramref name="failed"/>
        /// geeft aan dat het lezen mislukte.
        /// </summary>
        public static List<ChipRow> LoadMemberChips(ConnectedUser cu, int memberId, out bool failed)
        {
            DebugLog.Method("member " + memberId);
            failed = false;
            var rows = new List<ChipRow>();
            if (cu == null || memberId <= 0) return rows;
            try
            {
                var chipsObj = new Chips(cu);
                foreach (var c in new MemberChips(cu, memberId).Items)
                {
                    int doorNo = 0;
                    if (c.LockerId.HasValue)
                    {
                        // Door 0 means no locker or no readable door.
                        try { doorNo = cu.Lockers.FindById(c.LockerId.Value)?.DoorNumber ?? 0; }
                        catch { }
                    }
                    string childName = string.Empty;
                    if (c.ChildMemberId > 0)
                    {
                        try { childName = new Drabezo.TorveNo.BusinessLayer.Member(cu, c.ChildMemberId).FullName; }
                        catch { childName = "Klant nr niet gevonden!"; }
                    }
                    string uid = null;
                    if (c.ChipId > 0)
                    {
                        // The UID stays null when the chip has no sequence number or the lookup
                        // fails.
                        try { uid = chipsObj.MifareBySequenceNo(c.ChipId); } catch { }
                    }
                    rows.Add(new ChipRow
                    {
                        ChipId = c.ChipId,
                        Uid = uid,
                        ChildMemberId = c.ChildMemberId,
                        ChildName = childName,
                        LockerId = c.LockerId,
                        LockerDoor = doorNo
                    });
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("bandjes laden voor lid " + memberId + " mislukt: " + ex.Message, "Chip");
                // Rows read before the error are returned anyway; callers that need a complete
                // list must check failed.
                failed = true;
            }
            return rows;
        }

        /// <summary>
        /// Geboortedatum van de begunstigde voor een leeftijdsgebonden actie: die van het lid
        /// zelf, of anders die van de eerste bandjesgast waarvoor de actie geldt.
        /// </summary>
        public static DateTime? BirthDateForAction(ConnectedUser cu, ClubAction action, int memberId)
        {
            if (cu == null || memberId <= 0) return null;

            DateTime? birthDate = null;
            try
            {
                birthDate = new Member(cu, memberId).BirthDate;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("geboortedatum laden mislukt: " + ex.Message, "Action");
            }

            // The member's own date is returned when there is no age rule or it already meets the
            // rule; a null date goes to IsValidForBirthday as is.
            if (action == null || !action.HasBirthdayRestriction
                || action.IsValidForBirthday(birthDate, cu.Now)) return birthDate;

            // Only guests on this member's chips, the member excluded, each once; the first one
            // valid for the action wins.
            var childIds = LoadMemberChips(cu, memberId).Select(c => c.ChildMemberId)
                .Where(id => id > 0 && id != memberId).Distinct();
            foreach (var childId in childIds)
            {
                try
                {
                    DateTime? birth = new Member(cu, childId).BirthDate;
                    if (action.IsValidForBirthday(birth, cu.Now)) return birth;
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("geboortedatum gast " + childId + " laden mislukt: " + ex.Message,
                                  "Action");
                }
            }
            // When no guest qualifies the member's own date is returned, even though it does not
            // meet the rule.
            return birthDate;
        }

        /// <summary>
        /// Slaat de gewenste bandjes en lockers van een lid op. <paramref name="aBaseline"/> is
        /// de oorspronkelijk getoonde set: alleen bandjes die daarin stonden worden verwijderd;
        /// null betekent dat alle ontbrekende bandjes verwijderd worden. Nieuwe chips worden aan
        /// Unitouch gekoppeld, verwijderde chips gesynct.
        /// </summary>
        public static bool SaveMemberChips(ConnectedUser cu, int memberId,
            IList<ChipEdit> desired, IList<ChipEdit> aBaseline, out string error)
        {
            DebugLog.Method($"member {memberId} · rows {desired?.Count ?? 0}");
            error = null;
            if (cu == null || memberId <= 0) { error = T.Get("msgNoMember"); return false; }

            var rows = (desired ?? new List<ChipEdit>())
                       .Where(d => d != null && (d.ChipId > 0 || d.ChildMemberId > 0)).ToList();
            string linkError = null;
            try
            {
                // Mogen bandjes van andere leden als gast worden toegevoegd?
                bool addChilds = false;
                // Missing or unreadable setting counts as off.
                try { addChilds = cu.GetParameterValue("club_desk_add_childs", 0) == "1"; }
                catch { }

                if (!addChilds)
                {
                    // Een bandje dat al aan een ander lid hangt, weigeren.
                    foreach (var r in rows.Where(x => x.ChipId > 0))
                    {
                        var other = MemberChips.MemberIdByChipId(cu, r.ChipId);
                        // A chip already on the guest's own member is allowed here, because the
                        // takeover below moves it off that member.
                        if (other.HasValue && other.Value != memberId
                            && other.Value != r.ChildMemberId)
                        {
                            error = T.Get("msgWristbandAlreadyLinked",
                                          r.ChipId.ToString(), other.Value.ToString());
                            return false;
                        }
                    }
                }

                foreach (var d in rows.Where(x => x.LockerId.HasValue))
                {
                    // Counts against all rows, not just the remaining ones: a locker chosen on two
                    // rows is refused before any owner check or delete.
                    if (rows.Count(x => x.LockerId == d.LockerId) > 1)
                    {
                        error = T.Get("msgLockerChosenTwice",
                                      LockerDoorLabel(cu, d.LockerId.Value));
                        return false;
                    }
                    var owner = MemberChips.MemberIdByLockerId(cu, d.LockerId.Value);
                    if (owner.HasValue && owner.Value != memberId)
                    {
                        error = T.Get("msgLockerTakenBy",
                                      LockerDoorLabel(cu, d.LockerId.Value),
                                      SafeMemberName(cu, owner.Value));
                        return false;
                    }
                }

                var pending = new List<KeyValuePair<MemberChips, Action>>();
                if (!addChilds)
                {
                    // Het bandje dat de gast zelf nog op zijn eigen lid heeft staan, daar weghalen.
                    foreach (var takeover in rows.Where(x => x.ChipId > 0 && x.ChildMemberId > 0
                                                            && x.ChildMemberId != memberId))
                    {
                        try
                        {
                            var donor = new Drabezo.TorveNo.BusinessLayer.MemberChips(
                                cu, takeover.ChildMemberId);
                            var taken = donor.Items
                                .Where(c => c.ChipId == takeover.ChipId)
                                .Select(c => new { c.ChipId, c.ChildMemberId, c.LockerId }).ToList();
                            foreach (var t in taken)
                                donor.Delete(takeover.ChildMemberId, t.ChipId, t.ChildMemberId);
                            // Saved only when something was deleted, so a guest without the chip
                            // sees no write; the save waits until just before the member's own.
                            if (taken.Count > 0)
                            {
                                int donorId = takeover.ChildMemberId;
                                pending.Add(new KeyValuePair<MemberChips, Action>(donor, () =>
                                {
                                    var back = new Drabezo.TorveNo.BusinessLayer.MemberChips(cu, donorId);
                                    foreach (var t in taken)
                                        back.AddNew(donorId, t.ChipId, t.ChildMemberId, t.LockerId);
                                    back.Update();
                                }));
                            }
                        }
                        catch (Exception ex)
                        {
                            DebugLog.Warn("takeover bandje " + takeover.ChipId + " van klant "
                                          + takeover.ChildMemberId + " mislukt: " + ex.Message, "Chip");
                        }
                    }
                }

                var mc = new Drabezo.TorveNo.BusinessLayer.MemberChips(cu, memberId);
                var existing = mc.Items
                    .Select(c => new { c.ChipId, c.ChildMemberId, Wrapper = c })
                    .ToList();

                // Chips die helemaal van dit lid verdwijnen: eerst bij Unitouch nagaan of
                // ontkoppelen mag.
                var removedChips = existing
                    .Where(r => r.ChipId > 0
                                && !rows.Any(d => d.ChipId == r.ChipId)
                                && (aBaseline == null
                                    || aBaseline.Any(b => b != null && b.ChipId == r.ChipId)))
                    .Select(r => r.ChipId).Distinct().ToList();
                if (removedChips.Count > 0)
                {
                    // Asked before any Delete or AddNew on mc, so a block leaves the stored chips
                    // unchanged.
                    string blockReason = UnitouchService.GetUnlinkBlockReason(cu, memberId);
                    if (blockReason != null)
                    {
                        error = blockReason;
                        return false;
                    }
                }

                // Verwijderen: alleen regels die niet meer gewenst zijn en in de baseline stonden.
                foreach (var e in existing.Where(e =>
                    !rows.Any(r => r.ChipId == e.ChipId
                                   && r.ChildMemberId == e.ChildMemberId)))
                {
                    // A pair not in the baseline was added after the screen loaded; it is left
                    // alone instead of being deleted as unwanted.
                    if (aBaseline != null
                        && !aBaseline.Any(b => b != null && b.ChipId == e.ChipId
                                               && b.ChildMemberId == e.ChildMemberId))
                    {
                        continue;
                    }
                    mc.Delete(memberId, e.ChipId, e.ChildMemberId);
                }

                // Toevoegen of de locker bijwerken; nieuwe chips onthouden voor Unitouch.
                var seen = new HashSet<string>();
                var newChips = new List<int>();
                foreach (var d in rows)
                {
                    // Rows repeating a ChipId and ChildMemberId pair are handled once; the first
                    // one wins, so a later duplicate's LockerId is ignored.
                    if (!seen.Add(d.ChipId + "|" + d.ChildMemberId)) continue;
                    var match = existing.FirstOrDefault(r => r.ChipId == d.ChipId
                                                             && r.ChildMemberId == d.ChildMemberId);
                    if (match == null)
                    {
                        mc.AddNew(memberId, d.ChipId, d.ChildMemberId, d.LockerId);
                        // Only chips new to this member are linked at Unitouch; a known chip under
                        // a new ChildMemberId is not linked again.
                        if (d.ChipId > 0 && !existing.Any(r => r.ChipId == d.ChipId)
                            && !newChips.Contains(d.ChipId))
                            newChips.Add(d.ChipId);
                    }
                    else if (match.Wrapper.LockerId != d.LockerId)
                    {
                        match.Wrapper.LockerId = d.LockerId;
                    }
                }

                // Linking happens before mc.Update: if Unitouch refuses, the deletes and additions
                // above are never saved.
                if (newChips.Count > 0
                    && !UnitouchService.TryLinkChips(cu, memberId, newChips, ref linkError))
                {
                    error = linkError;
                    return false;
                }

                var undo = new List<Action>();
                foreach (var p in pending)
                {
                    try { p.Key.Update(); undo.Add(p.Value); }
                    catch (Exception ex)
                    {
                        DebugLog.Warn("takeover bandje opslaan mislukt: " + ex.Message, "Chip");
                    }
                }
                try { mc.Update(); }
                catch
                {
                    foreach (var u in undo) { try { u(); } catch { } }
                    throw;
                }

                try
                {
                    // The party size is the number of kept rows, at least 1: three rows (member
                    // plus two guests) give 3, no rows give 1.
                    int persons = rows.Count > 0 ? rows.Count : 1;
                    new Drabezo.TorveNo.BusinessLayer.Member(cu, memberId).UpdatePartySize(persons);
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("aantal personen bijwerken mislukt: " + ex.Message, "Chip");
                }

                try
                {
                    // Removed chips are queued for sync only after a successful save; a sync
                    // failure does not change the result.
                    if (removedChips.Count > 0)
                        UnitouchService.QueueChipSync(cu, memberId, removedChips);
                }
                catch { }
                return true;
            }
            catch (Exception ex) { error = T.Get("msgSaveFailedReason", ex.Message); return false; }
        }

        /// <summary>
        /// Naam van een lid, of "#lidnr" als het lid niet te lezen is.
        /// </summary>
        private static string SafeMemberName(ConnectedUser cu, int memberId)
        {
            try
            {
                return new Drabezo.TorveNo.BusinessLayer.Member(cu, memberId).FullName;
            }
            catch { return "#" + memberId; }
        }

        /// <summary>
        /// Een gewenste bandjesregel zoals de desk hem opslaat.
        /// </summary>
        internal sealed class ChipEdit
        {
            public int ChipId;           // 0 = geen bandje
            public int ChildMemberId;    // 0 = het lid zelf
            public int? LockerId;
        }

        /// <summary>
        /// Een locker van de club met deurnummer en huidige gebruiker.</summary>
        internal sealed class LockerOption
        {
            public int LockerId;
            public int Door;
            public string Description;
            public string OccupantName; // leeg = vrij
            public bool Free => string.IsNullOrEmpty(OccupantName);
        }

        private static string LockerDoorLabel(ConnectedUser cu, int lockerId)
        {
            try
            {
                int door = cu.Lockers.FindById(lockerId)?.DoorNumber ?? 0;
                // A locker that cannot be found shows door 0, not the "#id" fallback.
                return door.ToString();
            }
            catch { return "#" + lockerId; }
        }

        /// <summary>
        /// De actieve lockers van de eigen club, met wie ze op dit moment gebruikt,
        /// gesorteerd op deurnummer.
        /// </summary>
        public static List<LockerOption> ClubLockers(ConnectedUser cu)
        {
            var result = new List<LockerOption>();
            if (cu == null) return result;
            try
            {
                int clubId = cu.CurrentClub?.Id ?? 0;
                foreach (Locker l in cu.Lockers)
                {
                    // Alleen actieve lockers met een terminal van de eigen club.
                    if (!l.Active) continue;
                    // Lockers without a terminal are skipped, because their club cannot be known.
                    if (l.Terminal == null || l.Terminal.OwnerId != clubId) continue;
                    int? mid = null;
                    try
                    {
                        mid = MemberChips.MemberIdByLockerId(cu, l.Id);
                    }
                    catch { }
                    result.Add(new LockerOption
                    {
                        LockerId = l.Id,
                        Door = l.DoorNumber,
                        Description = l.Description ?? string.Empty,
                        OccupantName = mid.HasValue ? SafeMemberName(cu, mid.Value) : string.Empty
                    });
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("lockers laden mislukt: " + ex.Message, "Locker");
            }
            // Sorted even after a failure, so a partial list still comes back in door order.
            return result.OrderBy(x => x.Door).ToList();
        }

        /// <summary>
        /// Koppelt een locker aan een bandje van het lid, als de locker niet door een ander
        /// lid bezet is.
        /// </summary>
        public static bool AssignLocker(ConnectedUser cu, int memberId, int chipId,
            int lockerId, out string error)
        {
            DebugLog.Method($"member {memberId} · chip {chipId} · locker {lockerId}");
            error = null;
            if (cu == null || memberId <= 0) { error = T.Get("msgNoMember"); return false; }
            try
            {
                var locker = cu.Lockers.FindById(lockerId);
                if (locker == null) { error = T.Get("msgLockerNotFound"); return false; }
                int? owner = MemberChips.MemberIdByLockerId(cu, lockerId);
                // A locker already on this member may be reassigned to another of their chips.
                if (owner.HasValue && owner.Value != memberId)
                {
                    error = T.Get("msgLockerTakenBy", locker.DoorNumber.ToString(),
                                  SafeMemberName(cu, owner.Value));
                    return false;
                }
                var mc = new MemberChips(cu, memberId);
                // Only the first entry with this ChipId gets the locker, even if the chip is on
                // several guests.
                var chip = mc.Items.FirstOrDefault(c => c.ChipId == chipId);
                if (chip == null) { error = T.Get("msgWristbandNotFound"); return false; }
                chip.LockerId = lockerId;
                mc.Update();
                return true;
            }
            catch (Exception ex)
            {
                error = T.Get("msgLinkLockerFailed", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Maakt de locker van een bandje van het lid weer vrij.
        /// </summary>
        public static bool ClearLocker(ConnectedUser cu, int memberId, int chipId)
        {
            DebugLog.Method($"member {memberId} · chip {chipId}");
            if (cu == null || memberId <= 0) return false;
            try
            {
                var mc = new MemberChips(cu, memberId);
                var chip = mc.Items.FirstOrDefault(c => c.ChipId == chipId);
                // An unknown chip gives false, the same as a failed save.
                if (chip == null) return false;
                chip.LockerId = null;
                mc.Update();
                return true;
            }
            catch { return false; }
        }
    }
}
