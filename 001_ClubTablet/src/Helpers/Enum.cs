/*
 * Enums for interface language, input field kinds and payment methods.
 */
namespace ClubTablet.Helpers
{
    public enum Language
    {
        FR,
        NL,
        EN
    }

    public enum InputType
    {
        Text,
        Password,
        OkNok,
        Ok,
        List,
        ListOneItem,
        Numeric,
        Letter,
        Date,
        IBAN,
        Email,
        Tel,
        GSM,
    }

    /// <summary>
    /// Payment methods carry explicit numeric values with gaps, so the number stored or exchanged
    /// stays fixed whatever the order of members.
    /// </summary>
    public enum PayMethod
    {
        Empty = 0,
        Bancontact = 3,
        Cash = 4,
        Cheque = 5,
        Dom = 6,
        CreditCard = 7,
        Transfer = 8,
        Proton = 9,
        Transfer_Structured = 12,
        Cofidis = 13,
        Free = 14,
        Opname = 15,
        Webshop = 16,
        SportCheque = 19,
        Gift = 20,
        Invoice = 21,
    }
}
