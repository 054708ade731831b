using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
    // Recognises a mail body that was rendered unchanged from one of the stored
    // email templates: the body must match the template's text with its
    // placeholders replaced by values of limited length.
    public sealed class TemplateBodyMatcher
    {
        // the longest fill accepted for a placeholder
        private const int MaxFilledLength = 4000;

        // every placeholder shape kept in a template: [NAME], @[NAME]@, the flag
        // #010101, and [NAME:description] with a description of up to 60 characters
        private static readonly Regex Placeholder = new Regex(@"@?\[[A-Z][A-Z0-9_]*(?::[^\[\]<>\r\n]{0,60})?\]@?|#010101", RegexOptions.Compiled);

        // tokens of templates carrying a transaction; such templates are never matched
        private static readonly Regex TransactionToken = new Regex(
            @"\[(?:ONLINE|COUPON|BOOKINGWIZARD)[A-Z0-9_]*(?::[^\[\]<>\r\n]{0,60})?\]|\[REMAINDER\]", RegexOptions.Compiled);

        private readonly ConnectedUser mConnectedUser;

        // cached per template, so every template costs one read; a miss is
        // cached too, as null
        private readonly Dictionary<int, string[]> mPieces = new Dictionary<int, string[]>();

        public TemplateBodyMatcher(ConnectedUser aConnectedUser)
        {
            mConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// True when aBody is rendered unchanged from the template.
        /// </summary>
        public bool IsUnchanged(int aTemplateId, string aBody)
        {
            // Null or empty bodies never match and never load the template.
            if (string.IsNullOrEmpty(aBody))
            {
                return false;
            }

            // Caching null as well means a missing or failing template is read only once for the
            // life of this instance.
            if (!mPieces.TryGetValue(aTemplateId, out var lPieces))
            {
                lPieces = LoadPieces(aTemplateId);
                mPieces[aTemplateId] = lPieces;
            }

            return lPieces != null && Matches(lPieces, Normalize(aBody));
        }

        // Reads the template and splits its text at the placeholders; returns null
        // for a missing or empty template and for one that carries a transaction token.
        private string[] LoadPieces(int aTemplateId)
        {
            try
            {
                using (var lAdapter = mConnectedUser.TableAdapters.EmailTableAdapter)
                {
                    var lTable = lAdapter.GetDataById(aTemplateId);
                    var lEmail = lTable.Cast<STEMAILRow>().FirstOrDefault();
                    // Templates with a transaction token are turned away here, so their bodies
                    // always count as changed.
                    if (lEmail == null || lEmail.IsmessageNull() || lEmail.message.Length == 0 || TransactionToken.IsMatch(lEmail.message))
                    {
                        return null;
                    }

                    // Split leaves an empty piece where a placeholder starts or ends the text or
                    // where two placeholders touch; Matches skips those. With no placeholder the
                    // array holds the whole text as its only piece.
                    return Placeholder.Split(Normalize(lEmail.message));
                }
            }
            catch (Exception lEx)
            {
                mConnectedUser.InsertLoggingError(lEx, false, nameof(LoadPieces), $"template {aTemplateId}");
                return null;
            }
        }

        // Line ends are compared as LF only.
        private static string Normalize(string aText)
        {
            // Both the template and the body pass through here, so CRLF and LF line ends compare
            // equal.
            return aText.Replace("\r\n", "\n");
        }

        // The body must start with the first piece, end with the last one and hold
        // the pieces in between in order, each fill at most MaxFilledLength long.
        private static bool Matches(string[] aPieces, string aBody)
        {
            // A single piece means no placeholders, so only an exact match counts.
            if (aPieces.Length == 1)
            {
                return aPieces[0] == aBody;
            }

            var lStart = aPieces[0];
            var lEnd = aPieces[aPieces.Length - 1];
            if (!aBody.StartsWith(lStart, StringComparison.Ordinal) || !aBody.EndsWith(lEnd, StringComparison.Ordinal))
            {
                return false;
            }

            // Fills are measured between lPosition, the end of the text matched so far, and
            // lLimit, where the last piece begins.
            var lPosition = lStart.Length;
            var lLimit = aBody.Length - lEnd.Length;
            // Stops the first and last pieces from overlapping in a short body: a template
            // "ab[X]ba" with body "aba" both starts and ends correctly, but lLimit 1 is less than
            // lPosition 2.
            if (lLimit < lPosition)
            {
                return false;
            }

            for (var i = 1; i < aPieces.Length - 1; i++)
            {
                var lPiece = aPieces[i];
                if (lPiece.Length == 0)
                {
                    continue;
                }

                // Takes the earliest match after lPosition, so a fill never extends past the next
                // fixed text.
                var lIndex = aBody.IndexOf(lPiece, lPosition, StringComparison.Ordinal);
                // The piece must end before the last piece starts, and the gap before it, the fill
                // of the preceding placeholder, is capped at MaxFilledLength.
                if (lIndex < 0 || lIndex + lPiece.Length > lLimit || lIndex - lPosition > MaxFilledLength)
                {
                    return false;
                }

                lPosition = lIndex + lPiece.Length;
            }

            // The fill of the final placeholder is capped as well.
            return lLimit - lPosition <= MaxFilledLength;
        }
    }
}
