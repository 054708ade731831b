/*
 * Builds the in-memory sample data that fills the desk screens: products, categories, tenders,
 * check-ins, reservations, activities, members, tables, tabs, transaction history, stock rows and
 * web orders. Every public method builds a new list of new view models on each call, so a caller
 * can change what it gets without affecting later calls. The static category table links products,
 * categories and stock rows, and supplies each one's display name, glyph and colour resource key.
 * Tabs and StockRows call Products afresh instead of sharing one catalogue. Reservations alone
 * takes input and merges in check-in state from the list it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Club_Desk
{
    /// <summary>
    /// Static factory for sample data; it holds no mutable state, and the only shared member is the
    /// read-only category table.
    /// </summary>
    public static class SampleData
    {
        // Brush by resource key, gray when not found.
        private static Brush Br(string key) =>
            Application.Current?.TryFindResource(key) as Brush ?? Brushes.Gray;

        /// <summary>
        /// Category table keyed by category id: display name, glyph, and the resource key that Br
        /// turns into a brush. P, Categories and StockRows all index it with a product's CatId, so
        /// a CatId with no entry here throws KeyNotFoundException. The "fav" entry is a virtual
        /// category, matched by the Fav flag rather than by CatId.
        /// </summary>
        static readonly Dictionary<string, (string name, string glyph, string color)> Cats = new()
        {
            ["fav"] = ("Favorieten", "\uF09A", "CatFavorites"),
            ["drinks"] = ("Dranken", "\uE544", "CatDrinks"),
            ["coffee"] = ("Koffie & thee", "\uEB44", "CatCoffee"),
            ["shakes"] = ("Shakes", "\uE110", "CatShakes"),
            ["snacks"] = ("Snacks", "\uEAAC", "CatSnacks"),
            ["supps"] = ("Supplementen", "\uF033", "CatSupplements"),
            ["merch"] = ("Merch", "\uF19E", "CatMerch"),
        };

        /// <summary>
        /// Product builder. Stock and Min default to 0, so prepared items such as coffee and
        /// shakes, which pass no stock, get 0/0. Glyph and category colour come from the category
        /// entry instead of being given per product.
        /// </summary>
        static ProductVm P(string id, string name, decimal price, string cat, int stock = 0, int min = 0,
            bool fav = false, bool img = false, bool prepared = false, bool mods = false, string shortcut = "")
        {
            // Indexer lookup, so an unknown category id throws here instead of yielding a product
            // without a glyph or colour.
            var c = Cats[cat];
            // CatColor is resolved through Br now, at build time. When no Application is running
            // or the key is missing, the product gets a gray brush.
            return new ProductVm
            {
                Id = id, Name = name, Price = price, CatId = cat, Stock = stock, Min = min,
                Fav = fav, HasImage = img, Prepared = prepared, HasMods = mods,
                Glyph = c.glyph, CatColor = Br(c.color), Shortcut = shortcut,
            };
        }

        /// <summary>
        /// Full sample catalogue of 44 products: 9 drinks, 9 coffee-category items (co1–co8 plus
        /// ic1), 6 shakes, 7 snacks, 7 supplements and 6 merch. The ids must stay unique, because
        /// Tabs builds a dictionary from them with ToDictionary, which throws on a duplicate key.
        /// Positional numbers after the category are stock, then minimum. For example dr4 has stock
        /// 8 against a minimum of 10, and dr9 has stock 0.
        /// </summary>
        public static List<ProductVm> Products() => new()
        {
            P("dr1", "Plat water 500ml", 1.50m, "drinks", 48, 12, fav: true, shortcut: "F1"),
            P("dr2", "Bruiswater 500ml", 1.80m, "drinks", 30, 12, shortcut: "F2"),
            P("dr3", "Isotone sportdrank", 2.50m, "drinks", 24, 10, fav: true, shortcut: "F3"),
            P("dr4", "Energiedrank 250ml", 2.80m, "drinks", 8, 10),
            P("dr5", "Cola 330ml", 2.20m, "drinks", 20, 12),
            P("dr6", "Cola Zero 330ml", 2.20m, "drinks", 18, 12),
            P("dr7", "Verse sinaasappelsap", 3.20m, "drinks", 6, 6),
            P("dr8", "Ice tea 330ml", 2.40m, "drinks", 16, 10),
            P("dr9", "Kokoswater", 3.00m, "drinks", 0, 6),
            P("co1", "Espresso", 1.80m, "coffee", prepared: true, fav: true),
            P("co2", "Dubbele espresso", 2.40m, "coffee", prepared: true),
            P("co3", "Cappuccino", 2.80m, "coffee", prepared: true, fav: true),
            P("co4", "Caffè latte", 3.00m, "coffee", prepared: true),
            P("co5", "Flat white", 3.00m, "coffee", prepared: true),
            P("co6", "Americano", 2.40m, "coffee", prepared: true, fav: true),
            P("co7", "Groene thee", 2.20m, "coffee", prepared: true),
            P("co8", "Warme chocolademelk", 3.20m, "coffee", prepared: true),
            P("ic1", "Iced coffee", 4.20m, "coffee", prepared: true, fav: true, mods: true),
            P("sh1", "Proteïneshake chocolade", 4.50m, "shakes", prepared: true, fav: true),
            P("sh2", "Proteïneshake vanille", 4.50m, "shakes", prepared: true),
            P("sh3", "Proteïneshake aardbei", 4.50m, "shakes", prepared: true),
            P("sh4", "Mass gainer shake", 5.50m, "shakes", prepared: true),
            P("sh5", "Groene smoothie", 4.80m, "shakes", prepared: true),
            P("sh6", "Bessen smoothie", 4.80m, "shakes", prepared: true),
            P("sn1", "Energiereep", 2.50m, "snacks", 35, 10, fav: true),
            P("sn2", "Proteïnereep", 3.20m, "snacks", 12, 10, fav: true),
            P("sn3", "Gemengde noten 50g", 2.80m, "snacks", 18, 6),
            P("sn4", "Banaan", 0.80m, "snacks", 24, 6),
            P("sn5", "Appel", 0.80m, "snacks", 20, 6),
            P("sn6", "Rijstwafels pak", 1.90m, "snacks", 4, 6),
            P("sn7", "Proteïnekoek", 2.90m, "snacks", 0, 6),
            P("su1", "Whey proteïne 1kg", 34.90m, "supps", 9, 4, fav: true),
            P("su2", "Creatine 300g", 19.90m, "supps", 10, 4),
            P("su3", "BCAA 200g", 24.90m, "supps", 7, 4),
            P("su4", "Pre-workout 300g", 29.90m, "supps", 5, 4),
            P("su5", "Magnesium tabs", 12.90m, "supps", 11, 4),
            P("su6", "Multivitamine", 15.90m, "supps", 3, 4),
            P("su7", "Electrolyt sachets", 9.90m, "supps", 26, 8),
            P("me1", "Club T-shirt", 24.90m, "merch", 16, 4),
            P("me2", "Shaker beker", 7.90m, "merch", 22, 6),
            P("me3", "Gymhanddoek", 14.90m, "merch", 9, 4),
            P("me4", "Drinkbus 750ml", 12.90m, "merch", 13, 4),
            P("me5", "Weerstandsband", 9.90m, "merch", 6, 4),
            P("me6", "Lifting straps", 11.90m, "merch", 0, 4),
        };

        /// <summary>
        /// Builds one category tile per entry of the category table, counting products in the list
        /// passed in, so a filtered list gives smaller counts. A null list throws on the first
        /// Count call.
        /// </summary>
        public static List<CategoryVm> Categories(IReadOnlyList<ProductVm> products)
        {
            // Tiles are added in the category table's enumeration order.
            var list = new List<CategoryVm>();
            // Every entry yields a tile, including one whose count is 0.
            foreach (var kv in Cats)
            {
                // "fav" counts flagged favourites from any category; every other id counts exact
                // CatId matches. With the full Products list that gives fav = 10 (dr1, dr3, co1,
                // co3, co6, ic1, sh1, sn1, sn2, su1), drinks = 9 and coffee = 9, ic1 included.
                int count = kv.Key == "fav" ? products.Count(p => p.Fav) : products.Count(p => p.CatId == kv.Key);
                // Colour goes through Br, so a missing resource shows as gray, just as it does for
                // products.
                list.Add(new CategoryVm { Id = kv.Key, Name = kv.Value.name, Glyph = kv.Value.glyph, Color = Br(kv.Value.color), Count = count });
            }
            // The list is newly built on each call; nothing is cached between calls.
            return list;
        }

        /// <summary>
        /// Payment methods in display order. Only cash sets AskReceived and OpensDrawer, only
        /// "club" sets IsCredit, and only "gift" sets IsCoupon; the other three leave every flag at
        /// its default.
        /// </summary>
        public static List<TenderVm> Tenders() => new()
        {
            new TenderVm { Id = "cash", Name = "Cash", Glyph = "\uEF63", AskReceived = true, OpensDrawer = true },
            new TenderVm { Id = "bancontact", Name = "Bancontact", Glyph = "\uEA71" },
            new TenderVm { Id = "terminal", Name = "Terminal", Glyph = "\uF17E" },
            new TenderVm { Id = "club", Name = "Clubsaldo", Glyph = "\uE850", IsCredit = true },
            new TenderVm { Id = "invoice", Name = "Op rekening", Glyph = "\uEF6E" },
            new TenderVm { Id = "gift", Name = "Cadeaubon", Glyph = "\uE8F6", IsCoupon = true },
        };

        // --- Checkin: Leden aan de balie, Reservaties en Log out ---------------
        // Members currently checked in.
        public static List<CheckinVm> Checkins() => new()
        {
            new CheckinVm { MemberId = 10199, Name = "Liam Claes", Plan = "Premium", IsCheckedIn = true, CheckInTime = DateTime.Today.AddHours(12).AddMinutes(2), OpenTab = 12.00m, MemberStatus = CheckinStatus.NoSubscription, CheckInMessage = "Geen geldig lidmaatschap gevonden", CheckInResult = 2 },
            new CheckinVm { MemberId = 10311, Name = "Lucas De Vries", Plan = "Standaard", IsCheckedIn = true, CheckInTime = DateTime.Today.AddHours(11).AddMinutes(48), OpenTab = 0m, MemberStatus = CheckinStatus.Valid, Bracelet = "21191951", CheckInMessage = "Welkom Lucas — Standaard t/m 31/12", CheckInResult = 0 },
            new CheckinVm { MemberId = 11045, Name = "Olivia Wouters", Plan = "Student", IsCheckedIn = true, CheckInTime = DateTime.Today.AddHours(10).AddMinutes(5), OpenTab = 0m, MemberStatus = CheckinStatus.NoSubscription, Bracelet = "21191763", CheckInMessage = "Pas d'abonnement valable", CheckInResult = 2 },
            new CheckinVm { MemberId = 10428, Name = "Emma Janssens", Plan = "Premium", IsCheckedIn = true, CheckInTime = DateTime.Today.AddHours(9).AddMinutes(12), OpenTab = 6.00m, MemberStatus = CheckinStatus.OpenBalance, Bracelet = "21191948", CheckInMessage = "Nog 3 beurten over", CheckInResult = 10 },
            new CheckinVm { MemberId = 10876, Name = "Sophie Maes", Plan = "Premium", IsCheckedIn = true, CheckInTime = DateTime.Today.AddHours(8).AddMinutes(30), OpenTab = 0m, MemberStatus = CheckinStatus.OpenBalance, CheckInMessage = "Openstaand saldo € 12,50", CheckInResult = 17 },
        };

        // Members who already left today.
        public static List<CheckinVm> CheckedOut() => new()
        {
            new CheckinVm { MemberId = 11045, Name = "Noor Hendrickx", Plan = "Premium", CheckInTime = DateTime.Today.AddHours(11).AddMinutes(20), CheckOutTime = DateTime.Today.AddHours(13).AddMinutes(5), MemberStatus = CheckinStatus.Valid, Bracelet = "21191802", CheckInMessage = "Welkom Noor — Premium t/m 31/12", CheckInResult = 0 },
            new CheckinVm { MemberId = 10744, Name = "Jules Aerts", Plan = "Standaard", CheckInTime = DateTime.Today.AddHours(9).AddMinutes(55), CheckOutTime = DateTime.Today.AddHours(11).AddMinutes(40), MemberStatus = CheckinStatus.Valid, CheckInMessage = "Welkom Jules — Standaard t/m 30/09", CheckInResult = 0 },
            new CheckinVm { MemberId = 10963, Name = "Amélie Dubois", Plan = "Student", CheckInTime = DateTime.Today.AddHours(7).AddMinutes(40), CheckOutTime = DateTime.Today.AddHours(9).AddMinutes(15), MemberStatus = CheckinStatus.OpenBalance, Bracelet = "21191714", CheckInMessage = "Nog 1 beurt over", CheckInResult = 10 },
        };

        // Sample activities the staff can pick a reservation time for.
        public static List<ActivityVm> Activities() => new()
        {
            new ActivityVm { CalId = 9001, SetId = "Spinning", Name = "Spinning", Start = DateTime.Today.AddHours(17.5), TimeFmt = "17:30", LabelFmt = "17:30 Spinning", SubTitle = "tot 18:15 · Zaal 1 · Marie", Haystack = "spinning 17:30 zaal 1 marie", Price = 8.50m, PriceFmt = Currency.Fmt(8.50m), StateFmt = "4 vrij", Bookable = true },
            new ActivityVm { CalId = 9002, SetId = "Yoga", Name = "Yoga", Start = DateTime.Today.AddHours(18), TimeFmt = "18:00", LabelFmt = "18:00 Yoga", SubTitle = "tot 19:00 · Studio 2 · Tom", Haystack = "yoga 18:00 studio 2 tom", Price = 12.00m, PriceFmt = Currency.Fmt(12.00m), StateFmt = "Volzet", Bookable = false },
            new ActivityVm { CalId = 9003, SetId = "Vrij zwemmen", Name = "Vrij zwemmen", Start = DateTime.Today.AddHours(18.5), TimeFmt = "18:30", LabelFmt = "18:30 Vrij zwemmen", SubTitle = "tot 20:00 · Groot bad", Haystack = "vrij zwemmen 18:30 groot bad", Price = 4.50m, PriceFmt = Currency.Fmt(4.50m), StateFmt = "12 vrij", Bookable = true },
            new ActivityVm { CalId = 9004, SetId = "Sauna", Name = "Sauna slot", Start = DateTime.Today.AddHours(19.25), TimeFmt = "19:15", LabelFmt = "19:15 Sauna slot", SubTitle = "tot 20:15 · Wellness", Haystack = "sauna slot 19:15 wellness", Price = 18.00m, PriceFmt = Currency.Fmt(18.00m), StateFmt = "Gereserveerd", Bookable = false, AlreadyBooked = true },
            new ActivityVm { CalId = 9005, SetId = "Vrij zwemmen", Name = "Vrij zwemmen", Start = DateTime.Today.AddDays(1).AddHours(9), TimeFmt = "09:00", LabelFmt = "21/08 09:00 Vrij zwemmen", SubTitle = "do 21/08 · tot 12:00 · Groot bad", Haystack = "vrij zwemmen do 21/08 09:00 groot bad", Price = 4.50m, PriceFmt = Currency.Fmt(4.50m), StateFmt = "30 vrij", Bookable = true },
        };

        // Sample group members; the first one is the host.
        public static List<GroupMemberVm> GroupMembers() => new()
        {
            new GroupMemberVm { MemberId = 10428, IsHost = true, Name = "Emma Janssens", Initials = "EJ" },
            new GroupMemberVm { MemberId = 10429, IsHost = false, Name = "Lucas Mertens", Initials = "LM" },
            new GroupMemberVm { MemberId = 10430, IsHost = false, Name = "Noor Hendrickx", Initials = "NH" },
        };

        // Sample catalogue of activity groups the "New activity" picker drives
        // (an activity group with several price/category variants, plus items
        // that ask for a price at booking time).
        public static List<ActivityGroupVm> ActivityCatalogue() => new()
        {
            new ActivityGroupVm { SetId = "Ontspannen", Name = "Ontspannen", Category = "Volwassene", PriceId = 1, Price = 4.50m, PriceFmt = Currency.Fmt(4.50m), Vat = 6m, RevenueId = 12, Haystack = "ontspannen volwassene" },
            new ActivityGroupVm { SetId = "Ontspannen", Name = "Ontspannen", Category = "Jongere (-19)", PriceId = 2, Price = 3.50m, PriceFmt = Currency.Fmt(3.50m), Vat = 6m, RevenueId = 12, Haystack = "ontspannen jongere" },
            new ActivityGroupVm { SetId = "Ontspannen", Name = "Ontspannen", Category = "Senior (+65)", PriceId = 3, Price = 3.50m, PriceFmt = Currency.Fmt(3.50m), Vat = 6m, RevenueId = 12, Haystack = "ontspannen senior" },
            new ActivityGroupVm { SetId = "Fun!", Name = "Fun!", Category = "Standaard", PriceId = 4, Price = 6.50m, PriceFmt = Currency.Fmt(6.50m), Vat = 6m, RevenueId = 12, Haystack = "fun standaard" },
            new ActivityGroupVm { SetId = "Lokaal 1 - Huur (per uur)", Name = "Lokaal 1 - Huur (per uur)", Category = "", Price = 7.50m, PriceFmt = Currency.Fmt(7.50m), Vat = 21m, RevenueId = 1, Haystack = "lokaal 1 huur per uur" },
            new ActivityGroupVm { SetId = "Huur kleedkamer", Name = "Huur kleedkamer", Category = "", Price = 0m, PriceFmt = "Prijs Vragen", Vat = 21m, RevenueId = 1, AskPrice = true, Haystack = "huur kleedkamer" },
            new ActivityGroupVm { SetId = "Duikclub", Name = "Duikclub", Category = "", Price = 0m, PriceFmt = "Prijs Vragen", Vat = 0m, RevenueId = 1, AskPrice = true, Haystack = "duikclub" },
        };

        // Sample reservations; a member found in the present list shows as
        // already checked in, with the state taken from that list.
        public static List<CheckinVm> Reservations(List<CheckinVm> present)
        {
            // Reservation rows with their own subline and party size. Some already carry a status,
            // a check-in and check-out time, or a next start, which the merge below may overwrite.
            var reservations = new List<CheckinVm>
            {
                new() { MemberId = 10428, Name = "Emma Janssens", ResSubline = "09:00 Spinning", ResPresent = true, ResPersons = 1 },
                new() { MemberId = 11611, Name = "Lucas Mertens", ResSubline = "18:30 CrossFit ×3 · 19:30 Sauna ×3", ResPresent = true, MemberStatus = CheckinStatus.Valid, ResPersons = 3 },
                new() { MemberId = 11359, Name = "Finn Segers", ResSubline = "19:00 Yoga ×2", MemberStatus = CheckinStatus.Valid, ResPersons = 2 },
                new() { MemberId = 11695, Name = "Ferre Simon", ResSubline = "19:15 Squash", MemberStatus = CheckinStatus.NoSubscription, ResPersons = 1 },
                // Already checked out, and one with a follow-up later today.
                new() { MemberId = 11720, Name = "Nora Peeters", ResSubline = "10:30 Toegang voormiddag", ResPresent = true, MemberStatus = CheckinStatus.Valid, CheckInTime = DateTime.Today.AddHours(10).AddMinutes(41), CheckOutTime = DateTime.Today.AddHours(12).AddMinutes(5) },
                new() { MemberId = 11733, Name = "Jonas Claes", ResSubline = "10:30 Toegang · 15:00 Sauna", ResPresent = true, MemberStatus = CheckinStatus.Valid, CheckInTime = DateTime.Today.AddHours(9).AddMinutes(50), CheckOutTime = DateTime.Today.AddHours(11).AddMinutes(20), ResNextStart = DateTime.Today.AddHours(15) },
            };
            // Every returned row is flagged as a reservation row, whether or not it matches a
            // check-in.
            foreach (var r in reservations) r.IsReservationRow = true;
            // Second pass merges live check-in state. It runs per reservation, so the cost grows
            // with reservations times present members.
            foreach (var r in reservations)
            {
                // A null present list makes p null through the conditional access, so no row is
                // merged. Find returns the first member with that MemberId, so a duplicate id in
                // present contributes only its first entry.
                var p = present?.Find(c => c.MemberId == r.MemberId);
                // No match leaves the row exactly as declared above, including any status or times
                // it already carries.
                if (p != null)
                {
                    // A match marks the row as checked in even if the reservation did not say so.
                    r.IsCheckedIn = true;
                    // The check-in time is replaced by the present entry's time, overwriting any
                    // time set on the reservation itself.
                    r.CheckInTime = p.CheckInTime;
                    // The open tab comes only from the check-in list; reservation rows declare
                    // none of their own.
                    r.OpenTab = p.OpenTab;
                    // Plan is taken from the present entry. Reservation rows declare no plan, so
                    // without a match it stays at its default.
                    r.Plan = p.Plan;
                    // Bracelet is copied as is, so a check-in without a bracelet gives the row
                    // none either.
                    r.Bracelet = p.Bracelet;
                    // Status is overwritten by the check-in's. Fed the Checkins list, only member
                    // 10428 matches, so that row becomes checked in at 09:12 with a 6.00 open tab,
                    // a Premium plan and OpenBalance status.
                    r.MemberStatus = p.MemberStatus;
                }
            }
            // The merged rows keep the declaration order above; nothing is sorted.
            return reservations;
        }

        /// <summary>
        /// Sample member accounts. Balance may be negative (mb4 is -8.00), and Num carries a
        /// leading "#" plus the member number as display text.
        /// </summary>
        public static List<CustomerVm> Members() => new()
        {
            new CustomerVm { Id = "mb1", Name = "Emma Janssens", Num = "#10428", Balance = 24.50m, Plan = "Premium" },
            new CustomerVm { Id = "mb2", Name = "Lucas De Vries", Num = "#10311", Balance = 0m, Plan = "Standard" },
            new CustomerVm { Id = "mb3", Name = "Sophie Maes", Num = "#10876", Balance = 112.30m, Plan = "Premium" },
            new CustomerVm { Id = "mb4", Name = "Noah Peeters", Num = "#10502", Balance = -8.00m, Plan = "Standard" },
            new CustomerVm { Id = "mb5", Name = "Olivia Wouters", Num = "#11045", Balance = 56.00m, Plan = "Student" },
            new CustomerVm { Id = "mb6", Name = "Liam Claes", Num = "#10199", Balance = 15.75m, Plan = "Premium" },
        };

        /// <summary>
        /// A new instance on each call, so changes to it never reach the next default customer.
        /// </summary>
        public static CustomerVm DefaultCustomer() => new() { Id = "0", Name = "Walk-in" }; // customer id 0 = walk-in

        /// <summary>
        /// Floor-plan tables. X, Y, W and H place each shape, with "rect" tables 150 wide against
        /// 92 for square and circle ones. Free tables set only position, size and shape. Occupied
        /// ones add who, total and minutes open, and only some add an opened-by text or item list.
        /// </summary>
        public static List<TableVm> Tables() => new()
        {
            new TableVm { N = 1, Status = "occupied", Who = "Emma Janssens", Total = 11.20m, Mins = 12, Opened = "18:29 · Ine Smets", X = 40, Y = 40, W = 92, H = 92, Shape = "square", Items = new() { "2× Cappuccino", "Energiereep" } },
            new TableVm { N = 2, Status = "free", X = 160, Y = 40, W = 92, H = 92, Shape = "square" },
            new TableVm { N = 3, Status = "occupied", Who = "Walk-in", Total = 6.40m, Mins = 5, Opened = "18:36 · Lien Goossens", X = 280, Y = 40, W = 92, H = 92, Shape = "circle", Items = new() { "Cola Zero", "Gemengde noten" } },
            new TableVm { N = 4, Status = "occupied", Who = "Sophie Maes", Total = 28.50m, Mins = 23, X = 420, Y = 40, W = 150, H = 92, Shape = "rect", Items = new() { "Whey proteïne 1kg", "2× Flat white", "2× Banaan" } },
            new TableVm { N = 5, Status = "free", X = 620, Y = 40, W = 92, H = 92, Shape = "square" },
            new TableVm { N = 6, Status = "free", X = 760, Y = 40, W = 92, H = 92, Shape = "circle" },
            new TableVm { N = 7, Status = "occupied", Who = "Liam Claes", Total = 4.50m, Mins = 3, X = 40, Y = 200, W = 92, H = 92, Shape = "square" },
            new TableVm { N = 8, Status = "free", X = 160, Y = 200, W = 92, H = 92, Shape = "square" },
            new TableVm { N = 9, Status = "occupied", Who = "Walk-in", Total = 15.10m, Mins = 41, X = 320, Y = 200, W = 150, H = 92, Shape = "rect" },
            new TableVm { N = 10, Status = "free", X = 40, Y = 360, W = 92, H = 92, Shape = "square" },
            new TableVm { N = 11, Status = "free", X = 160, Y = 360, W = 92, H = 92, Shape = "square" },
            new TableVm { N = 12, Status = "occupied", Who = "Olivia Wouters", Total = 9.30m, Mins = 8, X = 320, Y = 360, W = 92, H = 92, Shape = "circle" },
        };

        /// <summary>
        /// Builds one open tab from (product id, quantity) pairs resolved against the given product
        /// map, summing Count and Total from the catalogue prices.
        /// </summary>
        static TabVm Tab(string id, string kind, string name, DateTime? opened, Dictionary<string, ProductVm> pmap, params (string pid, int qty)[] items)
        {
            // Opened stays null for tabs with no start time, as every staff tab in Tabs passes.
            var t = new TabVm { Id = id, Kind = kind, Name = name, Opened = opened };
            // Pairs are handled in the order given, which is also the badge order.
            foreach (var (pid, qty) in items)
            {
                // An id missing from the map is skipped without error, leaving count, total and
                // badges untouched.
                if (pmap.TryGetValue(pid, out var pr))
                {
                    // Count sums quantities, not distinct products: ("dr3", 2) adds 2.
                    t.Count += qty;
                    // Line total is catalogue price times quantity, added in decimal. For tab2:
                    // 4.50 + 2 × 2.50 + 2.50 = 12.00, with Count 4.
                    t.Total += pr.Price * qty;
                    // Quantities above 1 get a prefix such as "2× Isotone sportdrank"; a quantity
                    // of 1 shows the bare name.
                    t.Badges.Add((qty > 1 ? qty + "× " : "") + pr.Name);
                }
            }
            // Returns the tab with nothing checked against stock or category.
            return t;
        }

        // Fresh default tabs: open member tabs and staff tabs.
        public static List<TabVm> Tabs()
        {
            // A fresh catalogue is built only to look up prices and names; its products are not
            // shared with other lists. ToDictionary throws if two products share an Id.
            var pmap = Products().ToDictionary(p => p.Id, p => p);
            // Two member tabs and three staff tabs. tab1 totals 2.80 + 3.20 = 6.00, and staff:e2
            // totals 2 × 2.80 + 3.20 = 8.80 with Count 3. The second member tab opened three days
            // before today, so it spans more than a day.
            return new List<TabVm>
            {
                Tab("tab1", "member", "Emma Janssens", DateTime.Today.AddHours(11).AddMinutes(48), pmap,
                    ("co3", 1), ("sn2", 1)),
                Tab("tab2", "member", "Liam Claes", DateTime.Today.AddDays(-3).AddHours(12).AddMinutes(6), pmap,
                    ("sh1", 1), ("dr3", 2), ("sn1", 1)),
                Tab("staff:e2", "staff", "Lotte Vermeulen", null, pmap, ("co3", 2), ("sn2", 1)),
                Tab("staff:e4", "staff", "Nora El Amrani", null, pmap, ("dr3", 1)),
                Tab("staff:e5", "staff", "Tom Janssen", null, pmap, ("su1", 1)),
            };
        }

        /// <summary>
        /// Past transactions, newest first, with BillId falling as the time string falls. Status is
        /// set only on the refunded and voided entries; the rest keep the view model's default.
        /// Time is plain display text, not a DateTime.
        /// </summary>
        public static List<TxnVm> History() => new()
        {
            new TxnVm { Time = "11:12", Items = "Cappuccino", Who = "Emma Janssens", Amount = 2.80m, Method = "Bancontact", Emp = "Koen Verbist", BillId = 1043 },
            new TxnVm { Time = "11:05", Items = "Whey proteïne 1kg", Who = "Sophie Maes", Amount = 34.90m, Method = "Clubsaldo", Emp = "Lotte Vermeulen", BillId = 1042 },
            new TxnVm { Time = "10:58", Items = "Energiereep ×2, Plat water", Who = "Walk-in", Amount = 4.80m, Method = "Cash", Emp = "Koen Verbist", BillId = 1041 },
            new TxnVm { Time = "10:41", Items = "Proteïneshake chocolade", Who = "Liam Claes", Amount = 4.50m, Method = "Op rekening", Emp = "Sam De Backer", Status = "refunded", BillId = 1040 },
            new TxnVm { Time = "10:30", Items = "Cola Zero, Gemengde noten", Who = "Walk-in", Amount = 5.00m, Method = "Terminal", Emp = "Lotte Vermeulen", BillId = 1039 },
            new TxnVm { Time = "10:12", Items = "Pre-workout 300g", Who = "Olivia Wouters", Amount = 29.90m, Method = "Bancontact", Emp = "Koen Verbist", BillId = 1038 },
            new TxnVm { Time = "09:54", Items = "Americano, Banaan", Who = "Walk-in", Amount = 3.20m, Method = "Cash", Emp = "Sam De Backer", BillId = 1037 },
            new TxnVm { Time = "09:38", Items = "Shaker beker, Creatine 300g", Who = "Lucas De Vries", Amount = 27.80m, Method = "Cadeaubon", Emp = "Lotte Vermeulen", Status = "voided", BillId = 1036 },
        };

        /// <summary>
        /// Stock rows cover only products that are not prepared, which leaves 29 of the 44 in
        /// catalogue order. Category name and colour are looked up again in the category table and
        /// not read from the product. Each call builds a new catalogue through Products.
        /// </summary>
        public static List<StockRowVm> StockRows() =>
            (from p in Products() where !p.Prepared
             select new StockRowVm { Id = p.Id, Name = p.Name, CatName = Cats[p.CatId].name, CatColor = Br(Cats[p.CatId].color), Price = p.Price, Stock = p.Stock, Min = p.Min }).ToList();

        // --- Orders (web shop pre-orders) ---
        static OrderLine L(string name, int qty, decimal price) => new() { Name = name, Qty = qty, Price = price };

        /// <summary>
        /// Web pre-orders grouped by Col ("open", "paid", "cancelled"), with the raw status text
        /// kept next to it. Amount is set directly and not computed from the lines. The Lines = { …
        /// } form is a collection initializer, so each L call is added to the collection the order
        /// object already holds rather than assigning a new one. PayMethod is empty on orders that
        /// carry no payment method.
        /// </summary>
        public static List<OrderModel> WebOrders() => new()
        {
            new OrderModel { Id = 2042, Col = "open", StatusRaw = "WAITINGFORPAYMENT", Who = "Olivia Wouters", Channel = "Online", TableLabel = "Tafel 12", PayMethod = "Online", Amount = 33.40m, CreatedOn = new DateTime(2026, 1, 1, 12, 10, 0), Lines = { L("Cappuccino", 6, 2.80m), L("Cola 330ml", 4, 2.20m), L("Energiereep", 3, 2.50m) } },
            new OrderModel { Id = 2041, Col = "open", StatusRaw = "PAYATRECEPTION", Who = "Sophie Maes", Channel = "Online", TableLabel = "Tafel 4", PayMethod = "Bij ontvangst", Amount = 12.10m, CreatedOn = new DateTime(2026, 1, 1, 12, 38, 0), Lines = { L("Cappuccino", 2, 2.80m), L("Proteïneshake chocolade", 1, 4.50m) } },
            new OrderModel { Id = 2040, Col = "open", StatusRaw = "CREATED", Who = "Online", Channel = "Online", TableLabel = "Tafel 6", PayMethod = "", Amount = 4.20m, CreatedOn = new DateTime(2026, 1, 1, 12, 41, 0), Lines = { L("IJskoffie", 1, 4.20m) } },
            new OrderModel { Id = 2039, Col = "paid", StatusRaw = "PAID", Who = "Liam Claes", Channel = "Online", TableLabel = "Tafel 1", PayMethod = "Bancontact", Amount = 2.40m, CreatedOn = new DateTime(2026, 1, 1, 12, 22, 0), Lines = { L("Americano", 1, 2.40m) } },
            new OrderModel { Id = 2038, Col = "paid", StatusRaw = "PAID", Who = "Emma Janssens", Channel = "Online", TableLabel = "", PayMethod = "iDEAL", Amount = 3.80m, CreatedOn = new DateTime(2026, 1, 1, 11, 52, 0), Lines = { L("Flat white", 1, 3.00m), L("Banaan", 1, 0.80m) } },
            new OrderModel { Id = 2035, Col = "cancelled", StatusRaw = "EXPIRED", Who = "Online", Channel = "Online", TableLabel = "Tafel 7", PayMethod = "", Amount = 6.70m, CreatedOn = new DateTime(2026, 1, 1, 11, 30, 0), Lines = { L("Groene smoothie", 1, 4.80m), L("Energiereep", 1, 2.50m) } },
        };
    }
}
