using System;
using System.Collections.Generic;
using System.Linq;

//---------------------------------------------------------------------------

namespace Drabezo.TorveNo.BusinessLayer
{
  //   Controle-, rapport- en undo-logica voor het herhalen van een reservatie
  // <para>Stelt na het kopieren vast of de nieuwe reservaties gedekt zijn door
  // een lidmaatschap en/of een beurtenkaart die toegang geeft.</para>
  public class RepeatReservationCheck : BusinessObject
  {
    private const int LinesShown = 15;

    //   Initialiseert een nieuwe instantie van de RepeatReservationCheck klasse
    // <param name="aConnectedUser">Connected user object</param>
    public RepeatReservationCheck(ConnectedUser aConnectedUser)
      {
        ConnectedUser = aConnectedUser;
      }

    //   Bepaalt of het lid met het lidmaatschap en/of de beurtenkaart toegang krijgt
    // <para>Een beurtenkaart zonder beurten telt enkel als alternatief wanneer de
    // beurt niet onmiddellijk afgeschreven wordt.</para>
    // <param name="aMember">Relevant member</param>
    // <param name="aItem">Relevante activiteit</param>
    // <returns>Het probleem, anders null</returns>
    public static RepeatReservationProblem? Problem(Member aMember, CalendarItem aItem)
    {
      CalendarGroup lGroup = aItem.CalendarGroup;
      bool lSubstractVisit, lHasSub;
      // Online payment mode and activities that do not use subscriptions are never reported.
      if (lGroup.ReservationMode == ReservationMode.MultiSelectModeWithOnlinePayment) return null;
      if (aItem.HasActivity && !aItem.Activity.UseSubscription) return null;

      lSubstractVisit = lGroup.SubstractVisitImmediate;
      lHasSub = aMember.HasSubscription(aItem.StartTime.Date, 0, lSubstractVisit);

      // Membership or card checks apply only when the member parameter is set to something other
      // than its default of -1.
      if (aMember.GetParameterValue("sub_active_mand_reservation", -1) != "-1")
      {
        if (!lHasSub || !aItem.HasAccessReservation(aMember))
        {
          // A member with a subscription but no reservation access is reported as NoAccess, not as
          // missing membership.
          if (lHasSub) return RepeatReservationProblem.NoAccess;

          bool lVisit = false;
          // An active visit card with zero visits left still counts as an alternative when it
          // grants access. With immediate deduction, such a card yields NoVisitsLeft straight
          // away.
          foreach (MemberSubscription lSub in aMember.Subscriptions.GetActiveSubscription)
          {
            if (lSub.SubscriptionType == SubType.VisitsLimited &&
              lSub.MaxVisitsLeft == 0 &&
              aItem.HasAccessReservation(lSub))
            {
              if (lSubstractVisit) return RepeatReservationProblem.NoVisitsLeft;
              lVisit = true;
            }
          }

          if (!lVisit) return RepeatReservationProblem.NoMembership;
        }
      }
      // Programs with activity subscriptions or options require a subscription even when the
      // parameter check above is off.
      if (aItem.HasProgram)
      {
        if (aItem.Program.HasActivitySubs || aItem.Program.HasActivityOptions)
        {
          if (!lHasSub) return RepeatReservationProblem.NoMembership;
        }
      }

      // The activity-subscription access check runs last, so any earlier problem takes precedence.
      if (aItem.CheckAccessViaActivitySubs(aMember).ReturnCode != ReturnCodes.Success)
      {
        return RepeatReservationProblem.NoAccess;
      }

      return null;
    }

    //   Korte titel voor het rapport
    // <param name="aReport">Betrokken rapport</param>
    // <returns>De titel</returns>
    public string Title(RepeatReservationReport aReport)
    {
      int lCount = aReport.Issues.Count;
      return lCount == 1 ? Text("lblRepeatResIssueOne", "Bij 1 gekopieerde reservatie kon geen beurt of geldig lidmaatschap gebruikt worden") :
                           Text("lblRepeatResIssues", "Bij {0} gekopieerde reservaties kon geen beurt of geldig lidmaatschap gebruikt worden", lCount.ToString());
    }

