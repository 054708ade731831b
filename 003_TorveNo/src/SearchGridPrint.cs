using Drabezo.TorveNo.BusinessLayer; // BaseImageEntity — Club.Image zit erin
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing; // Color, Image, Rectangle
using System.Drawing.Printing; // PrinterSettings
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using Image = System.Drawing.Image;
using PrintPreviewDialog = System.Windows.Forms.PrintPreviewDialog;

namespace TorveNo
{
  /// <summary>
  /// Afdrukken van gefilterde gridlijsten (zoekvelden + tarieven) met een
  /// WinForms <see cref="System.Windows.Forms.PrintPreviewDialog"/> als voorbeeldscherm
  /// voor de standaardprinter.
  /// Het raster laat zich afdrukken als lijst (met groepen, rijnummers en totaal) of als
  /// tabel (<c>Table = true</c>: regels over de volle breedte, altijd staand).
  /// </summary>
  internal sealed class SearchGridPrint
  {
    private readonly ConnectedUser _user;
    private readonly string _title;
    private readonly SearchGridPrintOptions _o;
    private readonly List<PrintColumn> _columns;
    private readonly IList<object> _rows;
    private float[] _widths; // print-pointbreedtes (WPF-DIP x 0,9) – eenmalig per document gemeten
    private int _next;
    private int _page;
    private int _groupStart; // eerste regel van de huidige afdeling
    /// <summary>Het totaal paste niet meer op de pagina: het komt op de volgende pagina,
    /// na de laatste regel – nooit midden in een regel.</summary>
    private bool _totalPending;

    private SearchGridPrint(ConnectedUser aUser, string aTitle, List<PrintColumn> aColumns, IList<object> aRows, SearchGridPrintOptions aOptions)
    {
      _user = aUser;
      _title = aTitle ?? string.Empty;
      _columns = aColumns;
      _rows = aRows;
      _o = aOptions ?? new SearchGridPrintOptions();
    }

    /// <summary>
    /// Opent het voorbeeld van het <i>gefilterde / gesorteerde</i> raster voor de
    /// standaardprinter. <paramref name="aRows"/> is de getoonde
    /// volgorde (net gesorteerd); ontbreekt die, dan de rijen uit het raster zelf.
    /// </summary>
    public static void Print(Window aOwner, string aTitle, DataGrid aGrid, IEnumerable aRows = null, SearchGridPrintOptions aOptions = null)
    {
      if (aGrid == null) { return; }
      try
      {
        // With no installed printers there is nothing to preview; a failure while listing them
        // also ends the print, with a log entry only.
        if (PrinterSettings.InstalledPrinters.Count == 0)
        {
          MessageDialog.Warn(aOwner, T.Or("msgNoPrinter", "Er is geen printer geïnstalleerd."));
          return;
        }
      }
      catch (Exception lPrnEx) { DebugLog.Warn("afdrukken: printers: " + lPrnEx.Message, "Search"); return; }
      var lOptions = aOptions ?? new SearchGridPrintOptions();

      try
      {
        // The placeholder row that a DataGrid shows for adding new items is not data, so it is
        // left out along with null items. What remains is the order the rows print in.
        var lRows = (aRows ?? aGrid.Items).Cast<object>().Where(o => o != null && !ReferenceEquals(o, CollectionView.NewItemPlaceholder)).ToList();
        var lColumns = ReadColumns(aGrid, lRows);
        // With no printable columns, nothing is shown.
        if (lColumns.Count == 0) { return; }

        var lUser = (Application.Current as App)?.ConnectedUser;
        var lPrinter = new SearchGridPrint(lUser, aTitle, lColumns, lRows, lOptions);

        var lDoc = new PrintDocument { DocumentName = string.IsNullOrEmpty(lOptions.DocumentName) ? aTitle : lOptions.DocumentName };
        using (lDoc)
        {
          if (!lOptions.Table)
          {
            try
            {
              var lPs = lDoc.DefaultPageSettings;
              // Landscape is chosen only when the list is more than 15% wider than the printable
              // width. For example, a printable width of 650 allows up to 747.5; a natural width
              // of 760 turns the page.
              if (lPrinter.NaturalWidth() > (lPs.Bounds.Width - lPs.Margins.Left - lPs.Margins.Right) * 1.15f)
              {
                lPs.Landscape = true;  // breed lijstje: liggend
              }
            }
            catch
            { // printer weigert liggend: blijft staand, de kolommen worden op de pagina geschaald
            }
          }
          else
          {
            // tabel: altijd staand
            lDoc.DefaultPageSettings.Landscape = false;
          }

          // The preview can render the document more than once, for example when it is printed
          // from the preview. Every run must start again at row 0, page 1, with no pending total.
          lDoc.BeginPrint += delegate { lPrinter.Reset(); };
          lDoc.PrintPage += lPrinter.PrintPage;

          using (var lPreview = new PrintPreviewDialog { ShowIcon = false, Document = lDoc, Width = 1000, Height = 800 })
          {
            lPreview.Text = aTitle ?? string.Empty;
            // Tables use the full width of the page, so the preview opens maximised.
            if (lOptions.Table) { lPreview.WindowState = System.Windows.Forms.FormWindowState.Maximized; }

            var lHandle = IntPtr.Zero;
            try { if (aOwner != null) { lHandle = new WindowInteropHelper(aOwner).Handle; } }
            catch { }

            if (lHandle != IntPtr.Zero)
            {
              // The WPF window is passed as the owner so that the preview stays modal over it.
              // Without a handle, the dialog opens without an owner.
              lPreview.ShowDialog(new OwnerHandle(lHandle));
            }
            else
            {
              lPreview.ShowDialog();
            }
          }
        }
      }
      catch (Exception lEx)
      {
        // Any failure is logged and shown to the user instead of being thrown to the caller.
        DebugLog.Warn("afdrukken " + aTitle + ": " + lEx, "Search");
        MessageDialog.Warn(aOwner, lEx.Message);
      }
    }

