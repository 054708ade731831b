using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TorveNo
{
  /// <summary>
  /// Zet de waarden uit ``POS.SalesOrders`` om voor weergave, volgens ``ConverterParameter``: "status" geeft de
  /// vertaalde status, "chip" de chip-stijl van de status, "source" de verkoopafdeling
  /// (<see cref="OrderLabels.SourceText(string)"/>); zonder parameter de code zelf.
  /// </summary>
  internal sealed class OrderLabelConverter : IValueConverter
  {
    public object Convert(object aValue, Type aTargetType, object aParameter, CultureInfo aCulture)
    {
      // A null or DBNull cell becomes the empty string, so StatusText and SourceText show "-" for
      // it.
      string vCode = aValue == null || ReferenceEquals(aValue, DBNull.Value)
        ? string.Empty
        : System.Convert.ToString(aValue, CultureInfo.InvariantCulture);

      switch (aParameter as string)
      {
        case "status" :
        return OrderLabels.StatusText(vCode);
        case "chip" :
        {
          Application vApp = Application.Current;
          // Returns null when there is no Application or no resource with that key, which leaves
          // the bound property unset.
          return vApp?.TryFindResource(OrderLabels.StatusChip(vCode));
        }
        case "source" :
        return OrderLabels.SourceText(vCode);
        default :
        // A missing or unrecognised parameter passes the code through unchanged.
        return vCode;
      }
    }

    // alleen één-weg
    public object ConvertBack(object aValue, Type aTargetType, object aParameter, CultureInfo aCulture)
    {
      // Edits in the target are never written back to the source.
      return Binding.DoNothing;
    }
  }
}
