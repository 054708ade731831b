using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.Utilities;
using Path = System.IO.Path;

namespace TorveNo;

internal sealed class ShopMasterWindow : ConfigWindow
{
    private readonly string _url;
    private TextBox _cents;
    private TextBlock _euro;
    private Button[] _buttons;
    private TextBox _reply;
    private TextBlock _replyMeta;
    private Button _copy;

    public ShopMasterWindow(Window aOwner, ConnectedUser aUser)
    {
        // The null-conditional chain falls back to an empty string when the current application is
        // not an App or has no settings, so _url is never null and Send can test its Length
        // directly.
        _url = ((Application.Current as App)?.ClientSettings?.ShopMasterUrl ?? string.Empty).Trim();
        Owner = aOwner;
        // With no owner window to place against, the window is centred on the screen instead.
        if (aOwner == null)
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        BuildUi();
        // The handler runs in the preview phase, so Escape closes the window even when the focused
        // child would otherwise handle the key itself.
        PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // The "body" template part is optional; when it is missing or is not a Border, the
        // background is left alone. A resource reference keeps the brush following theme changes.
        if (GetTemplateChild("body") is Border lBorder)
            lBorder.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
    }

    private void BuildUi()
    {
        Title = "ShopMaster";
        Width = 680;
        SizeToContent = SizeToContent.Height;
        MinWidth = 560;
        ResizeMode = ResizeMode.CanMinimize;

        // The buttons are kept in an array so Send can disable and re-enable all three together.
        // Each XML factory runs at click time, so the debit uses the amount in the box at that
        // moment.
        _buttons = new[]
        {
            TestButton("ConfigPrimary", T.Or("btnShopMasterSendAmount", "Bedrag versturen"), () => ShopMasterClient.DebitXml(Cents(), "kassa1", 107)),
            TestButton("ConfigButton", T.Or("btnShopMasterStatus", "Status opvragen"), ShopMasterClient.StateXml),
            TestButton("ConfigButton", T.Or("btnShopMasterCancel", "Annuleren versturen"), ShopMasterClient.CancelXml)
        };
        // With LastChildFill off, the last button keeps its natural width. The note is docked
        // right and added first so it takes the right edge, and the buttons then stack from the
        // left.
        DockPanel lBar = new DockPanel { LastChildFill = false };
        TextBlock lNote = ConfigCode.Note(T.Or("lblOnlyForTesting", "enkel testen"));
        lNote.VerticalAlignment = VerticalAlignment.Center;
        DockPanel.SetDock(lNote, Dock.Right);
        lBar.Children.Add(lNote);
        lBar.Children.Add(_buttons[0]);
        lBar.Children.Add(ConfigCode.Sep());
        lBar.Children.Add(_buttons[1]);
        lBar.Children.Add(_buttons[2]);
        CommandBar = lBar;

        StackPanel lBody = new StackPanel();

        SettingsCard lTest = new SettingsCard { Title = T.Or("lblTestTerminal", "Terminal testen"), Content = BuildTestForm(), Margin = new Thickness(0, 0, 0, 12) };
        lBody.Children.Add(lTest);

        _copy = ConfigCode.TextButton(T.Or("lblCopy", "Kopiëren"));
        _copy.IsEnabled = false;
        // Clipboard access can throw, for example when another process holds it open; the empty
        // catch lets a failed copy leave the window as it is.
        _copy.Click += (s, e) => { try { Clipboard.SetText(_reply.Text ?? string.Empty); } catch { } };

        StackPanel lReplyContent = new StackPanel { Margin = new Thickness(16, 12, 16, 14) };
        // The box starts with placeholder text while Copy stays disabled, so that text cannot be
        // copied; ShowReply replaces the text and decides whether Copy is enabled.
        _reply = new TextBox
        {
            IsReadOnly = true,
            TextWrapping = TextWrapping.Wrap,
            AcceptsReturn = true,
            FontFamily = new FontFamily("Consolas, Courier New"),
            FontSize = 12.5,
            MinHeight = 72,
            MaxHeight = 260,
            Padding = new Thickness(10, 8, 10, 8),
            BorderThickness = new Thickness(0),
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            Text = T.Or("lblShopMasterNoReplyYet", "Nog niets verstuurd.")
        };
        _reply.SetResourceReference(Control.BackgroundProperty, "ExeMutedSurface");
        _reply.SetResourceReference(Control.ForegroundProperty, "CardGridMuted");
        lReplyContent.Children.Add(_reply);
        // The line stays collapsed until the first reply, so no empty line shows under the reply
        // box.
        _replyMeta = new TextBlock { FontFamily = new FontFamily("Consolas, Courier New"), FontSize = 12, Margin = new Thickness(2, 6, 0, 0), Visibility = Visibility.Collapsed };
        _replyMeta.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
        lReplyContent.Children.Add(_replyMeta);
        lBody.Children.Add(new SettingsCard { Title = T.Or("lblShopMasterReply", "Antwoord"), Aside = _copy, Content = lReplyContent });

        Content = lBody;
    }

