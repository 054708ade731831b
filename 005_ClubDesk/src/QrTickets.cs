/*
 * Makes the QR images for a receipt. Build creates one code per sold unit of each item flagged
 * PrintQRCode, renders each code to PNG and returns them with a shared "valid until" time. A unit
 * whose code fails is logged or skipped, so the list can be shorter than the number of units.
 * Aggregate only reads a parameter.
 */
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// De QR-codes op het ticket. Dat loopt via <c>Member.GetQrCode(...)</c> als er een lid
    /// bekend is, en anders via <c>QrCodeFactory.Add(...)</c>.
    /// </summary>
    internal static class QrTickets
    {
        /// <summary>De parameter <c>bar_aggregate_qr_ticket</c>.</summary>
        internal static bool Aggregate(ConnectedUser cu)
        {
            // This is false when cu is null, because null never equals "1", and also when the
            // parameter holds anything but "1".
            return cu?.GetParameterValue("bar_aggregate_qr_ticket", 0) == "1";
        }

        /// <summary>
        /// Per item met <c>PrintQRCode</c> de codes aanmaken, één per eenheid.
        /// Geeft de PNG's met hun geldigheid terug.
        /// </summary>
        internal static List<ReceiptQrModel> Build(ConnectedUser cu, Member member,
                                                   string employee,
                                                   IEnumerable<KeyValuePair<PosItem, int>> units)
        {
            var lQrCodes = new List<ReceiptQrModel>();
            if (cu == null || units == null)
                return lQrCodes;

            // De geldigheid in minuten — de parameter qr_code_duration_minutes.
            int lDurationMinutes;
            // A missing, non-numeric, zero or negative value falls back to 60. For example, "15"
            // gives 15 minutes and "abc" gives 60.
            if (!int.TryParse(cu.GetParameterValue("qr_code_duration_minutes", 0), out lDurationMinutes) || lDurationMinutes <= 0)
                lDurationMinutes = 60;    // zonder parameter 60 minuten

            // The expiry is worked out once, so every code from one call shares it. At 14:20 with
            // 60 minutes, this gives "15:20".
            DateTime lValidity = DateTime.Now.AddMinutes(lDurationMinutes);
            string lValidUntil = lValidity.ToString("HH:mm");

            foreach (KeyValuePair<PosItem, int> lUnit in units)
            {
                PosItem lItem = lUnit.Key;
                if (lItem == null || !lItem.PrintQRCode)
                    continue;
                // A zero or negative quantity still yields one code for a flagged item.
                int lCount = lUnit.Value > 0 ? lUnit.Value : 1;

                for (int i = 0; i < lCount; i++)
                {
                    try
                    {
                        // A member with a positive id gets a member code. Otherwise the factory
                        // makes a check-in code that is valid from one day back until the expiry,
                        // and is single-use only when that parameter is "1".
                        QrCode lQr = member != null && member.MemberId > 0
                            ? member.GetQrCode(employee, lValidity, lItem.Id)
                            : cu.QrCodeFactory.Add(QrCode.QrTypes.CheckIn, 0, employee,
                                cu.GetParameterValue("qr_code_single_use", 0) == "1",
                                DateTime.Now.AddDays(-1), lValidity, lItem.Id);

                        byte[] lPng = lQr != null ? ClubUtilities.GetQrImageRaw(lQr.QrString) : null;
                        // A missing code or an empty image skips this unit without logging.
                        if (lPng == null || lPng.Length == 0)
                            continue;
                        lQrCodes.Add(new ReceiptQrModel
                        {
                            Image = lPng,
                            ValidUntil = lValidUntil,
                            Article = lItem.ShortDescription,
                        });
                    }
                    catch (Exception lEx)
                    {
                        // The failure is logged, and the loop goes on with the next unit.
                        DebugLog.Warn("QR genereren mislukt (item " + lItem.Id + "): " + lEx.Message, "QrTickets");
                    }
                }
            }
            return lQrCodes;
        }
    }
}
