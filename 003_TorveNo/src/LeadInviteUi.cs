using System.Windows;
using Drabezo.TorveNo.BusinessLayer.Sales;

namespace TorveNo
{
    /// <summary>
    /// Vraag of we de eindklant effectief uitnodigen wanneer we de afspraak in de
    /// planner opslaan. Enkel de beslissing: slaan / annuleren volgt de gewone flow
    /// van het aanroepende scherm.
    /// </summary>
    internal static class LeadInviteUi
    {
        /// <param name="aOwner">Owner window.</param>
        /// <param name="aSale">The sale.</param>
        /// <param name="aStep">The step.</param>
        /// <param name="aSaleStepId">Optional explicit step id.</param>
        /// <returns>
        /// true = we slaan op en nodigen uit; false = we slaan op zonder uitnodiging;
        /// null = er valt niets te vragen.
        /// </returns>
        public static bool? Ask(Window aOwner, Sale aSale, Step aStep, int aSaleStepId = 0)
        {
            try
            {
                // A missing sale or step also means there is nothing to ask. The order matters:
                // MustAskInviteLead is only called when both are present.
                if (aSale == null
                    || aStep == null
                    || !aSale.MustAskInviteLead(aStep, aSaleStepId))
                {
                    return null;
                }
            }
            catch
            {
                // If the check itself throws, there is nothing to ask and the caller gets null,
                // the same as when no question is needed.
                return null;
            }

            string lMessage = T.Get("msgInviteLeadQuestion", aSale.FullName, "", "");
            // An empty result, or the key coming back unchanged, counts as having no text, so the
            // built-in Dutch message is used.
            if (string.IsNullOrEmpty(lMessage)
                || lMessage == "msgInviteLeadQuestion")
            {
                lMessage = "De afspraak komt sowieso in je eigen agenda. "
                    + "Nodig je " + aSale.FullName
                    + " uit, dan krijgt die een uitnodiging per e-mail.";
            }

            // Only the first button (index 0) gives true. Any other result, including the second
            // button, gives false and never null.
            return CommandLinkWindow.Ask(aOwner,
                T.Or("lblInviteLeadTitle", "Afspraak inplannen"),
                T.Or("lblInviteLeadQuestion", "Wil je de eindklant op de hoogte brengen?"),
                lMessage,
                new[]
                {
                    T.Or("btnInviteLeadYes",
                        "Ja, stuur een uitnodiging\nDe eindklant krijgt de afspraak in zijn agenda."),
                    T.Or("btnInviteLeadNo",
                        "Nee, enkel in mijn agenda\nEr vertrekt niets naar de eindklant.")
                }) == 0;
        }
    }
}
