using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The company's own bank account and SEPA mandate of a member, kept as JSON in
    /// STMEMBER.company_info, and its Peppol id.
    /// </summary>
    public class MemberCompanyAccountModel
    {
        public string Iban { get; set; }
        public string Bic { get; set; }
        public string MandateId { get; set; }
        /// <summary>
        /// Whether the mandate changed since the last collection (SEPA "SMNDA").
        /// </summary>
        public bool SMNDA { get; set; }
        /// <summary>
        /// The day the mandate was signed.
        /// </summary>
        public DateTime? Signature { get; set; }
        public string PeppolId { get; set; }
    }
}
