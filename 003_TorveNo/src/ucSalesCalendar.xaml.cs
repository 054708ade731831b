/*
 * Builds a printable agenda from the sales calendar view model, either for every step and
 * appointment block on one day or for a single chosen block. Preview picks the blocks and turns
 * each block's source into a print line through Line. It then maps those lines into sections of a
 * ReservationPrintDocument and fills the header, adding counts when a whole day is printed. Any
 * error while building the document is logged and shown to the owner window, and then no preview
 * opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using CalendarItem = Drabezo.TorveNo.BusinessLayer.Sales.CalendarItem;

namespace TorveNo
{
    /// <summary>
    /// Afdrukken van de saleskalender.
    /// </summary>
    internal static class SalesCalendarPrint
    {
        /// <summary>
        /// Druk een lijst van de kalender voor <paramref name="aDate"/>, zoals hij nu op het scherm staat.
        /// Werkt alleen voor stapinstanties en voor zelf ingegeven afspraken.
        /// Met <paramref name="aOnly"/> wordt alleen die ene afspraak afgedrukt, niet met de rest van die dag erbij.
        /// </summary>
        public static void Preview(Window aOwner, SalesCalendarViewModel aVm, DateTime aDate, PlannerBlock aOnly)
        {
            ConnectedUser lUser = aVm?.User;
            // Without a connected user none of the lookups can run, so nothing is printed.
            if (lUser == null) return;
            // A single block is printed only when its source is a sale step or an own calendar
            // item; for any other block the method returns without printing.
            if (aOnly != null && !(aOnly.Feed?.Source is SaleStep) && !(aOnly.Feed?.Source is Drabezo.TorveNo.BusinessLayer.Sales.CalendarItem)) return;
            ReservationPrintDocument lDocument;
            try
            {
                List<PlannerBlock> lBlocks;
                // Keeps only step and item blocks whose start date matches aDate, ignoring the
                // time of day, ordered by start time.
                if (aOnly == null)
                    lBlocks = aVm.Blocks.Where(b => (b.Feed?.Source is SaleStep || b.Feed?.Source is Drabezo.TorveNo.BusinessLayer.Sales.CalendarItem) && b.Start.Date == aDate.Date).OrderBy(b => b.Start).ToList();
                else
                    lBlocks = new List<PlannerBlock> { aOnly };
                // Each line stays paired with its block so that the section accent can later be
                // taken from the block.
                List<Tuple<SalesCalendarPrintLine, PlannerBlock>> lLines = new List<Tuple<SalesCalendarPrintLine, PlannerBlock>>();
                foreach (PlannerBlock lBlock in lBlocks)
                {
                    SalesCalendarPrintLine lLine = Line(lUser, lBlock.Feed.Source);
                    // Line returns null for a step without a planned date, so such a block is left
                    // out; with aOnly this can leave the list empty.
                    if (lLine != null) lLines.Add(Tuple.Create(lLine, lBlock));
                }
                lDocument = new ReservationPrintDocument
                {
                    Sections = lLines.Select(t => new ReservationPrintSection { Start = t.Item1.Start, Stop = t.Item1.Stop, Title = t.Item1.Description, Details = ReservationPrint.Join(t.Item1.IsStep ? T.Or("lblPrintLeadStep", "leadstap") : T.Or("lblPrintAppointment", "afspraak"), t.Item1.Employee, t.Item1.Name), Accent = ReservationPrint.AccentOf(t.Item2) }).ToList()
                };
                // If the single block gave no line, lOne is null and the day header below is used
                // instead.
                SalesCalendarPrintLine lOne = aOnly != null ? lLines.FirstOrDefault()?.Item1 : null;
                if (lOne != null)
                {
                    lDocument.Title = lOne.Description;
                    // The subtitle joins the date, the hour range and the calendar title.
                    lDocument.Subtitle = ReservationPrint.Join(lOne.Start.ToString("dddd d MMMM yyyy"), ReservationPrint.Hours(lOne.Start, lOne.Stop), aVm.Title);
                    lDocument.DocumentName = T.Or("LBLPROGRAM", "Activiteit") + " " + lOne.Description;
                    lDocument.Note = lOne.Note;
                }
                else
                {
                    lDocument.Title = T.Or("LBLPLANNERPROGRAMS", "Activiteiten");
                    lDocument.Subtitle = ReservationPrint.Join(aDate.ToString("dddd d MMMM yyyy"), aVm.Title);
                    lDocument.DocumentName = lDocument.Title + " " + aDate.ToShortDateString();
                    // Splits the lines into steps and own appointments; for example, 3 steps and 2
                    // appointments add the stats 3 and 2, each with its label made plural for its
                    // own count.
                    int lSteps = lLines.Count(t => t.Item1.IsStep);
                    int lOwn = lLines.Count(t => !t.Item1.IsStep);
                    lDocument.Stats.Add(Tuple.Create(lSteps, ClubUtilities.ResolvePlural(T.Or("lblPrintLeadSteps", "leadstappen"), lSteps)));
                    lDocument.Stats.Add(Tuple.Create(lOwn, ClubUtilities.ResolvePlural(T.Or("lblPrintAppointments", "afspraken"), lOwn)));
                }
            }
            catch (Exception lException)
            {
                DebugLog.Warn("saleskalender: afdrukken: " + lException, "SalesCalendar");
                MessageDialog.Warn(aOwner, lException.Message);
                return;
            }
            // Reached only when building succeeded, because the catch returns first.
            ReservationPrint.Preview(aOwner, lUser, lDocument);
        }

        private static SalesCalendarPrintLine Line(ConnectedUser aUser, object aSource)
        {
            // Stop falls back to the planned start when no end is planned, which gives a
            // zero-length range.
            if (aSource is SaleStep lStep && lStep.PlannedDate != null)
            {
                SalesCalendarPrintLine lLine = new SalesCalendarPrintLine { IsStep = true, Start = lStep.PlannedDate.Value, Stop = lStep.PlannedDateEnd ?? lStep.PlannedDate.Value, Note = lStep.Note ?? string.Empty };
                // Each lookup is caught on its own, so one failing lookup leaves just that field
                // empty and still returns the line.
                try { lLine.Description = aUser.Steps.FindById(lStep.StepId)?.Description ?? string.Empty; } catch { }
                try { if (lStep.PlannedFor.HasValue) lLine.Employee = aUser.Employees.FindById(lStep.PlannedFor.Value)?.FullName ?? string.Empty; } catch { }
                try { lLine.Name = new Sale(aUser, lStep.SaleId).FullName; } catch { }
                return lLine;
            }
            if (aSource is Drabezo.TorveNo.BusinessLayer.Sales.CalendarItem lItem)
            {
                SalesCalendarPrintLine lLine = new SalesCalendarPrintLine { Start = lItem.StartTime, Stop = lItem.StopTime, Description = lItem.Description ?? string.Empty, Note = lItem.Note ?? string.Empty };
                try { lLine.Employee = aUser.Employees.FindById(lItem.EmployeeId)?.FullName ?? string.Empty; } catch { }
                if (lItem.HasMemberId)
                {
                    // The member is disposed right after its full name is read.
                    try { using (Member lMember = new Member(aUser, lItem.MemberId.Value, false, 0)) { lLine.Name = lMember.FullName; } } catch { }
                }
                return lLine;
            }
            // Any other source type gives null, which Preview skips.
            return null;
        }
    }

    /// <summary>Wat er voor een afdrukregel telt, los van het scherm: een lead- of verkoopsstap, of een eigen afspraak.</summary>
    internal sealed class SalesCalendarPrintLine
    {
        /// <summary>True voor een lead- of verkoopsstap, false voor een eigen afspraak.</summary>
        public bool IsStep { get; set; }
        public DateTime Start { get; set; }
        public DateTime Stop { get; set; }
        /// <summary>
        /// The text fields start empty, so a field whose lookup failed or was skipped prints as
        /// empty text.
        /// </summary>
        public string Description { get; set; } = string.Empty;
        public string Note { get; set; } = string.Empty;
        public string Employee { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
    }
}
