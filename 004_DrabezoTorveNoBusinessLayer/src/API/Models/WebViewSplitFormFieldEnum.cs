/*
 * Fields of a split web view form, numbered implicitly from Language (0) to City (14); inserting a
 * member renumbers every member after it.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public enum WebViewSplitFormFieldEnum
    {
        Language,
        MobileNbr,
        Address,
        DoB,
        Gender,
        NationalID,
        Club,
        Password,
        Note,
        Country,
        Company,
        IBAN,
        Picture,
        Zip,
        City,
    }
}
