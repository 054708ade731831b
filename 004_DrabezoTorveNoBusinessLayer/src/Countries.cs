/*
 * Keeps a static country table and the phone-number helpers built on it. The table holds ISO
 * codes, dial prefixes, flag image URLs and names in four languages, and feeds dropdown lists that
 * can lift a chosen country and its neighbours to the top. A second table holds a regex and a
 * national-number length range per country, and it drives phone validation. The phone methods
 * share one pipeline: DigitsOnly and StripTrunkZero normalise input, FindByDialCode and
 * ForeignDialCode recognise an embedded dial code, ToInternationalNumber and SplitPhoneNumber
 * produce +dialcode form, and FormatPhoneNumber groups that form for display. A blank or unknown
 * country code falls back to Belgium, and a small map gives Peppol directory terms per country.
 */
using Drabezo.TorveNo.BusinessLayer.Integrations.Peppol;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Static class with no per-call state: the static initialisers fill the tables once and the
    /// methods shown here only read them, so each result depends only on its arguments. Country
    /// codes are compared case-insensitively in some places (FillByCountryCode, IsEuMember, the
    /// trunk-zero set, the Peppol map) and case-sensitively in others (GetAll, GetAllWithSeparator,
    /// the phone-pattern and neighbour tables), so upper-case ISO codes are the form that behaves
    /// the same everywhere.
    /// </summary>
    public static class Countries
    {
        /// <summary>
        /// Prefix for every flag URL in _countries. Each row appends a file name made of flag_, the
        /// lower-case ISO code and .svg, so this constant and those file names must change
        /// together.
        /// </summary>
        private const string BaseUrl = "https://flags.example/global-hub-cp/countries/flags/";

        /// <summary>Marker value for the disabled divider row returned by
        /// <see cref="GetAllWithSeparator"/>. UI dropdowns detect this value
        /// and show a divider line for the row instead of a flag + prefix.</summary>
        public const string SeparatorCode = "__SEP__";

        /// <summary>Adjacent countries that players / staff / instructors will
        /// realistically reference on top of their own country — shown first in
        /// country dropdowns so the most-used entries are easily found.</summary>
        private static readonly Dictionary<string, string[]> _neighborCountries =
            new Dictionary<string, string[]>
            {
                { "AD", new[] { "AD", "ES", "FR" } },
                { "AE", new[] { "AE", "OM", "SA" } },
                { "AF", new[] { "AF", "CN", "IR", "PK", "TJ", "TM", "UZ" } },
                { "AG", new[] { "AG" } },         // Antigua & Barbuda — island chain
                { "AL", new[] { "AL", "GR", "ME", "MK", "RS" } },
                { "AM", new[] { "AM", "AZ", "GE", "IR", "TR" } },
                { "AO", new[] { "AO", "CD", "CG", "NA", "ZM" } },
                { "AR", new[] { "AR", "BO", "BR", "CL", "PY", "UY" } },
                { "AT", new[] { "AT", "CH", "CZ", "DE", "HU", "IT", "LI", "SI", "SK" } },
                { "AU", new[] { "AU" } },         // Australia — island continent
                { "AZ", new[] { "AZ", "AM", "GE", "IR", "RU", "TR" } },
                { "BA", new[] { "BA", "HR", "ME", "RS" } },
                { "BB", new[] { "BB" } },         // Barbados — NANP island
                { "BD", new[] { "BD", "IN", "MM" } },
                { "BE", new[] { "BE", "DE", "FR", "LU", "NL" } },
                { "BF", new[] { "BF", "BJ", "CI", "GH", "ML", "NE", "TG" } },
                { "BG", new[] { "BG", "GR", "MK", "RO", "RS", "TR" } },
                { "BH", new[] { "BH", "SA" } },
                { "BI", new[] { "BI", "CD", "RW", "TZ" } },
                { "BJ", new[] { "BJ", "BF", "NE", "NG", "TG" } },
                { "BN", new[] { "BN", "MY" } },   // Brunei — Borneo with Sabah
                { "BO", new[] { "BO", "AR", "BR", "CL", "PE", "PY" } },
                { "BR", new[] { "BR", "AR", "BO", "CO", "GY", "PE", "PY", "SR", "UY", "VE" } },
                { "BS", new[] { "BS" } },         // Bahamas — NANP island
                { "BT", new[] { "BT", "CN", "IN" } },
                { "BW", new[] { "BW", "NA", "ZA", "ZM", "ZW" } },
                { "BY", new[] { "BY", "LT", "LV", "PL", "RU", "UA" } },
                { "BZ", new[] { "BZ", "GT", "MX" } },
                { "CA", new[] { "CA", "US" } },   // NANP
                { "CD", new[] { "CD", "AO", "BI", "CF", "CG", "RW", "SS", "TZ", "UG", "ZM" } },
                { "CF", new[] { "CF", "CD", "CM", "CG", "SD", "SS", "TD" } },
                { "CG", new[] { "CG", "AO", "CD", "CF", "CM", "GA" } },
                { "CH", new[] { "CH", "AT", "DE", "FR", "IT", "LI" } },
                { "CI", new[] { "CI", "BF", "GH", "GN", "LR", "ML" } },
                { "CL", new[] { "CL", "AR", "BO", "PE" } },
                { "CM", new[] { "CM", "CF", "CG", "GA", "GQ", "NG", "TD" } },
                { "CN", new[] { "CN", "AF", "BT", "IN", "KG", "KZ", "LA", "MM", "MN", "NP", "PK", "RU", "TJ", "VN" } },
                { "CO", new[] { "CO", "BR", "EC", "PA", "PE", "VE" } },
                { "CR", new[] { "CR", "NI", "PA" } },
                { "CU", new[] { "CU" } },         // Cuba — isolated island
                { "CV", new[] { "CV" } },         // Cabo Verde — island nation
                { "CY", new[] { "CY" } },         // Cyprus — island, partitioned
                { "CZ", new[] { "CZ", "AT", "DE", "PL", "SK" } },
                { "DE", new[] { "DE", "AT", "BE", "CH", "CZ", "DK", "FR", "LU", "NL", "PL" } },
                { "DJ", new[] { "DJ", "ER", "ET", "SO" } },
                { "DK", new[] { "DK", "DE" } },
                { "DM", new[] { "DM" } },         // Dominica — NANP island
                { "DO", new[] { "DO", "HT" } },
                { "DZ", new[] { "DZ", "LY", "MA", "ML", "MR", "NE", "TN" } },
                { "EC", new[] { "EC", "CO", "PE" } },
                { "EE", new[] { "EE", "LV", "RU" } },
                { "EG", new[] { "EG", "IL", "LY", "SD" } },
                { "ER", new[] { "ER", "DJ", "ET", "SD" } },
                { "ES", new[] { "ES", "AD", "FR", "GI", "MA", "PT" } },
                { "ET", new[] { "ET", "DJ", "ER", "KE", "SO", "SD", "SS" } },
                { "FI", new[] { "FI", "NO", "RU", "SE" } },
                { "FJ", new[] { "FJ" } },         // Fiji — Pacific islands
                { "FR", new[] { "FR", "AD", "BE", "CH", "DE", "IT", "LU", "MC", "ES" } },
                { "GA", new[] { "GA", "CM", "CG", "GQ" } },
                { "GB", new[] { "GB", "IE" } },
                { "GD", new[] { "GD" } },         // Grenada — NANP island
                { "GE", new[] { "GE", "AM", "AZ", "RU", "TR" } },
                { "GH", new[] { "GH", "BF", "CI", "TG" } },
                { "GM", new[] { "GM", "SN" } },
                { "GN", new[] { "GN", "CI", "GW", "LR", "ML", "SL", "SN" } },
                { "GQ", new[] { "GQ", "CM", "GA" } },
                { "GR", new[] { "GR", "AL", "BG", "MK", "TR" } },
                { "GT", new[] { "GT", "BZ", "HN", "MX", "SV" } },
                { "GW", new[] { "GW", "GN", "SN" } },
                { "GY", new[] { "GY", "BR", "SR", "VE" } },
                { "HN", new[] { "HN", "GT", "NI", "SV" } },
                { "HR", new[] { "HR", "BA", "HU", "SI", "RS" } },
                { "HT", new[] { "HT", "DO" } },
                { "HU", new[] { "HU", "AT", "HR", "RO", "RS", "SI", "SK", "UA" } },
                { "ID", new[] { "ID", "MY", "PG", "TL" } },
                { "IE", new[] { "IE", "GB" } },
                { "IL", new[] { "IL", "EG", "JO", "LB", "SY" } },
                { "IN", new[] { "IN", "BD", "BT", "CN", "MM", "NP", "PK" } },
                { "IQ", new[] { "IQ", "IR", "JO", "KW", "SA", "SY", "TR" } },
                { "IR", new[] { "IR", "AF", "AM", "AZ", "IQ", "PK", "TR", "TM" } },
                { "IS", new[] { "IS" } },         // Iceland — North Atlantic island
                { "IT", new[] { "IT", "AT", "CH", "FR", "SI", "SM", "VA" } },
                { "JM", new[] { "JM" } },         // Jamaica — Caribbean NANP island
                { "JO", new[] { "JO", "IQ", "IL", "SA", "SY" } },
                { "JP", new[] { "JP" } },         // Japan — archipelago, no land borders
                { "KE", new[] { "KE", "ET", "SO", "SS", "TZ", "UG" } },
                { "KG", new[] { "KG", "CN", "KZ", "TJ", "UZ" } },
                { "KH", new[] { "KH", "LA", "TH", "VN" } },
                { "KI", new[] { "KI" } },         // Kiribati — Pacific atolls
                { "KM", new[] { "KM" } },         // Comoros — Indian Ocean islands
                { "KN", new[] { "KN" } },         // Saint Kitts & Nevis — NANP islands
                { "KP", new[] { "KP", "CN", "KR", "RU" } },
                { "KR", new[] { "KR", "KP" } },
                { "KW", new[] { "KW", "IQ", "SA" } },
                { "KZ", new[] { "KZ", "CN", "KG", "RU", "TM", "UZ" } },
                { "LA", new[] { "LA", "CN", "KH", "MM", "TH", "VN" } },
                { "LB", new[] { "LB", "IL", "SY" } },
                { "LC", new[] { "LC" } },         // Saint Lucia — NANP island
                { "LI", new[] { "LI", "AT", "CH" } },
                { "LK", new[] { "LK", "IN" } },
                { "LR", new[] { "LR", "CI", "GN", "SL" } },
                { "LS", new[] { "LS", "ZA" } },
                { "LT", new[] { "LT", "BY", "LV", "PL", "RU" } },
                { "LU", new[] { "LU", "BE", "DE", "FR" } },
                { "LV", new[] { "LV", "BY", "EE", "LT", "RU" } },
                { "LY", new[] { "LY", "DZ", "EG", "NE", "SD", "TN" } },
                { "MA", new[] { "MA", "DZ", "ES" } },
                { "MC", new[] { "MC", "FR" } },
                { "MD", new[] { "MD", "RO", "UA" } },
                { "ME", new[] { "ME", "AL", "BA", "HR", "RS" } },
                { "MG", new[] { "MG" } },         // Madagascar — island nation
                { "MH", new[] { "MH" } },         // Marshall Islands — Pacific atolls
                { "MK", new[] { "MK", "AL", "BG", "GR", "RS" } },
                { "ML", new[] { "ML", "BF", "CI", "DZ", "GN", "MR", "NE", "SN" } },
                { "MM", new[] { "MM", "BD", "CN", "IN", "LA", "TH" } },
                { "MN", new[] { "MN", "CN", "RU" } },
                { "MR", new[] { "MR", "DZ", "ML", "SN" } },
                { "MT", new[] { "MT" } },         // Malta — island nation
                { "MU", new[] { "MU" } },         // Mauritius — island nation
                { "MV", new[] { "MV" } },         // Maldives — island nation
                { "MW", new[] { "MW", "MZ", "TZ", "ZM" } },
                { "MX", new[] { "MX", "BZ", "GT", "US" } },
                { "MY", new[] { "MY", "BN", "ID", "TH" } },
                { "MZ", new[] { "MZ", "MW", "SZ", "TZ", "ZA", "ZM", "ZW" } },
                { "NA", new[] { "NA", "AO", "BW", "ZA", "ZM" } },
                { "NE", new[] { "NE", "BF", "BJ", "DZ", "LY", "ML", "NG", "TD" } },
                { "NG", new[] { "NG", "BJ", "CM", "NE", "TD" } },
                { "NI", new[] { "NI", "CR", "HN" } },
                { "NL", new[] { "NL", "BE", "DE" } },
                { "NO", new[] { "NO", "FI", "RU", "SE" } },
                { "NP", new[] { "NP", "CN", "IN" } },
                { "NR", new[] { "NR" } },         // Nauru — Pacific atoll
                { "NZ", new[] { "NZ" } },         // New Zealand — island nation
                { "OM", new[] { "OM", "AE", "SA", "YE" } },
                { "PA", new[] { "PA", "CO", "CR" } },
                { "PE", new[] { "PE", "BO", "BR", "CL", "CO", "EC" } },
                { "PG", new[] { "PG", "ID" } },
                { "PH", new[] { "PH" } },         // Philippines — archipelago, no land borders
                { "PK", new[] { "PK", "AF", "CN", "IN", "IR" } },
                { "PL", new[] { "PL", "BY", "CZ", "DE", "LT", "RU", "SK", "UA" } },
                { "PT", new[] { "PT", "ES" } },
                { "PW", new[] { "PW" } },         // Palau — Pacific islands
                { "PY", new[] { "PY", "AR", "BO", "BR" } },
                { "QA", new[] { "QA", "SA" } },
                { "RO", new[] { "RO", "BG", "HU", "MD", "RS", "UA" } },
                { "RS", new[] { "RS", "AL", "BA", "BG", "HR", "HU", "ME", "MK", "RO" } },
                { "RU", new[] { "RU", "AZ", "BY", "CN", "EE", "FI", "GE", "KP", "KZ", "LT", "LV", "MN", "NO", "PL", "UA" } },
                { "RW", new[] { "RW", "BI", "CD", "TZ", "UG" } },
                { "SA", new[] { "SA", "AE", "IQ", "JO", "KW", "OM", "QA", "YE" } },
                { "SB", new[] { "SB" } },         // Solomon Islands — Pacific archipelago
                { "SC", new[] { "SC" } },         // Seychelles — Indian Ocean islands
                { "SD", new[] { "SD", "CF", "EG", "ER", "ET", "LY", "SS", "TD" } },
                { "SE", new[] { "SE", "FI", "NO" } },
                { "SG", new[] { "SG", "MY" } },
                { "SI", new[] { "SI", "AT", "HR", "HU", "IT" } },
                { "SK", new[] { "SK", "AT", "CZ", "HU", "PL", "UA" } },
                { "SL", new[] { "SL", "GN", "LR" } },
                { "SM", new[] { "SM", "IT" } },   // San Marino — enclave in Italy
                { "SN", new[] { "SN", "GM", "GN", "GW", "ML", "MR" } },
                { "SO", new[] { "SO", "DJ", "ET", "KE" } },
                { "SR", new[] { "SR", "BR", "GY" } },
                { "SS", new[] { "SS", "CD", "CF", "ET", "KE", "SD", "UG" } },
                { "ST", new[] { "ST" } },         // São Tomé & Príncipe — island pair
                { "SV", new[] { "SV", "GT", "HN" } },
                { "SY", new[] { "SY", "IQ", "IL", "JO", "LB", "TR" } },
                { "SZ", new[] { "SZ", "MZ", "ZA" } },
                { "TD", new[] { "TD", "CF", "CM", "LY", "NE", "NG", "SD" } },
                { "TG", new[] { "TG", "BF", "BJ", "GH" } },
                { "TH", new[] { "TH", "KH", "LA", "MM", "MY" } },
                { "TJ", new[] { "TJ", "AF", "CN", "KG", "UZ" } },
                { "TL", new[] { "TL", "ID" } },
                { "TM", new[] { "TM", "AF", "IR", "KZ", "UZ" } },
                { "TN", new[] { "TN", "DZ", "LY" } },
                { "TO", new[] { "TO" } },         // Tonga — Pacific archipelago
                { "TR", new[] { "TR", "AM", "AZ", "BG", "GE", "GR", "IQ", "IR", "SY" } },
                { "TT", new[] { "TT" } },         // Trinidad & Tobago — islands off Venezuela
                { "TV", new[] { "TV" } },         // Tuvalu — Pacific atoll nation
                { "TZ", new[] { "TZ", "BI", "CD", "KE", "MW", "MZ", "RW", "UG", "ZM" } },
                { "UA", new[] { "UA", "BY", "HU", "MD", "PL", "RO", "RU", "SK" } },
                { "UG", new[] { "UG", "CD", "KE", "RW", "SS", "TZ" } },
                { "US", new[] { "US", "CA", "MX" } },
                { "UY", new[] { "UY", "AR", "BR" } },
                { "UZ", new[] { "UZ", "AF", "KG", "KZ", "TJ", "TM" } },
                { "VA", new[] { "VA", "IT" } },   // Vatican — enclave in Rome
                { "VC", new[] { "VC" } },         // Saint Vincent & the Grenadines — NANP island
                { "VE", new[] { "VE", "BR", "CO", "GY" } },
                { "VN", new[] { "VN", "CN", "KH", "LA" } },
                { "VU", new[] { "VU" } },         // Vanuatu — Pacific islands
                { "WS", new[] { "WS" } },         // Samoa — Pacific islands
                { "YE", new[] { "YE", "OM", "SA" } },
                { "ZA", new[] { "ZA", "BW", "LS", "MZ", "NA", "SZ", "ZW" } },
                { "ZM", new[] { "ZM", "AO", "BW", "CD", "MW", "MZ", "NA", "TZ", "ZW" } },
                { "ZW", new[] { "ZW", "BW", "MZ", "ZA", "ZM" } }
            };

        /// <summary>
        /// Master country table, ordered by English name. That is the order GetAll returns when no
        /// priority code is given, and the tie-break order FindByDialCode uses for shared prefixes.
        /// Dial prefixes keep their leading plus and are not unique: the Canadian, US and Caribbean
        /// rows all store just +1, and both Kazakhstan and Russia store +7. Dial-code lookups
        /// therefore rely on the preference rules in FindByDialCode. The field is not readonly, but
        /// no method in this class changes it.
        /// </summary>
        private static List<CountryModel> _countries = new List<CountryModel>
        {
            new CountryModel { CountryName = "Afghanistan", CountryCode = "AF", PhonePrefix = "+93", FlagImageUrl = BaseUrl + "flag_af.svg", CountryNameEN = "Afghanistan", CountryNameFR = "Afghanistan", CountryNameNL = "Afghanistan", CountryNameDE = "Afghanistan" },
            new CountryModel { CountryName = "Albania", CountryCode = "AL", PhonePrefix = "+355", FlagImageUrl = BaseUrl + "flag_al.svg", CountryNameEN = "Albania", CountryNameFR = "Albanie", CountryNameNL = "Albanië", CountryNameDE = "Albanien" },
            new CountryModel { CountryName = "Algeria", CountryCode = "DZ", PhonePrefix = "+213", FlagImageUrl = BaseUrl + "flag_dz.svg", CountryNameEN = "Algeria", CountryNameFR = "Algérie", CountryNameNL = "Algerije", CountryNameDE = "Algerien" },
            new CountryModel { CountryName = "Andorra", CountryCode = "AD", PhonePrefix = "+376", FlagImageUrl = BaseUrl + "flag_ad.svg", CountryNameEN = "Andorra", CountryNameFR = "Andorre", CountryNameNL = "Andorra", CountryNameDE = "Andorra" },
            new CountryModel { CountryName = "Angola", CountryCode = "AO", PhonePrefix = "+244", FlagImageUrl = BaseUrl + "flag_ao.svg", CountryNameEN = "Angola", CountryNameFR = "Angola", CountryNameNL = "Angola", CountryNameDE = "Angola" },
            new CountryModel { CountryName = "Antigua and Barbuda", CountryCode = "AG", PhonePrefix = "+1", FlagImageUrl = BaseUrl + "flag_ag.svg", CountryNameEN = "Antigua and Barbuda", CountryNameFR = "Antigua-et-Barbuda", CountryNameNL = "Antigua en Barbuda", CountryNameDE = "Antigua und Barbuda" },
            new CountryModel { CountryName = "Argentina", CountryCode = "AR", PhonePrefix = "+54", FlagImageUrl = BaseUrl + "flag_ar.svg", CountryNameEN = "Argentina", CountryNameFR = "Argentine", CountryNameNL = "Argentinië", CountryNameDE = "Argentinien" },
            new CountryModel { CountryName = "Armenia", CountryCode = "AM", PhonePrefix = "+374", FlagImageUrl = BaseUrl + "flag_am.svg", CountryNameEN = "Armenia", CountryNameFR = "Arménie", CountryNameNL = "Armenië", CountryNameDE = "Armenien" },
            new CountryModel { CountryName = "Australia", CountryCode = "AU", PhonePrefix = "+61", FlagImageUrl = BaseUrl + "flag_au.svg", CountryNameEN = "Australia", CountryNameFR = "Australie", CountryNameNL = "Australië", CountryNameDE = "Australien" },
            new CountryModel { CountryName = "Austria", CountryCode = "AT", PhonePrefix = "+43", FlagImageUrl = BaseUrl + "flag_at.svg", CountryNameEN = "Austria", CountryNameFR = "Autriche", CountryNameNL = "Oostenrijk", CountryNameDE = "Österreich" },
            new CountryModel { CountryName = "Azerbaijan", CountryCode = "AZ", PhonePrefix = "+994", FlagImageUrl = BaseUrl + "flag_az.svg", CountryNameEN = "Azerbaijan", CountryNameFR = "Azerbaïdjan", CountryNameNL = "Azerbeidzjan", CountryNameDE = "Aserbaidschan" },
            new CountryModel { CountryName = "Bahamas", CountryCode = "BS", PhonePrefix = "+1", FlagImageUrl = BaseUrl + "flag_bs.svg", CountryNameEN = "Bahamas", CountryNameFR = "Bahamas", CountryNameNL = "Bahama's", CountryNameDE = "Bahamas" },
            new CountryModel { CountryName = "Bahrain", CountryCode = "BH", PhonePrefix = "+973", FlagImageUrl = BaseUrl + "flag_bh.svg", CountryNameEN = "Bahrain", CountryNameFR = "Bahreïn", CountryNameNL = "Bahrein", CountryNameDE = "Bahrain" },
            new CountryModel { CountryName = "Bangladesh", CountryCode = "BD", PhonePrefix = "+880", FlagImageUrl = BaseUrl + "flag_bd.svg", CountryNameEN = "Bangladesh", CountryNameFR = "Bangladesh", CountryNameNL = "Bangladesh", CountryNameDE = "Bangladesch" },
            new CountryModel { CountryName = "Barbados", CountryCode = "BB", PhonePrefix = "+1", FlagImageUrl = BaseUrl + "flag_bb.svg", CountryNameEN = "Barbados", CountryNameFR = "Barbade", CountryNameNL = "Barbados", CountryNameDE = "Barbados" },
            new CountryModel { CountryName = "Belarus", CountryCode = "BY", PhonePrefix = "+375", FlagImageUrl = BaseUrl + "flag_by.svg", CountryNameEN = "Belarus", CountryNameFR = "Biélorussie", CountryNameNL = "Wit-Rusland", CountryNameDE = "Weißrussland" },
            new CountryModel { CountryName = "Belgium", CountryCode = "BE", PhonePrefix = "+32", FlagImageUrl = BaseUrl + "flag_be.svg", CountryNameEN = "Belgium", CountryNameFR = "Belgique", CountryNameNL = "België", CountryNameDE = "Belgien" },
            new CountryModel { CountryName = "Belize", CountryCode = "BZ", PhonePrefix = "+501", FlagImageUrl = BaseUrl + "flag_bz.svg", CountryNameEN = "Belize", CountryNameFR = "Belize", CountryNameNL = "Belize", CountryNameDE = "Belize" },
            new CountryModel { CountryName = "Benin", CountryCode = "BJ", PhonePrefix = "+229", FlagImageUrl = BaseUrl + "flag_bj.svg", CountryNameEN = "Benin", CountryNameFR = "Bénin", CountryNameNL = "Benin", CountryNameDE = "Benin" },
            new CountryModel { CountryName = "Bhutan", CountryCode = "BT", PhonePrefix = "+975", FlagImageUrl = BaseUrl + "flag_bt.svg", CountryNameEN = "Bhutan", CountryNameFR = "Bhoutan", CountryNameNL = "Bhutan", CountryNameDE = "Bhutan" },
            new CountryModel { CountryName = "Bolivia", CountryCode = "BO", PhonePrefix = "+591", FlagImageUrl = BaseUrl + "flag_bo.svg", CountryNameEN = "Bolivia", CountryNameFR = "Bolivie", CountryNameNL = "Bolivia", CountryNameDE = "Bolivien" },
            new CountryModel { CountryName = "Bosnia and Herzegovina", CountryCode = "BA", PhonePrefix = "+387", FlagImageUrl = BaseUrl + "flag_ba.svg", CountryNameEN = "Bosnia and Herzegovina", CountryNameFR = "Bosnie-Herzégovine", CountryNameNL = "Bosnië en Herzegovina", CountryNameDE = "Bosnien und Herzegowina" },
            new CountryModel { CountryName = "Botswana", CountryCode = "BW", PhonePrefix = "+267", FlagImageUrl = BaseUrl + "flag_bw.svg", CountryNameEN = "Botswana", CountryNameFR = "Botswana", CountryNameNL = "Botswana", CountryNameDE = "Botswana" },
            new CountryModel { CountryName = "Brazil", CountryCode = "BR", PhonePrefix = "+55", FlagImageUrl = BaseUrl + "flag_br.svg", CountryNameEN = "Brazil", CountryNameFR = "Brésil", CountryNameNL = "Brazilië", CountryNameDE = "Brasilien" },
            new CountryModel { CountryName = "Brunei", CountryCode = "BN", PhonePrefix = "+673", FlagImageUrl = BaseUrl + "flag_bn.svg", CountryNameEN = "Brunei", CountryNameFR = "Brunéi", CountryNameNL = "Brunei", CountryNameDE = "Brunei" },
            new CountryModel { CountryName = "Bulgaria", CountryCode = "BG", PhonePrefix = "+359", FlagImageUrl = BaseUrl + "flag_bg.svg", CountryNameEN = "Bulgaria", CountryNameFR = "Bulgarie", CountryNameNL = "Bulgarije", CountryNameDE = "Bulgarien" },
            new CountryModel { CountryName = "Burkina Faso", CountryCode = "BF", PhonePrefix = "+226", FlagImageUrl = BaseUrl + "flag_bf.svg", CountryNameEN = "Burkina Faso", CountryNameFR = "Burkina Faso", CountryNameNL = "Burkina Faso", CountryNameDE = "Burkina Faso" },
            new CountryModel { CountryName = "Burundi", CountryCode = "BI", PhonePrefix = "+257", FlagImageUrl = BaseUrl + "flag_bi.svg", CountryNameEN = "Burundi", CountryNameFR = "Burundi", CountryNameNL = "Burundi", CountryNameDE = "Burundi" },
            new CountryModel { CountryName = "Cabo Verde", CountryCode = "CV", PhonePrefix = "+238", FlagImageUrl = BaseUrl + "flag_cv.svg", CountryNameEN = "Cabo Verde", CountryNameFR = "Cap-Vert", CountryNameNL = "Kaapverdië", CountryNameDE = "Kap Verde" },
            new CountryModel { CountryName = "Cambodia", CountryCode = "KH", PhonePrefix = "+855", FlagImageUrl = BaseUrl + "flag_kh.svg", CountryNameEN = "Cambodia", CountryNameFR = "Cambodge", CountryNameNL = "Cambodja", CountryNameDE = "Kambodscha" },
            new CountryModel { CountryName = "Cameroon", CountryCode = "CM", PhonePrefix = "+237", FlagImageUrl = BaseUrl + "flag_cm.svg", CountryNameEN = "Cameroon", CountryNameFR = "Cameroun", CountryNameNL = "Kameroen", CountryNameDE = "Kamerun" },
            new CountryModel { CountryName = "Canada", CountryCode = "CA", PhonePrefix = "+1", FlagImageUrl = BaseUrl + "flag_ca.svg", CountryNameEN = "Canada", CountryNameFR = "Canada", CountryNameNL = "Canada", CountryNameDE = "Kanada" },
            new CountryModel { CountryName = "Central African Republic", CountryCode = "CF", PhonePrefix = "+236", FlagImageUrl = BaseUrl + "flag_cf.svg", CountryNameEN = "Central African Republic", CountryNameFR = "République centrafricaine", CountryNameNL = "Centraal-Afrikaanse Republiek", CountryNameDE = "Zentralafrikanische Republik" },
            new CountryModel { CountryName = "Chad", CountryCode = "TD", PhonePrefix = "+235", FlagImageUrl = BaseUrl + "flag_td.svg", CountryNameEN = "Chad", CountryNameFR = "Tchad", CountryNameNL = "Tsjaad", CountryNameDE = "Tschad" },
            new CountryModel { CountryName = "Chile", CountryCode = "CL", PhonePrefix = "+56", FlagImageUrl = BaseUrl + "flag_cl.svg", CountryNameEN = "Chile", CountryNameFR = "Chili", CountryNameNL = "Chili", CountryNameDE = "Chile" },
            new CountryModel { CountryName = "China", CountryCode = "CN", PhonePrefix = "+86", FlagImageUrl = BaseUrl + "flag_cn.svg", CountryNameEN = "China", CountryNameFR = "Chine", CountryNameNL = "China", CountryNameDE = "China" },
            new CountryModel { CountryName = "Colombia", CountryCode = "CO", PhonePrefix = "+57", FlagImageUrl = BaseUrl + "flag_co.svg", CountryNameEN = "Colombia", CountryNameFR = "Colombie", CountryNameNL = "Colombia", CountryNameDE = "Kolumbien" },
            new CountryModel { CountryName = "Comoros", CountryCode = "KM", PhonePrefix = "+269", FlagImageUrl = BaseUrl + "flag_km.svg", CountryNameEN = "Comoros", CountryNameFR = "Comores", CountryNameNL = "Comoren", CountryNameDE = "Komoren" },
            new CountryModel { CountryName = "Congo (Congo-Brazzaville)", CountryCode = "CG", PhonePrefix = "+242", FlagImageUrl = BaseUrl + "flag_cg.svg", CountryNameEN = "Congo (Congo-Brazzaville)", CountryNameFR = "Congo (Congo-Brazzaville)", CountryNameNL = "Congo (Congo-Brazzaville)", CountryNameDE = "Kongo (Kongo-Brazzaville)" },
            new CountryModel { CountryName = "Congo (DRC)", CountryCode = "CD", PhonePrefix = "+243", FlagImageUrl = BaseUrl + "flag_cd.svg", CountryNameEN = "Congo (DRC)", CountryNameFR = "Congo (RDC)", CountryNameNL = "Congo (DRC)", CountryNameDE = "Kongo (DRK)" },
            new CountryModel { CountryName = "Costa Rica", CountryCode = "CR", PhonePrefix = "+506", FlagImageUrl = BaseUrl + "flag_cr.svg", CountryNameEN = "Costa Rica", CountryNameFR = "Costa Rica", CountryNameNL = "Costa Rica", CountryNameDE = "Costa Rica" },
            new CountryModel { CountryName = "Croatia", CountryCode = "HR", PhonePrefix = "+385", FlagImageUrl = BaseUrl + "flag_hr.svg", CountryNameEN = "Croatia", CountryNameFR = "Croatie", CountryNameNL = "Kroatië", CountryNameDE = "Kroatien" },
            new CountryModel { CountryName = "Cuba", CountryCode = "CU", PhonePrefix = "+53", FlagImageUrl = BaseUrl + "flag_cu.svg", CountryNameEN = "Cuba", CountryNameFR = "Cuba", CountryNameNL = "Cuba", CountryNameDE = "Kuba" },
            new CountryModel { CountryName = "Cyprus", CountryCode = "CY", PhonePrefix = "+357", FlagImageUrl = BaseUrl + "flag_cy.svg", CountryNameEN = "Cyprus", CountryNameFR = "Chypre", CountryNameNL = "Cyprus", CountryNameDE = "Zypern" },
            new CountryModel { CountryName = "Czech Republic", CountryCode = "CZ", PhonePrefix = "+420", FlagImageUrl = BaseUrl + "flag_cz.svg", CountryNameEN = "Czech Republic", CountryNameFR = "République tchèque", CountryNameNL = "Tsjechië", CountryNameDE = "Tschechien" },
            new CountryModel { CountryName = "Denmark", CountryCode = "DK", PhonePrefix = "+45", FlagImageUrl = BaseUrl + "flag_dk.svg", CountryNameEN = "Denmark", CountryNameFR = "Danemark", CountryNameNL = "Denemarken", CountryNameDE = "Dänemark" },
            new CountryModel { CountryName = "Djibouti", CountryCode = "DJ", PhonePrefix = "+253", FlagImageUrl = BaseUrl + "flag_dj.svg", CountryNameEN = "Djibouti", CountryNameFR = "Djibouti", CountryNameNL = "Djibouti", CountryNameDE = "Dschibuti" },
            new CountryModel { CountryName = "Dominica", CountryCode = "DM", PhonePrefix = "+1", FlagImageUrl = BaseUrl + "flag_dm.svg", CountryNameEN = "Dominica", CountryNameFR = "Dominique", CountryNameNL = "Dominica", CountryNameDE = "Dominica" },
            new CountryModel { CountryName = "Dominican Republic", CountryCode = "DO", PhonePrefix = "+1", FlagImageUrl = BaseUrl + "flag_do.svg", CountryNameEN = "Dominican Republic", CountryNameFR = "République dominicaine", CountryNameNL = "Dominicaanse Republiek", CountryNameDE = "Dominikanische Republik" },
            new CountryModel { CountryName = "Ecuador", CountryCode = "EC", PhonePrefix = "+593", FlagImageUrl = BaseUrl + "flag_ec.svg", CountryNameEN = "Ecuador", CountryNameFR = "Équateur", CountryNameNL = "Ecuador", CountryNameDE = "Ecuador" },
            new CountryModel { CountryName = "Egypt", CountryCode = "EG", PhonePrefix = "+20", FlagImageUrl = BaseUrl + "flag_eg.svg", CountryNameEN = "Egypt", CountryNameFR = "Égypte", CountryNameNL = "Egypte", CountryNameDE = "Ägypten" },
            new CountryModel { CountryName = "El Salvador", CountryCode = "SV", PhonePrefix = "+503", FlagImageUrl = BaseUrl + "flag_sv.svg", CountryNameEN = "El Salvador", CountryNameFR = "El Salvador", CountryNameNL = "El Salvador", CountryNameDE = "El Salvador" },
            new CountryModel { CountryName = "Equatorial Guinea", CountryCode = "GQ", PhonePrefix = "+240", FlagImageUrl = BaseUrl + "flag_gq.svg", CountryNameEN = "Equatorial Guinea", CountryNameFR = "Guinée équatoriale", CountryNameNL = "Equatoriaal-Guinea", CountryNameDE = "Äquatorialguinea" },
            new CountryModel { CountryName = "Eritrea", CountryCode = "ER", PhonePrefix = "+291", FlagImageUrl = BaseUrl + "flag_er.svg", CountryNameEN = "Eritrea", CountryNameFR = "Érythrée", CountryNameNL = "Eritrea", CountryNameDE = "Eritrea" },
            new CountryModel { CountryName = "Estonia", CountryCode = "EE", PhonePrefix = "+372", FlagImageUrl = BaseUrl + "flag_ee.svg", CountryNameEN = "Estonia", CountryNameFR = "Estonie", CountryNameNL = "Estland", CountryNameDE = "Estland" },
            new CountryModel { CountryName = "Eswatini", CountryCode = "SZ", PhonePrefix = "+268", FlagImageUrl = BaseUrl + "flag_sz.svg", CountryNameEN = "Eswatini", CountryNameFR = "Eswatini", CountryNameNL = "Eswatini", CountryNameDE = "Eswatini" },
            new CountryModel { CountryName = "Ethiopia", CountryCode = "ET", PhonePrefix = "+251", FlagImageUrl = BaseUrl + "flag_et.svg", CountryNameEN = "Ethiopia", CountryNameFR = "Éthiopie", CountryNameNL = "Ethiopië", CountryNameDE = "Äthiopien" },
            new CountryModel { CountryName = "Fiji", CountryCode = "FJ", PhonePrefix = "+679", FlagImageUrl = BaseUrl + "flag_fj.svg", CountryNameEN = "Fiji", CountryNameFR = "Fidji", CountryNameNL = "Fiji", CountryNameDE = "Fidschi" },
            new CountryModel { CountryName = "Finland", CountryCode = "FI", PhonePrefix = "+358", FlagImageUrl = BaseUrl + "flag_fi.svg", CountryNameEN = "Finland", CountryNameFR = "Finlande", CountryNameNL = "Finland", CountryNameDE = "Finnland" },
            new CountryModel { CountryName = "France", CountryCode = "FR", PhonePrefix = "+33", FlagImageUrl = BaseUrl + "flag_fr.svg", CountryNameEN = "France", CountryNameFR = "France", CountryNameNL = "Frankrijk", CountryNameDE = "Frankreich" },
            new CountryModel { CountryName = "Gabon", CountryCode = "GA", PhonePrefix = "+241", FlagImageUrl = BaseUrl + "flag_ga.svg", CountryNameEN = "Gabon", CountryNameFR = "Gabon", CountryNameNL = "Gabon", CountryNameDE = "Gabun" },
            new CountryModel { CountryName = "Gambia", CountryCode = "GM", PhonePrefix = "+220", FlagImageUrl = BaseUrl + "flag_gm.svg", CountryNameEN = "Gambia", CountryNameFR = "Gambie", CountryNameNL = "Gambia", CountryNameDE = "Gambia" },
            new CountryModel { CountryName = "Georgia", CountryCode = "GE", PhonePrefix = "+995", FlagImageUrl = BaseUrl + "flag_ge.svg", CountryNameEN = "Georgia", CountryNameFR = "Géorgie", CountryNameNL = "Georgië", CountryNameDE = "Georgien" },
            new CountryModel { CountryName = "Germany", CountryCode = "DE", PhonePrefix = "+49", FlagImageUrl = BaseUrl + "flag_de.svg", CountryNameEN = "Germany", CountryNameFR = "Allemagne", CountryNameNL = "Duitsland", CountryNameDE = "Deutschland" },
            new CountryModel { CountryName = "Ghana", CountryCode = "GH", PhonePrefix = "+233", FlagImageUrl = BaseUrl + "flag_gh.svg", CountryNameEN = "Ghana", CountryNameFR = "Ghana", CountryNameNL = "Ghana", CountryNameDE = "Ghana" },
            new CountryModel { CountryName = "Greece", CountryCode = "GR", PhonePrefix = "+30", FlagImageUrl = BaseUrl + "flag_gr.svg", CountryNameEN = "Greece", CountryNameFR = "Grèce", CountryNameNL = "Griekenland", CountryNameDE = "Griechenland" },
            new CountryModel { CountryName = "Grenada", CountryCode = "GD", PhonePrefix = "+1", FlagImageUrl = BaseUrl + "flag_gd.svg", CountryNameEN = "Grenada", CountryNameFR = "Grenade", CountryNameNL = "Grenada", CountryNameDE = "Grenada" },
            new CountryModel { CountryName = "Guatemala", CountryCode = "GT", PhonePrefix = "+502", FlagImageUrl = BaseUrl + "flag_gt.svg", CountryNameEN = "Guatemala", CountryNameFR = "Guatemala", CountryNameNL = "Guatemala", CountryNameDE = "Guatemala" },
            new CountryModel { CountryName = "Guinea", CountryCode = "GN", PhonePrefix = "+224", FlagImageUrl = BaseUrl + "flag_gn.svg", CountryNameEN = "Guinea", CountryNameFR = "Guinée", CountryNameNL = "Guinee", CountryNameDE = "Guinea" },
            new CountryModel { CountryName = "Guinea-Bissau", CountryCode = "GW", PhonePrefix = "+245", FlagImageUrl = BaseUrl + "flag_gw.svg", CountryNameEN = "Guinea-Bissau", CountryNameFR = "Guinée-Bissau", CountryNameNL = "Guinee-Bissau", CountryNameDE = "Guinea-Bissau" },
            new CountryModel { CountryName = "Guyana", CountryCode = "GY", PhonePrefix = "+592", FlagImageUrl = BaseUrl + "flag_gy.svg", CountryNameEN = "Guyana", CountryNameFR = "Guyana", CountryNameNL = "Guyana", CountryNameDE = "Guyana" },
            new CountryModel { CountryName = "Haiti", CountryCode = "HT", PhonePrefix = "+509", FlagImageUrl = BaseUrl + "flag_ht.svg", CountryNameEN = "Haiti", CountryNameFR = "Haïti", CountryNameNL = "Haïti", CountryNameDE = "Haiti" },
            new CountryModel { CountryName = "Honduras", CountryCode = "HN", PhonePrefix = "+504", FlagImageUrl = BaseUrl + "flag_hn.svg", CountryNameEN = "Honduras", CountryNameFR = "Honduras", CountryNameNL = "Honduras", CountryNameDE = "Honduras" },
            new CountryModel { CountryName = "Hungary", CountryCode = "HU", PhonePrefix = "+36", FlagImageUrl = BaseUrl + "flag_hu.svg", CountryNameEN = "Hungary", CountryNameFR = "Hongrie", CountryNameNL = "Hongarije", CountryNameDE = "Ungarn" },
            new CountryModel { CountryName = "Iceland", CountryCode = "IS", PhonePrefix = "+354", FlagImageUrl = BaseUrl + "flag_is.svg", CountryNameEN = "Iceland", CountryNameFR = "Islande", CountryNameNL = "IJsland", CountryNameDE = "Island" },
            new CountryModel { CountryName = "India", CountryCode = "IN", PhonePrefix = "+91", FlagImageUrl = BaseUrl + "flag_in.svg", CountryNameEN = "India", CountryNameFR = "Inde", CountryNameNL = "India", CountryNameDE = "Indien" },
            new CountryModel { CountryName = "Indonesia", CountryCode = "ID", PhonePrefix = "+62", FlagImageUrl = BaseUrl + "flag_id.svg", CountryNameEN = "Indonesia", CountryNameFR = "Indonésie", CountryNameNL = "Indonesië", CountryNameDE = "Indonesien" },
            new CountryModel { CountryName = "Iran", CountryCode = "IR", PhonePrefix = "+98", FlagImageUrl = BaseUrl + "flag_ir.svg", CountryNameEN = "Iran", CountryNameFR = "Iran", CountryNameNL = "Iran", CountryNameDE = "Iran" },
            new CountryModel { CountryName = "Iraq", CountryCode = "IQ", PhonePrefix = "+964", FlagImageUrl = BaseUrl + "flag_iq.svg", CountryNameEN = "Iraq", CountryNameFR = "Irak", CountryNameNL = "Irak", CountryNameDE = "Irak" },
            new CountryModel { CountryName = "Ireland", CountryCode = "IE", PhonePrefix = "+353", FlagImageUrl = BaseUrl + "flag_ie.svg", CountryNameEN = "Ireland", CountryNameFR = "Irlande", CountryNameNL = "Ierland", CountryNameDE = "Irland" },
            new CountryModel { CountryName = "Israel", CountryCode = "IL", PhonePrefix = "+972", FlagImageUrl = BaseUrl + "flag_il.svg", CountryNameEN = "Israel", CountryNameFR = "Israël", CountryNameNL = "Israël", CountryNameDE = "Israel" },
            new CountryModel { CountryName = "Italy", CountryCode = "IT", PhonePrefix = "+39", FlagImageUrl = BaseUrl + "flag_it.svg", CountryNameEN = "Italy", CountryNameFR = "Italie", CountryNameNL = "Italië", CountryNameDE = "Italien" },
            new CountryModel { CountryName = "Ivory Coast", CountryCode = "CI", PhonePrefix = "+225", FlagImageUrl = BaseUrl + "flag_ci.svg", CountryNameEN = "Ivory Coast", CountryNameFR = "Côte d'Ivoire", CountryNameNL = "Ivoorkust", CountryNameDE = "Elfenbeinküste" },
            new CountryModel { CountryName = "Jamaica", CountryCode = "JM", PhonePrefix = "+1", FlagImageUrl = BaseUrl + "flag_jm.svg", CountryNameEN = "Jamaica", CountryNameFR = "Jamaïque", CountryNameNL = "Jamaica", CountryNameDE = "Jamaika" },
            new CountryModel { CountryName = "Japan", CountryCode = "JP", PhonePrefix = "+81", FlagImageUrl = BaseUrl + "flag_jp.svg", CountryNameEN = "Japan", CountryNameFR = "Japon", CountryNameNL = "Japan", CountryNameDE = "Japan" },
            new CountryModel { CountryName = "Jordan", CountryCode = "JO", PhonePrefix = "+962", FlagImageUrl = BaseUrl + "flag_jo.svg", CountryNameEN = "Jordan", CountryNameFR = "Jordanie", CountryNameNL = "Jordanië", CountryNameDE = "Jordanien" },
            new CountryModel { CountryName = "Kazakhstan", CountryCode = "KZ", PhonePrefix = "+7", FlagImageUrl = BaseUrl + "flag_kz.svg", CountryNameEN = "Kazakhstan", CountryNameFR = "Kazakhstan", CountryNameNL = "Kazachstan", CountryNameDE = "Kasachstan" },
            new CountryModel { CountryName = "Kenya", CountryCode = "KE", PhonePrefix = "+254", FlagImageUrl = BaseUrl + "flag_ke.svg", CountryNameEN = "Kenya", CountryNameFR = "Kenya", CountryNameNL = "Kenia", CountryNameDE = "Kenia" },
            new CountryModel { CountryName = "Kiribati", CountryCode = "KI", PhonePrefix = "+686", FlagImageUrl = BaseUrl + "flag_ki.svg", CountryNameEN = "Kiribati", CountryNameFR = "Kiribati", CountryNameNL = "Kiribati", CountryNameDE = "Kiribati" },
            new CountryModel { CountryName = "Kosovo", CountryCode = "XK", PhonePrefix = "+383", FlagImageUrl = BaseUrl + "flag_xk.svg", CountryNameEN = "Kosovo", CountryNameFR = "Kosovo", CountryNameNL = "Kosovo", CountryNameDE = "Kosovo" },
            new CountryModel { CountryName = "Kuwait", CountryCode = "KW", PhonePrefix = "+965", FlagImageUrl = BaseUrl + "flag_kw.svg", CountryNameEN = "Kuwait", CountryNameFR = "Koweït", CountryNameNL = "Koeweit", CountryNameDE = "Kuwait" },
            new CountryModel { CountryName = "Kyrgyzstan", CountryCode = "KG", PhonePrefix = "+996", FlagImageUrl = BaseUrl + "flag_kg.svg", CountryNameEN = "Kyrgyzstan", CountryNameFR = "Kirghizistan", CountryNameNL = "Kirgizstan", CountryNameDE = "Kirgisistan" },
            new CountryModel { CountryName = "Laos", CountryCode = "LA", PhonePrefix = "+856", FlagImageUrl = BaseUrl + "flag_la.svg", CountryNameEN = "Laos", CountryNameFR = "Laos", CountryNameNL = "Laos", CountryNameDE = "Laos" },
            new CountryModel { CountryName = "Latvia", CountryCode = "LV", PhonePrefix = "+371", FlagImageUrl = BaseUrl + "flag_lv.svg", CountryNameEN = "Latvia", CountryNameFR = "Lettonie", CountryNameNL = "Letland", CountryNameDE = "Lettland" },
            new CountryModel { CountryName = "Lebanon", CountryCode = "LB", PhonePrefix = "+961", FlagImageUrl = BaseUrl + "flag_lb.svg", CountryNameEN = "Lebanon", CountryNameFR = "Liban", CountryNameNL = "Libanon", CountryNameDE = "Libanon" },
            new CountryModel { CountryName = "Lesotho", CountryCode = "LS", PhonePrefix = "+266", FlagImageUrl = BaseUrl + "flag_ls.svg", CountryNameEN = "Lesotho", CountryNameFR = "Lesotho", CountryNameNL = "Lesotho", CountryNameDE = "Lesotho" },
            new CountryModel { CountryName = "Liberia", CountryCode = "LR", PhonePrefix = "+231", FlagImageUrl = BaseUrl + "flag_lr.svg", CountryNameEN = "Liberia", CountryNameFR = "Libéria", CountryNameNL = "Liberia", CountryNameDE = "Liberia" },
            new CountryModel { CountryName = "Libya", CountryCode = "LY", PhonePrefix = "+218", FlagImageUrl = BaseUrl + "flag_ly.svg", CountryNameEN = "Libya", CountryNameFR = "Libye", CountryNameNL = "Libië", CountryNameDE = "Libyen" },
            new CountryModel { CountryName = "Liechtenstein", CountryCode = "LI", PhonePrefix = "+423", FlagImageUrl = BaseUrl + "flag_li.svg", CountryNameEN = "Liechtenstein", CountryNameFR = "Liechtenstein", CountryNameNL = "Liechtenstein", CountryNameDE = "Liechtenstein" },
            new CountryModel { CountryName = "Lithuania", CountryCode = "LT", PhonePrefix = "+370", FlagImageUrl = BaseUrl + "flag_lt.svg", CountryNameEN = "Lithuania", CountryNameFR = "Lituanie", CountryNameNL = "Litouwen", CountryNameDE = "Litauen" },
            new CountryModel { CountryName = "Luxembourg", CountryCode = "LU", PhonePrefix = "+352", FlagImageUrl = BaseUrl + "flag_lu.svg", CountryNameEN = "Luxembourg", CountryNameFR = "Luxembourg", CountryNameNL = "Luxemburg", CountryNameDE = "Luxemburg" },
            new CountryModel { CountryName = "Madagascar", CountryCode = "MG", PhonePrefix = "+261", FlagImageUrl = BaseUrl + "flag_mg.svg", CountryNameEN = "Madagascar", CountryNameFR = "Madagascar", CountryNameNL = "Madagaskar", CountryNameDE = "Madagaskar" },
            new CountryModel { CountryName = "Malawi", CountryCode = "MW", PhonePrefix = "+265", FlagImageUrl = BaseUrl + "flag_mw.svg", CountryNameEN = "Malawi", CountryNameFR = "Malawi", CountryNameNL = "Malawi", CountryNameDE = "Malawi" },
            new CountryModel { CountryName = "Malaysia", CountryCode = "MY", PhonePrefix = "+60", FlagImageUrl = BaseUrl + "flag_my.svg", CountryNameEN = "Malaysia", CountryNameFR = "Malaisie", CountryNameNL = "Maleisië", CountryNameDE = "Malaysia" },
            new CountryModel { CountryName = "Maldives", CountryCode = "MV", PhonePrefix = "+960", FlagImageUrl = BaseUrl + "flag_mv.svg", CountryNameEN = "Maldives", CountryNameFR = "Maldives", CountryNameNL = "Malediven", CountryNameDE = "Malediven" },
            new CountryModel { CountryName = "Mali", CountryCode = "ML", PhonePrefix = "+223", FlagImageUrl = BaseUrl + "flag_ml.svg", CountryNameEN = "Mali", CountryNameFR = "Mali", CountryNameNL = "Mali", CountryNameDE = "Mali" },
            new CountryModel { CountryName = "Malta", CountryCode = "MT", PhonePrefix = "+356", FlagImageUrl = BaseUrl + "flag_mt.svg", CountryNameEN = "Malta", CountryNameFR = "Malte", CountryNameNL = "Malta", CountryNameDE = "Malta" },
            new CountryModel { CountryName = "Marshall Islands", CountryCode = "MH", PhonePrefix = "+692", FlagImageUrl = BaseUrl + "flag_mh.svg", CountryNameEN = "Marshall Islands", CountryNameFR = "Îles Marshall", CountryNameNL = "Marshalleilanden", CountryNameDE = "Marshallinseln" },
            new CountryModel { CountryName = "Mauritania", CountryCode = "MR", PhonePrefix = "+222", FlagImageUrl = BaseUrl + "flag_mr.svg", CountryNameEN = "Mauritania", CountryNameFR = "Mauritanie", CountryNameNL = "Mauritanië", CountryNameDE = "Mauretanien" },
            new CountryModel { CountryName = "Mauritius", CountryCode = "MU", PhonePrefix = "+230", FlagImageUrl = BaseUrl + "flag_mu.svg", CountryNameEN = "Mauritius", CountryNameFR = "Maurice", CountryNameNL = "Mauritius", CountryNameDE = "Mauritius" },
            new CountryModel { CountryName = "Mexico", CountryCode = "MX", PhonePrefix = "+52", FlagImageUrl = BaseUrl + "flag_mx.svg", CountryNameEN = "Mexico", CountryNameFR = "Mexique", CountryNameNL = "Mexico", CountryNameDE = "Mexiko" },
            new CountryModel { CountryName = "Micronesia", CountryCode = "FM", PhonePrefix = "+691", FlagImageUrl = BaseUrl + "flag_fm.svg", CountryNameEN = "Micronesia", CountryNameFR = "Micronésie", CountryNameNL = "Micronesië", CountryNameDE = "Mikronesien" },
            new CountryModel { CountryName = "Moldova", CountryCode = "MD", PhonePrefix = "+373", FlagImageUrl = BaseUrl + "flag_md.svg", CountryNameEN = "Moldova", CountryNameFR = "Moldavie", CountryNameNL = "Moldavië", CountryNameDE = "Moldau" },
            new CountryModel { CountryName = "Monaco", CountryCode = "MC", PhonePrefix = "+377", FlagImageUrl = BaseUrl + "flag_mc.svg", CountryNameEN = "Monaco", CountryNameFR = "Monaco", CountryNameNL = "Monaco", CountryNameDE = "Monaco" },
            new CountryModel { CountryName = "Mongolia", CountryCode = "MN", PhonePrefix = "+976", FlagImageUrl = BaseUrl + "flag_mn.svg", CountryNameEN = "Mongolia", CountryNameFR = "Mongolie", CountryNameNL = "Mongolië", CountryNameDE = "Mongolei" },
            new CountryModel { CountryName = "Montenegro", CountryCode = "ME", PhonePrefix = "+382", FlagImageUrl = BaseUrl + "flag_me.svg", CountryNameEN = "Montenegro", CountryNameFR = "Monténégro", CountryNameNL = "Montenegro", CountryNameDE = "Montenegro" },
            new CountryModel { CountryName = "Morocco", CountryCode = "MA", PhonePrefix = "+212", FlagImageUrl = BaseUrl + "flag_ma.svg", CountryNameEN = "Morocco", CountryNameFR = "Maroc", CountryNameNL = "Marokko", CountryNameDE = "Marokko" },
            new CountryModel { CountryName = "Mozambique", CountryCode = "MZ", PhonePrefix = "+258", FlagImageUrl = BaseUrl + "flag_mz.svg", CountryNameEN = "Mozambique", CountryNameFR = "Mozambique", CountryNameNL = "Mozambique", CountryNameDE = "Mosambik" },
            new CountryModel { CountryName = "Myanmar", CountryCode = "MM", PhonePrefix = "+95", FlagImageUrl = BaseUrl + "flag_mm.svg", CountryNameEN = "Myanmar", CountryNameFR = "Myanmar", CountryNameNL = "Myanmar", CountryNameDE = "Myanmar" },
            new CountryModel { CountryName = "Namibia", CountryCode = "NA", PhonePrefix = "+264", FlagImageUrl = BaseUrl + "flag_na.svg", CountryNameEN = "Namibia", CountryNameFR = "Namibie", CountryNameNL = "Namibië", CountryNameDE = "Namibia" },
            new CountryModel { CountryName = "Nauru", CountryCode = "NR", PhonePrefix = "+674", FlagImageUrl = BaseUrl + "flag_nr.svg", CountryNameEN = "Nauru", CountryNameFR = "Nauru", CountryNameNL = "Nauru", CountryNameDE = "Nauru" },
            new CountryModel { CountryName = "Nepal", CountryCode = "NP", PhonePrefix = "+977", FlagImageUrl = BaseUrl + "flag_np.svg", CountryNameEN = "Nepal", CountryNameFR = "Népal", CountryNameNL = "Nepal", CountryNameDE = "Nepal" },
            new CountryModel { CountryName = "Netherlands", CountryCode = "NL", PhonePrefix = "+31", FlagImageUrl = BaseUrl + "flag_nl.svg", CountryNameEN = "Netherlands", CountryNameFR = "Pays-Bas", CountryNameNL = "Nederland", CountryNameDE = "Niederlande" },
            new CountryModel { CountryName = "New Zealand", CountryCode = "NZ", PhonePrefix = "+64", FlagImageUrl = BaseUrl + "flag_nz.svg", CountryNameEN = "New Zealand", CountryNameFR = "Nouvelle-Zélande", CountryNameNL = "Nieuw-Zeeland", CountryNameDE = "Neuseeland" },
            new CountryModel { CountryName = "Nicaragua", CountryCode = "NI", PhonePrefix = "+505", FlagImageUrl = BaseUrl + "flag_ni.svg", CountryNameEN = "Nicaragua", CountryNameFR = "Nicaragua", CountryNameNL = "Nicaragua", CountryNameDE = "Nicaragua" },
            new CountryModel { CountryName = "Niger", CountryCode = "NE", PhonePrefix = "+227", FlagImageUrl = BaseUrl + "flag_ne.svg", CountryNameEN = "Niger", CountryNameFR = "Niger", CountryNameNL = "Niger", CountryNameDE = "Niger" },
            new CountryModel { CountryName = "Nigeria", CountryCode = "NG", PhonePrefix = "+234", FlagImageUrl = BaseUrl + "flag_ng.svg", CountryNameEN = "Nigeria", CountryNameFR = "Nigéria", CountryNameNL = "Nigeria", CountryNameDE = "Nigeria" },
            new CountryModel { CountryName = "North Korea", CountryCode = "KP", PhonePrefix = "+850", FlagImageUrl = BaseUrl + "flag_kp.svg", CountryNameEN = "North Korea", CountryNameFR = "Corée du Nord", CountryNameNL = "Noord-Korea", CountryNameDE = "Nordkorea" },
            new CountryModel { CountryName = "North Macedonia", CountryCode = "MK", PhonePrefix = "+389", FlagImageUrl = BaseUrl + "flag_mk.svg", CountryNameEN = "North Macedonia", CountryNameFR = "Macédoine du Nord", CountryNameNL = "Noord-Macedonië", CountryNameDE = "Nordmazedonien" },
            new CountryModel { CountryName = "Norway", CountryCode = "NO", PhonePrefix = "+47", FlagImageUrl = BaseUrl + "flag_no.svg", CountryNameEN = "Norway", CountryNameFR = "Norvège", CountryNameNL = "Noorwegen", CountryNameDE = "Norwegen" },
            new CountryModel { CountryName = "Oman", CountryCode = "OM", PhonePrefix = "+968", FlagImageUrl = BaseUrl + "flag_om.svg", CountryNameEN = "Oman", CountryNameFR = "Oman", CountryNameNL = "Oman", CountryNameDE = "Oman" },
            new CountryModel { CountryName = "Pakistan", CountryCode = "PK", PhonePrefix = "+92", FlagImageUrl = BaseUrl + "flag_pk.svg", CountryNameEN = "Pakistan", CountryNameFR = "Pakistan", CountryNameNL = "Pakistan", CountryNameDE = "Pakistan" },
            new CountryModel { CountryName = "Palau", CountryCode = "PW", PhonePrefix = "+680", FlagImageUrl = BaseUrl + "flag_pw.svg", CountryNameEN = "Palau", CountryNameFR = "Palaos", CountryNameNL = "Palau", CountryNameDE = "Palau" },
            new CountryModel { CountryName = "Palestine", CountryCode = "PS", PhonePrefix = "+970", FlagImageUrl = BaseUrl + "flag_ps.svg", CountryNameEN = "Palestine", CountryNameFR = "Palestine", CountryNameNL = "Palestina", CountryNameDE = "Palästina" },
            new CountryModel { CountryName = "Panama", CountryCode = "PA", PhonePrefix = "+507", FlagImageUrl = BaseUrl + "flag_pa.svg", CountryNameEN = "Panama", CountryNameFR = "Panama", CountryNameNL = "Panama", CountryNameDE = "Panama" },
            new CountryModel { CountryName = "Papua New Guinea", CountryCode = "PG", PhonePrefix = "+675", FlagImageUrl = BaseUrl + "flag_pg.svg", CountryNameEN = "Papua New Guinea", CountryNameFR = "Papouasie-Nouvelle-Guinée", CountryNameNL = "Papoea-Nieuw-Guinea", CountryNameDE = "Papua-Neuguinea" },
            new CountryModel { CountryName = "Paraguay", CountryCode = "PY", PhonePrefix = "+595", FlagImageUrl = BaseUrl + "flag_py.svg", CountryNameEN = "Paraguay", CountryNameFR = "Paraguay", CountryNameNL = "Paraguay", CountryNameDE = "Paraguay" },
            new CountryModel { CountryName = "Peru", CountryCode = "PE", PhonePrefix = "+51", FlagImageUrl = BaseUrl + "flag_pe.svg", CountryNameEN = "Peru", CountryNameFR = "Pérou", CountryNameNL = "Peru", CountryNameDE = "Peru" },
            new CountryModel { CountryName = "Philippines", CountryCode = "PH", PhonePrefix = "+63", FlagImageUrl = BaseUrl + "flag_ph.svg", CountryNameEN = "Philippines", CountryNameFR = "Philippines", CountryNameNL = "Filipijnen", CountryNameDE = "Philippinen" },
            new CountryModel { CountryName = "Poland", CountryCode = "PL", PhonePrefix = "+48", FlagImageUrl = BaseUrl + "flag_pl.svg", CountryNameEN = "Poland", CountryNameFR = "Pologne", CountryNameNL = "Polen", CountryNameDE = "Polen" },
            new CountryModel { CountryName = "Portugal", CountryCode = "PT", PhonePrefix = "+351", FlagImageUrl = BaseUrl + "flag_pt.svg", CountryNameEN = "Portugal", CountryNameFR = "Portugal", CountryNameNL = "Portugal", CountryNameDE = "Portugal" },
            new CountryModel { CountryName = "Qatar", CountryCode = "QA", PhonePrefix = "+974", FlagImageUrl = BaseUrl + "flag_qa.svg", CountryNameEN = "Qatar", CountryNameFR = "Qatar", CountryNameNL = "Qatar", CountryNameDE = "Katar" },
            new CountryModel { CountryName = "Romania", CountryCode = "RO", PhonePrefix = "+40", FlagImageUrl = BaseUrl + "flag_ro.svg", CountryNameEN = "Romania", CountryNameFR = "Roumanie", CountryNameNL = "Roemenië", CountryNameDE = "Rumänien" },
            new CountryModel { CountryName = "Russia", CountryCode = "RU", PhonePrefix = "+7", FlagImageUrl = BaseUrl + "flag_ru.svg", CountryNameEN = "Russia", CountryNameFR = "Russie", CountryNameNL = "Rusland", CountryNameDE = "Russland" },
            new CountryModel { CountryName = "Rwanda", CountryCode = "RW", PhonePrefix = "+250", FlagImageUrl = BaseUrl + "flag_rw.svg", CountryNameEN = "Rwanda", CountryNameFR = "Rwanda", CountryNameNL = "Rwanda", CountryNameDE = "Ruanda" },
            new CountryModel { CountryName = "Saint Kitts and Nevis", CountryCode = "KN", PhonePrefix = "+1", FlagImageUrl = BaseUrl + "flag_kn.svg", CountryNameEN = "Saint Kitts and Nevis", CountryNameFR = "Saint-Kitts-et-Nevis", CountryNameNL = "Saint Kitts en Nevis", CountryNameDE = "St. Kitts und Nevis" },
            new CountryModel { CountryName = "Saint Lucia", CountryCode = "LC", PhonePrefix = "+1", FlagImageUrl = BaseUrl + "flag_lc.svg", CountryNameEN = "Saint Lucia", CountryNameFR = "Sainte-Lucie", CountryNameNL = "Saint Lucia", CountryNameDE = "St. Lucia" },
            new CountryModel { CountryName = "Saint Vincent and the Grenadines", CountryCode = "VC", PhonePrefix = "+1", FlagImageUrl = BaseUrl + "flag_vc.svg", CountryNameEN = "Saint Vincent and the Grenadines", CountryNameFR = "Saint-Vincent-et-les-Grenadines", CountryNameNL = "Saint Vincent en de Grenadines", CountryNameDE = "St. Vincent und die Grenadinen" },
            new CountryModel { CountryName = "Samoa", CountryCode = "WS", PhonePrefix = "+685", FlagImageUrl = BaseUrl + "flag_ws.svg", CountryNameEN = "Samoa", CountryNameFR = "Samoa", CountryNameNL = "Samoa", CountryNameDE = "Samoa" },
            new CountryModel { CountryName = "San Marino", CountryCode = "SM", PhonePrefix = "+378", FlagImageUrl = BaseUrl + "flag_sm.svg", CountryNameEN = "San Marino", CountryNameFR = "Saint-Marin", CountryNameNL = "San Marino", CountryNameDE = "San Marino" },
            new CountryModel { CountryName = "Sao Tome and Principe", CountryCode = "ST", PhonePrefix = "+239", FlagImageUrl = BaseUrl + "flag_st.svg", CountryNameEN = "Sao Tome and Principe", CountryNameFR = "Sao Tomé-et-Principe", CountryNameNL = "Sao Tomé en Principe", CountryNameDE = "São Tomé und Príncipe" },
            new CountryModel { CountryName = "Saudi Arabia", CountryCode = "SA", PhonePrefix = "+966", FlagImageUrl = BaseUrl + "flag_sa.svg", CountryNameEN = "Saudi Arabia", CountryNameFR = "Arabie saoudite", CountryNameNL = "Saoedi-Arabië", CountryNameDE = "Saudi-Arabien" },
            new CountryModel { CountryName = "Senegal", CountryCode = "SN", PhonePrefix = "+221", FlagImageUrl = BaseUrl + "flag_sn.svg", CountryNameEN = "Senegal", CountryNameFR = "Sénégal", CountryNameNL = "Senegal", CountryNameDE = "Senegal" },
            new CountryModel { CountryName = "Serbia", CountryCode = "RS", PhonePrefix = "+381", FlagImageUrl = BaseUrl + "flag_rs.svg", CountryNameEN = "Serbia", CountryNameFR = "Serbie", CountryNameNL = "Servië", CountryNameDE = "Serbien" },
            new CountryModel { CountryName = "Seychelles", CountryCode = "SC", PhonePrefix = "+248", FlagImageUrl = BaseUrl + "flag_sc.svg", CountryNameEN = "Seychelles", CountryNameFR = "Seychelles", CountryNameNL = "Seychellen", CountryNameDE = "Seychellen" },
            new CountryModel { CountryName = "Sierra Leone", CountryCode = "SL", PhonePrefix = "+232", FlagImageUrl = BaseUrl + "flag_sl.svg", CountryNameEN = "Sierra Leone", CountryNameFR = "Sierra Leone", CountryNameNL = "Sierra Leone", CountryNameDE = "Sierra Leone" },
            new CountryModel { CountryName = "Singapore", CountryCode = "SG", PhonePrefix = "+65", FlagImageUrl = BaseUrl + "flag_sg.svg", CountryNameEN = "Singapore", CountryNameFR = "Singapour", CountryNameNL = "Singapore", CountryNameDE = "Singapur" },
            new CountryModel { CountryName = "Slovakia", CountryCode = "SK", PhonePrefix = "+421", FlagImageUrl = BaseUrl + "flag_sk.svg", CountryNameEN = "Slovakia", CountryNameFR = "Slovaquie", CountryNameNL = "Slowakije", CountryNameDE = "Slowakei" },
            new CountryModel { CountryName = "Slovenia", CountryCode = "SI", PhonePrefix = "+386", FlagImageUrl = BaseUrl + "flag_si.svg", CountryNameEN = "Slovenia", CountryNameFR = "Slovénie", CountryNameNL = "Slovenië", CountryNameDE = "Slowenien" },
            new CountryModel { CountryName = "Solomon Islands", CountryCode = "SB", PhonePrefix = "+677", FlagImageUrl = BaseUrl + "flag_sb.svg", CountryNameEN = "Solomon Islands", CountryNameFR = "Îles Salomon", CountryNameNL = "Salomonseilanden", CountryNameDE = "Salomonen" },
            new CountryModel { CountryName = "Somalia", CountryCode = "SO", PhonePrefix = "+252", FlagImageUrl = BaseUrl + "flag_so.svg", CountryNameEN = "Somalia", CountryNameFR = "Somalie", CountryNameNL = "Somalië", CountryNameDE = "Somalia" },
            new CountryModel { CountryName = "South Africa", CountryCode = "ZA", PhonePrefix = "+27", FlagImageUrl = BaseUrl + "flag_za.svg", CountryNameEN = "South Africa", CountryNameFR = "Afrique du Sud", CountryNameNL = "Zuid-Afrika", CountryNameDE = "Südafrika" },
            new CountryModel { CountryName = "South Korea", CountryCode = "KR", PhonePrefix = "+82", FlagImageUrl = BaseUrl + "flag_kr.svg", CountryNameEN = "South Korea", CountryNameFR = "Corée du Sud", CountryNameNL = "Zuid-Korea", CountryNameDE = "Südkorea" },
            new CountryModel { CountryName = "South Sudan", CountryCode = "SS", PhonePrefix = "+211", FlagImageUrl = BaseUrl + "flag_ss.svg", CountryNameEN = "South Sudan", CountryNameFR = "Soudan du Sud", CountryNameNL = "Zuid-Soedan", CountryNameDE = "Südsudan" },
            new CountryModel { CountryName = "Spain", CountryCode = "ES", PhonePrefix = "+34", FlagImageUrl = BaseUrl + "flag_es.svg", CountryNameEN = "Spain", CountryNameFR = "Espagne", CountryNameNL = "Spanje", CountryNameDE = "Spanien" },
            new CountryModel { CountryName = "Sri Lanka", CountryCode = "LK", PhonePrefix = "+94", FlagImageUrl = BaseUrl + "flag_lk.svg", CountryNameEN = "Sri Lanka", CountryNameFR = "Sri Lanka", CountryNameNL = "Sri Lanka", CountryNameDE = "Sri Lanka" },
            new CountryModel { CountryName = "Sudan", CountryCode = "SD", PhonePrefix = "+249", FlagImageUrl = BaseUrl + "flag_sd.svg", CountryNameEN = "Sudan", CountryNameFR = "Soudan", CountryNameNL = "Soedan", CountryNameDE = "Sudan" },
            new CountryModel { CountryName = "Suriname", CountryCode = "SR", PhonePrefix = "+597", FlagImageUrl = BaseUrl + "flag_sr.svg", CountryNameEN = "Suriname", CountryNameFR = "Suriname", CountryNameNL = "Suriname", CountryNameDE = "Surinam" },
            new CountryModel { CountryName = "Sweden", CountryCode = "SE", PhonePrefix = "+46", FlagImageUrl = BaseUrl + "flag_se.svg", CountryNameEN = "Sweden", CountryNameFR = "Suède", CountryNameNL = "Zweden", CountryNameDE = "Schweden" },
            new CountryModel { CountryName = "Switzerland", CountryCode = "CH", PhonePrefix = "+41", FlagImageUrl = BaseUrl + "flag_ch.svg", CountryNameEN = "Switzerland", CountryNameFR = "Suisse", CountryNameNL = "Zwitserland", CountryNameDE = "Schweiz" },
            new CountryModel { CountryName = "Syria", CountryCode = "SY", PhonePrefix = "+963", FlagImageUrl = BaseUrl + "flag_sy.svg", CountryNameEN = "Syria", CountryNameFR = "Syrie", CountryNameNL = "Syrië", CountryNameDE = "Syrien" },
            new CountryModel { CountryName = "Taiwan", CountryCode = "TW", PhonePrefix = "+886", FlagImageUrl = BaseUrl + "flag_tw.svg", CountryNameEN = "Taiwan", CountryNameFR = "Taïwan", CountryNameNL = "Taiwan", CountryNameDE = "Taiwan" },
            new CountryModel { CountryName = "Tajikistan", CountryCode = "TJ", PhonePrefix = "+992", FlagImageUrl = BaseUrl + "flag_tj.svg", CountryNameEN = "Tajikistan", CountryNameFR = "Tadjikistan", CountryNameNL = "Tadzjikistan", CountryNameDE = "Tadschikistan" },
            new CountryModel { CountryName = "Tanzania", CountryCode = "TZ", PhonePrefix = "+255", FlagImageUrl = BaseUrl + "flag_tz.svg", CountryNameEN = "Tanzania", CountryNameFR = "Tanzanie", CountryNameNL = "Tanzania", CountryNameDE = "Tansania" },
            new CountryModel { CountryName = "Thailand", CountryCode = "TH", PhonePrefix = "+66", FlagImageUrl = BaseUrl + "flag_th.svg", CountryNameEN = "Thailand", CountryNameFR = "Thaïlande", CountryNameNL = "Thailand", CountryNameDE = "Thailand" },
            new CountryModel { CountryName = "Timor-Leste", CountryCode = "TL", PhonePrefix = "+670", FlagImageUrl = BaseUrl + "flag_tl.svg", CountryNameEN = "Timor-Leste", CountryNameFR = "Timor oriental", CountryNameNL = "Oost-Timor", CountryNameDE = "Osttimor" },
            new CountryModel { CountryName = "Togo", CountryCode = "TG", PhonePrefix = "+228", FlagImageUrl = BaseUrl + "flag_tg.svg", CountryNameEN = "Togo", CountryNameFR = "Togo", CountryNameNL = "Togo", CountryNameDE = "Togo" },
            new CountryModel { CountryName = "Tonga", CountryCode = "TO", PhonePrefix = "+676", FlagImageUrl = BaseUrl + "flag_to.svg", CountryNameEN = "Tonga", CountryNameFR = "Tonga", CountryNameNL = "Tonga", CountryNameDE = "Tonga" },
            new CountryModel { CountryName = "Trinidad and Tobago", CountryCode = "TT", PhonePrefix = "+1", FlagImageUrl = BaseUrl + "flag_tt.svg", CountryNameEN = "Trinidad and Tobago", CountryNameFR = "Trinité-et-Tobago", CountryNameNL = "Trinidad en Tobago", CountryNameDE = "Trinidad und Tobago" },
            new CountryModel { CountryName = "Tunisia", CountryCode = "TN", PhonePrefix = "+216", FlagImageUrl = BaseUrl + "flag_tn.svg", CountryNameEN = "Tunisia", CountryNameFR = "Tunisie", CountryNameNL = "Tunesië", CountryNameDE = "Tunesien" },
            new CountryModel { CountryName = "Turkey", CountryCode = "TR", PhonePrefix = "+90", FlagImageUrl = BaseUrl + "flag_tr.svg", CountryNameEN = "Turkey", CountryNameFR = "Turquie", CountryNameNL = "Turkije", CountryNameDE = "Türkei" },
            new CountryModel { CountryName = "Turkmenistan", CountryCode = "TM", PhonePrefix = "+993", FlagImageUrl = BaseUrl + "flag_tm.svg", CountryNameEN = "Turkmenistan", CountryNameFR = "Turkménistan", CountryNameNL = "Turkmenistan", CountryNameDE = "Turkmenistan" },
            new CountryModel { CountryName = "Tuvalu", CountryCode = "TV", PhonePrefix = "+688", FlagImageUrl = BaseUrl + "flag_tv.svg", CountryNameEN = "Tuvalu", CountryNameFR = "Tuvalu", CountryNameNL = "Tuvalu", CountryNameDE = "Tuvalu" },
            new CountryModel { CountryName = "Uganda", CountryCode = "UG", PhonePrefix = "+256", FlagImageUrl = BaseUrl + "flag_ug.svg", CountryNameEN = "Uganda", CountryNameFR = "Ouganda", CountryNameNL = "Oeganda", CountryNameDE = "Uganda" },
            new CountryModel { CountryName = "Ukraine", CountryCode = "UA", PhonePrefix = "+380", FlagImageUrl = BaseUrl + "flag_ua.svg", CountryNameEN = "Ukraine", CountryNameFR = "Ukraine", CountryNameNL = "Oekraïne", CountryNameDE = "Ukraine" },
            new CountryModel { CountryName = "United Arab Emirates", CountryCode = "AE", PhonePrefix = "+971", FlagImageUrl = BaseUrl + "flag_ae.svg", CountryNameEN = "United Arab Emirates", CountryNameFR = "Émirats arabes unis", CountryNameNL = "Verenigde Arabische Emiraten", CountryNameDE = "Vereinigte Arabische Emirate" },
            new CountryModel { CountryName = "United Kingdom", CountryCode = "GB", PhonePrefix = "+44", FlagImageUrl = BaseUrl + "flag_gb.svg", CountryNameEN = "United Kingdom", CountryNameFR = "Royaume-Uni", CountryNameNL = "Verenigd Koninkrijk", CountryNameDE = "Vereinigtes Königreich" },
            new CountryModel { CountryName = "United States", CountryCode = "US", PhonePrefix = "+1", FlagImageUrl = BaseUrl + "flag_us.svg", CountryNameEN = "United States", CountryNameFR = "États-Unis", CountryNameNL = "Verenigde Staten", CountryNameDE = "Vereinigte Staaten" },
            new CountryModel { CountryName = "Uruguay", CountryCode = "UY", PhonePrefix = "+598", FlagImageUrl = BaseUrl + "flag_uy.svg", CountryNameEN = "Uruguay", CountryNameFR = "Uruguay", CountryNameNL = "Uruguay", CountryNameDE = "Uruguay" },
            new CountryModel { CountryName = "Uzbekistan", CountryCode = "UZ", PhonePrefix = "+998", FlagImageUrl = BaseUrl + "flag_uz.svg", CountryNameEN = "Uzbekistan", CountryNameFR = "Ouzbékistan", CountryNameNL = "Oezbekistan", CountryNameDE = "Usbekistan" },
            new CountryModel { CountryName = "Vanuatu", CountryCode = "VU", PhonePrefix = "+678", FlagImageUrl = BaseUrl + "flag_vu.svg", CountryNameEN = "Vanuatu", CountryNameFR = "Vanuatu", CountryNameNL = "Vanuatu", CountryNameDE = "Vanuatu" },
            new CountryModel { CountryName = "Vatican City", CountryCode = "VA", PhonePrefix = "+379", FlagImageUrl = BaseUrl + "flag_va.svg", CountryNameEN = "Vatican City", CountryNameFR = "Cité du Vatican", CountryNameNL = "Vaticaanstad", CountryNameDE = "Vatikanstadt" },
            new CountryModel { CountryName = "Venezuela", CountryCode = "VE", PhonePrefix = "+58", FlagImageUrl = BaseUrl + "flag_ve.svg", CountryNameEN = "Venezuela", CountryNameFR = "Venezuela", CountryNameNL = "Venezuela", CountryNameDE = "Venezuela" },
            new CountryModel { CountryName = "Vietnam", CountryCode = "VN", PhonePrefix = "+84", FlagImageUrl = BaseUrl + "flag_vn.svg", CountryNameEN = "Vietnam", CountryNameFR = "Vietnam", CountryNameNL = "Vietnam", CountryNameDE = "Vietnam" },
            new CountryModel { CountryName = "Yemen", CountryCode = "YE", PhonePrefix = "+967", FlagImageUrl = BaseUrl + "flag_ye.svg", CountryNameEN = "Yemen", CountryNameFR = "Yémen", CountryNameNL = "Jemen", CountryNameDE = "Jemen" },
            new CountryModel { CountryName = "Zambia", CountryCode = "ZM", PhonePrefix = "+260", FlagImageUrl = BaseUrl + "flag_zm.svg", CountryNameEN = "Zambia", CountryNameFR = "Zambie", CountryNameNL = "Zambia", CountryNameDE = "Sambia" },
            new CountryModel { CountryName = "Zimbabwe", CountryCode = "ZW", PhonePrefix = "+263", FlagImageUrl = BaseUrl + "flag_zw.svg", CountryNameEN = "Zimbabwe", CountryNameFR = "Zimbabwe", CountryNameNL = "Zimbabwe", CountryNameDE = "Simbabwe" },
        };

        /// <summary>
        /// Returns all countries. If <paramref name="priorityCountryCode"/> is provided,
        /// the matching country is placed at the very top and the list is sorted by
        /// Dutch name below it.
        /// </summary>
        public static IReadOnlyList<CountryModel> GetAll(string priorityCountryCode = null)
        {
            // Null, empty or whitespace input returns the static list instance itself, unsorted
            // and in its declared English-name order. The caller receives the live list typed as
            // read-only, not a copy, and with no separator row.
            if (string.IsNullOrWhiteSpace(priorityCountryCode))
                return _countries;

            // Booleans sort false before true, so OrderByDescending puts the one matching row
            // first, and ThenBy orders both that row and the rest by Dutch name. The match uses
            // ==, which is case-sensitive: GetAll("be") lifts no row, but still returns a new list
            // re-sorted by Dutch name. Example: GetAll("NL") gives the Nederland row, then
            // Afghanistan, Albanië, Algerije and so on.
            return _countries
                .OrderByDescending(c => c.CountryCode == priorityCountryCode)
                .ThenBy(c => c.CountryNameNL)
                .ToList();
        }

        /// <summary>
        /// Returns a list of countries with priority countries at the top,
        /// followed by a divider row (CountryCode == <see cref="SeparatorCode"/>)
        /// and then the remaining countries sorted alphabetically.
        /// </summary>
        /// <param name="priorityCodes">Country codes to show at the top (e.g. "BE", "NL", "DE")</param>
        public static List<CountryModel> GetAllWithSeparator(params string[] priorityCodes)
        {
            // Collects the requested codes and their neighbours in one set. A country that is
            // named twice, or that is both requested and someone's neighbour, still appears only
            // once. The set and the neighbour table use the default case-sensitive comparer, so
            // codes must be upper case to match. Passing null explicitly for priorityCodes makes
            // this constructor throw. A call with no arguments gives an empty set, no priority
            // rows and no separator.
            HashSet<string> allPriority = new HashSet<string>(priorityCodes);

            // Add adjacent countries as priority too
            foreach (string code in priorityCodes)
            {
                // Neighbour expansion goes one level deep: the neighbours of a requested code are
                // added, but not their neighbours in turn. Each neighbour array starts with the
                // country itself, and island nations list only themselves. A requested code with
                // no entry in the neighbour table, such as XK or TW, adds only itself, which the
                // constructor above already did.
                if (_neighborCountries.TryGetValue(code, out string[] neighbors))
                {
                    foreach (string neighbor in neighbors)
                    {
                        // HashSet.Add ignores codes already present. Overlapping lists, such as
                        // those of BE and NL, which share BE, DE and NL, therefore add no second
                        // copy.
                        allPriority.Add(neighbor);
                    }
                }
            }

            // Only codes that have a row in _countries produce entries, so a neighbour code with
            // no row, such as GI in the Spanish list, simply matches nothing. Example:
            // GetAllWithSeparator("BE") puts België, Duitsland, Frankrijk, Luxemburg and Nederland
            // at the top, in that Dutch-name order.
            var priorityCountries = _countries
                .Where(c => allPriority.Contains(c.CountryCode))
                .OrderBy(c => c.CountryNameNL)
                .ToList();

            // This is the exact complement of the priority filter, so each country appears exactly
            // once across the two sections. Each half is sorted by Dutch name on its own.
            var remainingCountries = _countries
                .Where(c => !allPriority.Contains(c.CountryCode))
                .OrderBy(c => c.CountryNameNL)
                .ToList();

            // A fresh list is built on each call, so adding or removing entries in it does not
            // touch _countries. The CountryModel objects inside it are the same instances held by
            // _countries, apart from the separator row.
            var combined = new List<CountryModel>();
            combined.AddRange(priorityCountries);

            // Only show the separator line when there's actually something above
            // it; otherwise the dropdown just shows an empty divider at the top.
            if (priorityCountries.Any())
            {
                // The separator row is built anew on each call. It carries the divider text in all
                // five name fields plus SeparatorCode, and leaves PhonePrefix and FlagImageUrl
                // unset. Consumers must therefore check CountryCode against SeparatorCode before
                // reading those fields. FillByCountryCode and the dial-code lookups never return
                // this row, because it is not in _countries.
                combined.Add(new CountryModel
                {
                    CountryName = "──────────",
                    CountryNameNL = "──────────",
                    CountryNameEN = "──────────",
                    CountryNameFR = "──────────",
                    CountryNameDE = "──────────",
                    CountryCode = SeparatorCode
                });
            }

            // With no matching priority row, the result is simply every country sorted by Dutch
            // name.
            combined.AddRange(remainingCountries);
            // The result count is the number of countries plus one when a priority row matched,
            // and exactly the number of countries otherwise.
            return combined;
        }


        /// <summary>
        /// Returns the shared table row for a code, matched after trimming and ignoring case, or
        /// null when the code is not in the table. DialCode, ToInternationalNumber and
        /// SplitPhoneNumber all resolve their country through this method, which is where their
        /// Belgian default comes from.
        /// </summary>
        public static CountryModel FillByCountryCode(string countryCode)
        {
            // Blank input means Belgium here, unlike FindByCountryCode, which returns null for
            // blank input. A blank code therefore never yields null, but an unknown non-blank code
            // does.
            if (string.IsNullOrWhiteSpace(countryCode))
                countryCode = "BE";

            // Example: " be " is trimmed to "be" and matches the BE row. "XX" matches nothing and
            // returns null, which the callers in this class turn into BE with ??.
            return _countries.FirstOrDefault(x => x.CountryCode.Equals(countryCode.Trim(), StringComparison.OrdinalIgnoreCase));
        }





        // Phone validation per country — validates the local phone INPUT (as typed in a phone field).
        // National number length per country code.
        // MinLength/MaxLength = national number length (excluding trunk prefix like 0 or 06).
        private static readonly Dictionary<string, (string Pattern, int MinLength, int MaxLength, string Example)> _phonePatterns = new Dictionary<string, (string, int, int, string)>
        {
            { "AF", ("^[7][0-9]{8}$", 9, 9, "+93701234567") },
            { "AL", ("^[6-9][0-9]{7,8}$", 8, 9, "+355681234567") },
            { "DZ", ("^[5-7][0-9]{8}$", 9, 9, "+213551234567") },
            { "AD", ("^[3-9][0-9]{5,8}$", 6, 9, "+376312345") },
            { "AO", ("^9[1-9][0-9]{7}$", 9, 9, "+244912345678") },
            { "AG", ("^268[2-9][0-9]{6}$", 10, 10, "+12682301234") },
            { "AR", ("^[1-9][0-9]{9,10}$", 10, 11, "+541112345678") },
            { "AM", ("^[4-9][0-9]{7}$", 8, 8, "+37477123456") },
            { "AU", ("^[2578][0-9]{8}$", 9, 9, "+61412345678") },
            { "AT", ("^[1-9][0-9]{3,12}$", 4, 13, "+43676123456") },
            { "AZ", ("^[457][0-9]{8}$", 9, 9, "+994501234567") },
            { "BS", ("^242[2-9][0-9]{6}$", 10, 10, "+12422301234") },
            { "BH", ("^[3-9][0-9]{7}$", 8, 8, "+97331234567") },
            { "BD", ("^1[3-9][0-9]{8}$", 10, 10, "+8801712345678") },
            { "BB", ("^246[2-9][0-9]{6}$", 10, 10, "+12462501234") },
            { "BY", ("^[2-9][0-9]{8}$", 9, 9, "+375291234567") },
            { "BE", ("^[1-9][0-9]{7,8}$", 8, 9, "+32471234567") },
            { "BZ", ("^[2-9][0-9]{6}$", 7, 7, "+5016221234") },
            { "BJ", ("^[4-9][0-9]{7}$", 8, 8, "+22997123456") },
            { "BT", ("^[1-9][0-9]{6,7}$", 7, 8, "+97517123456") },
            { "BO", ("^[67][0-9]{7}$", 8, 8, "+59171234567") },
            { "BA", ("^6[0-9]{7,8}$", 8, 9, "+38761234567") },
            { "BW", ("^7[0-9]{7}$", 8, 8, "+26771123456") },
            { "BR", ("^[1-9]{2}[9]?[0-9]{8}$", 10, 11, "+5511912345678") },
            { "BN", ("^[2-8][0-9]{6}$", 7, 7, "+6737123456") },
            { "BG", ("^[89][0-9]{8}$", 9, 9, "+359877123456") },
            { "BF", ("^[67][0-9]{7}$", 8, 8, "+22670123456") },
            { "BI", ("^[67][0-9]{7}$", 8, 8, "+25779123456") },
            { "CV", ("^[5-9][0-9]{6}$", 7, 7, "+2385912345") },
            { "KH", ("^[1-9][0-9]{7,8}$", 8, 9, "+85512345678") },
            { "CM", ("^[6-9][0-9]{8}$", 9, 9, "+237671234567") },
            { "CA", ("^[2-9][0-9]{9}$", 10, 10, "+14161234567") },
            { "CF", ("^7[0-9]{7}$", 8, 8, "+23675123456") },
            { "TD", ("^[6-9][0-9]{7}$", 8, 8, "+23563123456") },
            { "CL", ("^[2-9][0-9]{8}$", 9, 9, "+56912345678") },
            { "CN", ("^1[3-9][0-9]{9}$", 11, 11, "+8613812345678") },
            { "CO", ("^[1-9][0-9]{9}$", 10, 10, "+573001234567") },
            { "KM", ("^[3-9][0-9]{6}$", 7, 7, "+2693212345") },
            { "CG", ("^[0-9]{9}$", 9, 9, "+242051234567") },
            { "CD", ("^[0-9]{9}$", 9, 9, "+243812345678") },
            { "CR", ("^[2-9][0-9]{7}$", 8, 8, "+50683001234") },
            { "HR", ("^[1-9][0-9]{7,8}$", 8, 9, "+385912345678") },
            { "CU", ("^5[0-9]{7}$", 8, 8, "+5351234567") },
            { "CY", ("^[2-9][0-9]{7}$", 8, 8, "+35796123456") },
            { "CZ", ("^[1-9][0-9]{8}$", 9, 9, "+420601234567") },
            { "DK", ("^[2-9][0-9]{7}$", 8, 8, "+4520123456") },
            { "DJ", ("^[7][0-9]{7}$", 8, 8, "+25377123456") },
            { "DM", ("^767[2-9][0-9]{6}$", 10, 10, "+17672251234") },
            { "DO", ("^8(09|29|49)[0-9]{7}$", 10, 10, "+18092345678") },
            { "EC", ("^[2-9][0-9]{8}$", 9, 9, "+593991234567") },
            { "EG", ("^1[0-9]{9}$", 10, 10, "+201012345678") },
            { "SV", ("^[2-9][0-9]{7}$", 8, 8, "+50371234567") },
            { "GQ", ("^[2-9][0-9]{8}$", 9, 9, "+240222123456") },
            { "ER", ("^[17][0-9]{6}$", 7, 7, "+2917123456") },
            { "EE", ("^[3-9][0-9]{6,7}$", 7, 8, "+37251234567") },
            { "SZ", ("^[7][0-9]{7}$", 8, 8, "+26876123456") },
            { "ET", ("^9[0-9]{8}$", 9, 9, "+251912345678") },
            { "FJ", ("^[6-9][0-9]{6}$", 7, 7, "+6799123456") },
            { "FI", ("^[4-9][0-9]{8,9}$", 9, 10, "+358412345678") },
            { "FR", ("^[1-9][0-9]{8}$", 9, 9, "+33612345678") },
            { "GA", ("^[0-9]{8}$", 8, 8, "+24106123456") },
            { "GM", ("^[2-9][0-9]{6}$", 7, 7, "+2203012345") },
            { "GE", ("^5[0-9]{8}$", 9, 9, "+995551234567") },
            { "DE", ("^[1-9][0-9]{3,13}$", 4, 14, "+4915112345678") },
            { "GH", ("^[2-9][0-9]{8}$", 9, 9, "+233241234567") },
            { "GR", ("^[2-9][0-9]{9}$", 10, 10, "+306912345678") },
            { "GD", ("^473[2-9][0-9]{6}$", 10, 10, "+14734031234") },
            { "GT", ("^[2-9][0-9]{7}$", 8, 8, "+50231234567") },
            { "GN", ("^6[0-9]{8}$", 9, 9, "+224601234567") },
            { "GW", ("^[4-9][0-9]{6}$", 7, 7, "+2455512345") },
            { "GY", ("^[2-9][0-9]{6}$", 7, 7, "+5926012345") },
            { "HT", ("^[2-9][0-9]{7}$", 8, 8, "+50936123456") },
            { "HN", ("^[2-9][0-9]{7}$", 8, 8, "+50491234567") },
            { "HU", ("^[1-9][0-9]{7,8}$", 8, 9, "+36201234567") },
            { "IS", ("^[4-9][0-9]{6}$", 7, 7, "+3546121234") },
            { "IN", ("^[6-9][0-9]{9}$", 10, 10, "+919123456789") },
            { "ID", ("^8[0-9]{9,11}$", 10, 12, "+628123456789") },
            { "IR", ("^9[0-9]{9}$", 10, 10, "+989121234567") },
            { "IQ", ("^7[3-9][0-9]{8}$", 10, 10, "+9647901234567") },
            { "IE", ("^[1-9][0-9]{7,8}$", 8, 9, "+353831234567") },
            { "IL", ("^5[0-9]{8}$", 9, 9, "+972512345678") },
            { "IT", ("^[0-9]{6,12}$", 6, 12, "+393123456789") },
            { "CI", ("^[0-9]{10}$", 10, 10, "+2250701234567") },
            { "JM", ("^876[2-9][0-9]{6}$", 10, 10, "+18762301234") },
            { "JP", ("^[789]0[0-9]{8}$", 10, 10, "+819012345678") },
            { "JO", ("^7[789][0-9]{7}$", 9, 9, "+962791234567") },
            { "KZ", ("^[67][0-9]{9}$", 10, 10, "+77001234567") },
            { "KE", ("^7[0-9]{8}$", 9, 9, "+254712345678") },
            { "KI", ("^[2-9][0-9]{4,6}$", 5, 7, "+68672012") },
            { "XK", ("^[4][3-9][0-9]{6}$", 8, 8, "+38343123456") },
            { "KW", ("^[569][0-9]{7}$", 8, 8, "+96551234567") },
            { "KG", ("^[57][0-9]{8}$", 9, 9, "+996700123456") },
            { "LA", ("^[2][0-9]{9}$", 10, 10, "+85620123456789") },
            { "LV", ("^[2][0-9]{7}$", 8, 8, "+37121234567") },
            { "LB", ("^[37][0-9]{7}$", 8, 8, "+96171234567") },
            { "LS", ("^[5-8][0-9]{7}$", 8, 8, "+26658123456") },
            { "LR", ("^[4-9][0-9]{7}$", 8, 8, "+23177123456") },
            { "LY", ("^9[1-9][0-9]{7}$", 9, 9, "+218912345678") },
            { "LI", ("^[0-9]{7,9}$", 7, 9, "+4231234567") },
            { "LT", ("^6[0-9]{7}$", 8, 8, "+37061234567") },
            { "LU", ("^[2-9][0-9]{5,10}$", 6, 11, "+352621234567") },
            { "MG", ("^3[2-9][0-9]{7}$", 9, 9, "+261321234567") },
            { "MW", ("^[89][0-9]{8}$", 9, 9, "+265881234567") },
            { "MY", ("^1[0-9]{8,9}$", 9, 10, "+60123456789") },
            { "MV", ("^[79][0-9]{6}$", 7, 7, "+9607912345") },
            { "ML", ("^[567][0-9]{7}$", 8, 8, "+22375123456") },
            { "MT", ("^[79][0-9]{7}$", 8, 8, "+35679123456") },
            { "MH", ("^[2-9][0-9]{6}$", 7, 7, "+6922512345") },
            { "MR", ("^[2-4][0-9]{7}$", 8, 8, "+22222123456") },
            { "MU", ("^5[0-9]{7}$", 8, 8, "+23052123456") },
            { "MX", ("^[1-9][0-9]{9}$", 10, 10, "+525512345678") },
            { "FM", ("^[2-9][0-9]{6}$", 7, 7, "+6913201234") },
            { "MD", ("^[67][0-9]{7}$", 8, 8, "+37369123456") },
            { "MC", ("^[4-9][0-9]{7,8}$", 8, 9, "+37792123456") },
            { "MN", ("^[5-9][0-9]{7}$", 8, 8, "+97688112233") },
            { "ME", ("^[67][0-9]{7}$", 8, 8, "+38267123456") },
            { "MA", ("^[5-7][0-9]{8}$", 9, 9, "+212612345678") },
            { "MZ", ("^[84][0-9]{7}$", 8, 8, "+25884123456") },
            { "MM", ("^9[0-9]{8,9}$", 9, 10, "+959123456789") },
            { "NA", ("^[68][0-9]{7,8}$", 8, 9, "+264811234567") },
            { "NR", ("^[4-9][0-9]{6}$", 7, 7, "+6745551234") },
            { "NP", ("^9[78][0-9]{8}$", 10, 10, "+9779841234567") },
            { "NL", ("^[1-9][0-9]{8}$", 9, 9, "+31612345678") },
            { "NZ", ("^[2-9][0-9]{7,9}$", 8, 10, "+64211234567") },
            { "NI", ("^[2-8][0-9]{7}$", 8, 8, "+50583001234") },
            { "NE", ("^[7-9][0-9]{7}$", 8, 8, "+22793123456") },
            { "NG", ("^[789][0-9]{9}$", 10, 10, "+2348012345678") },
            { "KP", ("^[1-9][0-9]{8,9}$", 9, 10, "+850191234567") },
            { "MK", ("^7[0-9]{7}$", 8, 8, "+38971234567") },
            { "NO", ("^[4-9][0-9]{7}$", 8, 8, "+4741234567") },
            { "OM", ("^[79][0-9]{7}$", 8, 8, "+96891234567") },
            { "PK", ("^3[0-9]{9}$", 10, 10, "+923001234567") },
            { "PW", ("^[2-9][0-9]{6}$", 7, 7, "+6802451234") },
            { "PS", ("^[59][0-9]{8}$", 9, 9, "+970591234567") },
            { "PA", ("^[2-9][0-9]{7}$", 8, 8, "+50761234567") },
            { "PG", ("^[3-9][0-9]{6,7}$", 7, 8, "+67570001234") },
            { "PY", ("^9[61][0-9]{7}$", 9, 9, "+595961234567") },
            { "PE", ("^9[0-9]{8}$", 9, 9, "+51912345678") },
            { "PH", ("^9[0-9]{9}$", 10, 10, "+639171234567") },
            { "PL", ("^[4-9][0-9]{8}$", 9, 9, "+48512345678") },
            { "PT", ("^9[1-3679][0-9]{7}$", 9, 9, "+351912345678") },
            { "QA", ("^[3-7][0-9]{7}$", 8, 8, "+97433123456") },
            { "RO", ("^7[0-9]{8}$", 9, 9, "+40712345678") },
            { "RU", ("^9[0-9]{9}$", 10, 10, "+79161234567") },
            { "RW", ("^7[2-9][0-9]{7}$", 9, 9, "+250721234567") },
            { "KN", ("^869[45679][0-9]{6}$", 10, 10, "+18694651234") },
            { "LC", ("^758[2-9][0-9]{6}$", 10, 10, "+17582851234") },
            { "VC", ("^784[2-9][0-9]{6}$", 10, 10, "+17844301234") },
            { "WS", ("^[2-9][0-9]{4,6}$", 5, 7, "+68572123") },
            { "SM", ("^[0-9]{6,10}$", 6, 10, "+378612345") },
            { "ST", ("^9[0-9]{6}$", 7, 7, "+2399012345") },
            { "SA", ("^5[0-9]{8}$", 9, 9, "+966512345678") },
            { "SN", ("^[76][0-9]{8}$", 9, 9, "+221701234567") },
            { "RS", ("^6[0-9]{7,8}$", 8, 9, "+381641234567") },
            { "SC", ("^[2-9][0-9]{6}$", 7, 7, "+2482512345") },
            { "SL", ("^[2-9][0-9]{7}$", 8, 8, "+23276123456") },
            { "SG", ("^[689][0-9]{7}$", 8, 8, "+6591234567") },
            { "SK", ("^9[0-9]{8}$", 9, 9, "+421912345678") },
            { "SI", ("^[3-7][0-9]{7}$", 8, 8, "+38641234567") },
            { "SB", ("^[2-9][0-9]{4,6}$", 5, 7, "+67771234") },
            { "SO", ("^[67][0-9]{8}$", 9, 9, "+252612345678") },
            { "ZA", ("^[6-8][0-9]{8}$", 9, 9, "+27712345678") },
            { "KR", ("^1[0-9]{9}$", 10, 10, "+821012345678") },
            { "SS", ("^9[1-9][0-9]{7}$", 9, 9, "+211912345678") },
            { "ES", ("^[6-9][0-9]{8}$", 9, 9, "+34612345678") },
            { "LK", ("^7[0-9]{8}$", 9, 9, "+94712345678") },
            { "SD", ("^9[0-9]{8}$", 9, 9, "+249912345678") },
            { "SR", ("^[2-9][0-9]{5,6}$", 6, 7, "+5978561234") },
            { "SE", ("^[1-9][0-9]{6,9}$", 7, 10, "+46701234567") },
            { "CH", ("^7[5-9][0-9]{7}$", 9, 9, "+41791234567") },
            { "SY", ("^9[3-9][0-9]{7}$", 9, 9, "+963944123456") },
            { "TW", ("^9[0-9]{8}$", 9, 9, "+886912345678") },
            { "TJ", ("^[59][0-9]{8}$", 9, 9, "+992901234567") },
            { "TZ", ("^[67][0-9]{8}$", 9, 9, "+255712345678") },
            { "TH", ("^[689][0-9]{8}$", 9, 9, "+66812345678") },
            { "TL", ("^7[0-9]{7}$", 8, 8, "+67077123456") },
            { "TG", ("^[79][0-9]{7}$", 8, 8, "+22890123456") },
            { "TO", ("^[2-9][0-9]{4,6}$", 5, 7, "+67677123") },
            { "TT", ("^868[2-9][0-9]{6}$", 10, 10, "+18682681234") },
            { "TN", ("^[2-9][0-9]{7}$", 8, 8, "+21620123456") },
            { "TR", ("^5[0-9]{9}$", 10, 10, "+905301234567") },
            { "TM", ("^6[0-9]{7}$", 8, 8, "+99365123456") },
            { "TV", ("^[2-9][0-9]{4,5}$", 5, 6, "+68890123") },
            { "UG", ("^7[0-9]{8}$", 9, 9, "+256712345678") },
            { "UA", ("^[3-9][0-9]{8}$", 9, 9, "+380671234567") },
            { "AE", ("^5[024568][0-9]{7}$", 9, 9, "+971501234567") },
            { "GB", ("^7[0-9]{9}$", 10, 10, "+447912345678") },
            { "US", ("^[2-9][0-9]{9}$", 10, 10, "+12125551234") },
            { "UY", ("^9[0-9]{7}$", 8, 8, "+59891234567") },
            { "UZ", ("^[39][0-9]{8}$", 9, 9, "+998901234567") },
            { "VU", ("^[5-9][0-9]{6}$", 7, 7, "+67855123456") },
            { "VA", ("^[0-9]{6,11}$", 6, 11, "+3796698123456") },
            { "VE", ("^4[0-9]{9}$", 10, 10, "+584121234567") },
            { "VN", ("^[35789][0-9]{8}$", 9, 9, "+84912345678") },
            { "YE", ("^7[0-9]{8}$", 9, 9, "+967712345678") },
            { "ZM", ("^[79][0-9]{8}$", 9, 9, "+260961234567") },
            { "ZW", ("^7[1378][0-9]{7}$", 9, 9, "+263771234567") }
        };

        /// <summary>Fallback national-number length for countries without a phone pattern.</summary>
        private const int MaxNationalNumberLength = 10;

        /// <summary>
        /// Countries that keep the trunk-0 prefix when dialling internationally, so stripping
        /// the 0 would corrupt the number. Everywhere else the domestic trunk 0 is removed.
        /// </summary>
        private static readonly HashSet<string> _keepsTrunkZero =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "IT" };

        /// <summary>Dominant country per dial code where several share it - e.g. +1 is shared by the
        /// USA, Canada and several Caribbean states, so the USA is offered first.</summary>
        private static readonly Dictionary<string, string> _preferredCountryByDialCode =
            new Dictionary<string, string>(StringComparer.Ordinal)
            {
                { "1", "US" }, { "7", "RU" }, { "39", "IT" }, { "44", "GB" },
                { "47", "NO" }, { "61", "AU" }, { "64", "NZ" },
                { "212", "MA" }, { "262", "RE" }, { "590", "GP" }, { "599", "CW" }
            };

        /// <summary>Countries of the European Union (Greece under both GR and EL).</summary>
        private static readonly HashSet<string> _euMembers =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "AT", "BE", "BG", "CY", "CZ", "DE", "DK", "EE", "ES", "FI", "FR", "GR", "EL", "HR",
                "HU", "IE", "IT", "LT", "LU", "LV", "MT", "NL", "PL", "PT", "RO", "SE", "SI", "SK"
            };

        /// <summary>True when the country code is an European Union member state.</summary>
        public static bool IsEuMember(string aCountryCode)
        {
            // Trims and compares case-insensitively, so " be " and "be" both count as members.
            // Null, empty or whitespace input returns false before the set is read. The set is
            // separate from _countries, so a code can be a member here without a country row, as
            // with EL.
            return !string.IsNullOrWhiteSpace(aCountryCode) && _euMembers.Contains(aCountryCode.Trim());
        }

        // ----------------------------------------------------------------------------------------

        /// <summary>
        /// Validates a local phone number input against the rules for a specific country.
        /// Countries without a pattern fall back to a generic 7-15 digit check.
        /// </summary>
        /// <param name="phoneNumber">Phone number as typed by the user</param>
        /// <param name="countryCode">ISO country code (e.g. "BE", "NL", "DE")</param>
        /// <returns>PhoneValidationModel with IsValid and a user-friendly Message</returns>
        public static PhoneValidationModel ValidatePhoneNumber(string phoneNumber, string countryCode)
        {
            // Every return path sets both IsValid and Message. The checks run from cheapest to
            // most specific: empty input, non-digit characters, country lookup, trunk-zero
            // removal, length range, then the country regex.
            PhoneValidationModel validationResult = new PhoneValidationModel();

            // Remove spaces, dashes, parentheses and plus signs before validation.
            // Without this a number like "(09) 444-2345" or "047 12 34 56" would be rejected by
            // the regex even though it is obviously a valid input.
            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                validationResult.IsValid = false;
                validationResult.Message = "Phone number cannot be empty.";
                return validationResult;
            }

            // Only these five characters are removed. Dots, slashes and letters stay in and make
            // the digits-only check below fail. Example: "(09) 444-2345" becomes "094442345", and
            // "+32 471 23 45 67" becomes "32471234567". Once the plus is gone, an international
            // entry is judged as a national number with its dial code included, against the
            // country's length range.
            string cleaned = phoneNumber
                .Replace(" ", "")
                .Replace("-", "")
                .Replace("(", "")
                .Replace(")", "")
                .Replace("+", "");

            // Must be digits only after cleaning
            if (!System.Text.RegularExpressions.Regex.IsMatch(cleaned, @"^[0-9]+$"))
            {
                validationResult.IsValid = false;
                validationResult.Message = "Phone number must contain digits only.";
                return validationResult;
            }

            // The pattern table uses the default case-sensitive comparer, so a code such as "be",
            // or a null code, takes the generic fallback instead of the Belgian rules. The
            // fallback checks only the raw cleaned length and does not strip a trunk 0.
            if (!_phonePatterns.TryGetValue(countryCode ?? string.Empty, out var pattern))
            {
                // Default fallback: accept 7-15 digits for unknown country codes
                bool fallbackValid = System.Text.RegularExpressions.Regex.IsMatch(cleaned, @"^[0-9]{7,15}$");
                // Example: "0123456" (7 digits) passes the fallback and "012345" (6 digits) fails.
                // Any string of 16 or more digits fails too.
                validationResult.IsValid = fallbackValid;
                validationResult.Message = fallbackValid
                    ? "Valid phone number."
                    : "Please enter a valid phone number";
                return validationResult;
            }

            // The national-number lengths exclude the domestic trunk 0, so drop it first.
            cleaned = StripTrunkZero(cleaned, countryCode);

            // Length check against the country's national-number range
            if (cleaned.Length < pattern.MinLength)
            {
                // This fails before the regex runs, so the user gets a length message rather than
                // a generic one. A fixed-length country states the exact digit count, while a
                // variable range shows only the example. Example for Belgium (8 to 9 digits):
                // "047123" is stripped to "47123", which has 5 digits and is rejected here.
                validationResult.IsValid = false;
                validationResult.Message = pattern.MinLength == pattern.MaxLength
                    ? $"Phone number must be exactly {pattern.MinLength} digits. Example: {pattern.Example}"
                    : $"Please enter a valid phone number like: {pattern.Example}";
                return validationResult;
            }
            if (cleaned.Length > pattern.MaxLength)
            {
                // Example: the Dutch input "0031612345678" loses both leading zeros and becomes
                // "31612345678". That is 11 digits, above the Netherlands maximum of 9, so it is
                // rejected here even though a valid number follows the dial code.
                validationResult.IsValid = false;
                validationResult.Message = pattern.MinLength == pattern.MaxLength
                    ? $"Phone number must be exactly {pattern.MaxLength} digits. Example: {pattern.Example}"
                    : $"Please enter a valid phone number:  {pattern.Example}";
                return validationResult;
            }

            // Country-specific regex check (prefix only, number length handled above)
            bool isValid = System.Text.RegularExpressions.Regex.IsMatch(cleaned, pattern.Pattern);
            // Each regex also encodes the length, but length is already in range at this point, so
            // a failure here means the leading digits are not allowed. Example for Belgium: "0471
            // 23 45 67" becomes "471234567", 9 digits, and matches. Italy keeps its trunk 0, so
            // "06 1234 5678" is checked as "0612345678", 10 digits, against a pattern of 6 to 12
            // digits.
            validationResult.IsValid = isValid;
            validationResult.Message = isValid
                ? "Valid phone number."
                : "Please enter a valid phone number like: " + pattern.Example;
            return validationResult;
        }

        /// <summary>
        /// Returns the maximum national-number length for a country from _phonePatterns,
        /// falling back to MaxNationalNumberLength for countries without a pattern entry.
        /// </summary>
        private static int MaxNationalLength(string aCountryCode)
        {
            // ToInternationalNumber and SplitPhoneNumber use this as the threshold: a digit string
            // longer than this cannot be purely national and must contain a dial code. The lookup
            // is case-sensitive, and an unknown or null code gives 10. Example: BE gives 9, DE
            // gives 14 and XX gives 10.
            if (!_phonePatterns.TryGetValue(aCountryCode ?? string.Empty, out var lPattern))
                return MaxNationalNumberLength;
            return lPattern.MaxLength;
        }

        /// <summary>
        /// True when a digits-only number fits the national-number length rules of a
        /// specific country, so it can only be the portion after its dial code.
        /// </summary>
        private static bool FitsNationalLength(string aDigits, string aCountryCode)
        {
            // Only the digit count is checked, not the country regex. A remainder of the right
            // length with a leading digit the regex would refuse still counts as fitting. Example:
            // the GB remainder "7787610367" has 10 digits, inside GB's range of 10 to 10.
            if (_phonePatterns.TryGetValue(aCountryCode ?? string.Empty, out var lPattern))
                return aDigits.Length >= lPattern.MinLength && aDigits.Length <= lPattern.MaxLength;

            // Unknown country: accept a plain E.164-style national number.
            return aDigits.Length >= 6 && aDigits.Length <= MaxNationalNumberLength;
        }

        /// <summary>
        /// Finds the country whose dial code prefixes a digits-only number while the remainder fits
        /// that country's national-number length - e.g. "447787610367" → UK, "31612345678" → Netherlands.
        /// Single-digit dial codes such as +1 and +7 are never accepted here.
        /// </summary>
        private static CountryModel ForeignDialCode(string aDigits, string aPreferredCountryCode)
        {
            // Reuses the longest-prefix search, with its preference for aPreferredCountryCode and
            // the shared-code map. The country tested here is therefore the same one
            // FindByDialCode reports.
            CountryModel lCandidate = FindByDialCode(aDigits, aPreferredCountryCode);
            // Digits that begin with no known dial code cannot be read as a foreign number.
            if (lCandidate is null)
                return null;

            // PhonePrefix holds the stored form with its plus, so trimming the plus gives exactly
            // the digits that were matched as a prefix.
            string lDial = lCandidate.PhonePrefix.TrimStart('+');
            // The only one-digit prefixes in the table are +1 and +7. A long national number that
            // happens to start with 1 or 7 is therefore never reread as North American, Russian or
            // Kazakh.
            if (lDial.Length < 2)
                return null;

            // The remainder after the dial code is measured as it is, without removing a trunk 0.
            // Example: "447787610367" gives GB and "7787610367" (10 digits, GB allows 10), so GB
            // is returned. "31612345678" gives NL and "612345678" (9 of 9). "4407787610367" leaves
            // 11 digits and returns null.
            string lNational = aDigits.Substring(lDial.Length);
            // A length mismatch returns null outright: no shorter dial code and no other country
            // is tried.
            return FitsNationalLength(lNational, lCandidate.CountryCode) ? lCandidate : null;
        }

        /// <summary>Looks up a country by its ISO code. Null when the code is unknown.</summary>
        private static CountryModel FindByCountryCode(string countryCode)
        {
            // FindByDialCode uses this to resolve preferred codes. Unlike FillByCountryCode it has
            // no Belgian default, so blank input gives null and no caller preference is applied.
            if (string.IsNullOrWhiteSpace(countryCode))
                return null;

            // Trims and ignores case like FillByCountryCode. A code in the shared-dial-code map
            // that has no row in _countries comes back null here.
            return _countries.FirstOrDefault(x => string.Equals(x.CountryCode, countryCode.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns the dial code (without the leading "+") for a country, e.g. "BE" → "32".
        /// Falls back to Belgium, matching FillByCountryCode.
        /// </summary>
        public static string DialCode(string countryCode)
        {
            // Blank input becomes Belgium inside FillByCountryCode, and an unknown code yields
            // null there, which ?? replaces with Belgium's +32. Example: "NL" gives "31", "XX"
            // gives "32", and "AG" gives "1", because the North American rows store only +1.
            CountryModel lCountry = FillByCountryCode(countryCode);
            string lPrefix = lCountry?.PhonePrefix ?? "+32";
            return lPrefix.TrimStart('+');
        }

        /// <summary>Returns only the 0-9 characters of a number (drops spaces, dashes, parentheses and "+").</summary>
        private static string DigitsOnly(string aValue)
        {
            // Null and empty input both give an empty string, so callers can test Length without a
            // separate null check.
            if (string.IsNullOrEmpty(aValue))
                return string.Empty;

            // The input length is used as capacity, since the output can never be longer than the
            // input.
            StringBuilder lBuilder = new StringBuilder(aValue.Length);
            foreach (char c in aValue)
            {
                // Keeps only ASCII digits. Letters, dots and other symbols are dropped silently
                // instead of raising an error, so "+32 (0)470-33.44.55" becomes "320470334455".
                if (c >= '0' && c <= '9')
                    lBuilder.Append(c);
            }
            return lBuilder.ToString();
        }

        /// <summary>
        /// Drops the leading trunk-code zeros of a national number (e.g. 0470 → 470). Countries
        /// listed in _keepsTrunkZero keep them though, since the 0 is part of those numbers.
        /// </summary>
        private static string StripTrunkZero(string aNational, string aCountryCode)
        {
            // Empty input is returned at once. The country check ignores case, and a null code
            // counts as empty and so gets stripped. TrimStart removes every leading zero, not just
            // one: "00470" becomes "470", and "0" becomes "", which callers treat as no number.
            // For Italy, "0612345678" is returned unchanged.
            if (aNational.Length == 0 || _keepsTrunkZero.Contains(aCountryCode ?? string.Empty))
                return aNational;
            return aNational.TrimStart('0');
        }

        /// <summary>
        /// Finds the country whose dial code is the longest prefix of the number's digits
        /// (longest match wins so +1268 resolves to Antigua, not just US).
        /// </summary>
        private static CountryModel FindByDialCode(string aDigits, string aPreferredCountryCode)
        {
            CountryModel lBest = null;
            // The best length starts at 0, so any non-empty dial code that prefixes the digits
            // beats the empty start.
            int lBestLength = 0;
            // Linear scan over the whole table. A candidate replaces the current best only when
            // its dial code is strictly longer, so among codes of equal length the first row in
            // English-name order wins. That is Antigua and Barbuda for 1 and Kazakhstan for 7,
            // before the preference steps below run.
            foreach (CountryModel lCandidate in _countries)
            {
                // A row with no prefix yields an empty dial code, whose length of 0 can never beat
                // the best length, so such a row can never match.
                string lDial = (lCandidate.PhonePrefix ?? string.Empty).TrimStart('+');
                // Example: for "35796123456", no one- or two-digit code in the table is a prefix,
                // and 357 (Cyprus) is the longest match. For "32470334455", only 32 (Belgium)
                // matches.
                if (lDial.Length > lBestLength && aDigits.StartsWith(lDial))
                {
                    lBest = lCandidate;
                    lBestLength = lDial.Length;
                }
            }

            // Digits that start with no known dial code return null. SplitPhoneNumber then keeps
            // the whole digit string and its fallback country.
            if (lBest is null)
                return null;

            // The winner's dial code without the plus, used by both preference checks below.
            string lBestDial = lBest.PhonePrefix.TrimStart('+');

            // Shared dial codes - the caller's own country wins whenever it uses the code.
            CountryModel lPreferred = FindByCountryCode(aPreferredCountryCode);
            // The caller's country overrides only when its own dial code equals the matched code
            // exactly. Example: with fallback CA, "14165551234" returns Canada. With fallback BE,
            // the same digits go on to the map below.
            if (lPreferred is not null && (lPreferred.PhonePrefix ?? string.Empty).TrimStart('+') == lBestDial)
                return lPreferred;

            // For a shared code with no matching caller country, the map names a default: 1 gives
            // US and 7 gives RU. If the mapped code had no row, ?? would keep the longest-match
            // winner. Because every North American row stores only +1, any +1 number that reaches
            // this point resolves to US whatever its area code.
            if (_preferredCountryByDialCode.TryGetValue(lBestDial, out string lPreferredCode))
                return FindByCountryCode(lPreferredCode) ?? lBest;

            return lBest;
        }

        /// <summary>
        /// Converts a number to international format (+ then country code then national number, no
        /// spaces), e.g. 0470 33 44 55 / "32 470 33 44 55" → +32470334455.
        /// </summary>
        public static string ToInternationalNumber(string aNumber, string aCountryCode)
        {
            // Null counts as empty, and trimming lets a plus that follows leading spaces still be
            // seen by the test below.
            string lTrimmed = (aNumber ?? string.Empty).Trim();
            // Digits come from the trimmed string, but the plus test needs the original
            // characters, because DigitsOnly drops the plus.
            string lDigits = DigitsOnly(lTrimmed);
            // Input with no digits at all, such as null or punctuation only, gives an empty string
            // rather than a lone plus.
            if (lDigits.Length == 0)
                return string.Empty;

            // Already in international format: keep it, ignoring the fallback country.
            if (lTrimmed.StartsWith("+"))
                return "+" + lDigits;

            // "00" is the international access code - same meaning as "+".
            if (lDigits.StartsWith("00"))
                return "+" + lDigits.Substring(2);

            // The country is resolved once, so a blank or unknown code becomes BE, and the trunk
            // rule, length limit and dial code below all use that same country.
            string lCountryCode = FillByCountryCode(aCountryCode)?.CountryCode ?? "BE";
            string lDialCode = DialCode(lCountryCode);

            // Trunk zeros are removed before the length test. With BE, "0470 33 44 55" becomes
            // "470334455", 9 digits, which is within Belgium's maximum, and the result is
            // +32470334455.
            string lNational = StripTrunkZero(lDigits, lCountryCode);

            // A foreign number typed into a national field - e.g. "442076588890" into a Belgian
            // landline prompt - opens with a different dial code instead of a trunk 0. Let that
            // prefix win, otherwise the country's own dial code would be prepended to a foreign number.
            if (lNational.Length > MaxNationalLength(lCountryCode))
            {
                // The country's own dial code is tested before foreign codes, so a local number
                // written with its dial code but no plus is not misread. Example with BE: "32 0470
                // 33 44 55" gives "320470334455", 12 digits and over 9. It starts with 32, so 32
                // is cut off and the remaining trunk 0 stripped, giving +32470334455.
                if (lNational.StartsWith(lDialCode))
                {
                    lNational = StripTrunkZero(lNational.Substring(lDialCode.Length), lCountryCode);
                }
                else if (ForeignDialCode(lNational, lCountryCode) is CountryModel lForeign)
                {
                    // The digits are returned as a foreign international number, without the
                    // fallback country's dial code. Example with BE: "442076588890" has 12 digits
                    // and does not start with 32. ForeignDialCode finds GB with a 10-digit
                    // remainder, giving +442076588890. When no foreign code fits, control falls
                    // through and the own dial code is put in front of the long digit string.
                    return "+" + lNational;
                }
            }

            // Reached when stripping empties the number, as with a lone "0", or with the own dial
            // code followed only by zeros.
            if (lNational.Length == 0)
                return string.Empty;

            // Example with NL: "06 12345678" becomes "612345678", giving +31612345678.
            return "+" + lDialCode + lNational;
        }

        /// <summary>
        /// Builds a readable international phone number, e.g. +32 470 33 44 55.
        /// Belgian and Dutch numbers keep their usual leading groups; the rest is grouped in pairs.
        /// </summary>
        public static string FormatPhoneNumber(string aNumber, string aCountryCode)
        {
            // The layout is derived only from the normalised string, so the same number typed in
            // any accepted way ends up with the same grouping.
            string lInternational = ToInternationalNumber(aNumber, aCountryCode);
            if (lInternational.Length == 0)
                return string.Empty;

            // Splits again with the same fallback to learn the country and dial code. Because
            // ToInternationalNumber always returns a leading plus, SplitPhoneNumber takes its
            // explicit-international path and looks up the dial code directly.
            PhoneNumberParts lParts = SplitPhoneNumber(lInternational, aCountryCode);
            string lNational = lParts.NationalNumber;
            if (lNational.Length == 0)
                return lInternational;

            // An unrecognised dial code leaves the fallback dial code in the parts, so the
            // international string is returned as it is.
            if (lParts.International != "+" + lParts.DialCode + lNational)
                return lInternational;

            // Leading digit groups that get their own gap before the pairs.
            List<int> lWidths = new List<int>();
            // Group widths depend on the country, the length and the first digit of the national
            // number, and anything else gets only pairs. Example: a 9-digit Belgian number that
            // does not start with 4, such as 123456789, gets no width and becomes +32 1 23 45 67
            // 89.
            if (lParts.CountryCode == "BE" && lNational.Length == 9 && lNational[0] == '4')
            {
                // One three-digit group, then the six remaining digits written as pairs.
                lWidths.Add(3);                                                             // mobile: 470 33 44 55
            }
            else if (lParts.CountryCode == "BE" && lNational.Length == 8 && "2349".IndexOf(lNational[0]) >= 0)
            {
                // Only first digits 2, 3, 4 and 9 get the one-digit area group. Other 8-digit
                // Belgian numbers take the generic grouping, so 51234567 becomes +32 51 23 45 67.
                lWidths.Add(1);                                                             // landline: 2 333 44 55
                lWidths.Add(3);
            }
            else if (lParts.CountryCode == "NL" && lNational.Length == 9 && lNational[0] == '6')
            {
                // Only a 9-digit Dutch number starting with 6 gets its own first group. Another
                // 9-digit Dutch number, such as 201234567, gets a single lead digit and pairs: +31
                // 2 01 23 45 67.
                lWidths.Add(1);                                                             // mobile: 6 12 34 56 78
            }

            // Output starts from the dial code in the split parts, which the consistency check
            // above has tied to lInternational.
            StringBuilder lFormatted = new StringBuilder("+" + lParts.DialCode);
            // Index of the next digit in lNational not yet written to the output.
            int lPosition = 0;
            foreach (int lWidth in lWidths)
            {
                // Stops before a group that would run past the end of the number, which keeps
                // Append within the string.
                if (lPosition + lWidth > lNational.Length)
                    break;
                lFormatted.Append(' ').Append(lNational, lPosition, lWidth);
                lPosition += lWidth;
            }

            // Whatever the width groups left is split into pairs. An odd remainder first gets a
            // single digit, so the rest divides evenly. Example: French "612345678" has no width
            // rule and 9 digits, giving +33 6 12 34 56 78, while UK "7787610367" gives +44 77 87
            // 61 03 67.
            string lRest = lNational.Substring(lPosition);
            int lLead = lRest.Length % 2;
            // The single lead digit is written only when the remainder has an odd length, and
            // lLead then makes the pair loop start one digit later.
            if (lLead > 0)
                lFormatted.Append(' ').Append(lRest, 0, 1);
            for (int i = lLead; i < lRest.Length; i += 2)
                lFormatted.Append(' ').Append(lRest, i, 2);

            return lFormatted.ToString();
        }

        /// <summary>
        /// Splits any phone number into dial code, ISO country code and national number.
        /// Foreign numbers ("+44 7787610367", "447787610367" or "004944567890") are detected by
        /// their embedded dial code and keep the matching country as a default. Numbers without
        /// one fall back to the country behind aFallbackCountryCode. International = "+" + DialCode + NationalNumber.
        /// </summary>
        public static PhoneNumberParts SplitPhoneNumber(string aNumber, string aFallbackCountryCode)
        {
            // Blank input becomes BE inside FillByCountryCode, and an unknown code becomes BE
            // through ??.
            string lFallbackCode = FillByCountryCode(aFallbackCountryCode)?.CountryCode ?? "BE";
            // CountryCode and DialCode start as the fallback's values and are replaced only when a
            // dial code is matched below.
            PhoneNumberParts lParts = new PhoneNumberParts { CountryCode = lFallbackCode, DialCode = DialCode(lFallbackCode) };

            string lTrimmed = (aNumber ?? string.Empty).Trim();
            string lDigits = DigitsOnly(lTrimmed);
            // With no digits, the parts come back seeded with the fallback, and NationalNumber and
            // International are left at the model's defaults.
            if (lDigits.Length == 0)
                return lParts;

            // Normalise the number to its full international digit string (dial code + national
            // digits, no "+"/trunk-0), or null when it is a purely national number.
            string lForeignDigits = null;
            // An explicit plus makes the whole digit string a dial code followed by a national
            // number, and no length check is applied on this path.
            if (lTrimmed.StartsWith("+"))
            {
                lForeignDigits = lDigits;                                      // "+44 7787..."
            }
            else if (lDigits.StartsWith("00"))
            {
                // Example: "004944567890" becomes "4944567890", which is later split into DE (49)
                // and 44567890.
                lForeignDigits = lDigits.Substring(2);                          // "004944..."
            }
            else
            {
                // No explicit international prefix - a dial code that carries a full national
                // number ("447787610367") is still unambiguous and overrules the trunk 0.
                string lStripped = lDigits.TrimStart('0');
                // Leading zeros are dropped before measuring, so a trunk 0 does not make a
                // national number look too long. Only digit strings longer than the fallback's
                // maximum national length are tested for a dial code. Example with BE (maximum 9):
                // "0470334455" strips to 9 digits and stays national, while "447787610367" has 12
                // digits and is tested.
                if (lStripped.Length > MaxNationalLength(lFallbackCode))
                {
                    // The fallback's own code, or a foreign code whose remainder fits, is
                    // accepted; anything else stays national. Example with BE: "320470334455"
                    // starts with 32 and is taken as international. With FR as fallback,
                    // "447787610367" fits GB and is taken as well.
                    if (lStripped.StartsWith(lParts.DialCode) || ForeignDialCode(lStripped, lFallbackCode) != null)
                        lForeignDigits = lStripped;
                }
            }

            // Foreign path: the digits start with a dial code, and that code decides the country
            // instead of the fallback.
            if (lForeignDigits is not null)
            {
                // Matching goes through the same preference rules, so the fallback wins a shared
                // code and the map's default applies otherwise. Example: +1 with fallback CA gives
                // CA, and with fallback BE gives US.
                CountryModel lMatch = FindByDialCode(lForeignDigits, lFallbackCode);
                if (lMatch is null)
                {
                    // Unknown dial code: the digits stay whole as the national number, and
                    // CountryCode and DialCode keep the fallback values. International then no
                    // longer equals plus, DialCode and NationalNumber, which is how
                    // FormatPhoneNumber spots this case. Example: "+999 123" gives national 999123
                    // with BE and 32.
                    lParts.NationalNumber = lForeignDigits;                     // dial code not recognised
                    lParts.International = "+" + lForeignDigits;
                    return lParts;
                }

                lParts.CountryCode = lMatch.CountryCode;
                // DialCode is stored without a plus, and its length is where the national number
                // is cut.
                lParts.DialCode = lMatch.PhonePrefix.TrimStart('+');
                // Trunk zeros after the dial code are removed by the matched country's rule. "+44
                // (0)7787 610367" gives GB and 7787610367, while an Italian +39 06 number keeps
                // its 0.
                lParts.NationalNumber = StripTrunkZero(lForeignDigits.Substring(lParts.DialCode.Length), lMatch.CountryCode);
                // An input that is only a dial code, such as "+32", leaves no national digits, so
                // International is set to an empty string.
                lParts.International = lParts.NationalNumber.Length == 0 ? string.Empty : "+" + lParts.DialCode + lParts.NationalNumber;
                return lParts;
            }

            // Purely national number - drop the trunk 0 where the country uses one.
            lParts.NationalNumber = StripTrunkZero(lDigits, lFallbackCode);
            // Example with BE: "0470 33 44 55" gives national 470334455 and +32470334455. With IT,
            // "06 1234 5678" keeps 0612345678 and gives +390612345678.
            lParts.International = lParts.NationalNumber.Length == 0 ? string.Empty : "+" + lParts.DialCode + lParts.NationalNumber;
            return lParts;
        }

        // --- Countries with a Peppol e-invoicing directory entry ------------------------------
        // Built once: country code → Peppol directory terms (country name and identifier schemes).
        private static readonly Dictionary<string, PeppolCountryInfo> _map =
            new Dictionary<string, PeppolCountryInfo>(StringComparer.OrdinalIgnoreCase)
            {
                { "BE", new PeppolCountryInfo("Belgium", "9925", "0208") },
                { "NL", new PeppolCountryInfo("Netherlands", "9944", "0106") },
                { "DE", new PeppolCountryInfo("Germany", "9930", "0204") },
                { "LU", new PeppolCountryInfo("Luxembourg", "9938", "") },
                { "ES", new PeppolCountryInfo("Spain", "9920", "0009") },
                { "IT", new PeppolCountryInfo("Italy", "9904", "0151") },
                { "AT", new PeppolCountryInfo("Austria", "9903", "0160") },
                { "CH", new PeppolCountryInfo("Switzerland", "9906", "0050") },
                { "IE", new PeppolCountryInfo("Ireland", "9933", "0032") },
                { "FR", new PeppolCountryInfo("France", "9957", "0146") },
                { "GB", new PeppolCountryInfo("United Kingdom", "9932", "0015") },
                // Nordic: one identifier scheme serves both ids.
                { "SE", new PeppolCountryInfo("Sweden", "9955", "0007") },
                { "FI", new PeppolCountryInfo("Finland", "0037", "0037") },
                { "DK", new PeppolCountryInfo("Denmark", "9902", "9902") },
                // Eastern Europe: one identifier scheme serves both ids.
                { "PL", new PeppolCountryInfo("Poland", "9945", "9945") },
                { "PT", new PeppolCountryInfo("Portugal", "9946", "9946") },
                { "RO", new PeppolCountryInfo("Romania", "9947", "9947") },
                { "NO", new PeppolCountryInfo("Norway", "9908", "9908") },
            };

        /// <summary>
        /// Looks up the Peppol directory terms for a country code (case-insensitive), or
        /// null when the code is empty or the directory has no entry for it.
        /// </summary>
        public static Drabezo.TorveNo.BusinessLayer.Integrations.Peppol.PeppolCountryInfo GetCountryInfo(string countryCode)
        {
            // Blank input returns null before the lookup. Otherwise the shared PeppolCountryInfo
            // instance from the static map is returned. Only the listed countries have entries:
            // several European Union members, such as BG or GR, return null, while the non-members
            // CH, GB and NO have entries.
            if (string.IsNullOrWhiteSpace(countryCode))
                return null;
            // Surrounding spaces are not trimmed, so " BE " finds no entry and null is returned. A
            // missing key leaves info null, which is returned as it is.
            _map.TryGetValue(countryCode.ToUpperInvariant(), out var info);
            return info;
        }
    }
}
