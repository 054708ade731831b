/*
 * Builds plain-text fact blocks about a club for a bot: weekly opening hours, upcoming closing
 * periods and the items the club sells in its webshop. WeekLine turns ClubAccess rows into per-day
 * strings through DayText and merges neighbouring days that read the same. OpeningHoursBlock and
 * LocationSuffix add the closing periods that ClosingPeriods fetches from the connected user, over
 * a fixed number of days from its Today. MembershipsText turns each web-visible subscription into
 * an OfferLine holding a display text and a lowercase search string. It then filters the lines by
 * every keyword, sorts them, prints a header for each group and caps the output. All shared values
 * are constants; prices, dates, currency and lists come from the ConnectedUser passed in.
 */
using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Drabezo.TorveNo.BusinessLayer;

internal static class LeadBotClubFacts
{
    // How far ahead the planned closing periods are looked at
    internal const int ClosingDaysAhead = 60;

    /// <summary>
    /// OpeningHoursBlock lists at most this many closing periods and reports the rest as a count
    /// ("and N more").
    /// </summary>
    private const int MaxClosingPeriods = 10;

    // For a location search: fewer closing periods over a shorter span
    private const int MaxLocationClosingPeriods = 5;
    private const int LocationClosingDaysAhead = 30;

    // Max lines of the offer
    internal const int MaxMemberships = 25;

    /// <summary>
    /// Clean cuts a web note to this length and then appends "...".
    /// </summary>
    private const int MaxNoteChars = 160;

    /// <summary>
    /// Index 0 is empty so that day numbers 1-7 (Monday to Sunday) index the array directly, as
    /// DaysOf and DayOfWeekNumber produce them.
    /// </summary>
    private static readonly string[] DayNames = new string[] { "", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };
    /// <summary>
    /// MembershipsText starts its reply with this text when a keyword search filters out every
    /// offer line.
    /// </summary>
    internal const string NoMatch = "NO MATCH";

    // ClubAccess row: DayOfWeek is a single day of week (1-7), all days, the weekdays or the weekend. ---------

    private static int[] DaysOf(DayType aDay)
    {
        // The three grouped values expand to their day numbers. Any other value is taken as one
        // day number, so a Wednesday row yields {3}.
        switch (aDay)
        {
            case DayType.AllDays:   return new int[] { 1, 2, 3, 4, 5, 6, 7 };
            case DayType.Weekdays:  return new int[] { 1, 2, 3, 4, 5 };
            case DayType.Weekend:   return new int[] { 6, 7 };
            default:                return new int[] { (int)aDay };
        }
    }

    /// <summary>
    /// A full day of TimeSpan.FromDays(1) has TotalHours 24 and prints "24:00"; 9h05m prints
    /// "09:05".
    /// </summary>
    private static string Hm(TimeSpan aTime)
    {
        // Total hours, so an end of the day shows as 24:00
        return string.Format("{0:00}:{1:00}", (int)aTime.TotalHours, aTime.Minutes);
    }

    /// <summary>
    /// WeekLine compares these strings to merge days, so two days with the same rows must produce
    /// exactly the same text.
    /// </summary>
    private static string DayText(List<ClubAccess> aRows, int aDay)
    {
        List<ClubAccess> lRows = aRows.Where(a => DaysOf(a.DayOfWeek).Contains(aDay)).ToList();
        if (lRows.Count == 0)
        {
            return "closed";
        }
        // A row without start/end is "the whole day"
        if (lRows.Any(a => !a.StartTime.HasValue && !a.EndTime.HasValue))
        {
            return "open all day";
        }
        // Several rows for a day are listed one after the other, ordered by start time
        return string.Join(", ", lRows.Select(a => new { From = a.StartTime ?? TimeSpan.Zero, To = a.EndTime ?? TimeSpan.FromDays(1) })
            .OrderBy(r => r.From).Select(r => Hm(r.From) + "-" + Hm(r.To)).Distinct());
    }

