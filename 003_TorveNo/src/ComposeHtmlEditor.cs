using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using MahApps.Metro.IconPacks;

namespace TorveNo {

  /// <summary>
  /// A small WebBrowser rich-text editor for the mail composers - toolbar (font, size, bold, italic, underline,
  /// colour, lists, alignment, link, image, clean-up) plus the raw HTML as a switchable source view.
  /// <para>
  /// The toolbar runs on execCommand document commands; the source view is read from and written back to
  /// the document when it is toggled, so switching never loses anything. Handing in the same HTML again
  /// while the body is unedited does not reload the document.
  /// </para>
  /// </summary>
  internal sealed class ComposeHtmlEditor : UserControl {

    private const string MetaEdge = "<meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\"><meta charset=\"utf-8\">";

    private readonly WebBrowser _web = new WebBrowser();
    private readonly TextBox _source = new TextBox();
    private readonly StackPanel _bar = new StackPanel { Orientation = Orientation.Horizontal };
    private readonly Button _sourceButton;
    private string _loaded = string.Empty;
    private string _atStart;
    private string _pending;
    private bool _injected;
    private bool _navigated;
    private bool _ready;
    private bool _readOnly;
    private readonly ComboBox _fontBox;
    private readonly ComboBox _sizeBox;
    private readonly Button _colorButton;
    private bool _barBusy;
    private int _lastColor = System.Drawing.Color.Black.ToArgb();

    public Func<string> PickImage { get; set; }
    public event Action Edited;

    public ComposeHtmlEditor() {
      _fontBox = BarCombo(150, T.Or("lblFont", "Lettertype"));
      try {
        foreach (string aFont in Fonts.SystemFontFamilies.Select(f => f.Source).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(n => n, StringComparer.OrdinalIgnoreCase)) {
          _fontBox.Items.Add(aFont);
        } //foreach
      } catch (Exception x) {
        DebugLog.Warn("html-editor: fonts: " + x.Message, "Mail");
      } //try
      _fontBox.SelectionChanged += delegate(object s, SelectionChangedEventArgs e) {
        // _barBusy is true only while the drop-down resets itself, so a programmatic clear does
        // not apply a font.
        if (!_barBusy && _fontBox.SelectedItem is string aFont) {
          Exec("FontName", aFont);
        } //if
      };
      _sizeBox = BarCombo(52, T.Or("lblFontSize", "Grootte"));
      for (int aSize = 1; aSize <= 7; aSize++) {
        _sizeBox.Items.Add(aSize.ToString());
      } //for
      _sizeBox.SelectionChanged += delegate(object s, SelectionChangedEventArgs e) {
        if (!_barBusy && _sizeBox.SelectedItem is string aSize) {
          // The execCommand FontSize value is the HTML size step 1 to 7 filled in above, not a
          // point size.
          Exec("FontSize", int.Parse(aSize));
        } //if
      };
      Gap();
      Tool(PackIconLucideKind.Bold, T.Or("lblBold", "Vet"), () => Exec("Bold"));
      Tool(PackIconLucideKind.Italic, T.Or("lblItalic", "Cursief"), () => Exec("Italic"));
      Tool(PackIconLucideKind.Underline, T.Or("lblUnderline", "Onderstrepen"), () => Exec("Underline"));
      _colorButton = Tool(PackIconLucideKind.Baseline, T.Or("LBLFORECOLOR", "Kleur"), PickColor);
      Gap();
      Tool(PackIconLucideKind.List, T.Or("lblBullets", "Opsomming"), () => Exec("InsertUnorderedList"));
      Tool(PackIconLucideKind.ListOrdered, T.Or("lblNumbering", "Nummering"), () => Exec("InsertOrderedList"));
      Tool(PackIconLucideKind.IndentDecrease, T.Or("lblOutdent", "Inspringing verkleinen"), () => Exec("Outdent"));
      Tool(PackIconLucideKind.IndentIncrease, T.Or("lblIndent", "Inspringing vergroten"), () => Exec("Indent"));
      Gap();
      Tool(PackIconLucideKind.AlignLeft, T.Or("lblAlignLeft", "Links uitlijnen"), () => Exec("JustifyLeft"));
      Tool(PackIconLucideKind.AlignCenter, T.Or("lblAlignCenter", "Centreren"), () => Exec("JustifyCenter"));
      Tool(PackIconLucideKind.AlignRight, T.Or("lblAlignRight", "Rechts uitlijnen"), () => Exec("JustifyRight"));
      Gap();
      Tool(PackIconLucideKind.Link, T.Or("lblLink", "Link"), () => Exec("CreateLink", null, true));
      Tool(PackIconLucideKind.Image, "Select image from web", InsertImage);
      Tool(PackIconLucideKind.RemoveFormatting, T.Or("lblRemoveFormat", "Opmaak wissen"), () => Exec("RemoveFormat"));
      Gap();
      _sourceButton = Tool(PackIconLucideKind.Code2, "HTML", ToggleSource);
      _source.AcceptsReturn = true;
      _source.AcceptsTab = true;
      _source.TextWrapping = TextWrapping.Wrap;
      _source.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
      _source.BorderThickness = new Thickness(0);
      _source.Background = System.Windows.Media.Brushes.White;
      _source.Foreground = System.Windows.Media.Brushes.Black;
      _source.FontFamily = new FontFamily("Consolas");
      _source.FontSize = 12;
      _source.Padding = new Thickness(8);
      _source.Visibility = Visibility.Collapsed;
      _source.TextChanged += delegate { Edited?.Invoke(); };
      var aPages = new Grid();
      aPages.Children.Add(_web);
      aPages.Children.Add(_source);
      var aRule = new Border { Height = 1, Margin = new Thickness(0, 4, 0, 0) };
      aRule.SetResourceReference(Border.BackgroundProperty, "Border");
      var aBars = new StackPanel();
      _bar.Margin = new Thickness(6, 4, 6, 0);
      aBars.Children.Add(_bar);
      aBars.Children.Add(aRule);
      DockPanel.SetDock(aBars, Dock.Top);
      var aRoot = new DockPanel();
      aRoot.Children.Add(aBars);
      aRoot.Children.Add(aPages);
      Content = aRoot;
      _web.LoadCompleted += Web_LoadCompleted;
      // Without this a SetHtml call made before the control is in the visual tree would never be
      // shown.
      _web.Loaded += delegate { FlushPending(); }; // a pending document waits until the browser is loaded
      IsVisibleChanged += delegate { FlushPending(); };
    } //ComposeHtmlEditor

