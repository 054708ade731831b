/*
 * Enums that choose an on-screen keyboard layout and an input validation mode.
 */
namespace ClubTablet.Customs
{
    public enum KeyboardType
    {
        Numeric,
        Alphabet,
    }
    public enum InputValidationType
    {
        None,
        Note,
        Amount,
        Integer,
        Quantity,
    }

}
