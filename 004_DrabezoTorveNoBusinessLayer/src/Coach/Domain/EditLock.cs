namespace Drabezo.TorveNo.BusinessLayer.Coach.Domain
{
    using System;

    /// <summary>
    /// Decision table for acquiring the edit lock on a scheme.
    /// </summary>
    public static class EditLock
    {
        /// <summary>How long an unrenewed lock keeps a scheme taken.</summary>
        public static readonly TimeSpan LeaseDuration = TimeSpan.FromMinutes(2);

        /// <summary>
        /// Decides an acquire against whatever lock state the database already
        /// holds. Pure: no clock, no I/O.
        /// </summary>
        /// <param name="aLockEmpId">Stored lock holder; null = unlocked.</param>
        /// <param name="aLockExpiresOn">Stored lease expiry; null = unlocked.</param>
        /// <param name="aRequestingEmpId">The acquiring trainer.</param>
        /// <param name="aNow">The commit's timestamp.</param>
        /// <param name="aIsTakeover">True when the caller has confirmed taking
        /// over another trainer's expired lock.</param>
        /// <returns>Granted (unlocked, already mine, or a confirmed takeover of
        /// an expired lock), TakeoverEligible (another's expired lock, not
        /// confirmed), or HeldByOther (another's live lock).</returns>
        public static LockDecision Evaluate(int? aLockEmpId, DateTime? aLockExpiresOn,
            int aRequestingEmpId, DateTime aNow, bool aIsTakeover)
        {
            // An absent holder or an absent expiry counts as unlocked, and a trainer's own lock is
            // granted again whatever its expiry.
            if (aLockEmpId == null || aLockExpiresOn == null
                || aLockEmpId == aRequestingEmpId)
            {
                return LockDecision.Granted;
            }

            // Another trainer holds it. A live lease blocks; an expired one can
            // be taken over once confirmed.
            return aLockExpiresOn.Value <= aNow ? (aIsTakeover
                ? LockDecision.Granted
                : LockDecision.TakeoverEligible)
                : LockDecision.HeldByOther;
        }
    }
}
