/* On https://api.leadsbusiness.com/swagger/index.html  it contains the description of the full API
*/

namespace Drabezo.TorveNo.BusinessLayer.Integrations.LeadGains
{
    // ===== Responses =====

    public class LeadGainsResponse
    {
        /// <summary>
        /// Only the contact id is read from the response.
        /// </summary>
        public LeadGainsContactInfo Contact { get; set; }
    }

    public class LeadGainsContactInfo
    {
        public string Id { get; set; }
    }
}
