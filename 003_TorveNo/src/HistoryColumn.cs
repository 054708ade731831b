/*
 * Describes one column: a property, a key and fallback text fixed in the constructor, plus
 * settable layout and format options; Filter starts as true.
 */
namespace TorveNo
{
  public sealed class HistoryColumn
  {
    public string Property { get; }
    public string Key { get; }
    public string Fallback { get; }
    public double Width { get; set; }
    public bool Fill { get; set; }
    public string Format { get; set; }
    public bool Value { get; set; }
    public bool Filter { get; set; } = true;
    public HistoryColumn(string aProperty, string aKey, string aFallback)
    {
      Property = aProperty; Key = aKey; Fallback = aFallback;
    }
  }
}
