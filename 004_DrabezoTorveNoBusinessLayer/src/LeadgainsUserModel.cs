/*
 * Shapes a contact record for an external lead service, with lower-case property names kept as
 * written. Tags and custom fields start as empty lists, so a new model has lists rather than null,
 * and each custom field pairs a key with a text value.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class LeadgainsUserModel
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string email { get; set; }
        public string locationId { get; set; }
        public string phone { get; set; }
        public bool dnd { get; set; }
        public List<string> tags { get; set; } = new List<string>();
        public List<LeadgainsCustomField> customFields { get; set; } = new List<LeadgainsCustomField>();
        public string source { get; set; }
    }
    public class LeadgainsCustomField
    {
        public string key { get; set; }
        public string field_value { get; set; }
    }
}