    // The club's opening hours as one line: consecutive days with the same opening times are put together ("Mon-Sat 10:00-18:00")
    internal static string WeekLine(Club aClub)
    {
        // A null club or a club without rows gives an empty line.
        List<ClubAccess> lRows = aClub?.AccessList() ?? new List<ClubAccess>();
        if (lRows.Count == 0)
        {
            return string.Empty;
        }
        List<string> lParts = new List<string>();
        int lFrom = 1;
        string lText = DayText(lRows, 1);
        // Trace: Mon-Sat read "10:00-18:00" and Sun reads "closed". At day 7 the text changes, so
        // "Mon-Sat 10:00-18:00" is added. At day 8 lNext is null, so "Sun closed" is added.
        for (int lDay = 2; lDay <= 8; lDay++) // 8 is a pseudo-day: this makes the last run close off
        {
            string lNext = lDay <= 7 ? DayText(lRows, lDay) : null;
            if (lNext != lText)
            {
                // A run of one day prints just that day's name; a longer run prints "first-last".
                lParts.Add((lFrom == lDay - 1 ? DayNames[lFrom] : DayNames[lFrom] + "-" + DayNames[lDay - 1]) + " " + lText);
                lFrom = lDay;
                lText = lNext;
            }
        }
        return string.Join("; ", lParts);
    }

    private static string DateText(DateTime aDate)
    {
        // The invariant culture keeps the date as yyyy-MM-dd whatever the server culture is.
        return DayNames[DayOfWeekNumber(aDate)] + " " + aDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    // DayOfWeek (0 = Sunday) as in ClubAccess (1-7): monday=1 ... sunday=7
    private static int DayOfWeekNumber(DateTime aDate)
    {
        // .NET already numbers Monday to Saturday 1-6, so only Sunday (0) has to be moved to 7.
        return aDate.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)aDate.DayOfWeek;
    }

    // Whole-day / until-time / from-time / hours period as one text, e.g. "closed until 12:00"
    private static string ClosedHoursText(ClubClosedPeriod aPeriod)
    {
        // A whole-day period is checked first. Otherwise a missing start means closed from the
        // start of the day, and a missing end means closed to the end of the day.
        if (aPeriod.IsWholeDay)
        {
            return "closed all day";
        }
        if (!aPeriod.StartTime.HasValue)
        {
            return "closed until " + Hm(aPeriod.EndTime.Value);
        }
        if (!aPeriod.EndTime.HasValue)
        {
            return "closed from " + Hm(aPeriod.StartTime.Value);
        }
        return "closed " + Hm(aPeriod.StartTime.Value) + "-" + Hm(aPeriod.EndTime.Value);
    }

    private static string PeriodText(ClubClosedPeriod aPeriod)
    {
        // An Until in year 9999 reads as open-ended. A period that starts and ends on the same
        // date shows that date once; any other period shows "from-day to until-day".
        string lWhen = aPeriod.Until.Year >= 9999
            ? "from " + DateText(aPeriod.From) + " until further notice"
            : (aPeriod.Until.Date == aPeriod.From.Date ? DateText(aPeriod.From) : DateText(aPeriod.From) + " to " + DateText(aPeriod.Until));
        return lWhen + ": " + ClosedHoursText(aPeriod);
    }

    // The closing periods of the next n days at this club
    private static List<ClubClosedPeriod> ClosingPeriods(ConnectedUser aConnectedUser, int aClubId, int aDays)
    {
        // The window runs from the user's Today to Today plus aDays; GetClosedPeriods decides
        // which periods fall in it.
        DateTime lToday = aConnectedUser.Today;
        return aConnectedUser.Days.GetClosedPeriods(aClubId, lToday, lToday.AddDays(aDays));
    }

