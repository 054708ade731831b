/*
 * Builds the question asked when reservations are deleted, on whether their visits are booked back
 * or kept, and shows it as a two-choice dialog. The combined Ask gets the text from Reservations
 * first. If that text is empty it returns false without showing a dialog; otherwise it returns the
 * dialog's answer unchanged.
 */
using System.Collections.Generic;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>Vraag/antwoord bij het verwijderen van (één of meerdere) reservaties: bezoek terugboeken of bewaren.</summary>
    internal static class ReservationDeleteQuestion
    {
        public static string For(ConnectedUser aUser, IEnumerable<Reservation> aReservations, string aLanguageId = null)
            => new Reservations(aUser).DeleteReturnVisitsQuestion(aReservations, aLanguageId);

        public static bool? Ask(Window aOwner, string aQuestion)
            => MessageDialog.AskChoice(aOwner, T.Get("btndelete"), aQuestion, T.Get("btnDeleteReturnVisits"), T.Get("btnDeleteKeepVisits"));

        public static bool? Ask(Window aOwner, ConnectedUser aUser, IEnumerable<Reservation> aReservations, string aLanguageId = null)
        {
            string lQuestion = For(aUser, aReservations, aLanguageId);
            return string.IsNullOrEmpty(lQuestion) ? (bool?)false : Ask(aOwner, lQuestion);
        }
    }
}
