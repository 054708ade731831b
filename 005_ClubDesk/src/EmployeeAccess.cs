using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Rechten van een medewerker in de toepassing.
    /// </summary>
    internal static class EmployeeAccess
    {
        /// <summary>Heeft de medewerker toegang tot de toepassing (AllowBarTender)?</summary>
        public static bool HasAppAccess(Employee e)
        {
            if (e == null)
            {
                return false;
            }
            try
            {
                // A property that throws counts as no access.
                return e.AllowBarTender;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Mag deze medewerker inloggen? Alleen actieve medewerkers met toegang tot de toepassing.</summary>
        public static bool CanSignIn(Employee e)
        {
            if (e == null)
            {
                return false;
            }
            try
            {
                // Being inactive blocks sign-in before app access is checked.
                if (!e.Active)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return HasAppAccess(e);
        }

        /// <summary>Mag de medewerker korting geven? Zonder aangemelde medewerker: ja.</summary>
        public static bool CanDiscount(ConnectedUser cu)
        {
            try
            {
                // Without a signed-in employee, discount is allowed.
                return cu?.CurrentEmployee == null || cu.CurrentEmployee.AllowReduction;
            }
            catch
            {
                /// Bij een fout: toestaan.
                return true;
            }
        }

        /// <summary>Mag de medewerker een terminalbetaling handmatig bevestigen (AllowPosDelete)?</summary>
        public static bool CanConfirmTerminalManually(ConnectedUser cu)
        {
            try
            {
                // Without a signed-in employee, manual confirmation is refused, the opposite of
                // CanDiscount.
                return cu?.CurrentEmployee?.AllowPosDelete ?? false;
            }
            catch
            {
                /// Bij een fout: niet toestaan.
                return false;
            }
        }
    }
}