    private UIElement BuildTestForm()
    {
        Grid lGrid = new Grid { Margin = new Thickness(16, 12, 16, 14) };
        // A fixed 130-pixel label column and a star column that takes the remaining width; the
        // middle row is a 12-pixel spacer between address and amount.
        lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(130) });
        lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        lGrid.RowDefinitions.Add(new RowDefinition());
        lGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(12) });
        lGrid.RowDefinitions.Add(new RowDefinition());

        StackPanel lAddress = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
        TextBlock lAddressLabel = new TextBlock { Text = T.Or("LBLADDRESS", "Adres") };
        lAddressLabel.SetResourceReference(FrameworkElement.StyleProperty, "ConfigLabelMain");
        lAddressLabel.HorizontalAlignment = HorizontalAlignment.Left;
        lAddress.Children.Add(lAddressLabel);
        TextBlock lAddressHint = new TextBlock { Text = T.Or("lblClubSettingsHardware", "Clubinstellingen → Hardware"), FontSize = 11.5, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 1, 8, 0) };
        lAddressHint.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
        lAddress.Children.Add(lAddressHint);
        lGrid.Children.Add(lAddress);

        // The address is only shown here and cannot be edited in this window.
        TextBox lUrl = new TextBox { Text = _url, IsReadOnly = true, VerticalAlignment = VerticalAlignment.Center };
        lUrl.SetResourceReference(FrameworkElement.StyleProperty, "ConfigReadOnly");
        lUrl.TextAlignment = TextAlignment.Left;
        Grid.SetColumn(lUrl, 1);
        lGrid.Children.Add(lUrl);

        TextBlock lAmountLabel = new TextBlock { Text = T.Or("LBLAMOUNT", "Bedrag") };
        lAmountLabel.SetResourceReference(FrameworkElement.StyleProperty, "ConfigLabelMain");
        lAmountLabel.HorizontalAlignment = HorizontalAlignment.Left;
        Grid.SetRow(lAmountLabel, 2);
        lGrid.Children.Add(lAmountLabel);

        StackPanel lAmountPanel = new StackPanel { Orientation = Orientation.Horizontal };
        // The box holds whole eurocents. MaxLength 6 allows 999999 to be typed, but Cents() clamps
        // to 100000 and the LostFocus handler writes the clamped value back, so 250000 becomes
        // 100000 when the box loses focus.
        _cents = new TextBox { Text = "100", Width = 150, MaxLength = 6 };
        _cents.SetResourceReference(FrameworkElement.StyleProperty, "ConfigNumber");
        ConfigForm.SetSuffix(_cents, T.Or("lblEurocent", "eurocent"));
        // Any text input containing a non-digit is rejected; the space key is blocked separately
        // in Cents_PreviewKeyDown.
        _cents.PreviewTextInput += (s, e) => e.Handled = !e.Text.All(char.IsDigit);
        _cents.PreviewKeyDown += Cents_PreviewKeyDown;
        // Leaving the box rewrites the text through Cents(), so empty or unparsable text becomes
        // "0" and "007" becomes "7".
        _cents.LostFocus += (s, e) => _cents.Text = Cents().ToString();
        _cents.TextChanged += (s, e) => ShowEuro();
        // Pasting does not go through PreviewTextInput, so this handler cancels pastes that are
        // not text or that contain a non-digit.
        DataObject.AddPastingHandler(_cents, (s, e) =>
        {
            string lPasted = e.DataObject.GetData(typeof(string)) as string;
            if (lPasted == null || !lPasted.All(char.IsDigit))
                e.CancelCommand();
        });
        lAmountPanel.Children.Add(_cents);
        _euro = new TextBlock { FontSize = 12.5, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(12, 0, 0, 0) };
        _euro.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
        lAmountPanel.Children.Add(_euro);
        Grid.SetRow(lAmountPanel, 2);
        Grid.SetColumn(lAmountPanel, 1);
        lGrid.Children.Add(lAmountPanel);

        // Fills the euro label for the initial "100", which shows 1.00 formatted as currency in
        // the current culture.
        ShowEuro();
        return lGrid;
    }

    private void ShowEuro()
    {
        // This guards against calls made before BuildTestForm has created _euro.
        if (_euro == null) return;
        // Cents are divided by 100m to get euros, so 1250 is shown as 12.50 in the current
        // culture's currency format.
        _euro.Text = "= " + (Cents() / 100m).ToString("C2", CultureInfo.CurrentCulture);
    }

    private Button TestButton(string aStyle, string aCaption, Func<string> aXml)
    {
        Button lButton = new Button { Content = aCaption };
        lButton.SetResourceReference(FrameworkElement.StyleProperty, aStyle);
        // The XML is built when the button is clicked, not when the button is created.
        lButton.Click += (s, e) => Send(aXml());
        return lButton;
    }

    private long Cents()
    {
        // A failed parse, including digits beyond the range of long, leaves lCents at 0. The
        // result is clamped to 0..100000 cents, which is at most 1000.00 euro.
        long.TryParse((_cents?.Text ?? string.Empty).Trim(), out long lCents);
        return Math.Max(0, Math.Min(100000, lCents));
    }

    private void Cents_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Space)
        {
            e.Handled = true;  // no separator, digits only
            return;
        }
        if (e.Key != Key.Up && e.Key != Key.Down)
            return;
        // Up and Down step by 100 cents and are clamped to the same range: Down at 50 gives -50
        // and then 0, and Up at 99950 gives 100050 and then 100000.
        long lCents = Cents() + (e.Key == Key.Up ? 100 : -100);
        _cents.Text = Math.Max(0, Math.Min(100000, lCents)).ToString();
        // Setting Text moves the caret, so it is put back at the end so that typing continues
        // after the digits.
        _cents.CaretIndex = _cents.Text.Length;
        // Marking the key as handled stops the TextBox from also acting on the arrow key.
        e.Handled = true;
    }

    private void ShowReply(string aText, bool aError, TimeSpan aDuration)
    {
        _reply.Text = aText ?? string.Empty;
        // The red resource marks errors; any other reply uses the normal text colour in place of
        // the muted placeholder colour.
        _reply.SetResourceReference(Control.ForegroundProperty, aError ? "ChipRedText" : "CardGridText");
        // The time is followed by the duration to one decimal, so 1.27 seconds is shown as 1.3
        // with the current culture's decimal separator.
        _replyMeta.Text = DateTime.Now.ToString("HH:mm:ss", CultureInfo.CurrentCulture)
                          + " · " + aDuration.TotalSeconds.ToString("0.0", CultureInfo.CurrentCulture) + " s";
        _replyMeta.Visibility = Visibility.Visible;
        // An empty reply, or an exception with an empty message, leaves Copy disabled.
        _copy.IsEnabled = _reply.Text.Length > 0;
    }

    private async void Send(string aXml)
    {
        // A missing address is reported before any button is disabled, so the window stays usable.
        if (_url.Length == 0)
        {
            MessageDialog.Warn(this, "ShopMasterUrl (shopmaster_url) not configured", null);
            return;
        }
        DebugLog.Info(aXml, "ShopMaster");
        foreach (Button lButton in _buttons)
            lButton.IsEnabled = false;
        // The wait cursor is set for the whole application until the finally block clears it.
        Mouse.OverrideCursor = Cursors.Wait;
        string lReply = null;
        string lError = null;
        System.Diagnostics.Stopwatch lWatch = System.Diagnostics.Stopwatch.StartNew();
        try
        {
            ShopMasterClient lClient = new ShopMasterClient(_url);
            // SendXml runs on a thread-pool thread so the window stays responsive. Awaiting from
            // the UI thread resumes on it, so ShowReply can touch the controls afterwards.
            lReply = await System.Threading.Tasks.Task.Run(() => lClient.SendXml(aXml));
            DebugLog.Info(lReply ?? string.Empty, "ShopMaster");
        }
        catch (Exception lEx)
        {
            // When there is an inner exception, the user sees its message; otherwise the user sees
            // the exception's own message. The log gets the full exception text.
            lError = (lEx.InnerException ?? lEx).Message;
            DebugLog.Warn("shopmaster: " + lEx, "ShopMaster");
        }
        finally
        {
            // The cursor and buttons are restored whether SendXml returned or threw.
            lWatch.Stop();
            Mouse.OverrideCursor = null;
            foreach (Button lButton in _buttons)
                lButton.IsEnabled = true;
        }
        // An error takes precedence over the reply; a null reply with no error shows empty text.
        ShowReply(lError ?? lReply, lError != null, lWatch.Elapsed);
    }
}