    /// <summary>One bar button with a glyph and a tooltip.</summary>
    private Button Tool(PackIconLucideKind aKind, string aTip, Action aClick) {
      var aGlyph = new PackIconLucide { Kind = aKind };
      aGlyph.SetResourceReference(FrameworkElement.StyleProperty, "ExeBarGlyph");
      var aButton = new Button {
        Content = aGlyph,
        ToolTip = aTip,
        Height = 28,
        MinWidth = 30,
        Padding = new Thickness(7, 0, 7, 0),
        Margin = new Thickness(0, 0, 4, 0)
      };
      aButton.SetResourceReference(Control.StyleProperty, "ExeFlatButton");
      aButton.Click += delegate {
        // Errors from the document's COM interface are logged rather than allowed to reach the
        // dispatcher.
        try { aClick(); } catch (Exception x) { DebugLog.Warn("html-editor: " + x.Message, "Mail"); }
      };
      _bar.Children.Add(aButton);
      return aButton;
    } //Tool

    private void Gap() {
      _bar.Children.Add(new Border { Width = 8 });
    } //Gap

    /// <summary>A small bar combo-box (font, size); the selection is cleared again when the drop-down closes.</summary>
    private ComboBox BarCombo(double aWidth, string aTip) {
      var aBox = new ComboBox {
        Width = aWidth,
        Height = 28,
        Margin = new Thickness(0, 0, 4, 0),
        ToolTip = aTip,
        Focusable = false,
        VerticalAlignment = VerticalAlignment.Center
      };
      aBox.SetResourceReference(Control.StyleProperty, "ExeComboBox");
      // Clearing the selection lets the same font or size be picked again next time; _barBusy
      // stops that reset from running a command.
      aBox.DropDownClosed += delegate { _barBusy = true; try { aBox.SelectedIndex = -1; } finally { _barBusy = false; } };
      _bar.Children.Add(aBox);
      return aBox;
    } //BarCombo