    /// <summary>Bedrag afgerond zoals de aangemelde gebruiker het toont; terugval
    /// is twee decimalen in de lokale conventie.</summary>
    public static string Money(decimal aAmount)
    {
      try
      {
        var lUser = (Application.Current as App)?.ConnectedUser;
        // Without a signed-in user, or when rounding fails, two decimals in the current culture
        // are used.
        return lUser?.RoundMoneyNoRuleCurrency(aAmount) ?? aAmount.ToString("N2", CultureInfo.CurrentCulture);
      }
      catch
      {
        return aAmount.ToString("N2", CultureInfo.CurrentCulture);
      }
    }

    // ------------- WPF-raster -> afdrukkolommen

    /// <summary>De zichtbare kolommen in weergavevolgorde, met kop, breedte en de
    /// cel-waarden van de afgedrukte rijen; een <see cref="DataGridCheckBoxColumn"/> geeft
    /// vinkjes. Kolommen zonder binding en zonder sorteerpad vallen weg.
    /// </summary>
    private static List<PrintColumn> ReadColumns(DataGrid aGrid, IList<object> aRows)
    {
      Style lNumber = Application.Current?.TryFindResource("ExeCellRight") as Style;
      var lNatural = new List<PrintColumn>();
      foreach (DataGridColumn lColumn in aGrid.Columns.Where(c => c.Visibility == Visibility.Visible).OrderBy(c => c.DisplayIndex))
      {
        // Width falls back to the declared absolute width, and then to 80, when the column has not
        // been measured, for example because it is off screen.
        var lPrint = new PrintColumn { Header = HeaderText(lColumn.Header), Width = (float)(lColumn.ActualWidth > 0 ? lColumn.ActualWidth : (lColumn.Width.IsAbsolute ? lColumn.Width.Value : 80)) };
        if (lColumn is DataGridCheckBoxColumn lCheck)
        {
          string lPath = (lCheck.Binding as Binding)?.Path?.Path;
          if (string.IsNullOrEmpty(lPath)) { continue; }
          // Only a real true prints a tick; null and other values stay blank.
          lPrint.Ticks = aRows.Select(r => Raw(r, lPath) is bool lValue && lValue).ToArray();
        }
        else if (lColumn is DataGridBoundColumn lBound && lBound.Binding is Binding lBinding)
        {
          lPrint.Cells = aRows.Select(r => Text(r, lBinding)).ToArray();
          // A bound column is right-aligned only when its ElementStyle is that exact shared
          // resource instance.
          lPrint.Right = lBound.ElementStyle != null && ReferenceEquals(lBound.ElementStyle, lNumber);
        }
        else if (lColumn.ClipboardContentBinding is Binding lClip)
        {
          lPrint.Cells = aRows.Select(r => Text(r, lClip)).ToArray();
          // The first non-null value decides the alignment for the whole column.
          lPrint.Right = IsNumber(aRows.Select(r => Raw(r, lClip.Path?.Path)).FirstOrDefault(v => v != null));
        }
        else if (string.IsNullOrEmpty(lColumn.SortMemberPath))
        {
          continue;
        }
        else
        {
          var lValues = aRows.Select(r => Raw(r, lColumn.SortMemberPath)).ToList();
          lPrint.Cells = lValues.Select(Format).ToArray();
          lPrint.Right = IsNumber(lValues.FirstOrDefault(v => v != null));
        }

        lNatural.Add(lPrint);
      }

      return lNatural;
    }

