/*
 * Carries the contact details of one lead for an outgoing e-mail. Every string property starts as
 * empty rather than null, so readers can use it without a null check. Only BirthDate is nullable,
 * so an unknown date stays distinct from any real one.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.Interfaces
{
    /// <summary>
    /// Contact fields for an outgoing lead e-mail. All values may be empty.
    /// </summary>
    public sealed class LeadMailFields
    {
        public string FirstName { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Mobile { get; set; } = string.Empty;
        public string Telephone { get; set; } = string.Empty;
        public string Street { get; set; } = string.Empty;
        public string Zip { get; set; } = string.Empty;
        public string City { get; set; } = string.Empty;
        public string Language { get; set; } = string.Empty;
        public string Source { get; set; } = string.Empty;
        public string SubSource { get; set; } = string.Empty;
        public string Remarks { get; set; } = string.Empty;
        public DateTime? BirthDate { get; set; }
    }
}
