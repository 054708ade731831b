using System.Collections.Generic;

using MahApps.Metro.IconPacks;

namespace TorveNo
{
  /// <summary>
  /// De weergave-labels en -kleuren van de waarden van POS.SalesOrders: de status, de verkoopafdeling, de
  /// artikelsoort van elke POS.SalesOrderItems-regel en het pictogram erbij. Geen database-opzoeking, alleen
  /// vertaalde tabellen.
  /// </summary>
  internal static class OrderLabels
  {
    /// <summary>De namen van de bestelstatussen voor de keuzelijst.</summary>
    public static IEnumerable<string> StatusCodes
    {
      // These names come from the enum and not from _statuses, so the two lists can hold different
      // codes.
      get { return System.Enum.GetNames(typeof(Drabezo.TorveNo.BusinessLayer.Order.OrderStatus)); }
    }

    /// <summary>
    /// Vertaalde tekst van een statuscode; "-" als de code leeg is, de code zelf als ze niet gekend is.
    /// </summary>
    public static string StatusText(string aCode)
    {
      string vCode = (aCode ?? string.Empty).Trim();
      if (vCode.Length == 0)
        return "-";

      // An unknown code is shown as written, trimmed but untranslated, rather than as "-".
      if (!_statuses.TryGetValue(vCode, out (string LabelKey, string FallbackNl, string Chip, OrderStatusGroup Group) vTable))
        return vCode;

      // Falls back to the Dutch text when the label key has no translation.
      return T.Or(vTable.LabelKey, vTable.FallbackNl);
    }

    /// <summary>
    /// De chip-stijlsleutel van een status: groen voor betaald, blauw of oranje voor open, rood voor
    /// mislukt/verlopen/geannuleerd/fout, grijs als de status niet wordt gekend.
    /// </summary>
    public static string StatusChip(string aCode)
    {
      // The code is trimmed before lookup, so " PAID " gives "ChipGreen"; empty, null or unknown
      // codes give "ChipGrey".
      return _statuses.TryGetValue((aCode ?? string.Empty).Trim(), out (string LabelKey, string FallbackNl, string Chip, OrderStatusGroup Group) vTable)
        ? vTable.Chip
        : "ChipGrey";
    }

    /// <summary>Groep van een statuscode; Open als de code niet gekend is.</summary>
    public static OrderStatusGroup StatusGroup(string aCode)
    {
      // Unknown, empty or null codes count as Open, so a new status shows up among the open orders
      // until it is added here.
      return _statuses.TryGetValue((aCode ?? string.Empty).Trim(), out (string LabelKey, string FallbackNl, string Chip, OrderStatusGroup Group) vTable)
        ? vTable.Group
        : OrderStatusGroup.Open;
    }
    /// <summary>Alle statuscodes van een gegeven groep (open/failed/paid).</summary>
    public static IEnumerable<string> CodesOf(OrderStatusGroup aGroup)
    {
      // Gives codes in dictionary order. Failed gives FAILED, EXPIRED, CANCELLED and ERROR.
      foreach (var vItem in _statuses)
      {
        if (vItem.Value.Group == aGroup)
          yield return vItem.Key;
      }
    }

    /// <summary>
    /// Keys are compared case-insensitively, so "paid" and "Paid" both match. Each entry holds the
    /// translation key, the Dutch fallback, the chip resource key and the group.
    /// </summary>
    private static readonly Dictionary<string, (string LabelKey, string FallbackNl, string Chip, OrderStatusGroup Group)> _statuses = new Dictionary<string, (string, string, string, OrderStatusGroup)>(System.StringComparer.OrdinalIgnoreCase)
    {
      ["PAID"] = ("lblOrderStatusPaid", "Betaald", "ChipGreen", OrderStatusGroup.Paid),
      ["CREATED"] = ("lblOrderStatusCreated", "Aangemaakt", "ChipBlue", OrderStatusGroup.Open),
      ["WAITINGFORPAYMENT"] = ("lblOrderStatusWaitingForPayment", "Wacht op betaling", "ChipBlue", OrderStatusGroup.Open),
      ["WAITINGFORWEBSHOP"] = ("lblOrderStatusWaitingForWebshop", "Wacht op webshop", "ChipBlue", OrderStatusGroup.Open),
      ["OPEN"] = ("lblOrderStatusOpen", "Open", "ChipBlue", OrderStatusGroup.Open),
      ["PAYATRECEPTION"] = ("lblOrderStatusPayAtReception", "Betalen aan balie", "ChipOrange", OrderStatusGroup.Open),
      ["FAILED"] = ("lblOrderStatusFailed", "Mislukt", "ChipRed", OrderStatusGroup.Failed),
      ["EXPIRED"] = ("lblOrderStatusExpired", "Verlopen", "ChipRed", OrderStatusGroup.Failed),
      ["CANCELLED"] = ("lblOrderStatusCancelled", "Geannuleerd", "ChipRed", OrderStatusGroup.Failed),
      ["ERROR"] = ("lblOrderStatusError", "Fout", "ChipRed", OrderStatusGroup.Failed)
    };

