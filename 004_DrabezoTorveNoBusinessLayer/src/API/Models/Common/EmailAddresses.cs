/*
 * Wraps a set of email addresses, keeps a validity flag in step with them, and converts to and
 * from a semicolon-separated string. A custom JSON converter handles serialization.
 */
using System;
using System.Linq;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.Common
{
    [Newtonsoft.Json.JsonConverter(typeof(EmailAddressesJsonConverter))]
    public class EmailAddresses
    {
        private EmailAddress[] _items;


        public EmailAddress[] Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                // Only setting Items recomputes IsValid, so changing array elements in place
                // leaves the flag stale.
                Revalidate();
            }
        }

        public bool IsValid { get; private set; }

        private void Revalidate()
        {
            // Null Items stays invalid. An empty array is valid, because All is true when there
            // are no elements. If an exception is swallowed, the flag stays false.
            IsValid = false;
            if (Items != null)
            {
                try
                {
                    IsValid = Items.All(email => email.IsValid);
                }
                catch
                {
                }
            }
        }

        public static implicit operator string(EmailAddresses emailAddresses)
        {
            var arr = emailAddresses.Items;
            // Each address is followed by "; ", so two addresses give a trailing separator, and
            // null Items gives null.
            return arr == null
                ? null
                : arr.Aggregate(new StringBuilder(), (builder, e) => builder.AppendFormat("{0}; ", e), builder => builder.ToString());
        }

        public static explicit operator EmailAddresses(string emails)
        {
            EmailAddress[] items = null;

            // Blank input gives null Items and so an invalid result. Otherwise the string is split
            // on ';' and blank pieces, such as the trailing one, are dropped.
            if (string.IsNullOrWhiteSpace(emails) == false)
                items = emails
                    .Split(';')
                    .Where(s => string.IsNullOrWhiteSpace(s) == false)
                    .Select(s => (EmailAddress)s)
                    .ToArray();

            return new EmailAddresses
            {
                Items = items
            };
        }

        public override string ToString()
        {
            return string.Format("\"{0}\", valid: {1}", (string)this, IsValid);
        }
    }
}
