/*
 * Links a subscription id, member id and contract id with the contract content as a string.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class ContractSignedModel
    {
        public int subscriptionid { get; set; }
        public int memberid { get; set; }
        public int contractid { get; set; }
        public string contract { get; set; }
    }
}