    // de verkoopafdelingen
    private static readonly Dictionary<string, (string LabelKey, string FallbackNl)> _sources = new Dictionary<string, (string, string)>(System.StringComparer.OrdinalIgnoreCase)
    {
      // Source codes can contain spaces and must match after trimming; "Invoices" is written in
      // mixed case but matches any case.
      ["PPU"] = ("lblOrderSourcePpu", "Betaal per gebruik"),
      ["WEBSHOP WIZARD"] = ("lblOrderSourceWebshopWizard", "Inschrijving webshop"),
      ["WEBSHOP UNPAID"] = ("lblOrderSourceWebshopUnpaid", "Openstaand abonnement"),
      ["WEBSHOP RESERVATION"] = ("lblOrderSourceWebshopReservation", "Reservatie webshop"),
      ["BOOKING WIZARD"] = ("lblOrderSourceBookingWizard", "Boekingswizard"),
      ["TABLEBOOKER"] = ("lblOrderSourceTablebooker", "Tablebooker"),
      ["CREDIT"] = ("lblOrderSourceCredit", "Krediet opladen"),
      ["TERMINAL"] = ("lblOrderSourceTerminal", "Betaalterminal"),
      ["REFUND"] = ("lblOrderSourceRefund", "Terugbetaling"),
      ["COUPON WEBSHOP"] = ("lblOrderSourceCouponWebshop", "Cadeaubon webshop"),
      ["Invoices"] = ("lblOrderSourceInvoices", "Facturen")
    };

    /// <summary>
    /// The icon values are numeric casts to PackIconLucideKind. COUPON and USE_COUPON share the
    /// same icon.
    /// </summary>
    private static readonly Dictionary<string, (string LabelKey, string FallbackNl, PackIconLucideKind Icon)> _itemTypes = new Dictionary<string, (string, string, PackIconLucideKind)>(System.StringComparer.OrdinalIgnoreCase)
    {
      ["RESERVATION"] = ("lblOrderItemReservation", "Reservatie", (PackIconLucideKind)239),
      ["TRANSACTIONCOST"] = ("lblOrderItemTransactionCost", "Transactiekost", (PackIconLucideKind)459),
      ["POSITEM"] = ("lblOrderItemPosItem", "Artikel", (PackIconLucideKind)1220),
      ["NEWSUBSCRIPTION"] = ("lblOrderItemNewSubscription", "Nieuw abonnement", (PackIconLucideKind)123),
      ["UNPAIDSUBSCRIPTION"] = ("lblOrderItemUnpaidSubscription", "Openstaand abonnement", (PackIconLucideKind)554),
      ["CREDIT"] = ("lblOrderItemCredit", "Krediet", (PackIconLucideKind)1499),
      ["INVOICE"] = ("lblOrderItemInvoice", "Factuur", (PackIconLucideKind)588),
      ["COUPON"] = ("lblOrderItemCoupon", "Cadeaubon", (PackIconLucideKind)678),
      ["USE_COUPON"] = ("lblOrderItemUseCoupon", "Cadeaubon gebruikt", (PackIconLucideKind)678),
      ["PROMOCODE"] = ("lblOrderItemPromocode", "Promocode", (PackIconLucideKind)1399),
      ["REDUCTION"] = ("lblOrderItemReduction", "Korting", (PackIconLucideKind)1045),
      ["USE_CREDIT"] = ("lblOrderItemUseCredit", "Krediet gebruikt", (PackIconLucideKind)1501)
    };

    /// <summary>
    /// Vertaalde tekst van een verkoopafdeling; "-" als de code leeg is, de code zelf als ze niet gekend is.
    /// </summary>
    public static string SourceText(string aCode)
    {
      string vCode = (aCode ?? string.Empty).Trim();
      if (vCode.Length == 0)
        return "-";

      return _sources.TryGetValue(vCode, out (string LabelKey, string FallbackNl) vTable)
        ? T.Or(vTable.LabelKey, vTable.FallbackNl)
        : vCode;
    }

    /// <summary>
    /// Vertaalde tekst van een regelsoort; de code zelf als ze niet gekend is.
    /// </summary>
    public static string ItemTypeText(string aCode)
    {
      // Unlike StatusText and SourceText, an empty code returns the empty string, not "-".
      string vCode = (aCode ?? string.Empty).Trim();
      return _itemTypes.TryGetValue(vCode, out (string LabelKey, string FallbackNl, PackIconLucideKind Icon) vTable)
        ? T.Or(vTable.LabelKey, vTable.FallbackNl)
        : vCode;
    }

    public static PackIconLucideKind ItemTypeIcon(string aCode)
    {
      // Unknown, empty or null line types all get one fixed default icon.
      return _itemTypes.TryGetValue((aCode ?? string.Empty).Trim(), out (string LabelKey, string FallbackNl, PackIconLucideKind Icon) vTable)
        ? vTable.Icon
        : (PackIconLucideKind)326;
    }
  }
}