/// <summary>
/// CSV reading helpers for the monthly closing.
/// </summary>
internal static class MonthlyClosingFileReaders
{
    // mollie_payment_transactions.csv columns with their column types.
    private static readonly (string Name, Type Type)[] MollieColumns =
    {
        ("transaction_type", typeof(string)), ("id", typeof(string)), ("payment_id", typeof(string)),
        ("paid_at", typeof(DateTimeOffset)), ("created_at", typeof(DateTimeOffset)), ("description", typeof(string)),
        ("metadata", typeof(string)), ("method", typeof(string)), ("method_card_audience", typeof(string)),
        ("method_card_label", typeof(string)), ("method_card_funding", typeof(string)),
        ("method_fee_region", typeof(string)), ("method_billing_country", typeof(string)),
        ("method_submethod", typeof(string)), ("method_channel", typeof(string)),
        ("method_voucher_brand", typeof(string)), ("method_terminal_id", typeof(string)),
        ("client_id", typeof(string)), ("client_name", typeof(string)), ("client_country_code", typeof(string)),
        ("client_profile_id", typeof(string)), ("resell_rate_segment_id", typeof(string)),
        ("resell_rate_segment_name", typeof(string)), ("resell_rate_source", typeof(string)),
        ("application_id", typeof(string)), ("currency", typeof(string)), ("amount", typeof(decimal)),
        ("transaction_fee_amount", typeof(decimal)), ("transaction_fee_fixed_amount", typeof(decimal)),
        ("transaction_fee_variable_amount", typeof(decimal)), ("transaction_fee_vat_amount", typeof(decimal)),
        ("application_fee_type", typeof(string)), ("application_fee_currency", typeof(string)),
        ("application_fee_amount", typeof(decimal)), ("application_fee_fixed_amount", typeof(decimal)),
        ("application_fee_variable_amount", typeof(decimal)), ("application_fee_source", typeof(string))
    };

