/*
 * Names the two keyboard layouts, numeric and alphabetic, as enum values.
 */
namespace Drabezo.TorveNo.Logon.Customs
{
    public enum KeyboardType
    {
        Numeric,
        Alphabet
    }
}
