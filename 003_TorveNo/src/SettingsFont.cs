using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace TorveNo;

/// <summary>
/// Lettertype-kiezer (Windows Forms) voor de instellingen. Het lettertype wordt als tekst opgeslagen,
/// in de vorm die de Font-converter gebruikt.
/// </summary>
internal static class SettingsFont
{
    /// <summary>Zet het opgeslagen lettertype-tekst om naar een lettertype; is er niets (of onleesbaar), dan de algemene standaard.</summary>
    public static Font ToFont(string aText)
    {
        try
        {
            // A string the converter rejects throws and is logged; the default font is then
            // returned.
            if (!string.IsNullOrWhiteSpace(aText) && TypeDescriptor.GetConverter(typeof(Font)).ConvertFromString(aText) is Font lFont) return lFont;
        }
        catch (Exception exc)
        {
            DebugLog.Warn("font '" + aText + "': " + exc.Message, "Settings");
        }
        // The default is a new Font each call, so the caller owns and disposes it.
        return new Font("Segoe UI", 8f, System.Drawing.FontStyle.Regular);
    }

    public static string ToText(Font? aFont) => aFont == null ? string.Empty : (TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(aFont) ?? string.Empty);

    /// <summary>Een kleur uit zijn naam (of hexadecimale waarde); Empty als leeg of onleesbaar.</summary>
    public static Color ToColor(string aName)
    {
        if (string.IsNullOrWhiteSpace(aName)) return Color.Empty;
        try
        {
            // When the converter throws, the text is tried as a hex ARGB number.
            return new ColorConverter().ConvertFromString(aName) is Color lColor ? lColor : Color.Empty;
        }
        catch
        {
            // The hex value includes alpha; without an alpha byte the colour comes out fully
            // transparent.
            if (int.TryParse(aName, System.Globalization.NumberStyles.HexNumber, null, out int lHex)) return Color.FromArgb(lHex);
            return Color.Empty;
        }
    }

    /// <summary>Toont de standaard lettertypekiezer; true als op OK gedrukt is, met het gekozen lettertype en kleur.</summary>
    public static bool Pick(Window aOwner, string aFont, Color aColor, out string aNewFont, out Color aNewColor)
    {
        aNewFont = aFont;
        aNewColor = aColor;
        using FontDialog lDialog = new() { ShowColor = true };
        // A font or colour the dialog rejects is ignored and the dialog opens with its own
        // defaults.
        try { lDialog.Font = ToFont(aFont); if (!aColor.IsEmpty) lDialog.Color = aColor; }
        catch { }
        // On cancel the out values keep the values passed in.
        if (lDialog.ShowDialog(new OwnerHandle(aOwner)) != DialogResult.OK) return false;
        aNewFont = ToText(lDialog.Font);
        aNewColor = lDialog.Color;
        return true;
    }

    /// <summary>Lettertype-kiezer zonder kleur: geeft het gekozen lettertype (null als niet gekozen).</summary>
    public static Font? PickPlain(Window aOwner)
    {
        using FontDialog lDialog = new();
        // The font is cloned because the dialog's font is disposed with the dialog.
        return lDialog.ShowDialog(new OwnerHandle(aOwner)) != DialogResult.OK ? null : (Font)lDialog.Font.Clone();
    }

    private sealed class OwnerHandle : System.Windows.Forms.IWin32Window
    {
        public OwnerHandle(Window? aWindow)
        {
            // A window without a handle yet gives a zero handle, so the dialog opens without an
            // owner.
            try { Handle = aWindow == null ? IntPtr.Zero : new System.Windows.Interop.WindowInteropHelper(aWindow).Handle; }
            catch { Handle = IntPtr.Zero; }
        }

        public IntPtr Handle { get; }
    }

    /// <summary>Toont een (opgeslagen) lettertype/kleur in een TextBlock als voorbeeld; zonder lettertype blijft de standaard van de applicatie staan.</summary>
    public static void Preview(TextBlock aTarget, string aFont, Color aColor)
    {
        // The stored font text itself is shown as the preview text.
        aTarget.Text = aFont ?? string.Empty;
        // Eerst alles wissen, zodat 'geen' echt voor de standaard van de applicatie staat.
        aTarget.ClearValue(TextBlock.FontFamilyProperty);
        aTarget.ClearValue(TextBlock.FontSizeProperty);
        aTarget.ClearValue(TextBlock.FontWeightProperty);
        aTarget.ClearValue(TextBlock.FontStyleProperty);
        aTarget.ClearValue(TextBlock.TextDecorationsProperty);
        aTarget.ClearValue(TextBlock.ForegroundProperty);
        if (string.IsNullOrWhiteSpace(aFont)) return;
        try
        {
            using Font lFont = ToFont(aFont);
            aTarget.FontFamily = new System.Windows.Media.FontFamily(lFont.FontFamily.Name);
            // Points are turned into WPF units (1/96 inch) and clamped to 6..28, so 12 pt gives 16
            // and 30 pt is capped at 28.
            aTarget.FontSize = Math.Max(6, Math.Min(lFont.SizeInPoints * 96.0 / 72.0, 28));
            if (lFont.Bold) aTarget.FontWeight = FontWeights.Bold;
            if (lFont.Italic) aTarget.FontStyle = FontStyles.Italic;
            // A TextBlock here gets one decoration: underline wins over strikeout.
            if (lFont.Underline) aTarget.TextDecorations = TextDecorations.Underline;
            else if (lFont.Strikeout) aTarget.TextDecorations = TextDecorations.Strikethrough;
            // A fully transparent colour is skipped so the preview text stays visible.
            if (!aColor.IsEmpty && aColor.A > 0)
                aTarget.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(aColor.A, aColor.R, aColor.G, aColor.B));
        }
        catch (Exception exc)
        {
            DebugLog.Warn("font preview: " + exc.Message, "Settings");
        }
    }
}
