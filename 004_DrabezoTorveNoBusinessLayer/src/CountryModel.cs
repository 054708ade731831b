/*
 * Holds a country's code, dial prefix, flag URL and names, and returns the name for a language
 * code, falling back to the default CountryName.
 */
using Drabezo.TorveNo.BusinessLayer;

namespace Drabezo.TorveNo.BusinessLayer;

public class CountryModel
{
    public string? CountryName { get; set; }
    public string? CountryCode { get; set; }
    public string? PhonePrefix { get; set; }
    public string? FlagImageUrl { get; set; }

    public string? CountryNameEN { get; set; }
    public string? CountryNameFR { get; set; }
    public string? CountryNameNL { get; set; }
    public string? CountryNameDE { get; set; }

    public string? GetTranslationOfCountry(string language)
    {
        if(string.IsNullOrEmpty(language))
        {
            return CountryName;
        }
        // Case-insensitive: "gb" and "us" also map to English, and any other code such as "ES"
        // gives CountryName; a matched but unset name returns null.
        switch (language.ToUpper())
        {
            case "NL":
                return CountryNameNL;
            case "FR":
                return CountryNameFR;
            case "DE":
                return CountryNameDE;
            case "EN":
                return CountryNameEN;
            case "GB":
                return CountryNameEN;
            case "US":
                return CountryNameEN;
            default:
                return CountryName;

        }
    }
}
