/*
 * Keeps one pre-boxed true value that callers can share as an object.
 */
namespace TorveNo
{
  internal static class BoolBox
  {
    public static readonly object True = true;
  }
}
