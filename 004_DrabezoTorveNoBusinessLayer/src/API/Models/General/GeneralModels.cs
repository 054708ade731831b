/*
 * Defines result types for check-in point display settings, named parameter values, closing
 * periods, access-gate time windows and community feed settings. None of them has behaviour, and
 * GeneralModels itself declares no members.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.General
{
    public class GeneralModels
    {
    }

    public class CheckinPointResult
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string StandbyText { get; set; }
        public string MessageText { get; set; }
        public string WelcomeText { get; set; }
        public string Tag { get; set; }
        public string ForeColor { get; set; }
        public string Font { get; set; }
        public string BackgroundImage { get; set; }
        public int ScreensaverDelay { get; set; }
        public bool OpenGate { get; set; }
        public bool ShowStatus { get; set; }
        public bool ShowReservation { get; set; }
        public bool ShowProfile { get; set; }
        public bool ShowPicture { get; set; }
        public bool ShowCoach { get; set; }
        public bool ShowPoints { get; set; }
        public bool PrintTicket { get; set; }
        public bool PrintTicketAfterCheckIn { get; set; }
    }

    public class ParameterResult
    {
        /// <summary>
        /// Name and value are both strings, so a reader must parse any typed parameter itself.
        /// </summary>
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class ClosingPeriodResult
    {
        public int Id { get; set; }
        public int OwnerId { get; set; }
        /// <summary>
        /// Dates and times are nullable independently, so a period can have a date range, a daily
        /// time window, both or neither. IsYearly is only a flag, with no repetition logic here.
        /// </summary>
        public DateTime? From { get; set; }
        public DateTime? Until { get; set; }
        public TimeSpan? StartTime { get; set; }
        public TimeSpan? EndTime { get; set; }
        public bool IsYearly { get; set; }
    }

    public class ClubAccessGateResult
    {
        public int Id { get; set; }
        public int OwnerId { get; set; }
        public int DisplayId { get; set; }
        public DateTime? DateAccessStart { get; set; }
        public DateTime? DateAccessEnd { get; set; }
        /// <summary>
        /// DayOfWeek is a plain int, not the System.DayOfWeek enum, so whoever fills it sets its
        /// numbering. OpenGate is nullable, which allows a third, unset state.
        /// </summary>
        public int DayOfWeek { get; set; }
        public TimeSpan? StartTime { get; set; }
        public TimeSpan? EndTime { get; set; }
        public bool? OpenGate { get; set; }
    }

    public class CommunitySettingsDTO
    {
        public bool CommunityEnabled { get; set; }
        public bool AllowFeedMemberPost { get; set; }
        public bool AllowOnlyEmployeePost { get; set; }
        public bool AllowFeedMemberComments { get; set; }
        public bool AllowFeedMemberSendPostReactionByMail { get; set; }
        public bool AllowFeedMemberSendPostByMail { get; set; }
    }
}
