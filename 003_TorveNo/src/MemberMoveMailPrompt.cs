using System;
using System.Collections.Generic;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
    /// <summary>Asks what to do with the mails prepared for members after an appointment was moved:
    /// send them, edit them first, or send nothing.</summary>
    internal static class MemberMoveMailPrompt
    {
        /// <summary>"Verstuur de e-mail" sends the mails as they are, "Eerst aanpassen" opens each
        /// mail for editing first, "Niet versturen" sends nothing.</summary>
        public static void AskMembers(Window aOwner, ConnectedUser aUser, List<KeyValuePair<Member, ComposedMail>> aItems)
        {
            // Without any prepared mail there is nothing to ask, so no dialog is shown.
            if (aItems == null || aItems.Count == 0) return;
            // Three ways forward: 0 = send, 1 = edit first, anything else = don't send.
            int hq = CommandLinkWindow.Ask(aOwner,
                T.Or("lblMoveMailTitle", "Afspraak verplaatst"),
                T.Or("lblMoveMailQuestion", "Wil je het lid hierover een e-mail sturen?"),
                T.Or("msgMoveMailQuestion",
                     "De afspraak is verplaatst. Er staat een e-mail klaar voor het lid."),
                new[]
                {
                    T.Or("btnMoveMailSend",  "Verstuur de e-mail\nDe e-mail wordt meteen verzonden."),
                    T.Or("btnMoveMailEdit",  "Eerst aanpassen\nOpen de e-mail, pas ze aan en verstuur ze zelf."),
                    T.Or("btnMoveMailSkip",  "Niet versturen\nVerplaats zonder e-mail te sturen.")
                });
            // Any other answer, including closing the dialog, sends nothing.
            if (hq != 0 && hq != 1) return;                                          // don't send
            int ok = 0;
            foreach (var item in aItems)
            {
                // A pair with a missing member or mail is skipped, and the others are still
                // handled.
                if (item.Key == null || item.Value == null) continue;
                if (hq == 1)
                {
                    var win = MessageWindow.ForComposedMail(item.Key.EmailAddress, item.Value, aUser);
                    win.Owner = aOwner;
                    // Cancelling one editor skips only that member; the loop goes on to the next.
                    if (win.ShowDialog() != true) continue;                         // cancelled: skip this member
                }
                // A failure for one member is logged and shown, and it does not stop the remaining
                // mails.
                try { if (item.Key.SendComposedMail(item.Value)) ok++; }
                catch (Exception ex)
                {
                    DebugLog.Warn("verplaatsmail lid: versturen: " + ex, "Activity");
                    MessageDialog.Warn(aOwner, ex.Message);
                }
            }
            // Confirms the sending when at least one mail went out.
            if (ok > 0) ShellLinks.Inform?.Invoke(T.Get("msgEMailSent", aItems.Find(p => p.Key != null && p.Value != null).Value.Subject, "", ""));
        }
    }
}
