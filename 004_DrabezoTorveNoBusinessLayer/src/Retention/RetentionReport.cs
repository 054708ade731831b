/*
 * Reads retention scores that have already been stored and turns them into view models: a single
 * member's full breakdown, portfolio dashboard counts, a paged at-risk list, reason filters,
 * threshold previews and small badge or token lookups. Every public method opens its own
 * connection from ConnectedUser and runs only SELECT statements, often several result sets in one
 * command that are read back in a fixed order with NextResult. The signals JSON written beside
 * each score is parsed in C# by FillBreakdown, GetAtRisk and the JInt and JDate helpers, and in
 * SQL it is matched as text with LIKE. Labels go through T, so a missing translation falls back to
 * built-in English.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Retention
{
    /// <summary>
    /// Reads the computed retention scores for one club or a network of clubs. This class
    /// only reads what the calculator and the automation have stored: it never recalculates
    /// a score and it never changes a record.
    /// </summary>
    public class RetentionReport : BusinessObject
    {
        /// <summary>
        /// ConnectedUser supplies everything the methods below use: the connection, Today and Now,
        /// the employees list, status names and translation.
        /// </summary>
        public RetentionReport(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Resolves a translation key and formats it with optional arguments. The built-in English
        /// fallback is used whenever the key is empty, the lookup returns blank, or the lookup
        /// returns the key itself.
        /// </summary>
        private string T(string aKey, string aLanguageId, string aFallback, params object[] aArgs)
        {
            // An empty key skips the lookup entirely, which leaves a blank string so the fallback
            // wins on the next line.
            var lTranslation = string.IsNullOrEmpty(aKey) ? "" : Translate(aKey, aLanguageId);
            // A translation table that echoes the key back for an unknown entry counts as missing,
            // compared without regard to case.
            if (string.IsNullOrWhiteSpace(lTranslation) || string.Equals(lTranslation, aKey, StringComparison.OrdinalIgnoreCase))
            {
                lTranslation = aFallback;
            }

            // Formatting is skipped when there are no arguments or no placeholder, so a translated
            // text that contains a stray brace but takes no arguments is returned as it is.
            if (aArgs == null || aArgs.Length == 0 || lTranslation.IndexOf('{') < 0)
            {
                return lTranslation;
            }

            try
            {
                // A translator's text with a malformed placeholder such as "{0" makes
                // string.Format throw. The catch below then formats the English fallback with the
                // same arguments instead.
                return string.Format(lTranslation, aArgs);
            }
            catch (FormatException)
            {
                return string.Format(aFallback, aArgs);
            }
        }
        // ----------------------------------------------------------------------- translations

        /// <summary>
        /// The label of a top reason code, translated into the admin's language.
        /// </summary>
        public string ReasonText(string aCode, string aLanguageId)
        {
            // RetentionReasonCodes.Label yields the translation key and its English fallback for a
            // code.
            var (lKey, lFallback) = RetentionReasonCodes.Label(aCode);
            return T(lKey, aLanguageId, lFallback);
        }

        /// <summary>
        /// The label of a retention status, translated into the admin's language.
        /// </summary>
        public string StatusName(int aStatus, string aLanguageId)
        {
            return ConnectedUser.RetentionStatus((RetentionStatusType)aStatus, aLanguageId);
        }

        // ------------------------------------------------------------ per member breakdown

        private static string Date(DateTime? aDate)
        {
            // A missing date yields an empty string, so format arguments never receive null.
            return aDate?.ToString("dd/MM/yyyy") ?? "";
        }

        private string Money(decimal aAmount)
        {
            // Currency is trimmed and null is treated as empty. Empty, "EUR" in any case, or the
            // euro sign all take the euro branch.
            var lCurrency = (Currency ?? "").Trim();
            if (lCurrency.Length == 0 || lCurrency.Equals("EUR", StringComparison.OrdinalIgnoreCase) || lCurrency == "€")
            {
                // The euro branch uses the nl-BE culture and appends the sign, so 1234.5 renders
                // as "1.234,50 €".
                return aAmount.ToString("#,##0.00", System.Globalization.CultureInfo.GetCultureInfo("nl-BE")) + " €";
            }

            // Any other currency is printed as a code prefix with invariant separators: with
            // currency "USD", 1234.5 renders as "USD 1,234.50".
            return lCurrency + " " + aAmount.ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
        }

        private static DateTime? JDate(JToken aToken)
        {
            // Only string tokens in exact yyyy-MM-dd form parse. A missing token, a JSON null, a
            // number or any other layout gives null rather than throwing.
            return DateTime.TryParseExact(aToken != null && aToken.Type == JTokenType.String ? (string)aToken : null,
                "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var lDate)
                ? lDate
                : (DateTime?)null;
        }

        private static int JInt(JToken aToken, int aDefault = 0)
        {
            // A missing token or JSON null returns aDefault. Otherwise the value is read as a
            // double and rounded with Math.Round's default to-even rule, so 3.6 becomes 4 and 2.5
            // becomes 2.
            return aToken != null && aToken.Type != JTokenType.Null ? (int)Math.Round((double)aToken) : aDefault;
        }

        /// <summary>
        /// The complete member 360 retention view: score, status, the twelve signals with their
        /// underlying numbers, the protective factors, the 90 day history and the routing status.
        /// </summary>
        public RetentionMemberScore GetMemberScore(int aMemberId, string aLanguageId)
        {
            // MemberId is set before the query runs. If the member row does not exist, the method
            // returns null at the first Read instead of this object.
            var lResult = new RetentionMemberScore { MemberId = aMemberId };
            string lJson = null;
            var lClubId = 0;

            // One command returns three result sets in this order: the member row with its score,
            // the last 90 days of history, and the member's current automation run. The reader
            // below relies on that order.
            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(@"
SELECT m.member_id, m.owner, ISNULL(m.retention_status_id, 0), r.score, r.status_id, r.reasons, r.top_reason,
       r.raw_points, r.available_points, r.signals, r.calculated_on
FROM Member.STMEMBER m
LEFT JOIN Member.STMEMBERRETENTION r ON r.member_id = m.member_id
WHERE m.member_id = @member_id;

SELECT score_date, score, status_id
FROM Member.STMEMBERRETENTIONHISTORY
WHERE member_id = @member_id AND score_date > DATEADD(day, -90, @today)
ORDER BY score_date;

IF OBJECT_ID('Automation.STAUTOMATIONRUN', 'U') IS NOT NULL
    SELECT TOP 1 a.automation_id, a.name, DATEDIFF(day, r.entered_on, @now) AS day_nr
    FROM Automation.STAUTOMATIONRUN r
    INNER JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id
    WHERE r.member_id = @member_id AND r.status = 0
    ORDER BY r.entered_on DESC
ELSE
    SELECT TOP 0 0 AS automation_id, '' AS name, 0 AS day_nr;", lConnection) { CommandTimeout = 60 })
            {
                // @today bounds the history window and @now measures the journey day, both taken
                // from ConnectedUser rather than the server clock.
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                lCommand.Parameters.AddWithValue("@today", ConnectedUser.Today);
                lCommand.Parameters.AddWithValue("@now", ConnectedUser.Now);

                using (var lReader = lCommand.ExecuteReader())
                {
                    // The LEFT JOIN keeps a member who has never been scored, so a row still comes
                    // back, with every retention column NULL. Only an unknown member id returns
                    // null here.
                    if (!lReader.Read()) return null;
                    // The owner is kept so the club's retention settings can be loaded after the
                    // reader is closed.
                    lClubId = lReader.GetInt32(1);
                    lResult.Status = lReader.GetInt32(2);
                    // Status comes from the member table, with 0 when unset. Score stays null for
                    // a member the calculator has not reached yet.
                    lResult.Score = lReader.IsDBNull(3) ? (int?)null : lReader.GetInt32(3);
                    // The reasons column is a comma-separated list and empty pieces are dropped,
                    // so "A,,B," yields A and B.
                    lResult.Reasons = lReader.IsDBNull(5)
                        ? new List<string>()
                        : lReader.GetString(5).Split(',').Where(r => r != "").ToList();
                    lResult.TopReason = lReader.IsDBNull(6) ? null : lReader.GetString(6);
                    lResult.RawPoints = lReader.IsDBNull(7) ? 0 : lReader.GetInt32(7);
                    lResult.AvailablePoints = lReader.IsDBNull(8) ? 0 : lReader.GetInt32(8);
                    // The signals JSON is only kept as a string here and is parsed after the
                    // connection is released.
                    lJson = lReader.IsDBNull(9) ? null : lReader.GetString(9);
                    lResult.CalculatedAt = lReader.IsDBNull(10) ? (DateTime?)null : lReader.GetDateTime(10);

                    // History is ordered by score_date. It covers dates strictly after today minus
                    // 90 days, so exactly 90 days ago is excluded.
                    if (lReader.NextResult())
                    {
                        while (lReader.Read())
                        {
                            lResult.History.Add(new RetentionHistoryPoint
                            {
                                Date = lReader.GetDateTime(0),
                                Score = lReader.IsDBNull(1) ? (int?)null : lReader.GetInt32(1),
                                Status = lReader.IsDBNull(2) ? 0 : lReader.GetInt32(2)
                            });
                        }
                    }

                    // When the automation table does not exist, the SQL returns an empty set with
                    // the same three columns, so this branch simply finds no row and Journey stays
                    // unset. Only a run with status 0 is picked, the most recently entered one.
                    // Its day is the whole number of days between entering and @now.
                    if (lReader.NextResult() && lReader.Read())
                    {
                        lResult.Journey = new RetentionJourney
                        {
                            AutomationId = lReader.GetInt32(0),
                            TemplateName = lReader.IsDBNull(1) ? "" : lReader.GetString(1),
                            Day = lReader.IsDBNull(2) ? 0 : lReader.GetInt32(2)
                        };
                    }
                }
            }

            // Settings are loaded for the member's own club. An unscored member still gets the
            // club's thresholds and enabled flag.
            var lSettings = RetentionSettings.Load(ConnectedUser, lClubId);
            lResult.Enabled = lSettings.Enabled;
            lResult.MediumThreshold = lSettings.MediumThreshold;
            lResult.HighThreshold = lSettings.HighThreshold;
            // StatusName is passed the stored integer without a check that it is a defined status.
            lResult.StatusName = StatusName(lResult.Status, aLanguageId);
            // An empty or missing top reason gives an empty text instead of a lookup.
            lResult.TopReasonText = string.IsNullOrEmpty(lResult.TopReason) ? "" : ReasonText(lResult.TopReason, aLanguageId);

            // FillBreakdown only runs when a breakdown was stored, so an unscored member has no
            // signal lines or protective lines.
            if (!string.IsNullOrEmpty(lJson))
            {
                FillBreakdown(lResult, JObject.Parse(lJson), aLanguageId);
            }

            // Status changes are read off the history, oldest first.
            int? lPrevious = null;
            // Because lPrevious starts as null, the first history point always opens a change.
            // Statuses 1, 1, 2, 2, 1 therefore give three entries: 1 since day one, 2 since day
            // three, and 1 since day five.
            foreach (var lPoint in lResult.History)
            {
                if (lPoint.Status != lPrevious)
                {
                    lResult.StatusChanges.Add(new RetentionStatusChange
                    {
                        Status = lPoint.Status,
                        StatusName = StatusName(lPoint.Status, aLanguageId),
                        Since = lPoint.Date
                    });
                }
                lPrevious = lPoint.Status;
            }

            return lResult;
        }

        /// <summary>
        /// Turns the stored JSON breakdown into readable signal lines with their underlying numbers.
        /// </summary>
        private void FillBreakdown(RetentionMemberScore aScore, JObject aJson, string aLang)
        {
            // The top-level flags "new", "sleep" and "notice" count as true only when they equal 1
            // after rounding. A missing key reads as 0, which is false.
            aScore.IsNewMember = JInt(aJson["new"]) == 1;
            aScore.Sleeping = JInt(aJson["sleep"]) == 1;
            aScore.NoticeGiven = JInt(aJson["notice"]) == 1;
            aScore.NoticeEnd = JDate(aJson["noticeEnd"]);
            aScore.ProtectivePoints = JInt(aJson["prot"]);

            // Resolved once and reused for every line that the calculator marks as not measured.
            var lNotMeasured = T("lblRetNotMeasured", aLang, "Not measured");

            // A missing or non-array "s" key yields no signal lines. Each element becomes one line
            // whose k, p, x and ok keys give the code, points, maximum and measured flag.
            foreach (JObject lToken in (aJson["s"] as JArray) ?? new JArray())
            {
                var lSignal = new RetentionSignalLine
                {
                    Code = (string)lToken["k"],
                    Points = JInt(lToken["p"]),
                    MaxPoints = JInt(lToken["x"]),
                    Measured = JInt(lToken["ok"]) == 1
                };

                // Codes outside S1 to S9 keep a null Name and no link. They still get a line and,
                // when unmeasured, the not-measured text.
                switch (lSignal.Code)
                {
                    case "S1":
                        lSignal.Name = T("lblRetSigLastVisit", aLang, "Days since last visit");
                        lSignal.LinkTarget = "checkins";
                        // The check is true both for an explicit JSON null in "d" and for a
                        // missing "d". Either case counts as no check-in yet.
                        lSignal.MeasuredText = lToken["d"] is JValue && lToken["d"].Type == JTokenType.Null || lToken["d"] == null
                            ? T("lblRetMeasNoVisitYet", aLang, "No check-in yet")
                            : T("lblRetMeasLastVisit", aLang, "Last check-in {0} days ago · {1}",
                                JInt(lToken["d"]), Date(JDate(lToken["lv"])));
                        break;
                    case "S2":
                        lSignal.Name = T("lblRetSigVisitDecline", aLang, "Visit frequency, season corrected");
                        lSignal.LinkTarget = "checkins";
                        // avg is read as a double so a fractional average survives. A missing avg
                        // counts as 0.
                        var lAverage = lToken["avg"] == null ? 0d : (double)lToken["avg"];
                        var lRecent = JInt(lToken["v28"]);
                        var lMove = JInt(lToken["club"]);
                        // Three cases follow. Nothing in the long average and nothing recent means
                        // no visits at all. An average below one visit with no points means there
                        // is no baseline. Anything else shows the comparison.
                        if (lAverage == 0 && lRecent == 0)
                        {
                            lSignal.MeasuredText = T("lblRetMeasNoVisitsLong", aLang, "No visits in the last 16 weeks");
                        }
                        else if (lAverage < 1 && lSignal.Points == 0)
                        {
                            // This path needs zero points. An average below 1 that still scored
                            // points falls through to the comparison text.
                            lSignal.MeasuredText = T("lblRetMeasNoBaseline", aLang, "Too few visits for an own average");
                        }
                        else
                        {
                            lSignal.MeasuredText = T("lblRetMeasDecline", aLang, "{0} visits in last 28 days vs own average {1}",
                                lRecent, lAverage.ToString("0.#", System.Globalization.CultureInfo.CurrentCulture));
                            // The club correction is appended only when it is negative, for
                            // example avg 3.5, v28 1, club -12 gives "1 visits in last 28 days vs
                            // own average 3.5 (club -12% corrected)".
                            if (lMove < 0)
                            {
                                lSignal.MeasuredText += " " + T("lblRetMeasClubCorrected", aLang, "(club {0}% corrected)", lMove);
                            }
                        }
                        break;
                    case "S3":
                        lSignal.Name = T("lblRetSigOnboarding", aLang, "Onboarding (first 90 days)");
                        lSignal.LinkTarget = "checkins";
                        // age picks which early-visit window is reported: 60 or more uses f60, 30
                        // to 59 uses f30, 14 to 29 uses f14, and lower values fall to the
                        // too-early text.
                        var lMonths = JInt(lToken["age"]);
                        // The start date comes from the P2 protective entry in "q", not from this
                        // signal, and is empty when P2 or its start is missing.
                        var lStart = Date(JDate((aJson["q"] as JArray)?.FirstOrDefault(t => (string)t["k"] == "P2")?["start"]));
                        // For example, age 45 reports f30 with the window 30, and age 10 reports
                        // "Day 10 of 90" through the last branch.
                        if (lMonths >= 60)
                        {
                            lSignal.MeasuredText = T("lblRetMeasOnboardingSince", aLang, "{0} visits in the first {1} days of the membership (since {2})", JInt(lToken["f60"]), 60, lStart);
                        }
                        else if (lMonths >= 30)
                        {
                            lSignal.MeasuredText = T("lblRetMeasOnboardingSince", aLang, "{0} visits in the first {1} days of the membership (since {2})", JInt(lToken["f30"]), 30, lStart);
                        }
                        else if (lMonths >= 14)
                        {
                            lSignal.MeasuredText = T("lblRetMeasOnboardingSince", aLang, "{0} visits in the first {1} days of the membership (since {2})", JInt(lToken["f14"]), 14, lStart);
                        }
                        else
                        {
                            lSignal.MeasuredText = T("lblRetMeasOnboardingEarlySince", aLang, "Day {0} of 90 of the membership (since {1}), too early to judge", lMonths, lStart);
                        }
                        break;
                    case "S4":
                        lSignal.Name = T("lblRetSigPayment", aLang, "Payment friction");
                        lSignal.LinkTarget = "invoices";
                        // fd is the failed debit count and open the open invoice count. Each adds
                        // its own part only when above zero.
                        var lFailed = JInt(lToken["fd"]);
                        var lOpen = JInt(lToken["open"]);
                        var lParts = new List<string>();
                        if (lFailed > 0) lParts.Add(T("lblRetMeasFailedDebit", aLang, "Direct debit failed {0}x in 60 days", lFailed));
                        // The open amount is shown as money and defaults to zero when amt is
                        // missing. The since date may print empty.
                        if (lOpen > 0) lParts.Add(T("lblRetMeasOpenSince", aLang, "{0} open since {1}", Money(lToken["amt"] != null ? (decimal)lToken["amt"] : decimal.Zero), Date(JDate(lToken["since"]))));
                        // Parts are joined with a middle dot. With neither part present, the
                        // all-clear text is shown.
                        lSignal.MeasuredText = lParts.Count > 0 ? string.Join(" · ", lParts) : T("lblRetMeasPaymentsOk", aLang, "No failed payments or open invoices");
                        break;
                    case "S5":
                        lSignal.Name = T("lblRetSigReservations", aLang, "Reservation behaviour");
                        lSignal.LinkTarget = "reservations";
                        var lParts5 = new List<string>();
                        var lBefore = JInt(lToken["wk"]);
                        var lAfter = JInt(lToken["r21"]);
                        // no-shows defaults to -1, not 0, so a breakdown without an ns key skips
                        // the no-show clause below rather than reporting zero.
                        var lNoShows = JInt(lToken["ns"], -1);
                        var lBookings = JInt(lToken["nsn"]);
                        var lCancels = JInt(lToken["cx"]);
                        // Shown only when there were at least 6 bookings in the earlier eight
                        // weeks and none in the last three.
                        if (lBefore >= 6 && lAfter == 0) lParts5.Add(T("lblRetMeasStoppedBooking", aLang, "Booked {0}x in the 8 weeks before, none in the last 3 weeks", lBefore));
                        // Needs at least 4 bookings and a no-show share above 30%, tested in
                        // integers as ns*10 > nsn*3. For example, 2 of 5 gives 20 > 15 and is
                        // shown, while 1 of 4 gives 10 > 12 and is not.
                        if (lNoShows >= 0 && lBookings >= 4 && lNoShows * 10 > lBookings * 3) lParts5.Add(T("lblRetMeasNoShows", aLang, "{0} no-shows in the last {1} bookings", lNoShows, lBookings));
                        // Two or more cancellations add a third part. With no part at all, the
                        // text shows the r21 booking count instead.
                        if (lCancels >= 2) lParts5.Add(T("lblRetMeasCancels", aLang, "{0} cancellations in 14 days", lCancels));
                        lSignal.MeasuredText = lParts5.Count > 0 ? string.Join(" · ", lParts5) : T("lblRetMeasBookingsOk", aLang, "{0} bookings in the last 3 weeks", lAfter);
                        break;
                    case "S6":
                        lSignal.Name = T("lblRetSigContract", aLang, "Contract end");
                        lSignal.LinkTarget = "memberships";
                        var lEnd = JDate(lToken["end"]);
                        // Days left are counted from ConnectedUser.Today and go negative once the
                        // end date has passed. A missing or unparsable end reads as automatic
                        // renewal.
                        lSignal.MeasuredText = lEnd.HasValue
                            ? T("lblRetMeasContractEnds", aLang, "Ends {0} ({1} days), no renewal", Date(lEnd), (lEnd.Value - ConnectedUser.Today).Days)
                            : T("lblAutomationFldAutoRenew", aLang, "Renews automatically");
                        break;
                    case "S7":
                        lSignal.Name = T("lblRetSigFreeze", aLang, "Freeze or downgrade");
                        lSignal.LinkTarget = "memberships";
                        var lFreezeStart = JDate(lToken["fz"]);
                        var lParts7 = new List<string>();
                        // The fz date fills the frozen text and dg equal to 1 adds the downgrade
                        // part. Both can appear together.
                        if (lFreezeStart.HasValue) lParts7.Add(T("lblRetMeasFrozenUntil", aLang, "Frozen until {0}", Date(lFreezeStart)));
                        if (JInt(lToken["dg"]) == 1) lParts7.Add(T("lblRetMeasDowngrade", aLang, "Moved to a cheaper membership"));
                        lSignal.MeasuredText = lParts7.Count > 0 ? string.Join(" · ", lParts7) : T("lblRetMeasNoneRecent", aLang, "None in the last 90 days");
                        break;
                    case "S8":
                        lSignal.Name = T("lblRetSigCoach", aLang, "Coach departure");
                        lSignal.LinkTarget = "reservations";
                        var lCoach = JInt(lToken["coach"]);
                        // The coach name is looked up in the employee list. An unknown id or a
                        // missing list yields an empty name instead of an exception.
                        var lCoachName = lCoach > 0 ? ConnectedUser.Employees?.FindById(lCoach)?.FullName ?? "" : "";
                        var lLast = JDate(lToken["last"]);
                        // S8 writes its own text when unmeasured, which is why the generic
                        // not-measured override below excludes S8.
                        if (!lSignal.Measured || lCoach <= 0)
                        {
                            lSignal.MeasuredText = T("lblRetMeasNoCoach", aLang, "No regular coach (fewer than half of the classes with one trainer)");
                        }
                        else
                        {
                            lSignal.MeasuredText = lLast.HasValue
                                ? T("lblRetMeasCoachLeft", aLang, "{0} last in the calendar on {1}", lCoachName, Date(lLast))
                                : T("lblRetMeasCoachActive", aLang, "{0} is still in the calendar", lCoachName);
                        }
                        break;
                    case "S9":
                        lSignal.Name = T("lblRetSigEngagement", aLang, "Engagement and sentiment");
                        var lParts9 = new List<string>();
                        var lLogins = JInt(lToken["app"]);
                        // At least 6 logins in the earlier period and an appNow of 0 add the login
                        // part.
                        if (lLogins >= 6 && JInt(lToken["appNow"]) == 0)
                        {
                            lParts9.Add(T("lblRetMeasNoAppLogin", aLang, "No app or portal login in 30 days ({0} in the 3 months before)", lLogins));
                        }
                        // The null checks keep a missing NPS from reading as 0, which would pass
                        // the 6-or-below test. Scores 0 to 6 are the detractor band of the NPS
                        // scale.
                        if (lToken["nps"] != null && lToken["nps"].Type != JTokenType.Null && JInt(lToken["nps"]) <= 6)
                        {
                            lParts9.Add(T("lblRetMeasNps", aLang, "NPS {0} in the last 90 days", JInt(lToken["nps"])));
                        }
                        lSignal.MeasuredText = lParts9.Count > 0 ? string.Join(" · ", lParts9) : T("lblRetMeasEngaged", aLang, "Uses the app or portal as before");
                        break;
                }

                // Every unmeasured line except S8 has the text from its case replaced, so the case
                // texts above only show for measured signals.
                if (!lSignal.Measured && lSignal.Code != "S8")
                {
                    lSignal.MeasuredText = lNotMeasured;
                }
                aScore.Signals.Add(lSignal);
            }

            foreach (JObject lToken in (aJson["q"] as JArray) ?? new JArray())
            {
                // Protective factors lower the score, so the stored points are negated: p 10 shows
                // as -10. MaxPoints is not read from the JSON and is set per code below.
                var lSignal = new RetentionSignalLine
                {
                    Code = (string)lToken["k"],
                    Points = -JInt(lToken["p"]),
                    Measured = JInt(lToken["ok"]) == 1
                };

                switch (lSignal.Code)
                {
                    case "P1":
                        lSignal.Name = T("lblRetSigRecentVisit", aLang, "Recent visit");
                        lSignal.LinkTarget = "checkins";
                        // The maximum is fixed in code: -10 for P1 and P2 and -5 for P3. An
                        // unknown code keeps 0.
                        lSignal.MaxPoints = -10;
                        var lVisits7 = JInt(lToken["v7"]);
                        lSignal.MeasuredText = lVisits7 > 0
                            ? T("lblRetMeasRecentVisits", aLang, "{0} visit(s) in the last 7 days", lVisits7)
                            : T("lblRetMeasNoRecentVisit", aLang, "No visit in the last 7 days");
                        break;
                    case "P2":
                        lSignal.Name = T("lblRetSigTenure", aLang, "Tenure");
                        lSignal.LinkTarget = "memberships";
                        lSignal.MaxPoints = -10;
                        var lStart = JDate(lToken["start"]);
                        lSignal.MeasuredText = lStart.HasValue ? T("lblRetMeasMemberSince", aLang, "Member since {0}", Date(lStart)) : "";
                        break;
                    case "P3":
                        lSignal.Name = T("lblRetSigCommunity", aLang, "Group class or personal training");
                        lSignal.LinkTarget = "reservations";
                        lSignal.MaxPoints = -5;
                        var lSessions = JInt(lToken["n"]);
                        lSignal.MeasuredText = lSessions > 0
                            ? T("lblRetMeasCommunity", aLang, "{0} session(s) in the last 30 days", lSessions)
                            : T("lblRetMeasNoCommunity", aLang, "None in the last 30 days");
                        break;
                }

                // Unlike the signal loop, there is no exception here: every unmeasured protective
                // line shows the not-measured text.
                if (!lSignal.Measured)
                {
                    lSignal.MeasuredText = lNotMeasured;
                }
                aScore.Protective.Add(lSignal);
            }
        }
        // ------------------------------------------------------------------- dashboard

        /// <summary>
        /// The owner ids as a comma separated list for an IN clause; -1 when no valid owner is
        /// left, so the query finds nothing.
        /// </summary>
        private static string OwnerList(IEnumerable<int> aOwners)
        {
            // A null list counts as empty. Negative ids and duplicates are removed, so { 3, 3, -2
            // } becomes "3".
            var lOwners = (aOwners ?? Array.Empty<int>()).Where(o => o >= 0).Distinct().ToList();
            return lOwners.Count == 0 ? "-1" : string.Join(",", lOwners);
        }

        /// <summary>
        /// All the counts for the dashboard cards, the distribution, the history line, the
        /// top reasons and the center journeys, for one org or your whole portfolio.
        /// <paramref name="aWeeks"/> sets how far back the distribution goes: four weeks
        /// fits a regional manager, fifty two is the whole season.
        /// </summary>
        public RetentionSummary GetSummary(IEnumerable<int> aOwners, int aWeeks, string aLanguageId)
        {
            // The owner list is built into the SQL text, not bound as a parameter, and the same
            // string is reused in every statement below.
            var lOwnerList = OwnerList(aOwners);
            // The dashboard counts as enabled when at least one of the requested owners has
            // retention switched on. Settings are loaded once per id in the raw list, before
            // filtering.
            var lResult = new RetentionSummary
            {
                Enabled = (aOwners ?? Array.Empty<int>()).Any(o => RetentionSettings.Load(ConnectedUser, o).Enabled)
            };

            // The batch returns, in this order: counts per status, the latest club calculation,
            // at-risk and total history rows from 30 days ago, the weekly distribution, the top
            // reasons, and two automation results. The reader below consumes them strictly in that
            // order.
            var lSql = @"
SELECT ISNULL(m.retention_status_id, 0) AS status_id, COUNT(*) AS n,
       SUM(CASE WHEN r.signals LIKE '%""new"":1%' THEN 1 ELSE 0 END) AS new_n,
       SUM(CASE WHEN r.top_reason = 'ONBOARDING' THEN 1 ELSE 0 END) AS onboarding_n
FROM Member.STMEMBER m
LEFT JOIN Member.STMEMBERRETENTION r ON r.member_id = m.member_id AND r.score IS NOT NULL
WHERE m.owner IN (" + lOwnerList + @") AND m.retention_status_id IN (1, 2, 3, 4)
GROUP BY ISNULL(m.retention_status_id, 0);

SELECT MAX(calculated_on) FROM Member.STRETENTIONCLUB WHERE owner_id IN (" + lOwnerList + @");

SELECT COUNT(*) FROM Member.STMEMBERRETENTIONHISTORY h
WHERE h.owner_id IN (" + lOwnerList + @") AND h.score_date = DATEADD(day, -30, @today) AND h.status_id IN (2, 3);

SELECT COUNT(*) FROM Member.STMEMBERRETENTIONHISTORY h
WHERE h.owner_id IN (" + lOwnerList + @") AND h.score_date = DATEADD(day, -30, @today);

;WITH days AS (
    SELECT DISTINCT h.score_date FROM Member.STMEMBERRETENTIONHISTORY h
    WHERE h.owner_id IN (" + lOwnerList + @") AND h.score_date > DATEADD(week, -@weeks, @today)
), weeks AS (
    SELECT DATEADD(day, -(DATEDIFF(day, '19000101', score_date) % 7), score_date) AS wk, MAX(score_date) AS last_day
    FROM days GROUP BY DATEADD(day, -(DATEDIFF(day, '19000101', score_date) % 7), score_date)
)
SELECT w.wk,
       SUM(CASE WHEN h.status_id = 1 THEN 1 ELSE 0 END), SUM(CASE WHEN h.status_id = 2 THEN 1 ELSE 0 END),
       SUM(CASE WHEN h.status_id = 3 THEN 1 ELSE 0 END), SUM(CASE WHEN h.status_id = 4 THEN 1 ELSE 0 END)
FROM weeks w
INNER JOIN Member.STMEMBERRETENTIONHISTORY h ON h.score_date = w.last_day AND h.owner_id IN (" + lOwnerList + @")
GROUP BY w.wk
ORDER BY w.wk;

SELECT TOP 8 r.top_reason, COUNT(*) AS n
FROM Member.STMEMBERRETENTION r
INNER JOIN Member.STMEMBER m ON m.member_id = r.member_id
WHERE m.owner IN (" + lOwnerList + @") AND m.retention_status_id IN (2, 3) AND r.top_reason IS NOT NULL AND r.calculated_on >= DATEADD(day, -7, @today)
GROUP BY r.top_reason
ORDER BY COUNT(*) DESC;

IF OBJECT_ID('Automation.STAUTOMATIONRUN', 'U') IS NOT NULL
BEGIN
    SELECT COUNT(DISTINCT m.member_id)
    FROM Member.STMEMBER m
    WHERE m.owner IN (" + lOwnerList + @") AND m.retention_status_id = 3
      AND EXISTS (SELECT 1 FROM Automation.STAUTOMATIONRUN r WHERE r.member_id = m.member_id AND r.status = 0);

    ;WITH saved AS (
        SELECT DISTINCT r.member_id
        FROM Automation.STAUTOMATIONRUN r
        INNER JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id
        WHERE r.owner_id IN (" + lOwnerList + @") AND a.goal_type = 5 AND r.goal_reached_on >= DATEADD(day, -30, @today)
    )
    SELECT COUNT(*), ISNULL(SUM(v.per30), 0)
    FROM saved s
    OUTER APPLY (SELECT TOP 1 mp.amount * 30.0 / NULLIF(DATEDIFF(day, mp.sub_begin, mp.sub_end) + 1, 0) AS per30
                 FROM Member.STMEMBERPAY mp
                 WHERE mp.member_id = s.member_id AND mp.deleted IS NULL AND mp.sub_type = 1
                   AND mp.sub_begin <= @today AND mp.sub_end >= @today
                 ORDER BY mp.sub_begin DESC) v;
END
ELSE
BEGIN
    SELECT 0;
    SELECT 0, CAST(0 AS decimal(18,2));
END";

            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 120 })
            {
                lCommand.Parameters.AddWithValue("@today", ConnectedUser.Today);
                // @weeks is clamped to 1 through 56, so 0 asks for one week and 100 asks for 56.
                lCommand.Parameters.AddWithValue("@weeks", Math.Max(1, Math.Min(aWeeks, 56)));

                using (var lReader = lCommand.ExecuteReader())
                {
                    // There is one row per status 1 to 4. The r.score condition sits in the LEFT
                    // JOIN, so an unscored member still counts in n but adds nothing to new_n or
                    // onboarding_n.
                    while (lReader.Read())
                    {
                        var lStatus = lReader.GetInt32(0);
                        var lCount = lReader.GetInt32(1);
                        var lNew = lReader.GetInt32(2);
                        var lOnboarding = lReader.GetInt32(3);

                        // ActiveMembers sums every returned status, Sleeping included.
                        lResult.ActiveMembers += lCount;
                        switch (lStatus)
                        {
                            case (int)RetentionStatusType.LowRisk:
                                lResult.Low = lCount;
                                break;
                            case (int)RetentionStatusType.MediumRisk:
                                lResult.Medium = lCount;
                                lResult.OnboardingAtRisk += lOnboarding;
                                break;
                            case (int)RetentionStatusType.HighRisk:
                                lResult.High = lCount;
                                lResult.OnboardingAtRisk += lOnboarding;
                                break;
                            case (int)RetentionStatusType.Sleeping:
                                lResult.Sleeping = lCount;
                                break;
                        }
                        // New members are added only from statuses in the LowRisk to HighRisk
                        // range, while onboarding is counted only for Medium and High.
                        if (lStatus >= (int)RetentionStatusType.LowRisk && lStatus <= (int)RetentionStatusType.HighRisk)
                        {
                            lResult.NewMembers += lNew;
                        }
                    }

                    // A NULL maximum, when no club row matches, leaves CalculatedAt unset.
                    if (lReader.NextResult() && lReader.Read() && !lReader.IsDBNull(0)) lResult.CalculatedAt = lReader.GetDateTime(0);

                    var lHalfYear = 0;
                    // This reads the number of history rows dated exactly 30 days before today
                    // with status 2 or 3.
                    if (lReader.NextResult() && lReader.Read()) lHalfYear = lReader.GetInt32(0);

                    // The fourth set counts all history rows on that date. The delta is computed
                    // only when that day has history, so a club without data 30 days back shows no
                    // change rather than a jump from zero.
                    if (lReader.NextResult() && lReader.Read() && lReader.GetInt32(0) > 0)
                    {
                        // For example, 40 at risk now and 34 on that day give a delta of 6.
                        lResult.AtRiskDelta = lResult.AtRisk - lHalfYear;
                    }

                    // Each week is keyed by its Monday. 1900-01-01 was a Monday, so DATEDIFF
                    // modulo 7 is the offset from Monday. The counts come from the last day of
                    // that week with any history. For example, history on Monday the 3rd through
                    // Wednesday the 5th gives week 3 counted as of the 5th.
                    if (lReader.NextResult())
                    {
                        while (lReader.Read())
                        {
                            lResult.Distribution.Add(new RetentionWeek
                            {
                                WeekStart = lReader.GetDateTime(0),
                                Low = lReader.GetInt32(1),
                                Medium = lReader.GetInt32(2),
                                High = lReader.GetInt32(3),
                                Sleeping = lReader.GetInt32(4)
                            });
                        }
                    }

                    // A club switched on half way through the week has nothing stored for the
                    // current week, so show today instead of an empty line point.
                    var lWeekStart = ConnectedUser.Today.AddDays(-(((int)ConnectedUser.Today.DayOfWeek + 6) % 7));
                    // The Monday of the current week comes from (DayOfWeek + 6) % 7: Sunday 0
                    // steps back 6, Monday 1 steps back 0, Wednesday 3 steps back 2.
                    var lCurrent = lResult.Distribution.FirstOrDefault(w => w.WeekStart.Date == lWeekStart);
                    // A missing current week is added only when retention is enabled. Otherwise a
                    // disabled portfolio gets no synthetic point.
                    if (lCurrent == null && lResult.Enabled)
                    {
                        lCurrent = new RetentionWeek { WeekStart = lWeekStart };
                        lResult.Distribution.Add(lCurrent);
                    }
                    // Whether stored or added, the current week is overwritten with the live
                    // counts from the first result set, so the line ends on today's figures.
                    if (lCurrent != null)
                    {
                        lCurrent.Low = lResult.Low;
                        lCurrent.Medium = lResult.Medium;
                        lCurrent.High = lResult.High;
                        lCurrent.Sleeping = lResult.Sleeping;
                    }

                    // At most eight reasons are returned, counted only among medium and high
                    // members whose score was calculated in the last 7 days, most frequent first.
                    if (lReader.NextResult())
                    {
                        while (lReader.Read())
                        {
                            var lCode = lReader.GetString(0);
                            lResult.TopReasons.Add(new RetentionReasonCount
                            {
                                Code = lCode,
                                Text = ReasonText(lCode, aLanguageId),
                                Count = lReader.GetInt32(1)
                            });
                        }
                    }

                    // This counts distinct status 3 members with at least one run in status 0.
                    // Without the automation table, the ELSE branch returns 0 in the same shape.
                    if (lReader.NextResult() && lReader.Read()) lResult.HighInJourney = lReader.GetInt32(0);

                    // The last set gives the saved member count and the total of their amount
                    // normalised to 30 days: amount × 30 / (inclusive days of the current
                    // subscription period). For example, 600 over a 60-day period gives 300.
                    if (lReader.NextResult() && lReader.Read())
                    {
                        lResult.Saved = lReader.GetInt32(0);
                        // GetValue with Convert.ToDecimal copes with whatever numeric type the SUM
                        // returns. The total is rounded to whole units, with to-even rounding at
                        // .5.
                        lResult.SavedMonthlyRevenue = lReader.IsDBNull(1) ? 0 : Math.Round(Convert.ToDecimal(lReader.GetValue(1)), 0);
                    }
                }
            }

            return lResult;
        }

        /// <summary>
        /// One page of at risk members, worst first, with what is driving the score and which
        /// journey they are in. The count is read in the same query so the pager never has to
        /// make a second call with the same filters.
        /// </summary>
        public (List<RetentionAtRiskRow> Rows, int Total) GetAtRisk(IEnumerable<int> aOwners, IEnumerable<int> aStatuses, IEnumerable<string> aReasons, int aPage, int aPageSize, string aLanguageId)
        {
            var lOwners = OwnerList(aOwners);
            // Only statuses from LowRisk to Sleeping are kept and duplicates are removed. An empty
            // or all-invalid filter falls back to Medium and High.
            var lStatuses = (aStatuses ?? Array.Empty<int>()).Where(s => s >= (int)RetentionStatusType.LowRisk && s <= (int)RetentionStatusType.Sleeping).Distinct().ToList();
            if (lStatuses.Count == 0) lStatuses = new List<int> { (int)RetentionStatusType.MediumRisk, (int)RetentionStatusType.HighRisk };

            // Reason codes are kept only when RetentionReasonCodes.IsKnown accepts them, as given
            // without trimming or case change, before they are placed into the SQL text.
            var lCodes = (aReasons ?? Array.Empty<string>()).Where(RetentionReasonCodes.IsKnown).Distinct().ToList();
            // Wrapping both sides in commas keeps a code from matching inside a longer one. With
            // reasons "A,AB", ",A,AB," matches "%,A,%" but a row with only AB does not. Several
            // codes are ORed.
            var lWhere = lCodes.Count == 0
                ? ""
                : " AND (" + string.Join(" OR ", lCodes.Select(r => "',' + r.reasons + ',' LIKE '%," + r + ",%'")) + ")";

            // The page size is clamped to 1 through 500. Pages are 1-based and anything below 1
            // means the first page.
            var lSize = Math.Max(1, Math.Min(aPageSize, 500));
            // For example, page 3 with size 50 skips 100 rows.
            var lPage = Math.Max(0, aPage - 1) * lSize;

            // The count and the page share the same WHERE text, so Total always matches the
            // filtered rows. Ordering by member_id after score keeps ties in a fixed order between
            // pages.
            var lSql = @"
SELECT COUNT(*)
FROM Member.STMEMBER m
INNER JOIN Member.STMEMBERRETENTION r ON r.member_id = m.member_id AND r.score IS NOT NULL
WHERE m.owner IN (" + lOwners + ") AND m.retention_status_id IN (" + string.Join(",", lStatuses) + ")" + lWhere + @";

SELECT m.member_id, m.owner, LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))) AS fullname,
       LEFT(LTRIM(ISNULL(m.surname, '')), 1) + LEFT(LTRIM(ISNULL(m.name, '')), 1) AS initials,
       m.retention_status_id, r.score, r.top_reason, m.last_visit, r.signals
FROM Member.STMEMBER m
INNER JOIN Member.STMEMBERRETENTION r ON r.member_id = m.member_id AND r.score IS NOT NULL
WHERE m.owner IN (" + lOwners + ") AND m.retention_status_id IN (" + string.Join(",", lStatuses) + ")" + lWhere + @"
ORDER BY r.score DESC, m.member_id
OFFSET @skip ROWS FETCH NEXT @take ROWS ONLY;";

            var lRows = new List<RetentionAtRiskRow>();
            var lTotal = 0;

            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 120 })
            {
                lCommand.Parameters.AddWithValue("@skip", lPage);
                lCommand.Parameters.AddWithValue("@take", lSize);

                using (var lReader = lCommand.ExecuteReader())
                {
                    // The first set is the single count. The page rows follow in the second set.
                    if (lReader.Read()) lTotal = lReader.GetInt32(0);

                    if (lReader.NextResult())
                    {
                        while (lReader.Read())
                        {
                            var lRow = new RetentionAtRiskRow
                            {
                                MemberId = lReader.GetInt32(0),
                                OwnerId = lReader.GetInt32(1),
                                Name = lReader.GetString(2),
                                Initials = (lReader.IsDBNull(3) ? "" : lReader.GetString(3)).ToUpperInvariant(),
                                Status = lReader.IsDBNull(4) ? 0 : lReader.GetInt32(4),
                                Score = lReader.GetInt32(5),
                                TopReason = lReader.IsDBNull(6) ? null : lReader.GetString(6)
                            };

                            // A last visit dated 1901 or earlier is treated as no visit, leaving
                            // LastVisit and DaysSinceVisit unset.
                            if (!lReader.IsDBNull(7) && lReader.GetDateTime(7).Year > 1901)
                            {
                                lRow.LastVisit = lReader.GetDateTime(7);
                                // Days are counted between the visit's date part and Today, so a
                                // visit yesterday at any hour gives 1.
                                lRow.DaysSinceVisit = (ConnectedUser.Today - lRow.LastVisit.Value.Date).Days;
                            }

                            if (!lReader.IsDBNull(8))
                            {
                                // Signal S6 carries the contract details, read them straight off
                                // the stored breakdown instead of revisiting the member.
                                try
                                {
                                    // A breakdown that cannot be parsed leaves ContractEnd unset,
                                    // and the row is still returned.
                                    var lJson = JObject.Parse(lReader.GetString(8));
                                    // Only the S6 entry's end date is read, which is null when S6
                                    // is missing or has no end.
                                    var lEnd = (lJson["s"] as JArray)?.FirstOrDefault(t => (string)t["k"] == "S6")?["end"];
                                    lRow.ContractEnd = JDate(lEnd);
                                    // An active notice replaces the contract end with the notice
                                    // end date, even when that date is missing.
                                    if (JInt(lJson["notice"]) == 1) lRow.ContractEnd = JDate(lJson["noticeEnd"]);
                                }
                                catch
                                {
                                }
                            }

                            // Display texts are resolved per row after reading, using the same
                            // helpers as the member view.
                            lRow.StatusName = StatusName(lRow.Status, aLanguageId);
                            lRow.TopReasonText = string.IsNullOrEmpty(lRow.TopReason) ? "" : ReasonText(lRow.TopReason, aLanguageId);
                            lRows.Add(lRow);
                        }
                    }
                }
            }

            // Journeys are added in one extra query after the reader is closed, for the rows on
            // this page only.
            FillJourneys(lRows);

            return (lRows, lTotal);
        }

        /// <summary>
        /// The journey each at risk member is currently in: the most recently entered automation
        /// run still in progress. Read in one extra query, not one per member.
        /// </summary>
        private void FillJourneys(List<RetentionAtRiskRow> aRows)
        {
            // With an empty page there is nothing to query, and an empty IN list would not be
            // valid SQL.
            if (aRows.Count == 0) return;

            // ROW_NUMBER per member, newest entered first, keeps one active run (status 0) per
            // member. The day is whole days between entering and @now.
            var lSql = @"
IF OBJECT_ID('Automation.STAUTOMATIONRUN', 'U') IS NOT NULL
    SELECT x.member_id, x.name, x.day_nr
    FROM (SELECT r.member_id, a.name, DATEDIFF(day, r.entered_on, @now) AS day_nr,
                 ROW_NUMBER() OVER (PARTITION BY r.member_id ORDER BY r.entered_on DESC) AS rn
          FROM Automation.STAUTOMATIONRUN r
          INNER JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id
          WHERE r.status = 0 AND r.member_id IN (" + string.Join(",", aRows.Select(r => r.MemberId)) + @")) x
    WHERE x.rn = 1;";

            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 60 })
            {
                lCommand.Parameters.AddWithValue("@now", ConnectedUser.Now);

                using (var lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        // Each result is matched to its row by member id. Rows with no active run
                        // keep their default Journey.
                        var lRow = aRows.FirstOrDefault(r => r.MemberId == lReader.GetInt32(0));
                        if (lRow != null)
                        {
                            lRow.Journey = lReader.IsDBNull(1) ? "" : lReader.GetString(1);
                            lRow.JourneyDay = lReader.IsDBNull(2) ? 0 : lReader.GetInt32(2);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Every known reason code with the number of scored members of an org that have it as
        /// top reason, most frequent first, for the at risk filter.
        /// </summary>
        public List<RetentionReasonCount> GetReasonCounts(IEnumerable<int> aOwners, string aLanguageId)
        {
            // The counts cover every scored member of the owners with a top reason, whatever their
            // status.
            var lSql = @"
SELECT r.top_reason, COUNT(*)
FROM Member.STMEMBERRETENTION r
INNER JOIN Member.STMEMBER m ON m.member_id = r.member_id
WHERE m.owner IN (" + OwnerList(aOwners) + @") AND r.score IS NOT NULL AND r.top_reason IS NOT NULL
GROUP BY r.top_reason;";

            // Only codes listed in RetentionReasonCodes.All appear in the result. A stored code
            // outside that list is read here but dropped.
            var lCounts = new Dictionary<string, int>();
            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 60 })
            using (var lReader = lCommand.ExecuteReader())
            {
                while (lReader.Read()) lCounts[lReader.GetString(0)] = lReader.GetInt32(1);
            }

            // Every known code appears, with 0 when absent. OrderByDescending is stable, so codes
            // with equal counts keep the order of All.
            return RetentionReasonCodes.All
                .Select(c => new RetentionReasonCount { Code = c, Text = ReasonText(c, aLanguageId), Count = lCounts.TryGetValue(c, out var n) ? n : 0 })
                .OrderByDescending(c => c.Count)
                .ToList();
        }

        /// <summary>
        /// How many members already in the database score inside the range that two thresholds
        /// would mark. Nothing is saved: this only drives the live preview under the sliders, so
        /// the admin sees the effect of a change before committing to it. Works on the stored
        /// scores, which the automation recalculates every run.
        /// </summary>
        public RetentionThresholdPreview PreviewThresholds(int aOwnerId, int aMedium, int aHigh)
        {
            // The thresholds are passed through RetentionSettings.Normalize before use, so the
            // preview applies the same correction as saved settings.
            var lSettings = new RetentionSettings { MediumThreshold = aMedium, HighThreshold = aHigh };
            lSettings.Normalize();

            // Medium is the half-open band from the medium threshold up to but not including the
            // high one. With 40 and 70, a score of 55 is medium, 70 is high and 39 is neither.
            // Rows with status 4 are left out.
            const string lSql = @"
SELECT SUM(CASE WHEN r.score >= @medium AND r.score < @high THEN 1 ELSE 0 END),
       SUM(CASE WHEN r.score >= @high THEN 1 ELSE 0 END)
FROM Member.STMEMBERRETENTION r
WHERE r.owner_id = @owner_id AND r.score IS NOT NULL AND ISNULL(r.status_id, 0) <> 4;";

            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 60 })
            {
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@medium", lSettings.MediumThreshold);
                lCommand.Parameters.AddWithValue("@high", lSettings.HighThreshold);

                using (var lReader = lCommand.ExecuteReader())
                {
                    var lResult = new RetentionThresholdPreview();
                    // SUM over no matching rows returns NULL, which is read as 0.
                    if (lReader.Read())
                    {
                        lResult.Medium = lReader.IsDBNull(0) ? 0 : lReader.GetInt32(0);
                        lResult.High = lReader.IsDBNull(1) ? 0 : lReader.GetInt32(1);
                    }
                    return lResult;
                }
            }
        }

        /// <summary>
        /// The stored score and top reason for a set of members, one query, mapped by member id.
        /// Lets the member list color every row without a request per member, and returns an
        /// empty map when no score was ever calculated. A failure here never costs the list its
        /// page: it shows the plain list instead.
        /// </summary>
        public Dictionary<int, (int Score, string Reason, string ReasonText)> GetScores(IEnumerable<int> aMemberIds, string aLanguageId)
        {
            var lResult = new Dictionary<int, (int, string, string)>();
            // Duplicate ids are removed. A null or empty list returns the empty map before any
            // connection is opened.
            var lIds = (aMemberIds ?? Array.Empty<int>()).Distinct().ToList();
            if (lIds.Count == 0) return lResult;

            try
            {
                // Only rows with a score are returned, so members that were never scored are
                // simply absent from the map.
                var lSql = "SELECT member_id, score, top_reason FROM Member.STMEMBERRETENTION WHERE score IS NOT NULL AND member_id IN (" + string.Join(",", lIds) + ")";
                using (var lConnection = ConnectedUser.GetConnection())
                using (var lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 30 })
                using (var lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        var lReason = lReader.IsDBNull(2) ? "" : lReader.GetString(2);
                        // A NULL top reason becomes an empty reason with an empty text, with no
                        // translation lookup. A later row with the same id would overwrite the
                        // earlier one.
                        lResult[lReader.GetInt32(0)] = (lReader.GetInt32(1), lReason, lReason == "" ? "" : ReasonText(lReason, aLanguageId));
                    }
                }
            }
            catch
            {
            }

            return lResult;
        }

        /// <summary>
        /// The SQL fragment that keeps only members whose stored top reason is one of the given
        /// codes, for the member list filter. Returns an empty string when no known reason is
        /// given, so the filter is optional. The codes are checked against the fixed list before
        /// they reach the SQL text, so no free text ends up in the query.
        /// </summary>
        public static string TopReasonFilterSql(IEnumerable<string> aCodes)
        {
            // Codes are trimmed and upper-cased before the IsKnown check, so " onboarding "
            // matches ONBOARDING. Null entries become empty strings.
            var lCodes = (aCodes ?? Array.Empty<string>()).Select(c => (c ?? "").Trim().ToUpperInvariant()).Where(RetentionReasonCodes.IsKnown).Distinct().ToList();
            if (lCodes.Count == 0) return "";

            // The fragment uses an unqualified member_id and starts with AND, so the caller's
            // query must expose a member_id column and already have a WHERE clause.
            return " AND member_id IN (SELECT r.member_id FROM Member.STMEMBERRETENTION r WHERE r.score IS NOT NULL AND r.top_reason IN ('" + string.Join("','", lCodes) + "'))";
        }

        /// <summary>
        /// The stored score and whether an active notice period exists, read from the score row
        /// itself (the notice flag in the stored breakdown), one query. Members with no calculated
        /// score get nothing: the caller shows no badge for them. A failure never costs the page.
        /// </summary>
        public (int? Score, bool Notice) GetBadge(int aMemberId)
        {
            try
            {
                // The notice flag is found by matching the JSON text "notice":1 with LIKE, without
                // parsing the breakdown.
                const string lSql = "SELECT score, CASE WHEN signals LIKE '%\"notice\":1%' THEN 1 ELSE 0 END FROM Member.STMEMBERRETENTION WHERE member_id = @member_id";
                using (var lConnection = ConnectedUser.GetConnection())
                using (var lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 30 })
                {
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    using (var lReader = lCommand.ExecuteReader())
                    {
                        // A missing row, or any exception, ends at the final return with no score
                        // and no notice.
                        if (lReader.Read()) return (lReader.IsDBNull(0) ? (int?)null : lReader.GetInt32(0), lReader.GetInt32(1) == 1);
                    }
                }
            }
            catch
            {
            }

            return (null, false);
        }

        /// <summary>
        /// The active win back automations of a center, for the picker on the intervention screen.
        /// </summary>
        public List<(int Id, string Name)> GetWinbackAutomations(int aOwnerId)
        {
            var lResult = new List<(int, string)>();
            // Only automations with status 1 of the given owner qualify: those with one of the
            // listed trigger types, journey group 2, or goal type 5. Without the automation table,
            // no result set is produced and the list stays empty.
            const string lSql = @"
IF OBJECT_ID('Automation.STAUTOMATION', 'U') IS NOT NULL
    SELECT automation_id, name FROM Automation.STAUTOMATION
    WHERE owner_id = @owner_id AND status = 1
      AND (trigger_type IN (206, 211, 200, 207) OR ISNULL(journey_group, 0) = 2 OR ISNULL(goal_type, -1) = 5)
    ORDER BY name;";

            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 30 })
            {
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                using (var lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read()) lResult.Add((lReader.GetInt32(0), lReader.IsDBNull(1) ? "" : lReader.GetString(1)));
                }
            }

            return lResult;
        }

        /// <summary>
        /// The member facing tokens for a specific member, so a touchpoint email names the real
        /// reason behind the member's score instead of sending everyone to the same generic win
        /// back message. When no score row can be read the score token is empty and the reason
        /// falls back to the calm generic wording.
        /// </summary>
        public (string Status, string Score, string Reason)? GetTokens(int aMemberId, string aLanguageId, RetentionStatusType aStatus, int aDaysSinceVisit)
        {
            // Score and reason stay null when the row is missing or the query fails. The tokens
            // are still returned, never null.
            int? lScore = null;
            string lTopReason = null;
            try
            {
                using (var lConnection = ConnectedUser.GetConnection())
                using (var lCommand = new SqlCommand("SELECT score, top_reason FROM Member.STMEMBERRETENTION WHERE member_id = @member_id", lConnection) { CommandTimeout = 30 })
                {
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    using (var lReader = lCommand.ExecuteReader())
                    {
                        if (lReader.Read())
                        {
                            lScore = lReader.IsDBNull(0) ? (int?)null : lReader.GetInt32(0);
                            lTopReason = lReader.IsDBNull(1) ? null : lReader.GetString(1);
                        }
                    }
                }
            }
            catch
            {
            }

            // RetentionReasonCodes.MemberSentence maps the top reason, possibly null, to a key and
            // fallback. The days since the last visit fill placeholder {0}.
            var (lKey, lFallback) = RetentionReasonCodes.MemberSentence(lTopReason);
            // The status token comes from the passed status, not the stored one. The score is
            // formatted invariantly, or left empty when unknown.
            return (StatusName((int)aStatus, aLanguageId), lScore.HasValue ? lScore.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : "",
                T(lKey, aLanguageId, lFallback, aDaysSinceVisit));
        }
    }
}
