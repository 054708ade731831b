namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>Where a member stands on one step of a journey: not reached yet, waiting on it, done or skipped.</summary>
    public enum MemberJourneyStepState
    {
        Pending = 0,
        Wait = 1,
        Done = 2,
        Skipped = 3
    }
}
