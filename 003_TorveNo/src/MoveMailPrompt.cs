/*
 * After a booking has been moved, asks whether to send the prepared mails: send them at once, edit
 * each one first, or skip. Choice 0 sends every mail directly. Choice 1 opens each mail in a
 * MessageWindow and continues only for those confirmed there. Any other result, including -1 from
 * closing the dialog, sends nothing.
 */
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;

namespace TorveNo
{
    //na het effectief verplaatsen van een reservatie: aanbod de verplaatsmail te versturen
    internal static class MoveMailPrompt
    {
        public static void Ask(System.Windows.Window aOwner, ConnectedUser aUser, int aSaleId, List<ComposedMail> aMails)
        {
            // Without mails there is nothing to offer, so no dialog appears.
            if (aMails == null || aMails.Count == 0) return;

            int attChoice = CommandLinkWindow.Ask(aOwner,
                T.Or("lblMoveMailTitle", "Afspraak verplaatst"),
                T.Or("lblMoveMailQuestion", "Wil je het lid hierover een e-mail sturen?"),
                T.Or("msgMoveMailQuestion", "De afspraak is verplaatst. Er staat een e-mail klaar voor het lid."),
                T.Or("btnMoveMailSend", "Verstuur de e-mail\nDe e-mail wordt meteen verzonden."),
                T.Or("btnMoveMailEdit", "Eerst aanpassen\nOpen de e-mail, pas ze aan en verstuur ze zelf."),
                T.Or("btnMoveMailSkip", "Niet versturen\nVerplaats zonder e-mail te sturen."));
            if (attChoice != 0 && attChoice != 1) return; //niet versturen

            Sale attSale;
            // If the sale cannot be loaded, a warning is shown and no mail is sent.
            try { attSale = new Sale(aUser, aSaleId); }
            catch (Exception attEx) { MessageDialog.Warn(aOwner, attEx.Message); return; }

            int attSent = 0;
            foreach (ComposedMail attMail in aMails)
            {
                if (attChoice == 1) //eerst aanpassen
                {
                    MessageWindow attWin = MessageWindow.ForComposedMail(attSale.EmailAddress, attMail, aUser);
                    attWin.Owner = aOwner;
                    if (attWin.ShowDialog() != true) continue; //dit mailtje is niet verstuurd
                }
                // Only mails for which SendComposedMail returns true are counted. A failure is
                // logged and shown, and the loop moves on to the next mail.
                try { if (attSale.SendComposedMail(attMail)) attSent++; }
                catch (Exception attEx) { DebugLog.Warn("verplaatsmail: versturen: " + attEx, "Mail"); MessageDialog.Warn(aOwner, attEx.Message); }
            }

            // One notice, using the first mail's subject, appears only when at least one mail went
            // out.
            if (attSent > 0) ShellLinks.Inform?.Invoke(T.Get("msgEMailSent", aMails[0].Subject, "", ""));
        }
    }
}