    // Opening hours + closing periods of the club, with today's answer spelled out.
    // Empty when the club has neither
    internal static string OpeningHoursBlock(ConnectedUser aConnectedUser, Club aClub)
    {
        if (aClub == null)
        {
            return string.Empty;
        }
        string lWeek = WeekLine(aClub);
        List<ClubClosedPeriod> lPeriods = ClosingPeriods(aConnectedUser, aClub.Id, LeadBotClubFacts.ClosingDaysAhead);
        // With neither weekly hours nor closing periods the club gets no block at all.
        if (lWeek.Length == 0 && lPeriods.Count == 0)
        {
            return string.Empty;
        }
        StringBuilder lBuilder = new StringBuilder();
        DateTime lToday = aConnectedUser.Today;
        if (lWeek.Length > 0)
        {
            lBuilder.Append("- Opening hours (from the club system): ").Append(lWeek).Append('\n');
            // Today in plain text: closing periods override the opening hours
            string lHours = DayText(aClub.AccessList(), DayOfWeekNumber(lToday));
            // Only the first period whose dates contain today is used, even if several overlap.
            ClubClosedPeriod lClosed = lPeriods.FirstOrDefault(p => p.From.Date <= lToday && p.Until.Date >= lToday);
            if (lClosed != null)
            {
                // A partial closure keeps the regular hours after it, e.g. "closed until 12:00
                // (closing period), otherwise 10:00-18:00".
                lHours = lClosed.IsWholeDay ? "closed (closing period)" : ClosedHoursText(lClosed) + " (closing period), otherwise " + lHours;
            }
            lBuilder.Append("- Today (").Append(DateText(lToday)).Append("): ").Append(lHours).Append('\n');
        }
        if (lPeriods.Count > 0)
        {
            // With 13 periods the first 10 are listed, followed by "; and 3 more".
            lBuilder.Append("- Closing periods in the next ").Append(LeadBotClubFacts.ClosingDaysAhead).Append(" days (they override the opening hours): ")
                .Append(string.Join("; ", lPeriods.Take(MaxClosingPeriods).Select(PeriodText)));
            if (lPeriods.Count > MaxClosingPeriods)
            {
                lBuilder.Append("; and ").Append(lPeriods.Count - MaxClosingPeriods).Append(" more");
            }
            lBuilder.Append('\n');
        }
        else
        {
            // The lack of closing periods is stated outright, so the reader does not have to
            // guess.
            lBuilder.Append("- No closing periods planned in the next ").Append(LeadBotClubFacts.ClosingDaysAhead).Append(" days.\n");
        }
        return lBuilder.ToString();
    }

    // For a location search: the opening hours and the closing periods of the club as a suffix to its line
    internal static string LocationSuffix(ConnectedUser aConnectedUser, Club aClub)
    {
        // Each part starts with " — " so that the result can follow a club's line directly. It is
        // empty when the club has no hours and no periods. Periods past the fifth are dropped
        // without a count.
        string lWeek = WeekLine(aClub);
        List<ClubClosedPeriod> lPeriods = ClosingPeriods(aConnectedUser, aClub.Id, LeadBotClubFacts.LocationClosingDaysAhead);
        StringBuilder lBuilder = new StringBuilder();
        if (lWeek.Length > 0)
        {
            lBuilder.Append(" — opening hours: ").Append(lWeek);
        }
        if (lPeriods.Count > 0)
        {
            lBuilder.Append(" — closing periods in the next ").Append(LocationClosingDaysAhead).Append(" days: ")
                .Append(string.Join("; ", lPeriods.Take(MaxLocationClosingPeriods).Select(PeriodText)));
        }
        return lBuilder.ToString();
    }

    // Prices -------------------------------------------------------------------------------------------------------

    private static string Money(ConnectedUser aConnectedUser, decimal aAmount)
    {
        // A currency longer than one character gets a space ("DKK 399.00"), a single symbol is
        // joined directly ("€399.00"), and no currency leaves just the number. The amount goes
        // through RoundMoney first and is then printed with two decimals.
        string lCurrency = (aConnectedUser.Currency ?? string.Empty).Trim();
        return lCurrency + (lCurrency.Length > 1 ? " " : string.Empty) + aConnectedUser.RoundMoney(aAmount).ToString("0.00", CultureInfo.InvariantCulture);
    }

    private static string Unit(TimeTypes.Type aUnit, int aCount)
    {
        switch (aUnit)
        {
            case TimeTypes.Type.Days:   return aCount == 1 ? "day" : "days";
            case TimeTypes.Type.Weeks:  return aCount == 1 ? "week" : "weeks";
            case TimeTypes.Type.Months: return aCount == 1 ? "month" : "months";
            case TimeTypes.Type.Years:  return aCount == 1 ? "year" : "years";
            // Units without a name of their own give an empty string, which DurationText and
            // VisitLimitText treat as "no unit".
            default:                    return string.Empty; // no length of its own
        }
    }

