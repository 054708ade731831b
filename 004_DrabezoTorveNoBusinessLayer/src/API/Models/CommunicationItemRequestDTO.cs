/*
 * Names a communication item by type; its id is excluded from serialization.
 */
using System.Runtime.Serialization;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class CommunicationItemRequestDTO
    {
        [IgnoreDataMember]
        public int Id { get; set; }
        public int Type { get; set; }
    }
}