    private static string HeaderText(object aHeader)
    {
      if (aHeader == null) { return string.Empty; }
      if (aHeader is string lText) { return lText; }
      if (aHeader is TextBlock lBlock) { return lBlock.Text ?? string.Empty; }
      if (aHeader is ContentControl lControl) { return lControl.Content as string ?? string.Empty; }
      // Element headers without plain text print as an empty header rather than as a type name.
      return aHeader is DependencyObject ? string.Empty : Convert.ToString(aHeader, CultureInfo.CurrentCulture);
    }

    private static bool IsNumber(object v)
    {
      return v is int || v is long || v is short || v is decimal || v is double || v is float;
    }

    /// <summary>De getoonde tekst van een cel via de
    /// <see cref="Binding"/>, inclusief <c>StringFormat</c> en de
    /// <see cref="IValueConverter"/>.</summary>
    private static string Text(object aItem, Binding aBinding)
    {
      try
      {
        object lValue = Raw(aItem, aBinding.Path?.Path);
        CultureInfo lCulture = aBinding.ConverterCulture ?? CultureInfo.CurrentCulture;
        if (aBinding.Converter != null)
        {
          // The converter runs before the null check, so it can turn null into text.
          lValue = aBinding.Converter.Convert(lValue, typeof(string), aBinding.ConverterParameter, lCulture);
        }

        if (lValue == null || lValue is DBNull || lValue == DependencyProperty.UnsetValue)
        {
          // Only a string TargetNullValue is used; any other kind gives empty text.
          return aBinding.TargetNullValue as string ?? string.Empty;
        }

        string lFormat = aBinding.StringFormat;
        if (!string.IsNullOrEmpty(lFormat))
        {
          // A bare format such as "N2" is wrapped as "{0:N2}". A format that already contains a
          // placeholder is used as it stands.
          return string.Format(lCulture, lFormat.Contains("{0") ? lFormat : "{0:" + lFormat + "}", lValue);
        }

        return Convert.ToString(lValue, lCulture) ?? string.Empty;
      }
      catch
      {
        return string.Empty;
      }
    }

    private static string Format(object v)
    {
      if (v is DateTime lDate)
      {
        return lDate.ToString(lDate.TimeOfDay == TimeSpan.Zero ? "dd-MM-yyyy" : "dd-MM-yyyy HH:mm", CultureInfo.CurrentCulture);
      }

      return Convert.ToString(v, CultureInfo.CurrentCulture) ?? string.Empty;
    }

    /// <summary>De waarde achter een pad: eigenschappen gescheiden door punten, met een
    /// optionele index of sleutel (<c>Prijs[0]</c>, <c>Row[Column]</c>); bestaat een deel niet,
    /// dan leeg.</summary>
    private static object Raw(object aItem, string aPath)
    {
      if (aItem == null) { return null; }
      // An empty path or "." refers to the item itself, as in a WPF binding.
      if (string.IsNullOrEmpty(aPath) || aPath == ".") { return aItem; }
      object lValue = aItem;
      foreach (string lSegment in aPath.Split('.'))
      {
        string lName = lSegment.Trim();
        string lKey = null;
        int lBracket = lName.IndexOf('[');
        if (lBracket >= 0)
        {
          // "Prijs[0]" splits into the name "Prijs" and the key "0". "[0]" alone indexes the
          // current value directly.
          lKey = lName.Substring(lBracket + 1).TrimEnd(']').Trim();
          lName = lName.Substring(0, lBracket);
        }

        if (lName.Length > 0) { lValue = Property(lValue, lName); }
        if (lKey != null) { lValue = Index(lValue, lKey); }
        // A missing part or DBNull ends the walk with null instead of throwing.
        if (lValue == null || lValue is DBNull) { return null; }
      }

