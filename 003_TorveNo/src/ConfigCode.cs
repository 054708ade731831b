namespace TorveNo;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.BusinessLayer;

///<summary>Klasse ConfigCode, de bouwstenen die in de configuratieschermen gebruikt worden</summary>
public static class ConfigCode
{
  /// <summary>
  /// Frozen brushes cannot be changed and can be shared across threads and controls, which makes
  /// the static Green brush possible.
  /// </summary>
  private static Brush Frozen(System.Windows.Media.Color aColor)
  {
    SolidColorBrush lBrush = new SolidColorBrush(aColor);
    lBrush.Freeze();
    return lBrush;
  }

  ///<summary>Methode UseConfigLook, neem het uiterlijk van de toepassing over</summary>
  ///<param name="aWindow">het venster</param>
  ///<returns>Niets (void)</returns>
  public static void UseConfigLook(Window aWindow)
  {
    // Niets lokaal instellen wat de toepassing anders zet
    aWindow.ClearValue(Control.BackgroundProperty);
    aWindow.ClearValue(TextElement.ForegroundProperty);
    aWindow.ClearValue(Control.FontFamilyProperty);
  }

  ///<summary>Methode Styled, knop uit een stijl</summary>
  ///<param name="aStyle">de stijl</param>
  ///<returns>de knop</returns>
  private static Button Styled(string aStyle)
  {
    Button lButton = new Button();
    // A resource reference rather than a fixed style, so later changes to the resource are
    // followed by the button.
    lButton.SetResourceReference(FrameworkElement.StyleProperty, aStyle);
    return lButton;
  }

