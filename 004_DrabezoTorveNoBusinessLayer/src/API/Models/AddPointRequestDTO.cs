/*
 * Request carrying a points amount for a member whose id is skipped by serialization.
 */
using System.Runtime.Serialization;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class AddPointRequestDTO
    {
        [IgnoreDataMember]
        public int MemberId { get; set; }
        public int Points { get; set; }
    }
}
