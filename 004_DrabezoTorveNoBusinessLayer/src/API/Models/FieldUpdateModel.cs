/*
 * Names one field with its type and new string value, plus an optional id and an optional date of
 * birth.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class FieldUpdateModel
    {
        public int? Id { get; set; }
        public int Type { get; set; }
        public string Field { get; set; }
        public string Value { get; set; }
        public DateTime? DOB { get; set; }
    }
}
