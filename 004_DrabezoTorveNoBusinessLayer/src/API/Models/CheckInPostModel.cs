/*
 * Request body for a check-in query: a token, a visit time window, paired filter and value lists,
 * and owner ids that default to an empty string.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class CheckInPostModel
    {
        public string Token { get; set; }
        public DateTime VisitFrom { get; set; }
        public DateTime VisitTo { get; set; }
        public List<string> Filters { get; set; }
        public List<string> Values { get; set; }
        public string OwnerIds { get; set; } = "";
    }
}