      return lValue;
    }

    private static object Property(object v, string aName)
    {
      if (v == null) { return null; }
      if (v is DataRowView lRow)
      {
        return lRow.Row.Table.Columns.Contains(aName) ? lRow[aName] : null;
      }

      PropertyDescriptor lDescriptor = TypeDescriptor.GetProperties(v).Find(aName, false);
      return lDescriptor?.GetValue(v);
    }

    private static object Index(object v, string aKey)
    {
      if (v is DataRowView lRow)
      {
        return lRow.Row.Table.Columns.Contains(aKey) ? lRow[aKey] : null; // "row['Column']"
      }

      if (v is DataRow lDataRow)
      {
        return lDataRow.Table.Columns.Contains(aKey) ? lDataRow[aKey] : null;
      }

      if (v is IList lList)
      {
        return int.TryParse(aKey, out int i) && i >= 0 && i < lList.Count ? lList[i] : null;
      }

      if (v is IDictionary lDictionary)
      {
        // An integer key is tried first, then the same key as a string.
        return int.TryParse(aKey, out int n) && lDictionary.Contains(n) ? lDictionary[n] : lDictionary.Contains(aKey) ? lDictionary[aKey] : null;
      }

      try
      {
        if (int.TryParse(aKey, out int j))
        {
          // Other types are indexed through their indexer property "Item", by int first and then
          // by string. Failures give null.
          System.Reflection.PropertyInfo lByInt = v.GetType().GetProperty("Item", new[] { typeof(int) });
          if (lByInt != null) { return lByInt.GetValue(v, new object[] { j }); }
        }

        System.Reflection.PropertyInfo lByName = v.GetType().GetProperty("Item", new[] { typeof(string) });
        if (lByName != null) { return lByName.GetValue(v, new object[] { aKey }); }
      }
      catch
      {
      }

      return null;
    }

    private float NumberColumn => _o.RowNumbers ? 34f : 0f; // ruimte voor de rijnummers
    /// <summary>De natuurlijke breedte van alle kolommen, in printpunten.</summary>
    private float NaturalWidth() => NumberColumn + _columns.Sum(c => (c.Width * Px) + Gutter);

    /// <summary>Eenmalig per lijst: past het niet, dan verkleinen <em>alle</em> kolommen met
    /// hetzelfde percentage, zodat de verhoudingen behouden blijven.</summary>
    private void FitColumns(PrintPageEventArgs ev)
    {
      // The widths are measured once per document and Reset does not clear them, so every later
      // render reuses the same widths.
      if (_widths != null) { return; }
      float lAvail = ev.MarginBounds.Width - NumberColumn;
      if (_o.Table)
      {
        // tabel: de beschikbare breedte wordt over de kolommen verdeeld
        // (proporties = de verhouding die ze op het scherm hebben).
        float lTotal = Math.Max(1f, _columns.Sum(c => c.Width));
        // For example, screen widths of 100 and 300 across 500 points become 125 and 375, so the
        // table always fills the full width.
        _widths = _columns.Select(c => c.Width * lAvail / lTotal).ToArray();
        return;
      }
      float lNatural = _columns.Sum(c => (c.Width * Px) + Gutter);
      float lGutters = Gutter * _columns.Count;
      // The list only shrinks and never grows. For example, column widths of 800 against 600
      // available after the gutters give a scale of 0.75. The gutters stay at 8 points.
      float lScale = lNatural > lAvail ? Math.Max(0f, lAvail - lGutters) / Math.Max(1f, lNatural - lGutters) : 1f; // krimpen, nooit vergroten
      _widths = _columns.Select(c => c.Width * Px * lScale).ToArray();
    }

    private void Reset()
    {
      _next = 0;
      _page = 1;
      _groupStart = 0;
      _totalPending = false;
    }

    private object Group(int aRow)
    {
      return _o.GroupKey != null && aRow < _rows.Count ? _o.GroupKey(_rows[aRow]) : null;
    }

    private bool SameGroup(int a, int b)
    {
      return _o.GroupKey == null || Equals(Group(a), Group(b));
    }

    // ------------- pagina's (lijst of tabel)

    private void PrintPage(object sender, PrintPageEventArgs ev)
    {
      ev.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
      FitColumns(ev);
      if (_o.Table) { PrintTablePage(ev); }
      else { PrintListPage(ev); }
    }

