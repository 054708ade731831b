namespace Drabezo.TorveNo.BusinessLayer.API.Models.Common
{
    /// <summary>
    /// One e-mail address of a request, trimmed, with its validity; EmailAddresses holds a list of them.
    /// </summary>
    public class EmailAddress
    {
        private string _address;

        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value?.Trim();
                IsValid = ClubUtilities.IsValidEmail(_address ?? string.Empty);
            }
        }

        public bool IsValid { get; private set; }

        public static implicit operator string(EmailAddress emailAddress)
        {
            return emailAddress?.Address;
        }

        public static explicit operator EmailAddress(string email)
        {
            return new EmailAddress { Address = email };
        }

        public override string ToString()
        {
            return Address ?? string.Empty;
        }
    }
}
