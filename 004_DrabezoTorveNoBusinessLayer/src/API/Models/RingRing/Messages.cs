/*
 * Gives a list of Message objects its own type name, adding no members.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.RingRing
{
    public class Messages : List<Message>
    {
    }
}
