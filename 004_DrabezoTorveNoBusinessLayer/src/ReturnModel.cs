/*
 * Non-generic form of the operation result. It holds the created object as a plain BusinessObject
 * and adds a Count and a BalloonInfo text that starts empty. Construction sets the code to Success
 * unless told otherwise, or to Error when built from an exception, and sets the id to zero.
 * Message stores null as empty text and tidies the wording on every read.
 */
using System;
using System.Text.RegularExpressions;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ReturnModel
    {
        public ReturnCodes ReturnCode { get; set; }
        public int IdCreated { get; set; }
        public int Count { get; set; }
        public int? SubReturnCode { get; set; }
        public BusinessObject BusinessObjectCreated { get; set; }
        public Exception Exception { get; set; }

        private string _message = string.Empty;
        public string BalloonInfo { get; set; } = string.Empty;

        public ReturnModel()
        {
            _message = string.Empty;
            ReturnCode = ReturnCodes.Success;
            IdCreated = 0;
        }

        public ReturnModel(string aMessage, ReturnCodes aReturnCode = ReturnCodes.Success)
        {
            _message = aMessage ?? string.Empty;
            ReturnCode = aReturnCode;
            IdCreated = 0;
        }

        /// <summary>
        /// Copies only the exception's message and sets Error; Exception stays null unless it is
        /// assigned afterwards.
        /// </summary>
        public ReturnModel(System.Exception ex)
        {
            _message = ex.Message ?? string.Empty;
            ReturnCode = ReturnCodes.Error;
            IdCreated = 0;
        }

        public string Message
        {
            get
            {
                // Unit phrases are fixed on every read, e.g. 'per 1 weken' is returned as 'per
                // week' while the stored text keeps its plural.
                string lText = (_message ?? string.Empty)
                    .Replace("per 1 uren", "per uur")
                    .Replace("per 1 dagen", "per dag")
                    .Replace("per 1 weken", "per week")
                    .Replace("per 1 maanden", "per maand");

                // Singular replacements are skipped unless the text holds a standalone 1, so '21
                // plaats(en)' stays unchanged.
                if (Regex.IsMatch(lText, "\\b1\\b"))
                {
                    lText = lText
                        .Replace("1 beurt(en)", "1 beurt")
                        .Replace("1 turn(s)", "1 turn")
                        .Replace("1 credit(s)", "1 credit")
                        .Replace("1 séance(s) déduite(s)", "1 séance déduite")
                        .Replace("1 séance(s)", "1 séance")
                        .Replace("1 visit(es) utilisé(es)", "1 séance déduite")
                        .Replace("1 réservation(s) ajoutées", "1 réservation ajoutée")
                        .Replace("1 réservation(s)", "1 réservation")
                        .Replace("1 reservatie(s)", "1 reservatie")
                        .Replace("1 reservation(s)", "1 reservation")
                        .Replace("1 reservierung(en)", "1 reservierung")
                        .Replace("1 plaats(en)", "1 plaats")
                        .Replace("1 place(s)", "1 place")
                        .Replace("1 fahrt(en)", "1 fahrt")
                        .Replace("1 Platz(e)", "1 Platz");
                }

                // One pass of double-space removal: three spaces leave two, so text built with
                // wide gaps may still show extra spacing.
                return lText.Replace("  ", " ");
            }
            set => _message = value ?? string.Empty;
        }
    }
}
