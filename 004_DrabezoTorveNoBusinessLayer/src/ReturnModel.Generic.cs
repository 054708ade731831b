/*
 * Carries the outcome of a business operation whose created object is of type T: a return code, an
 * optional sub-code, the created id, the object itself and a user-facing message. The three
 * constructors differ only in how the message and code start out, and each sets the id to zero.
 * Message stores the raw text and rewrites it on each read, so callers see singular wording for
 * counts of one.
 */
using System;
using System.Text.RegularExpressions;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ReturnModel<T> where T : BusinessObject
    {
        public ReturnCodes ReturnCode { get; set; }
        public int IdCreated { get; set; }
        public int? SubReturnCode { get; set; }
        public T BusinessObjectCreated { get; set; }
        public Exception Exception { get; set; }

        private string _message = string.Empty;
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
        /// Takes only the exception's text and marks the result as Error; the Exception property
        /// stays null unless the caller assigns it.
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
                // The stored text is never changed. Each read rebuilds the output, first turning
                // Dutch 'per 1 <unit>' phrases into singular forms, e.g. 'per 1 dagen' is returned
                // as 'per dag'.
                string lText = (_message ?? string.Empty)
                    .Replace("per 1 uren", "per uur")
                    .Replace("per 1 dagen", "per dag")
                    .Replace("per 1 weken", "per week")
                    .Replace("per 1 maanden", "per maand");

                // The plural fixes run only when a 1 stands alone as a word, so '12 beurt(en)'
                // with no lone 1 is left as written.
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

                // Collapses double spaces in a single pass, so two spaces become one but four
                // become two.
                return lText.Replace("  ", " ");
            }
            set => _message = value ?? string.Empty;
        }
    }
}
