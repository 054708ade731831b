namespace Drabezo.TorveNo.BusinessLayer
{
    // Snapshot of whether a club's settings ID is linked to a Mollie account.
    public sealed class MollieConnection
    {
        public MollieConnection(MollieConnectionKind aKind, bool aTestMode)
        {
            Kind = aKind;
            TestMode = aTestMode;
        }

        public MollieConnectionKind Kind { get; }

        public bool TestMode { get; }

        /// <summary>
        /// Any kind other than None counts as linked, whatever the test mode.
        /// </summary>
        public bool Linked => Kind != MollieConnectionKind.None;
    }
}
