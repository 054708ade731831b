using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>One task on the start screen's task widget; the tick sets it done or open again.</summary>
    public class HomeTaskRow : ObservableObject
    {
        private bool _isDone;

        public EmployeeTask Task { get; set; }
        public string Subject { get; set; }
        public string When { get; set; }
        public bool IsLate { get; set; }
        public bool CanToggle { get; set; }
        public bool IsDone { get => _isDone; set => Set(ref _isDone, value); }
    }
}