  ///<summary>Methode IconText, pictogram met tekst</summary>
  ///<param name="aKind">het pictogram</param>
  ///<param name="aText">de tekst</param>
  ///<param name="aIconBrush">de kleur van het pictogram, gewoon nothing</param>
  ///<returns>de inhoud</returns>
  private static StackPanel IconText(PackIconLucideKind aKind, string aText, Brush aIconBrush)
  {
    StackPanel lPanel = new StackPanel() { Orientation = Orientation.Horizontal };
    PackIconLucide lIcon = new PackIconLucide() { Kind = aKind, Width = 14, Height = 14, Margin = new Thickness(0, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center };
    // A null brush keeps the colour inherited from the button style.
    if (aIconBrush != null) lIcon.Foreground = aIconBrush;
    lPanel.Children.Add(lIcon);
    lPanel.Children.Add(new TextBlock() { Text = aText, VerticalAlignment = VerticalAlignment.Center });
    return lPanel;
  }

  ///<summary>Methode Primary, de knop van de aktie, inactief tot er wat te bewaren is, ctrl-S</summary>
  ///<param name="aKey">Taalsleutel van de aktie van deze bediening, anders aFallback</param>
  ///<param name="aFallback">Basistekst in het Nederlands</param>
  ///<returns>de knop</returns>
  public static Button Primary(string aKey, string aFallback)
  {
    Button lButton = Styled("ConfigPrimary");
    // The text comes from the language key, with the Dutch text used when there is no translation.
    lButton.Content = IconText(PackIconLucideKind.Save, T.Or(aKey, aFallback), null);
    lButton.ToolTip = "Ctrl+S";
    // The button starts disabled; the caller must enable it once there is something to save.
    lButton.IsEnabled = false;
    return lButton;
  }

  ///<summary>Methode Add, knop met groen plus-pictogram</summary>
  ///<param name="aText">de tekst; Nothing neemt de algemene toevoeg-tekst</param>
  ///<param name="aShortcut">True als ctrl-N hetzelfde doet</param>
  ///<returns>de knop</returns>
  public static Button Add(string aText = null, bool aShortcut = false)
  {
    Button lButton = Styled("ConfigButton");
    // A caller-supplied text is used unchanged; only null falls back to the common add text.
    lButton.Content = IconText(PackIconLucideKind.Plus, aText ?? T.Or("btnAdd", "Toevoegen"), Green);
    // The tooltip only names the shortcut; the key binding itself has to be made by the caller.
    if (aShortcut) lButton.ToolTip = "Ctrl+N";
    return lButton;
  }

  ///<summary>Methode Delete, knop met kruis-pictogram</summary>
  ///<returns>de knop</returns>
  public static Button Delete()
  {
    Button lButton = Styled("ConfigDanger");
    lButton.Content = IconText(PackIconLucideKind.X, T.Or("btndelete", "Verwijderen"), null);
    return lButton;
  }

  ///<summary>Methode TextButton, knop met enkel tekst</summary>
  ///<param name="aText">de tekst</param>
  ///<returns>de knop</returns>
  public static Button TextButton(string aText)
  {
    Button lButton = Styled("ConfigButton");
    lButton.Content = aText;
    return lButton;
  }

  ///<summary>Methode IconButton, kleine knop met enkel pictogram</summary>
  ///<param name="aKind">het pictogram</param>
  ///<param name="aToolTip">de tooltip</param>
  ///<param name="aIconBrush">de kleur van het pictogram, gewoon nothing</param>
  ///<returns>de knop</returns>
  public static Button IconButton(PackIconLucideKind aKind, string aToolTip, Brush aIconBrush = null)
  {
    Button lButton = Styled("ConfigIconButton");
    PackIconLucide lIcon = new PackIconLucide() { Kind = aKind };
    lIcon.SetResourceReference(FrameworkElement.StyleProperty, "ConfigGlyph");
    if (aIconBrush != null) lIcon.Foreground = aIconBrush;
    lButton.Content = lIcon;
    lButton.ToolTip = aToolTip;
    return lButton;
  }

  ///<summary>Methode Sep, het grijze streepje</summary>
  ///<returns>het streepje</returns>
  public static Rectangle Sep()
  {
    Rectangle lSep = new Rectangle();
    lSep.SetResourceReference(FrameworkElement.StyleProperty, "ConfigSep");
    return lSep;
  }

  ///<summary>Methode BarLabel, het kleine label voor de zoekbalk</summary>
  ///<param name="aText">de tekst</param>
  ///<returns>de tekst</returns>
  public static TextBlock BarLabel(string aText)
  {
    TextBlock lText = new TextBlock() { Text = aText };
    lText.SetResourceReference(FrameworkElement.StyleProperty, "ConfigBarLabel");
    return lText;
  }

  ///<summary>Methode NavPosition, positie in de verzameling, links van de bladerknoppen</summary>
  ///<returns>de tekst</returns>
  public static TextBlock NavPosition()
  {
    TextBlock lText = new TextBlock() { Margin = new Thickness(0, 0, 6, 0) };
    lText.SetResourceReference(FrameworkElement.StyleProperty, "ConfigNavPosition");
    return lText;
  }

  ///<summary>Methode PreviousButton, knop naar de vorige, met Alt+Links in de tooltip</summary>
  ///<returns>de knop</returns>
  public static Button PreviousButton()
  {
    // The arrow keys in the tooltip are only text; Alt+Left and Alt+Right must be handled
    // elsewhere.
    return IconButton(PackIconLucideKind.ChevronLeft, T.Or("BtnPrevious", "Vorige") + " (Alt+←)");
  }

  ///<summary>Methode NextButton, knop naar de volgende, met Alt+Rechts in de tooltip</summary>
  ///<returns>de knop</returns>
  public static Button NextButton()
  {
    return IconButton(PackIconLucideKind.ChevronRight, T.Or("BtnNext", "Volgende") + " (Alt+→)");
  }

  ///<summary>Methode Note, kleine toelichtende tekst</summary>
  ///<param name="aText">de tekst</param>
  ///<returns>de tekst</returns>
  public static TextBlock Note(string aText = null)
  {
    TextBlock lNote = new TextBlock() { Text = aText ?? string.Empty };
    lNote.SetResourceReference(FrameworkElement.StyleProperty, "ConfigNote");
    return lNote;
  }

  ///<summary>Methode Section, kleine hoofdtitel (bvb: DEELNEMERS)</summary>
  ///<param name="aText">de tekst</param>
  ///<returns>de hoofdtitel</returns>
  public static ConfigSection Section(string aText)
  {
    return new ConfigSection() { Text = aText, Margin = new Thickness(0, 0, 0, 8) };
  }

  ///<summary>Methode GridCard, kaart rond een lijst</summary>
  ///<param name="aGrid">de lijst</param>
  ///<returns>de kaart met de lijst</returns>
  public static Border GridCard(DataGrid aGrid)
  {
    // The grid's style is replaced with the card grid style, so any style set on it before is
    // lost.
    aGrid.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardGrid");
    Border lCard = new Border() { Child = aGrid };
    lCard.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardGridCard");
    return lCard;
  }

  ///<summary>Methode Subtitle, de ondertitel van het scherm, verborgen als die leeg is</summary>
  ///<param name="aSource">het scherm</param>
  ///<returns>de tekst</returns>
  public static TextBlock Subtitle(IScreenInfo aSource)
  {
    TextBlock lText = Note();
    lText.Margin = new Thickness(2, 10, 2, 0);
    // Any exception from ScreenSubtitle is caught and hides the line instead of stopping the
    // screen from being built.
    try
    {
      string lSubtitle = aSource != null ? aSource.ScreenSubtitle() : null;
      lText.Text = lSubtitle ?? string.Empty;
      // A subtitle that is null, empty or only whitespace takes no space in the layout.
      lText.Visibility = string.IsNullOrWhiteSpace(lSubtitle) ? Visibility.Collapsed : Visibility.Visible;
    }
    catch
    {
      lText.Visibility = Visibility.Collapsed;
    }
    return lText;
  }

  ///<summary>Eigenschap Green: het signaalgroen</summary>
  public static readonly Brush Green = Frozen(System.Windows.Media.Color.FromRgb(0x2E, 0x7D, 0x32));
}