    /// <summary>
    /// Reads a Mollie CSV (comma separated, invariant decimals) into a
    /// DataTable with the fixed column set. Problems are collected, not thrown.
    /// </summary>
    public static System.Data.DataTable ReadMollieCsv(string aPath, out List<string> aProblems)
    {
        // The problems list is always created, so callers get a non-null list even for an empty
        // file.
        aProblems = new List<string>();
        System.Data.DataTable lTable = new System.Data.DataTable();
        // The schema is fixed by MollieColumns, whatever the header holds; fields are later looked
        // up by name, so the column order in the file does not matter.
        foreach ((string lName, Type lType) in MollieColumns)
            lTable.Columns.Add(lName, lType);

        // BOM detection strips a UTF-8 byte order mark, so the first header name still matches.
        using (StreamReader lReader = new StreamReader(aPath, System.Text.Encoding.UTF8, true))
        {
            List<string> lHeader = ReadCsvLine(lReader);
            // Null here means the stream was already at its end, so an empty file yields a table
            // with columns but no rows, plus one problem.
            if (lHeader == null)
            {
                aProblems.Add("Het bestand is leeg.");
                return lTable;
            }
            Dictionary<string, int> lIndex = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            // Header names are trimmed and matched case-insensitively; if a name appears twice,
            // the later column wins.
            for (int i = 0; i < lHeader.Count; i++)
                lIndex[lHeader[i].Trim()] = i;
            // Missing columns are reported but reading goes on, and their fields become DBNull
            // through Field and ConvertField.
            foreach ((string lName, _) in MollieColumns)
            {
                if (!lIndex.ContainsKey(lName))
                    aProblems.Add($"Kolom \"{lName}\" ontbreekt in het bestand.");
            }
            // The count is in records, not physical lines: the header is record 1, and a quoted
            // field that spans newlines still counts as one record.
            int lLineNumber = 1;
            while (true)
            {
                List<string> lFields = ReadCsvLine(lReader);
                if (lFields == null)
                    break;
                lLineNumber++;
                // A blank line parses as a single empty field; it is skipped but still counted in
                // lLineNumber.
                if (lFields.Count == 0 || (lFields.Count == 1 && lFields[0].Length == 0))
                    continue;
                // An exception while building a row drops only that row and records its number and
                // message. Unparsable decimals and dates do not get here, because ConvertField
                // turns them into DBNull.
                try
                {
                    System.Data.DataRow lRow = lTable.NewRow();
                    foreach ((string lName, Type lType) in MollieColumns)
                        lRow[lName] = ConvertField(Field(lFields, lIndex, lName), lType);
                    lTable.Rows.Add(lRow);
                }
                catch (Exception lEx)
                {
                    aProblems.Add($"Regel {lLineNumber} overgeslagen: {lEx.Message}");
                }
            }
        }
        return lTable;
    }