    // What part of the price is paid how often. Negative values are weeks, positive values months
    private static string PerText(Subscription aSubscription)
    {
        // No pay period, or a missing or zero month count, means the price is paid once.
        if (!aSubscription.HasPayPeriod || !aSubscription.PayPeriodMonths.HasValue || aSubscription.PayPeriodMonths.Value == 0)
        {
            return "paid once up front";
        }
        int lMonths = aSubscription.PayPeriodMonths.Value;
        if (lMonths < 0)
        {
            // -1 gives "per week" and -3 gives "every 3 weeks".
            return lMonths == -1 ? "per week" : ("every " + (-lMonths) + " weeks");
        }
        // Whole years read as years: 12 gives "per year", 24 gives "every 2 years", and 3 stays
        // "every 3 months".
        if (lMonths % 12 == 0)
        {
            return lMonths == 12 ? "per year" : ("every " + (lMonths / 12) + " years");
        }
        return lMonths == 1 ? "per month" : ("every " + lMonths + " months");
    }

    // How long it lasts
    private static string DurationText(Subscription aSubscription)
    {
        // Always is handled before Unit, which would return empty for it.
        if (aSubscription.DurationUnit == TimeTypes.Type.Always)
        {
            return "no end date";
        }
        // A quantity of zero or less, or a unit without a name, yields empty text, so
        // MembershipsText adds no duration term.
        if (aSubscription.Quantity <= 0 || Unit(aSubscription.DurationUnit, aSubscription.Quantity).Length == 0)
        {
            return string.Empty;
        }
        // Turn cards read "valid 6 months"; other kinds read "runs 1 year".
        return (aSubscription.SubscriptionType == SubType.VisitsLimited ? "valid " : "runs ") + aSubscription.Quantity + " " + Unit(aSubscription.DurationUnit, aSubscription.Quantity);
    }

    private static string TurnsText(Subscription aSubscription)
    {
        // Without a positive cap nothing is shown, and MembershipsText skips the term.
        if (!aSubscription.MaximumVisits.HasValue || aSubscription.MaximumVisits.Value <= 0)
        {
            return string.Empty;
        }
        int lCount = aSubscription.MaximumVisits.Value;
        // Any card type other than reservations or credits is counted in visits.
        switch (aSubscription.TurncardType)
        {
            case TurnCardType.Reservations: return lCount + (lCount == 1 ? " booking" : " bookings");
            case TurnCardType.Credits:      return lCount + (lCount == 1 ? " credit" : " credits");
            default:                        return lCount + (lCount == 1 ? " visit" : " visits");
        }
    }

    // A membership's own cap on visits ("limit the number of visits to X within Y")
    private static string VisitLimitText(Subscription aSubscription)
    {
        // MaximumVisits.Value has to be set here; MembershipsText only calls this when
        // MaximumVisits is above zero.
        int lMax = aSubscription.MaximumVisits.Value;
        int lQuantity = aSubscription.LimitedQuantity ?? 0;
        string lUnit = aSubscription.HasLimitedDurationUnit ? Unit(aSubscription.LimitedDurationUnit, lQuantity) : string.Empty;
        // Max 2 with quantity 1 and unit Weeks gives "max 2 visits per week", and quantity 3
        // months gives "per 3 months". Without a usable unit or quantity it gives "max 2 visits in
        // total".
        if (lQuantity <= 0 || lUnit.Length == 0)
        {
            return "max " + lMax + " visits in total";
        }
        return "max " + lMax + " visits per " + (lQuantity == 1 ? string.Empty : lQuantity + " ") + lUnit;
    }

    // The kind, as a visitor would name it
    private static string KindText(SubType aType)
    {
        switch (aType)
        {
            case SubType.Cost:          return "one-off product";
            case SubType.VisitsLimited: return "turn card";
            default:                    return "membership";
        }
    }

    // Tags become spaces, entities are decoded, whitespace is collapsed and the text is cut off at the given length
    private static string Clean(string aText, int aMax)
    {
        // Tags become a space rather than nothing, so the words on either side stay apart.
        // Entities are decoded after the tags are stripped, so encoded angle brackets stay as
        // text.
        string lText = Regex.Replace(aText ?? string.Empty, @"<[^>]+>", " ");
        lText = WebUtility.HtmlDecode(lText);
        lText = Regex.Replace(lText, @"\s+", " ").Trim();
        // With aMax 80, a 100-character text keeps 80 characters, trims trailing spaces and adds
        // "...". The result can therefore be up to aMax + 3 characters long.
        return lText.Length <= aMax ? lText : lText.Substring(0, aMax).TrimEnd() + "...";
    }