    /// <summary>The colour palette under the Colour button; the picked colour becomes the text colour.</summary>
    private void PickColor() {
      if (!_ready || _readOnly || _source.Visibility == Visibility.Visible) {
        return;
      } //if
      ColorPalette.Show(_colorButton, _lastColor, false, true, delegate(int aValue) {
        _lastColor = aValue;
        System.Drawing.Color aColor = System.Drawing.Color.FromArgb(aValue);
        // Alpha is dropped; for example 0xFF336699 becomes "#336699".
        try { Exec("ForeColor", string.Format("#{0:X2}{1:X2}{2:X2}", aColor.R, aColor.G, aColor.B)); } catch (Exception x) { DebugLog.Warn("html-editor: colour: " + x.Message, "Mail"); }
      });
    } //PickColor

    private void Exec(string aCommand, object aValue = null, bool aShowUi = false) {
      // Commands are ignored before the document is ready, when read-only and in the source view,
      // where the document is hidden and stale.
      if (!_ready || _readOnly || _source.Visibility == Visibility.Visible) {
        return;
      } //if
      dynamic aDoc = _web.Document;
      if (aDoc == null) {
        return;
      } //if
      // aShowUi true lets the browser show its own dialog, which CreateLink uses to ask for the
      // URL.
      aDoc.execCommand(aCommand, aShowUi, aValue);
      Edited?.Invoke();
    } //Exec

    /// <summary>Insert a picture at the cursor - the URL comes from the caller's PickImage.</summary>
    private void InsertImage() {
      if (!_ready || _readOnly || PickImage == null) {
        return;
      } //if
      string aUrl = PickImage();
      if (string.IsNullOrEmpty(aUrl)) {
        return;
      } //if
      Exec("InsertImage", aUrl);
    } //InsertImage

    private void ToggleSource() {
      if (_source.Visibility == Visibility.Visible) {
        // The text is read before the view switches, because SetHtml writes into the text box
        // while the source view is still visible.
        string aSource = _source.Text;
        _source.Visibility = Visibility.Collapsed;
        _web.Visibility = Visibility.Visible;
        SetBarEnabled(true);
        // SetHtml runs after the source view is hidden so it reloads the document instead of
        // writing back to the text box.
        SetHtml(aSource);
      } else {
        // The source view opens on GetHtml, so the injected meta tags never appear in the text
        // box.
        _source.Text = GetHtml();
        _source.IsReadOnly = _readOnly;
        _web.Visibility = Visibility.Collapsed;
        _source.Visibility = Visibility.Visible;
        SetBarEnabled(false);
      } //if
    } //ToggleSource

    private void SetBarEnabled(bool aEnabled) {
      foreach (UIElement aElement in _bar.Children) {
        if (!ReferenceEquals(aElement, _sourceButton)) {
          // The HTML button stays enabled even when read-only, so the source can still be viewed.
          aElement.IsEnabled = aEnabled && !_readOnly;
        } //if
      } //foreach
    } //SetBarEnabled

    /// <summary>
    /// Load HTML into the document. Handing in the same HTML again while the body is unedited
    /// leaves the document as it is.
    /// </summary>
    public void SetHtml(string aHtml) {
      string aText = aHtml ?? string.Empty;
      // A repeat of the same HTML is skipped only while a load is queued or done and the body is
      // unedited; before LoadCompleted (_ready false) nothing can be edited yet, so the repeat is
      // skipped too.
      if ((_navigated || _pending != null) && _source.Visibility != Visibility.Visible && aText == _loaded && (!_ready || !IsEdited)) {
        return;
      } //if
      _loaded = aText;
      // _ready stays false until LoadCompleted, so toolbar commands, GetHtml and IsEdited fall
      // back to _loaded in between.
      _ready = false;
      _atStart = null;
      // In the source view the text box holds the body, so it is written there; the document is
      // reloaded when the view is toggled back.
      if (_source.Visibility == Visibility.Visible) {
        _source.Text = _loaded;
        _navigated = false;
        _pending = null;
        return;
      } //if
      // Unless the body sets its own compatibility mode, the edge mode and UTF-8 meta tags are put in front.
      _injected = _loaded.IndexOf("X-UA-Compatible", StringComparison.OrdinalIgnoreCase) < 0;
      // A blank or whitespace-only body becomes a minimal document, so the loaded page always has
      // a body for innerText and appendChild.
      string aBody = _loaded.Trim().Length == 0 ? "<html><head></head><body></body></html>" : _loaded;
      _pending = _injected ? MetaEdge + aBody : aBody;
      FlushPending();
    } //SetHtml

