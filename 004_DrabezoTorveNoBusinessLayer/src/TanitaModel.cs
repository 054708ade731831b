/*
 * Two plain data holders for the Tanita integration. MemberTest.TanitaPdf fills a TanitaModel with
 * the device string and member, adds the employee when one is given, and passes it to
 * TanitaClient.GetPdf. Its string properties start out empty rather than null, and EmployeeId
 * defaults to 1. TanitaInvalidModel holds member details, age and height, but no device string.
 */
using Drabezo.TorveNo.BusinessLayer.Integrations.Tanita;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class TanitaModel
    {
        public int MemberId { get; set; }
        public int EmployeeId { get; set; } = 1;
        public string EmployeeName { get; set; } = "";
        public string TanitaString { get; set; }
        public string FullName { get; set; } = "";
        public string FirstName { get; set; } = "";

        public string EmailAddress { get; set; } = "";

        public string LanguageId { get; set; } = "";
        public string ClubEmail { get; set; } = "";
    }
    public class TanitaInvalidModel
    {
        public int MemberId { get; set; }
        public string FullName { get; set; } = "";
        public string FirstName { get; set; } = "";
        public int Age { get; set; }
        public int Height { get; set; }

        public string EmailAddress { get; set; } = "";

        public string LanguageId { get; set; } = "";
        public string ClubEmail { get; set; } = "";
    }
}
