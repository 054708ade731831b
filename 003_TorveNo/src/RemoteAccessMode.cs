namespace TorveNo
{
    /// <summary>The remote access modes of SupportAgent, as the server and the cache store them.</summary>
    internal static class RemoteAccessMode
    {
        /// <summary>A stored mode as one of ModeNone, ModeAsk and ModeAlways; an unknown value asks.</summary>
        public static int Normalise(int aMode)
        {
            return aMode == SupportAgent.ModeNone || aMode == SupportAgent.ModeAsk || aMode == SupportAgent.ModeAlways
                ? aMode : SupportAgent.ModeAsk;
        }
    }
}