    /// <summary>Load plain text - HTML-encoded, with line breaks.</summary>
    public void SetText(string aText) {
      SetHtml(TextToHtml(aText));
    } //SetText

    /// <summary>Plain text as an HTML body - HTML-encoded, newlines become &lt;br&gt;.</summary>
    public static string TextToHtml(string aText) {
      return "<html><body>" + WebUtility.HtmlEncode(aText ?? string.Empty)
        .Replace("\r\n", "<br>").Replace("\n", "<br>") + "</body></html>";
    } //TextToHtml

    /// <summary>The document's HTML, with the injected meta tags taken back out.</summary>
    public string GetHtml() {
      if (_source.Visibility == Visibility.Visible) {
        return _source.Text;
      } //if
      if (!_ready) {
        // Before LoadCompleted the document is absent or out of date, so the last handed-in body
        // is the answer.
        return _loaded; // no document to read back yet
      } //if
      try {
        dynamic aDoc = _web.Document;
        string aHtml = (string)aDoc.documentElement.outerHTML;
        // The comparison is with the document as first parsed, not with _loaded, because the
        // browser rewrites markup on load; an unedited document therefore returns the caller's
        // string unchanged.
        if (_atStart != null && aHtml == _atStart) {
          return _loaded; // never edited: give back the exact body that was handed in
        } //if
        if (!_injected) {
          return aHtml;
        } //if
        // Only the first match of each pattern is removed, which takes out the pair put in front
        // by SetHtml; a body's own charset meta further down stays in place.
        return InjectedCharset.Replace(InjectedEdge.Replace(aHtml, string.Empty, 1), string.Empty, 1);
      } catch (Exception x) {
        DebugLog.Warn("html-editor: read: " + x.Message, "Mail");
        return _loaded;
      } //try
    } //GetHtml

    /// <summary>The document as plain text (HTML tags stripped, entities decoded).</summary>
    public string InnerText {
      get {
        if (_ready && _source.Visibility != Visibility.Visible) {
          try {
            dynamic aDoc = _web.Document;
            return (string)aDoc.body.innerText ?? string.Empty;
          } catch (Exception x) {
            DebugLog.Warn("html-editor: text: " + x.Message, "Mail");
          } //try
        } //if
        string aHtml = _source.Visibility == Visibility.Visible ? _source.Text : _loaded;
        // Fallback: <br> in either case becomes a newline and remaining tags are dropped before
        // entities are decoded, so "a<br>b &amp; c" gives "a\nb & c".
        return WebUtility.HtmlDecode(Tags.Replace(aHtml.Replace("<br>", "\n").Replace("<BR>", "\n"), string.Empty)).Trim();
      } //get
    } //InnerText

    /// <summary>Whether the body has been changed since it was handed in.</summary>
    public bool IsEdited {
      get {
        if (_source.Visibility == Visibility.Visible) {
          // In the source view any textual difference from the handed-in body counts as an edit,
          // whitespace included.
          return _source.Text != _loaded;
        } //if
        // Nothing can be edited before the load finishes, so that state reports unedited.
        if (!_ready || _atStart == null) {
          return false;
        } //if
        try {
          dynamic aDoc = _web.Document;
          return (string)aDoc.documentElement.outerHTML != _atStart;
        } catch {
          return false;
        } //try
      } //get
    } //IsEdited

    public bool IsReadOnly {
      get { return _readOnly; }
      set {
        _readOnly = value;
        _source.IsReadOnly = value;
        SetBarEnabled(_source.Visibility != Visibility.Visible);
        // This acts on the current document only; Web_LoadCompleted applies it again after every
        // load.
        ApplyDesignMode(); // designMode is a document property - a fresh load starts editable again
      } //set
    } //IsReadOnly

