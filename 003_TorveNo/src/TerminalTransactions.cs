/*
 * Reads a terminal transaction's brand and card id, trimmed, or leaves both empty when the user or
 * id is invalid or the read fails.
 */
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    internal static class TerminalTransactions
    {
        public static void ReadCard(ConnectedUser aUser, int aTransactionId, out string aBrand, out string aCard)
        {
            aBrand = string.Empty;
            aCard = string.Empty;
            if (aUser == null || aTransactionId <= 0) return;
            try
            {
                var t = aUser.TransactionFactory.Get(aTransactionId);
                aBrand = (t.Brand ?? string.Empty).Trim();
                aCard = (t.CardId ?? string.Empty).Trim();
            }
            catch (System.Exception ex)
            {
                // The error is logged and not rethrown, so callers see empty strings.
                DebugLog.Warn("transactie " + aTransactionId + " lezen mislukt: " + ex.Message, "Terminal");
            }
        }
    }
}
