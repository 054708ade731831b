/*
 * Declares the input validation kinds and keyboard layouts as plain enums.
 */
namespace Club_BarTender_Wpf.Customs
{
    public enum InputValidationType
    {
        None,
        Note,
        Amount,
        Integer,
        Quantity
    }

    public enum KeyboardType
    {
        Numeric,
        Alphabet
    }
}