    //   De tekstregels voor het rapport
    // <param name="aReport">Betrokken rapport</param>
    // <returns>De tekstregels</returns>
    public List<string> Lines(RepeatReservationReport aReport)
    {
      // Dates drop the year only when every issue falls in one calendar year; otherwise dd/MM/yyyy
      // keeps them unambiguous.
      bool lOneYear = aReport.Issues.Select(i => i.Start.Year).Distinct().Count() <= 1;
      // The activity description is appended only when the issues span more than one distinct
      // description, compared trimmed and case-insensitively.
      bool lNameActivity = aReport.Issues.Select(i => i.Description.Trim()).Distinct(StringComparer.OrdinalIgnoreCase).Count() > 1;
      // One line per member, description and problem, ordered by member name and then by the
      // earliest date in the group. For example two NoAccess issues for one member on 03/05 and
      // 10/05 give "Name: 03/05, 10/05 (reason)".
      List<string> lResult = aReport.Issues
        .GroupBy(i => (i.MemberId, Description: i.Description.Trim(), i.Problem))
        .OrderBy(g => g.First().MemberName, StringComparer.CurrentCultureIgnoreCase)
        .ThenBy(g => g.Min(i => i.Start))
        .Select(g =>
          {
            string lNameActiv = g.First().MemberName.Trim();
            if (lNameActivity && g.Key.Description.Length > 0)
            {
              lNameActiv += ", " + g.Key.Description;
            }
            string lDates = string.Join(", ", g.Select(i => i.Start).OrderBy(d => d)
              .Select(d => d.ToString(lOneYear ? "dd'/'MM" : "dd/MM/yyyy")));
            return lNameActiv + ": " + lDates + " (" + ProblemText(g.Key.Problem) + ")";
          })
        .ToList();

      // With 20 grouped lines, 15 are kept and a line for the remaining 5 is added, so the report
      // holds at most 16 issue lines.
      if (lResult.Count > LinesShown)
      {
        int lRest = lResult.Count - LinesShown;
        lResult = lResult.Take(LinesShown).ToList();
        lResult.Add(Text("lblNsetAndMoreDates", "en nog {0}", lRest.ToString()));
      }
      if (aReport.EmptyAfterUndo.Count == 1)
      {
        lResult.Add(Text("lblRepeatResEmptyOne", "Daarna heeft 1 herhaalde activiteit geen reservaties meer."));
      }
      else if (aReport.EmptyAfterUndo.Count > 1)
      {
        lResult.Add(Text("lblRepeatResEmpty", "Daarna hebben {0} herhaalde activiteiten geen reservaties meer.", aReport.EmptyAfterUndo.Count.ToString()));
      }

      return lResult;
    }

    //   De reden waarom de reservatie niet gedekt is
    // <param name="aProblem">Relevant probleem</param>
    // <returns>De reden</returns>
    public string ProblemText(RepeatReservationProblem aProblem)
    {
      switch (aProblem)
      {
        case RepeatReservationProblem.NoAccess:
          return Text("lblRepeatResNoAccess", "lidmaatschap geeft geen toegang tot deze activiteit");
        case RepeatReservationProblem.NoVisitsLeft:
          return Text("lblRepeatResNoVisits", "geen beurten meer op de beurtenkaart");
        default:
          return Text("lblRepeatResNoSub", "geen geldig lidmaatschap of beurtenkaart");
      }
    }

    //   De tekst voor de vraag of de reservaties (en lege activiteiten) verwijderd worden
    public string DeleteWithItemsText { get { return Text("btnRepeatResDeleteWithItems", "Reservaties en lege activiteiten verwijderen"); } }

