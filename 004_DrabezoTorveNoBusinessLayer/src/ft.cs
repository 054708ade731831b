using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>A pair of values sent as one signal (kind and text) to the check-in point.</summary>
    public class ft<T1, T2> : Tuple<T1, T2>
    {
        public ft(T1 aItem1, T2 aItem2) : base(aItem1, aItem2) { }
    }
}
