namespace Drabezo.TorveNo.DataLayer {
    public partial class DLMember {

        /// <summary>
        /// Statuses of Member.STMEMBERLOG.checkin_status besides the check-in results (-100 to 33):
        /// a log row that records the member leaving.
        /// </summary>
        public enum CheckinStatus {
            CheckedOut = 34
        }
    }
}
