/*
 * Holds one display row of the lead's agenda tab, filled by LeadViewModel.LoadTabsAsync from a
 * reservation item and read by OpenAgendaRow to open or replan it.
 */
namespace TorveNo
{
    /// <summary>One row of the lead's agenda.</summary>
    public class LeadAgendaRow
    {
        public string When { get; set; }
        public string Activity { get; set; }
        public string Status { get; set; }
        public string State { get; set; }
        public bool Cancelled { get; set; }
        public bool Upcoming { get; set; }
        public bool IsAppointment { get; set; }
        public int SetSequenceNo { get; set; }
        public int CalendarItemId { get; set; }
    }
}
