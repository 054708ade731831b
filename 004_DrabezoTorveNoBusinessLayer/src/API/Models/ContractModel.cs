/*
 * Holds a token, contract and member ids, a from string and raw PDF bytes; token starts empty, not
 * null.
 */
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class ContractModel
    {
        public string token { get; set; } = "";
        public int id { get; set; }
        public int memberid { get; set; }
        public string from { get; set; }
        public byte[] pdf { get; set; }
    }
}
