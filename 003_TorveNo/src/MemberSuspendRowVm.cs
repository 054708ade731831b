using System;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>One suspension of the member's suspension grid.</summary>
    public class MemberSuspendRowVm : ObservableObject
    {
        public MemberSuspension Suspension { get; set; }
        public int Id { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public int Days { get; set; }
        public DateTime? Processed { get; set; }
        public string Type { get; set; }
        public string Note { get; set; }
        public string ProcessType { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>0 not processed, 1 processed, 2 compensated pro rata.</summary>
        public int ProcessKind { get; set; }
        public string SourceText { get; set; }
        public string UserNote { get; set; }

        private bool _overlap;
        /// <summary>Whether the suspension shares days with another one.</summary>
        public bool Overlap { get { return _overlap; } set { Set(ref _overlap, value); } }
    }
}