    /// <summary>Eén pagina lijst: elke nieuwe groep begint op een nieuwe pagina. Zoveel regels
    /// als passen, met het totaal achteraan; past het totaal niet meer op dezelfde pagina,
    /// dan komt het op de volgende pagina.</summary>
    private void PrintListPage(PrintPageEventArgs ev)
    {
      Graphics lGraphics = ev.Graphics;
      float lLeft = ev.MarginBounds.Left;
      float lY = ev.MarginBounds.Top;
      float lLine = F8.GetHeight(lGraphics);
      // The bottom limit follows the page height, not the margin, leaving 100 points for the
      // footer at 60 from the bottom.
      float lBottom = ev.PageSettings.Bounds.Height - 100f; // ruimte voor de voettekst

      // de eerste regel van een nieuwe groep: paginanummering begint opnieuw
      if (_o.GroupKey != null && _next < _rows.Count && _next > 0 && !SameGroup(_next, _next - 1))
      {
        _page = 1;
        _groupStart = _next;
      }

      // -- koptekst: titel (of groepstitel) + logo
      string lCaption = _o.GroupKey != null
        ? (_next >= _rows.Count ? _title : (_o.GroupTitle?.Invoke(_rows[_next]) ?? string.Empty))
        : (_next == 0 && !_totalPending ? _title : string.Empty);
      PrintHeader(ev, lCaption);
      PrintFooter(ev);

      // -- kolomkoppen (per pagina)
      _page++;
      float lHeaderY = lY + 4f;
      float lHeaderLine = lLine;
      float lX = lLeft + NumberColumn;
      using (StringFormat lCell = CellFormat(false, 1), lCellRight = CellFormat(true, 1))
      {
        for (int i = 0; i < _columns.Count; i++)
        {
          lGraphics.DrawString(_columns[i].Header, F8Bold, System.Drawing.Brushes.Black, new System.Drawing.RectangleF(lX, lHeaderY, _widths[i], lLine), _columns[i].Right ? lCellRight : lCell);
          lX += _widths[i] + Gutter;
        }
      }

      lGraphics.DrawLine(Pens.Black, lLeft, lHeaderY + lLine + 2f, ev.MarginBounds.Right, lHeaderY + lLine + 2f);

      lY = lHeaderY + lHeaderLine + 8f;

      // -- de rijen (of het totaal op een verse pagina)
      int lFirst = _next;
      // On a page that holds only the pending total, no rows are drawn; the column headers are
      // repeated above the total.
      if (!_totalPending)
      {
        using (StringFormat lAlign = CellFormat(false, 1),
               lAlignRight = CellFormat(true, 1),
               lInt = new StringFormat(StringFormatFlags.NoWrap) { Alignment = StringAlignment.Far })
        {
          while (_next < _rows.Count)
          {
            // A group change ends the page, so every group starts on a fresh page with its own
            // caption.
            if (_next > _groupStart && !SameGroup(_next, _next - 1))
            {
              ev.HasMorePages = true; // nieuwe pagina voor de volgende groep
              return;
            }

            // At least one row is always printed per page, even when it overflows; otherwise a row
            // that is too tall would produce endless empty pages.
            if (lY > lBottom && _next > lFirst)
            {
              ev.HasMorePages = true; // volgende pagina; de kop komt vanzelf
              return;
            }

            object lItem = _rows[_next];
            // The position within the current group is 1-based.
            int lPosInGroup = _next - _groupStart + 1;

            string lMarker = _o.Marker?.Invoke(lItem);
            if (!string.IsNullOrEmpty(lMarker))
            {
              lGraphics.DrawString(lMarker, F8, System.Drawing.Brushes.DarkGray, new System.Drawing.RectangleF(lLeft - 16f, lY, 12f, lLine), lInt);
            }

            if (_o.RowNumbers)
            {
              // A RowNumber callback may replace the number text; without one, the position is
              // printed.
              string lNumber = _o.RowNumber?.Invoke(lItem, lPosInGroup) ?? lPosInGroup.ToString(CultureInfo.CurrentCulture);
              lGraphics.DrawString(lNumber, F8, System.Drawing.Brushes.DarkGray, new System.Drawing.RectangleF(lLeft - 60f, lY, 86f, lLine), lInt);
            }

            Color? lRowColor = null;
            // A failing RowColor callback falls back to black rather than breaking the print.
            try { lRowColor = _o.RowColor?.Invoke(lItem); } catch { }
            using (var lCellBrush = new SolidBrush(lRowColor ?? Color.Black))
            {
              DrawCells(lGraphics, _next, lLeft + NumberColumn, lY, lLine, lCellBrush, lAlign, lAlignRight, Gutter, 0f);
            }

            lY += lLine;
            _next++;
          }
        }
      }

      if (!string.IsNullOrEmpty(_o.TotalText))
      {
        // The total needs about two lines, one half-line gap plus the text. If that space is not
        // left, it moves to the next page as a whole.
        if (!_totalPending && lY + (lLine * 2f) > lBottom + lLine)
        {
          _totalPending = true; // het totaal op de volgende pagina (nooit middenin een regel)
          ev.HasMorePages = true;
          return;
        }

        // The total is right-aligned with the last column, limited to the right margin.
        float lRight = lLeft + NumberColumn + _widths.Sum() + (Gutter * Math.Max(0, _widths.Length - 1));
        lRight = Math.Min(lRight, ev.MarginBounds.Right);
        using (var lAlignTotal = new StringFormat(StringFormatFlags.NoWrap) { Alignment = StringAlignment.Far })
        {
          lGraphics.DrawString(_o.TotalText, F8Bold, System.Drawing.Brushes.Black, new System.Drawing.RectangleF(lLeft, lY + (lLine * 0.5f), lRight - lLeft, lLine + 2f), lAlignTotal);
        }
      }

      // The document ends here, and the flag is cleared for the next render.
      _totalPending = false;
      ev.HasMorePages = false;
    }