    /// <summary>
    /// Put plain text in at the cursor - a drag-and-dropped file name, say. Tries the DOM selection first,
    /// then the legacy selection's pasteHTML, and finally appends the text to the body.
    /// </summary>
    public void InsertText(string aText) {
      if (string.IsNullOrEmpty(aText) || _readOnly) {
        return;
      } //if
      if (_source.Visibility == Visibility.Visible) {
        int aAt = _source.SelectionStart;
        _source.Text = _source.Text.Insert(aAt, aText);
        _source.SelectionStart = aAt + aText.Length;
        return;
      } //if
      if (!_ready) {
        return;
      } //if
      try {
        dynamic aDoc = _web.Document;
        try {
          dynamic aSelection = aDoc.parentWindow.getSelection();
          // Zero ranges (no caret in the document) falls through to the legacy selection API
          // below.
          if (aSelection != null && (int)aSelection.rangeCount > 0) {
            dynamic aRange = aSelection.getRangeAt(0);
            aRange.deleteContents();
            var aTextNode = aDoc.createTextNode(aText);
            aRange.insertNode(aTextNode);
            // The caret is moved after the inserted node so consecutive inserts come out in order
            // rather than reversed.
            aRange.setStartAfter(aTextNode);
            aRange.collapse(true);
            aSelection.removeAllRanges();
            aSelection.addRange(aRange);
            Edited?.Invoke();
            return;
          } //if
        } catch (Exception) { }
        try {
          dynamic aRange = aDoc.selection.createRange();
          // pasteHTML takes markup, so the text is encoded so that it arrives as literal
          // characters.
          aRange.pasteHTML(WebUtility.HtmlEncode(aText));
          Edited?.Invoke();
          return;
        } catch (Exception) { }
        // Last resort: with no usable selection the text goes at the end of the body.
        dynamic aBody = aDoc.body;
        aBody.appendChild(aDoc.createTextNode(aText));
        Edited?.Invoke();
      } catch (Exception x) {
        DebugLog.Warn("html-editor: insert: " + x.Message, "Mail");
      } //try
    } //InsertText

    /// <summary>Write the pending load - once the browser control is loaded.</summary>
    private void FlushPending() {
      // NavigateToString needs a loaded browser control; until then the HTML waits in _pending and
      // is written from the Loaded or IsVisibleChanged handlers.
      if (_pending == null || !_web.IsLoaded) {
        return;
      } //if
      string aHtml = _pending;
      _pending = null;
      try {
        _web.NavigateToString(aHtml);
        _navigated = true;
      } catch (Exception x) {
        // On failure the HTML goes back into _pending, so the next Loaded or visibility change
        // tries again.
        _pending = aHtml;
        DebugLog.Warn("html-editor: load: " + x.Message, "Mail");
      } //try
    } //FlushPending

    private void Web_LoadCompleted(object sender, NavigationEventArgs e) {
      try {
        ApplyDesignMode();
        dynamic aDoc = _web.Document;
        if (aDoc == null) {
          return;
        } //if
        // The snapshot is taken after designMode is set, because switching designMode can change
        // outerHTML; IsEdited and GetHtml compare against this value.
        _atStart = (string)aDoc.documentElement.outerHTML; // the truth to compare edits against
        _ready = true;
      } catch (Exception x) {
        DebugLog.Warn("html-editor: " + x.Message, "Mail");
      } //try
    } //Web_LoadCompleted

    /// <summary>designMode turns the document into an editor - and a fresh load starts without it,
    /// which is why this runs on every load.</summary>
    private void ApplyDesignMode() {
      try {
        dynamic aDoc = _web.Document;
        if (aDoc == null) {
          return;
        } //if
        string aWanted = _readOnly ? "Off" : "On";
        if (!string.Equals((string)aDoc.designMode, aWanted, StringComparison.OrdinalIgnoreCase)) {
          aDoc.designMode = aWanted;
        } //if
      } catch (Exception x) {
        DebugLog.Warn("html-editor: design mode: " + x.Message, "Mail");
      } //try
    } //ApplyDesignMode

    /// <summary>Disconnect and dispose the WebBrowser - for the hosting dialog to call when it closes.</summary>
    public void Release() {
      // The handler is detached first so a LoadCompleted that is still in flight does not touch a
      // disposed browser.
      _web.LoadCompleted -= Web_LoadCompleted;
      try { _web.Dispose(); } catch (Exception x) { DebugLog.Warn("html-editor: dispose: " + x.Message, "Mail"); }
    } //Release

    private static readonly Regex InjectedEdge = new Regex("<meta[^>]*X-UA-Compatible[^>]*>", RegexOptions.IgnoreCase);
    private static readonly Regex InjectedCharset = new Regex("<meta[^>]*charset=[\"']?utf-8[\"']?[^>]*>", RegexOptions.IgnoreCase);
    private static readonly Regex Tags = new Regex("<[^>]+>");
  } //Class ComposeHtmlEditor

} //Namespace