    private static string Field(List<string> aFields, Dictionary<string, int> aIndex, string aName)
    {
        // A row with fewer fields than the header yields empty strings for the missing positions.
        if (!aIndex.TryGetValue(aName, out int lIndex) || lIndex >= aFields.Count)
            return string.Empty;
        return aFields[lIndex];
    }

    private static object ConvertField(string aValue, Type aType)
    {
        // Empty and whitespace-only values are stored as DBNull for every column type.
        if (string.IsNullOrWhiteSpace(aValue))
            return DBNull.Value;
        if (aType == typeof(decimal))
        {
            // NumberStyles.Any with the invariant culture accepts signs and thousands separators,
            // so "-12.50" gives -12.50 and "1,000.5" gives 1000.5.
            if (!decimal.TryParse(aValue, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal lDec))
                return DBNull.Value;
            return lDec;
        }
        if (aType == typeof(DateTimeOffset))
        {
            // With DateTimeStyles.None, a timestamp that has no offset gets the local offset.
            if (!DateTimeOffset.TryParse(aValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTimeOffset lDate))
                return DBNull.Value;
            return lDate;
        }
        // Strings are stored untrimmed.
        return aValue;
    }

    /// <summary>RFC4180-ish line reader: quotes escaped with doubled quotes; quoted
    /// fields may contain the separator. Returns null at end of stream.</summary>
    private static List<string> ReadCsvLine(StreamReader aReader)
    {
        // After a final newline the reader is at its end, so a trailing line break does not
        // produce an extra empty record.
        if (aReader.EndOfStream)
            return null;
        List<string> lFields = new List<string>();
        System.Text.StringBuilder lCurrent = new System.Text.StringBuilder();
        bool lQuoted = false;
        while (true)
        {
            int lValue = aReader.Read();
            // A last record without a newline still adds its final field.
            if (lValue < 0)
            {
                lFields.Add(lCurrent.ToString());
                break;
            }
            char lChar = (char)lValue;
            if (lQuoted)
            {
                if (lChar == '"')
                {
                    // A doubled quote inside a quoted field is a literal quote, so "a""b" reads as
                    // a"b.
                    if (aReader.Peek() == '"')
                    {
                        aReader.Read();
                        lCurrent.Append('"');
                    }
                    else
                    {
                        // A single quote ends quoting, and characters after it join the same field
                        // until the next separator, so "ab"c reads as abc.
                        lQuoted = false;
                    }
                }
                else
                {
                    lCurrent.Append(lChar);
                }
                continue;
            }
            if (lChar == '"')
            {
                // A quote outside quoting starts quoting, even in the middle of a field.
                lQuoted = true;
            }
            else if (lChar == ',')
            {
                lFields.Add(lCurrent.ToString());
                lCurrent.Clear();
            }
            else if (lChar == '\n')
            {
                // A newline ends the record only outside quotes; newlines inside quotes stay part
                // of the field.
                lFields.Add(lCurrent.ToString());
                break;
            }
            else if (lChar == '\r')
            {
                // A carriage return outside quotes is dropped so CRLF line endings work; inside
                // quotes it is kept.
                continue;
            }
            else
            {
                lCurrent.Append(lChar);
            }
        }
        return lFields;
    }
}