    /// <summary>Eén pagina tabel: regels over de volle breedte; op de eerste pagina de titel
    /// en de infolijnen, op elke pagina de kolomkoppen; zoveel rijen als er passen.</summary>
    private void PrintTablePage(PrintPageEventArgs ev)
    {
      Graphics lGraphics = ev.Graphics;
      float lLeft = ev.MarginBounds.Left;
      float lWidth = ev.MarginBounds.Width; // regels over de volle breedte
      float lY = ev.MarginBounds.Top;

      if (_next == 0)
      {
        // eerste pagina: titel + de zoekvelden die verduidelijken wat erin staat.
        lGraphics.DrawString(_title, TableTitle, System.Drawing.Brushes.Black, lLeft, lY);
        lY += TableTitle.GetHeight(lGraphics) + 6f;
        foreach (string lInfoField in _o.InfoLines ?? new List<string>())
        {
          lGraphics.DrawString(lInfoField, TableInfo, System.Drawing.Brushes.DimGray, lLeft, lY);
          lY += TableInfo.GetHeight(lGraphics) + 2f;
        }

        lY += 4f;
      }

      // -- kop: op elke pagina, met een lijn eronder
      float lHead = TableHeader.GetHeight(lGraphics) + 4f;
      float lX = lLeft + NumberColumn;
      for (int i = 0; i < _columns.Count; i++)
      {
        using (StringFormat lHeading = CellFormat(_columns[i].Right, 1))
        {
          lGraphics.DrawString(_columns[i].Header, TableHeader, System.Drawing.Brushes.Black, new System.Drawing.RectangleF(lX + 2f, lY, Math.Max(1f, _widths[i] - 4f), lHead), lHeading);
        }

        lX += _widths[i];
      }

      lGraphics.DrawLine(Pens.Black, lLeft, lY + lHead, lLeft + lWidth, lY + lHead);
      lY += lHead + 2f;

      // rijhoogte volgens het aantal regels per rij
      int lLines = Math.Max(1, _o.LinesPerRow);
      float lRowHeight = (TableRow.GetHeight(lGraphics) * lLines) + 4f;
      int lFirst = _next;
      using (var lAlign = CellFormat(false, lLines))
      using (var lAlignRight = CellFormat(true, lLines))
      using (var lInt = new StringFormat(StringFormatFlags.NoWrap) { Alignment = StringAlignment.Far }) // cijfers rechts uitgelijnd
      using (var lBorder = new Pen(Color.FromArgb(220, 220, 220)))
      {
        while (_next < _rows.Count)
        {
          // As in the list, at least one row goes on each page before a page break is allowed.
          if (lY + lRowHeight > ev.MarginBounds.Bottom && _next > lFirst)
          {
            ev.HasMorePages = true; // nieuwe kop op de volgende pagina
            return;
          }

          if (_o.RowNumbers)
          {
            // Table row numbers run on across the whole document; list row numbers restart within
            // each group.
            lGraphics.DrawString((_next + 1).ToString(CultureInfo.CurrentCulture), TableRow, System.Drawing.Brushes.DarkGray, new System.Drawing.RectangleF(lLeft, lY, NumberWidth, lRowHeight), lInt);
          }

          DrawCells(lGraphics, _next, lLeft + NumberColumn, lY, lRowHeight, System.Drawing.Brushes.Black, lAlign, lAlignRight, 0f, 2f, TableRow);
          lGraphics.DrawLine(lBorder, lLeft, lY + lRowHeight, lLeft + lWidth, lY + lRowHeight);
          lY += lRowHeight + 1f;
          _next++;
        }
      }

      ev.HasMorePages = false; // geen totaal in de tabel
    }