    //   De tekst voor de vraag of enkel de reservaties verwijderd worden
    public string DeleteText { get { return Text("btnRepeatResDelete", "Reservaties verwijderen"); } }

    //   De tekst voor de vraag om de reservaties te behouden
    public string KeepText { get { return Text("btnRepeatResKeep", "Behouden"); } }

    //   Verwijdert de gekopieerde reservaties (en de daardoor lege activiteiten)
    // <para>Herinitialiseert het rapport zelf niet.</para>
    // <param name="aReservationIds">Id's van de te verwijderen reservaties</param>
    // <param name="aDeleteEmptyItems">Ook de lege activiteiten verwijderen?</param>
    // <param name="aEmployee">Betrokken medewerker</param>
    // <param name="aSource">Loggingsbron</param>
    // <returns>Model met aantal verwijderde reservaties</returns>
    public ReturnModel Undo(IEnumerable<int> aReservationIds, bool aDeleteEmptyItems, Employee aEmployee,
                            ReservationDeleteSource aSource)
    {
      // Removing empty activities also needs update rights, not just reservation rights.
      if (!aEmployee.AllowPlannerReservation ||
          (aDeleteEmptyItems && !aEmployee.AllowPlannerUpdate))
      {
        return new ReturnModel(Translate("msgEmployeeNoAccess"), ReturnCodes.NoAccessEmployee);
      }
      int lDeleted = 0;
      HashSet<int> lCalendarIds = new HashSet<int>();
      // A null id list is treated as empty and duplicate ids are deleted once. Reservations that
      // no longer exist are skipped.
      foreach (int lId in (aReservationIds ?? Array.Empty<int>()).Distinct())
      {
        Reservation lReservation;
        try { lReservation = new Reservation(ConnectedUser, lId, (Member)null); }
        catch (BLException lEx) when (lEx.ErrorCode == ReturnCodes.ReservationNotFound) { continue; }
        // The calendar id is recorded before the delete attempt, so its activity is rechecked even
        // if that delete fails.
        lCalendarIds.Add(lReservation.CalendarId);
        if (lReservation.Delete(aEmployee.FullName, aSource, true).ReturnCode == ReturnCodes.Success) lDeleted++;
      }
      int lItemsDeleted = 0;
      if (aDeleteEmptyItems)
      {
        foreach (int lCalendarId in lCalendarIds)
        {
          CalendarItem lItem;
          try { lItem = new CalendarItem(ConnectedUser, lCalendarId, 0); }
          catch (BLException lEx) when (lEx.ErrorCode == ReturnCodes.CalenderItemNotFound) { continue; }
          // An activity is removed only when it has no current reservations and no invoiced sale
          // lines. Missing activities are skipped.
          if (lItem.CountCurrentReservations == 0 && !lItem.HasInvoicedSaleLines &&
            lItem.Delete(aEmployee.FullName, aSource)) lItemsDeleted++;
        }
      }
      string lMsg = Text("msgRepeatResDeleted", "{0} reservatie(s) verwijderd", lDeleted.ToString());
      if (lItemsDeleted > 0)
        lMsg += ", " + Text("msgRepeatResItemsDeleted", "{0} lege activiteit(en) verwijderd", lItemsDeleted.ToString());
      // Count holds deleted reservations only. Removed activities appear only in the message.
      return new ReturnModel(lMsg, ReturnCodes.Success) { Count = lDeleted };
    }

    private string Text(string aKey, string aFallback, params string[] aArgs)
    {
      string lText = Translate(aKey, ConnectedUser.CultureId);
      // A missing translation, or one that just echoes its key, falls back to the built-in Dutch
      // text.
      if (string.IsNullOrWhiteSpace(lText) || string.Equals(lText, aKey, StringComparison.OrdinalIgnoreCase))
        lText = aFallback;
      // Arguments are formatted into the text, so translations must keep their {0} placeholders.
      return string.Format(lText, aArgs.Cast<object>().ToArray());
    }
  }
}
