/*
 * Plain data holders for a phone number check result and for a number split into country, dial
 * code and national part.
 */
using Drabezo.TorveNo.BusinessLayer;

namespace Drabezo.TorveNo.BusinessLayer;
public class PhoneValidationModel
{
    public bool IsValid { get; set; }
    public string Message { get; set; } = string.Empty;
    public string Example { get; set; } = string.Empty;
    public string Cleaned { get; set; } = string.Empty;
}

public class PhoneNumberParts
{
    /// <summary>
    /// Defaults pair country code BE with dial code 32.
    /// </summary>
    public string CountryCode { get; set; } = "BE";
    public string DialCode { get; set; } = "32";
    public string NationalNumber { get; set; } = string.Empty;
    public string International { get; set; } = string.Empty;
}