    /// <summary>De cellen van één rij van links naar rechts; kolommen smaller dan 1 punt
    /// tekenen niets.</summary>
    /// <param name="aY">Bovenkant van de regel.</param>
    private void DrawCells(Graphics g, int aRow, float aX, float aY, float aHeight, System.Drawing.Brush aBrush, StringFormat aLeft, StringFormat aRight, float aGutter, float aInset, Font aFont = null)
    {
      Font lFont = aFont ?? F8;
      float lX = aX;
      for (int i = 0; i < _columns.Count; i++)
      {
        PrintColumn lColumn = _columns[i];
        float lColumnWidth = _widths[i];
        // A column that is too narrow still advances x, so the columns after it keep their places.
        if (lColumnWidth < 1f) { lX += lColumnWidth + aGutter; continue; }

        var lCell = new RectangleF(lX + aInset, aY, Math.Max(1f, lColumnWidth - (aInset * 2f)), aHeight);
        if (lColumn.Ticks != null)
        {
          if (lColumn.Ticks[aRow])
          {
            DrawTick(g, lCell, lFont.GetHeight(g));
          }
        }
        else
        {
          g.DrawString(lColumn.Cells[aRow] ?? string.Empty, lFont, aBrush, lCell, lColumn.Right ? aRight : aLeft);
        }

        lX += lColumnWidth + aGutter;
      }
    }

    /// <summary>Tekent het vinkje van een afdrukcel, links in de cel en verticaal binnen de
    /// regelhoogte.</summary>
    private static void DrawTick(Graphics g, RectangleF aCell, float aLineH)
    {
      // The tick takes 70% of the line height and is centred vertically within that line, not
      // within a taller cell.
      float lSize = Math.Min(aLineH, aCell.Height) * 0.7f;
      float lX0 = aCell.Left + 2f;
      float lY0 = aCell.Top + ((Math.Min(aLineH, aCell.Height) - lSize) / 2f);
      using (var lPen = new Pen(Color.Black, 1.4f))
      {
        g.DrawLines(lPen, new[]
        {
          new PointF(lX0, lY0 + (lSize * 0.55f)),
          new PointF(lX0 + (lSize * 0.35f), lY0 + lSize),
          new PointF(lX0 + lSize, lY0)
        });
      }
    }

    private static StringFormat CellFormat(bool aRight, int aLines)
    {
      // A single line does not wrap and ends with an ellipsis. With several lines, text wraps up
      // to the row height.
      var lFormat = new StringFormat(aLines > 1 ? StringFormatFlags.LineLimit : StringFormatFlags.LineLimit | StringFormatFlags.NoWrap)
      {
        Trimming = StringTrimming.EllipsisCharacter
      };
      if (aRight) { lFormat.Alignment = StringAlignment.Far; }
      return lFormat;
    }

