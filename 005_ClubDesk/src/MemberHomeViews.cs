/*
 * Three view models hold preformatted strings for the member card and its booking and memo cards.
 * Their Has* properties let bindings hide empty parts. Each Brush property looks up a resource key
 * in the running Application on every read and falls back to gray when there is no application or
 * the resource is not a Brush. None of these classes raises change notification, so values should
 * be set before the view binds to them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Ctep;
using Drabezo.Utilities.Beid;

namespace Club_Desk
{
    /// <summary>Een statusregel van een abonnement (dag/week) in de klantkaart.</summary>
    public class SubStatusVm
    {
        public string Description { get; set; }
        public string Period1     { get; set; }
        public string Period2     { get; set; }
        public string TurnsInfo   { get; set; }
        public string OpenFmt     { get; set; }
        public bool HasPeriod1 { get { return !string.IsNullOrWhiteSpace(Period1); } }
        public bool HasPeriod2 { get { return !string.IsNullOrWhiteSpace(Period2); } }
        public bool HasTurns   { get { return !string.IsNullOrWhiteSpace(TurnsInfo); } }
        public bool HasOpen    { get { return !string.IsNullOrWhiteSpace(OpenFmt); } }
        /// <summary>
        /// The turns text defaults to the "Text3" brush; changing TurnsKey after binding does not
        /// refresh TurnsBrush, because no change is announced.
        /// </summary>
        public string TurnsKey { get; set; } = "Text3";
        public Brush TurnsBrush { get { return Application.Current?.TryFindResource(TurnsKey) as Brush ?? Brushes.Gray; } }
    }

    /// <summary>Een reservatie, klaar om in een kaart te renderen.</summary>
    public class BookingVm
    {
        public string Time         { get; set; }
        public string DurationFmt  { get; set; }
        /// <summary>
        /// Persons defaults to 1, and HasPersons is true only above 1, so a one-person booking
        /// shows no count.
        /// </summary>
        public int    Persons      { get; set; } = 1;
        public string Activity     { get; set; }
        public string Location     { get; set; }
        public string PersonName   { get; set; }
        public int    MemberId     { get; set; }
        public string StatusText   { get; set; }
        public string StatusKey    { get; set; }   // resource-key
        public double CardOpacity  { get; set; } = 1.0;
        public Reservation Res     { get; set; }
        public bool HasPersons     { get { return Persons > 1; } }
        /// <summary>
        /// The count is passed as the first argument to T.Get, with two empty extras.
        /// </summary>
        public string PersonsFmt   { get { return T.Get("lblPersonsCount", Persons.ToString(), "", ""); } }
        public bool HasPerson      { get { return !string.IsNullOrWhiteSpace(PersonName); } }
        public bool HasLocation    { get { return !string.IsNullOrWhiteSpace(Location); } }
        public Brush StatusBrush {
            get { return Application.Current?.TryFindResource(StatusKey) as Brush ?? Brushes.Gray; }
        }
    }

    /// <summary>Een MemoBand-item — meta + tekst.</summary>
    public class MemoBandVm
    {
        public string Meta { get; set; }
        public string Text { get; set; }
        public bool Pinned { get; set; }
        public Brush MetaBrush {
            // Pinned memos get their meta line in the "Warn" brush; all others use "Text3".
            get { return Application.Current?.TryFindResource(Pinned ? "Warn" : "Text3") as Brush ?? Brushes.Gray; }
        }
    }
}