    // Every membership/product/card the club sells online, grouped, with its price and terms.
    // Search filters by keyword
    internal static string MembershipsText(ConnectedUser aConnectedUser, int aClubId, string aLanguageId, string aSearch)
    {
        // Without a webshop nothing is listed, not even NoMatch.
        if (!aConnectedUser.HasWebshopInstalled(aClubId))
        {
            return string.Empty; // the club has no webshop: nothing for the bot to sell
        }
        List<OfferLine> lOffer = new List<OfferLine>();
        foreach (Subscription lSubscription in aConnectedUser.Subscriptions)
        {
            // Subscriptions that are null or not on sale on the web for this club are skipped.
            if (lSubscription == null || !lSubscription.get_WebVisibleSales(aClubId))
            {
                continue;
            }
            string lName = Clean(lSubscription.CommercialDescription(aLanguageId), 80);
            // An item whose cleaned name is empty is left out.
            if (lName.Length == 0)
            {
                continue;
            }
            // The group is only looked up for a positive GroupId; an ungrouped item gets an empty
            // group text.
            SubscriptionGroup lGroup = lSubscription.GroupId > 0 ? aConnectedUser.SubscriptionGroups.FindById(lSubscription.GroupId) : null;
            // The group name is cut at ClosingDaysAhead characters (60).
            string lGroupText = lGroup != null ? Clean(lGroup.DescriptionTranslation(aLanguageId), LeadBotClubFacts.ClosingDaysAhead) : string.Empty;
            // Price and its terms are one unit: "399 DKK per month; runs 1 year; max 2 visits per week"
            List<string> lTerms = new List<string>();
            // The web price is used when one is set; otherwise the default total is used.
            decimal lCost = lSubscription.HasWebCost ? (decimal)lSubscription.WebCost : lSubscription.DefaultCostTotal;
            lTerms.Add(Money(aConnectedUser, lCost) + " " + PerText(lSubscription));
            if (lSubscription.SubscriptionType == SubType.VisitsLimited)
            {
                string lTurns = TurnsText(lSubscription); // "10 visits" / "10 bookings" / "10 credits"
                if (lTurns.Length > 0)
                {
                    lTerms.Add(lTurns);
                }
            }
            else if (lSubscription.SubscriptionType == SubType.Subscription && (lSubscription.MaximumVisits ?? 0) > 0)
            {
                // Only plain subscriptions with a positive MaximumVisits get this term; turn cards
                // show their visits through TurnsText.
                lTerms.Add(VisitLimitText(lSubscription)); // "max 2 visits per month": a cap, not the length of it
            }
            string lDuration = DurationText(lSubscription);
            if (lDuration.Length > 0)
            {
                lTerms.Add(lDuration);
            }
            // Mandatory extras ride on top of the price
            IEnumerable<Subscription> lOneOffs = new int?[] { lSubscription.MandatoryCost1, lSubscription.MandatoryCost2, lSubscription.MandatoryCost3 }
                .Where(x => x.HasValue && x.Value > 0).Select(x => aConnectedUser.Subscriptions.FindSubscriptionById(x.Value))
                .Where(x => x != null && x.DefaultCostTotal != 0M);
            // Each extra reads as its cleaned name plus its price, e.g. "Enrollment fee 199.00".
            List<string> lOneOffTexts = lOneOffs.Select(x => Clean(x.DescriptionTranslation(aLanguageId), LeadBotClubFacts.ClosingDaysAhead) + " " + Money(aConnectedUser, x.DefaultCostTotal)).ToList();
            if (lOneOffTexts.Count > 0)
            {
                lTerms.Add("plus one-off: " + string.Join(", ", lOneOffTexts));
            }
            // Optional extras ride on top when picked
            List<string> lOptionTexts = (lSubscription.get_OptionList(aClubId) ?? new List<SubscriptionOption>())
                .Where(x => x.WebVisible && x.Option != null).Select(x => Clean(x.Option.Description, 50) +
                    (x.HasAmount ? " +" + Money(aConnectedUser, x.Amount) : x.HasPercentage && x.Percentage != 0M ? " +" + x.Percentage.ToString("0.##", CultureInfo.InvariantCulture) + "%" : "")).Distinct().ToList();
            if (lOptionTexts.Count > 0)
            {
                lTerms.Add("optional extras: " + string.Join(", ", lOptionTexts));
            }
            // Both limits give a range; if only one limit is set, only that one is shown.
            if (lSubscription.MinimumAge != null && lSubscription.MaximumAge != null)
            {
                lTerms.Add("ages " + lSubscription.MinimumAge + "-" + lSubscription.MaximumAge);
            }
            else if (lSubscription.MinimumAge != null)
            {
                lTerms.Add("from age " + lSubscription.MinimumAge);
            }
            else if (lSubscription.MaximumAge != null)
            {
                lTerms.Add("up to age " + lSubscription.MaximumAge);
            }
            // Only subscriptions with a MaximumActive value are checked; any return code other
            // than OK from CanBeSold marks the item sold out.
            if (lSubscription.MaximumActive != null && lSubscription.CanBeSold(null, true).ReturnCode != ReturnCodes.OK)
            {
                lTerms.Add("SOLD OUT");
            }
            string lNote = Clean(lSubscription.WebNoteTranslation(aLanguageId), LeadBotClubFacts.MaxNoteChars);
            // Ungrouped lines get int.MaxValue as GroupOrder, so they sort after all groups.
            // Search holds the lowercase name, group, note and kind for keyword matching.
            lOffer.Add(new OfferLine
            {
                GroupOrder = lGroup != null ? lGroup.SequenceNo : int.MaxValue,
                Group = lGroupText,
                Order = lSubscription.WebshopSequenceNo,
                Title = lName,
                Text = "- \"" + lName + "\" (" + KindText(lSubscription.SubscriptionType) + "): " + string.Join("; ", lTerms) + (lNote.Length > 0 ? ". About it: " + lNote : string.Empty),
                Search = (lName + " " + lGroupText + " " + lNote + " " + KindText(lSubscription.SubscriptionType)).ToLowerInvariant()
            });
        }
        if (lOffer.Count == 0)
        {
            return string.Empty;
        }
        List<OfferLine> lLines = lOffer;
        // The search is lowercased and split on spaces, commas and semicolons; empty pieces are
        // dropped.
        string[] lWords = (aSearch ?? string.Empty).ToLowerInvariant().Split(new char[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
        if (lWords.Length > 0)
        {
            // Every word must occur somewhere in Search as a substring. For example, "yoga card"
            // matches an item named with "yoga" whose kind is "turn card".
            lLines = lOffer.Where(l => lWords.All(w => l.Search.Contains(w))).ToList();
            if (lLines.Count == 0)
            {
                // The count in the reply covers the whole offer, not the filtered lines.
                return NoMatch + " for \"" + aSearch + "\" among the " + lOffer.Count + " items the club sells online. Call get_memberships again without search to see the offer.";
            }
        }
        // Sort keys, in order: group sequence, group name, webshop sequence (negative values
        // last), then title.
        lLines = lLines.OrderBy(l => l.GroupOrder).ThenBy(l => l.Group, StringComparer.CurrentCultureIgnoreCase)
            .ThenBy(l => l.Order < 0 ? int.MaxValue : l.Order).ThenBy(l => l.Title, StringComparer.CurrentCultureIgnoreCase).ToList();
        StringBuilder lBuilder = new StringBuilder("What the club sells online (its webshop), straight from the club system. Prices include VAT:\n");
        string lCurrentGroup = null;
        // A group header is written when the group text changes between lines; the empty group
        // gets no header.
        foreach (OfferLine lLine in lLines.Take(LeadBotClubFacts.MaxMemberships))
        {
            if (lLine.Group != lCurrentGroup)
            {
                lCurrentGroup = lLine.Group;
                if (lCurrentGroup.Length > 0)
                {
                    lBuilder.Append('[').Append(lCurrentGroup).Append("]\n");
                }
            }
            lBuilder.Append(lLine.Text).Append('\n');
        }
        // With 30 matching lines, 25 are shown and "(5 more not shown…)" follows.
        if (lLines.Count > LeadBotClubFacts.MaxMemberships)
        {
            lBuilder.Append("(").Append(lLines.Count - LeadBotClubFacts.MaxMemberships).Append(" more not shown: ask what the visitor looks for and call again with search.)\n");
        }
        return lBuilder.ToString();
    }

    /// <summary>
    /// One offer line: its sort keys (GroupOrder, Group, Order, Title), its display text and its
    /// lowercase search text.
    /// </summary>
    private sealed class OfferLine
    {
        public int GroupOrder;
        public string Group = "", Title = "", Text = "", Search = "";
        public int Order;
    }
}