    /// <summary>Gedeelde koptekst: logo rechtsboven, titel linksboven.</summary>
    private void PrintHeader(PrintPageEventArgs ev, string aTitle)
    {
      // The offsets move the logo right of and above the margin corner, by 50 and 75 unless
      // configured otherwise.
      int lLogoOffsetX = ParamInt("logo_offset_x", 50);
      int lLogoOffsetY = ParamInt("logo_offset_y", 75);

      // het logo rechtsboven: <c>logo.bmp</c> uit de clientmap, anders het logo van de club
      // (hoogstens 50 breed)
      try
      {
        string lLogoFile = ClientFolders.Content("logo.bmp");
        if (File.Exists(lLogoFile))
        {
          // Disposing the image releases the file after each page.
          using (Image lLogo = Image.FromFile(lLogoFile))
          {
            ev.Graphics.DrawImage(lLogo, ev.MarginBounds.Right + lLogoOffsetX - lLogo.Width, ev.MarginBounds.Y - lLogoOffsetY);
          }
        }
        else if (_user?.CurrentClub?.HasImage == true && _user.CurrentClub.Image is { } lClubLogo)
        {
          int lWidth = lClubLogo.Width;
          int lHeight = lClubLogo.Height;
          if (lWidth > 50)
          {
            // A wider club logo is scaled to 50 wide with the aspect ratio kept. For example,
            // 200×100 becomes 50×25.
            lHeight = (int)Math.Round(lHeight * 50.0 / lWidth);
            lWidth = 50;
          }

          ev.Graphics.DrawImage(lClubLogo, ev.MarginBounds.Right + lLogoOffsetX - lWidth, ev.MarginBounds.Y - lLogoOffsetY, lWidth, lHeight);
        }
      }
      catch
      {
        // geen logo: het afdrukken gaat gewoon door
      }

      if (!string.IsNullOrEmpty(aTitle))
      {
        ev.Graphics.DrawString(aTitle, F12Bold, System.Drawing.Brushes.Black, ev.MarginBounds.Left, ev.MarginBounds.Top - 50);
      }
    }

    /// <summary>Voettekst: links de naam van de medewerker, rechts de afdruktijd, in het midden
    /// het paginanummer.</summary>
    private void PrintFooter(PrintPageEventArgs ev)
    {
      Rectangle lPage = ev.PageBounds;
      float lBottom = lPage.Height - 60;
      DateTime lNow;
      // A failing user clock falls back to the local time.
      try { lNow = _user?.Now ?? DateTime.Now; } catch { lNow = DateTime.Now; }
      ev.Graphics.DrawString(_user?.CurrentEmployee?.FullName ?? string.Empty, F8, System.Drawing.Brushes.Black, ev.MarginBounds.Left + 15, lBottom);
      ev.Graphics.DrawString(lNow.ToString("dd-MM-yyyy HH:mm", CultureInfo.CurrentCulture), F8, System.Drawing.Brushes.Black, lPage.Width - 150, lBottom);
      ev.Graphics.DrawString(_page.ToString(CultureInfo.CurrentCulture), F8, System.Drawing.Brushes.Black, lPage.Width / 2f, lBottom);
    }

    private int ParamInt(string aName, int aDefault)
    {
      try
      {
        // Without a current club, the parameter is looked up with id 0. A missing or non-numeric
        // value uses the default.
        return int.TryParse(_user?.GetParameterValue(aName, ((BaseImageEntity)_user.CurrentClub)?.Id ?? 0), out int lValue) ? lValue : aDefault;
      }
      catch
      {
        return aDefault;
      }
    }

    /// <summary>Het WPF-venster als eigenaar van het WinForms-voorbeeldscherm.</summary>
    private sealed class OwnerHandle : System.Windows.Forms.IWin32Window
    {
      public OwnerHandle(IntPtr aHandle) => Handle = aHandle;
      public IntPtr Handle { get; }
    }

    /// <summary>Eén afgedrukte kolom: kop, breedte, uitlijning en per rij een vinkje
    /// of een celtekst.</summary>
    private sealed class PrintColumn
    {
      public string Header = string.Empty;
      public float Width;
      public bool Right;
      public bool[] Ticks;
      public string[] Cells;
    }

    private const float Px = 0.9f;   // WPF-DIP -> printpunt
    private const float Gutter = 8f; // ruimte tussen de kolommen
    private const float NumberWidth = 26f;

    private static readonly System.Drawing.Font F8 = new System.Drawing.Font("Segoe UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
    private static readonly System.Drawing.Font F8Bold = new System.Drawing.Font("Segoe UI", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
    private static readonly System.Drawing.Font F12Bold = new System.Drawing.Font("Segoe UI", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
    private static readonly System.Drawing.Font TableTitle = new System.Drawing.Font("Segoe UI", 11f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
    private static readonly System.Drawing.Font TableHeader = new System.Drawing.Font("Segoe UI", 8f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
    private static readonly System.Drawing.Font TableRow = new System.Drawing.Font("Segoe UI", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
    private static readonly System.Drawing.Font TableInfo = new System.Drawing.Font("Segoe UI", 8.5f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
  }
}
