/*
 * Gender values where Unknown is -1, so default(GenderType) is Female.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public enum GenderType
    {
        Unknown = -1,
        Female = 0,
        Male = 1,
        Others = 2
    }
}
