/*
 * Shows the price summary for one subscription and then opens either a success or a failure
 * screen. Render fills the texts, asks WebshopScreen.ComputeBreakdown for the amounts and rebuilds
 * the rows in BreakdownHost. It runs on Loaded and again on every App.LanguageChanged while the
 * screen is loaded. The handler is removed on Unloaded, so the app-wide event stops reaching a
 * screen that has left the tree. The pay handler passes the Total from the most recent Render,
 * which is the same amount the pay button shows.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Kiosk.Screens;

public partial class CheckoutScreen : UserControl
{
    /// <summary>
    /// Set once in the constructor. Every Render and both result screens read this subscription.
    /// </summary>
    private readonly Subscription _sub;
    /// <summary>
    /// Replaced on each Render. Pay_MouseDown reads its Total, so the amount charged matches the
    /// button text from the last render.
    /// </summary>
    private WebshopScreen.PriceBreakdown _breakdown;

    public CheckoutScreen(Subscription subscription)
    {
        InitializeComponent();
        // XAML bindings on this screen resolve against the App instance.
        DataContext = Application.Current;
        _sub = subscription;
        // The language handler is attached in OnLoaded and detached in OnUnloaded. A screen that
        // is unloaded and loaded again subscribes once more and renders fresh.
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        ((App)Application.Current).LanguageChanged += OnLanguageChanged;
        Render();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        ((App)Application.Current).LanguageChanged -= OnLanguageChanged;
    }

    private void OnLanguageChanged(object sender, EventArgs e)
    {
        Render();
    }

    private void Render()
    {
        var app = (App)Application.Current;
        var culture = app.CultureId;

        BackPreviousText.Text = app.Translate("lblkioskBackToPrevious");
        HelpText.Text = app.Translate("MNUHELP");

        // A blank or whitespace-only translation counts as missing. For example, a
        // CommercialDescription of "  " falls back to Description, and if that is null the title
        // becomes empty.
        var title = Fallback(_sub.CommercialDescription(culture), _sub.Description);
        SubTitleText.Text = title ?? string.Empty;

        var webNote = Fallback(_sub.WebNoteTranslation(culture), _sub.WebNote);
        SubDescriptionText.Text = webNote ?? string.Empty;
        // With no web note the block collapses, so no empty gap is left.
        SubDescriptionText.Visibility = string.IsNullOrWhiteSpace(webNote)
            ? Visibility.Collapsed
            : Visibility.Visible;

        // Recomputed with the current culture on every render, so a language switch also refreshes
        // any culture-dependent text in the breakdown.
        _breakdown = WebshopScreen.ComputeBreakdown(_sub, app, culture);

        var isRecurring = _sub.SubscriptionType == SubType.Subscription;
        // When there are no extras, the base price row itself gets the large price style and no
        // total row is added.
        var hasExtras = _breakdown.ProRata > 0 || _breakdown.MandatoryExtras.Count > 0;
        // A changed base price counts as a discount. It shows two rows: the original price struck
        // through and the price actually asked.
        var hasDiscount = _breakdown.OriginalBasePrice != _breakdown.BasePrice;

        // Render runs again on each language change, so clearing first stops the rows from piling
        // up.
        BreakdownHost.Children.Clear();
        var periodLabel = WebshopScreen.TranslateWithFallback(app, "LBLPERIOD", "Periode");
        var priceLabel = WebshopScreen.TranslateWithFallback(app, "lblPrice", "Prijs");
        var totalLabel = WebshopScreen.TranslateWithFallback(app, "lblTotal", "Totaal");
        var standardPriceLabel = "Standaardprijs";
        var yourPriceLabel = "Uw prijs";

        var periodBadge = WebshopScreen.BuildPeriodBadge(_sub, isRecurring, app);
        BreakdownHost.Children.Add(BuildRow(periodLabel, periodBadge));

        if (hasDiscount)
        {
            // Positional arguments: no price style, strikethrough on.
            BreakdownHost.Children.Add(BuildRow(standardPriceLabel, "€ " + WebshopScreen.FormatPrice(_breakdown.OriginalBasePrice), false, true));
            BreakdownHost.Children.Add(BuildRow(yourPriceLabel, "€ " + WebshopScreen.FormatPrice(_breakdown.BasePrice), priceStyle: !hasExtras));
        }
        else
        {
            BreakdownHost.Children.Add(BuildRow(priceLabel, "€ " + WebshopScreen.FormatPrice(_breakdown.BasePrice), priceStyle: !hasExtras));
        }

        if (hasExtras)
        {
            // A positive pro-rata amount with a blank description still sets hasExtras, so the
            // divider and total row appear, but it gets no line of its own.
            if (_breakdown.ProRata > 0 && !string.IsNullOrWhiteSpace(_breakdown.ProRataDescription))
            {
                BreakdownHost.Children.Add(BuildRow(_breakdown.ProRataDescription, "€ " + WebshopScreen.FormatPrice(_breakdown.ProRata), priceStyle: false));
            }
            foreach (var (desc, amt) in _breakdown.MandatoryExtras)
            {
                BreakdownHost.Children.Add(BuildRow(desc, "€ " + WebshopScreen.FormatPrice(amt), priceStyle: false));
            }
            // A one-pixel divider separates the item lines from the total.
            BreakdownHost.Children.Add(new Rectangle
            {
                Height = 1,
                Fill = new SolidColorBrush(Color.FromRgb(0xE5, 0xE7, 0xEB)),
                Margin = new Thickness(0, 8, 0, 12)
            });
            // The total comes from the breakdown and is not summed here. For example, BasePrice 25
            // with no extras gives a single large "Prijs" row and no total row, while the button
            // still shows the breakdown Total.
            BreakdownHost.Children.Add(BuildRow(totalLabel, "€ " + WebshopScreen.FormatPrice(_breakdown.Total), priceStyle: true));
        }

        var pay = app.Translate("lblPayNow");
        if (string.IsNullOrWhiteSpace(pay)) pay = "Betaal";
        // Two spaces separate the label from the amount.
        PayButtonText.Text = $"{pay}  € {WebshopScreen.FormatPrice(_breakdown.Total)}";
    }

    /// <summary>
    /// Builds a two-column row: a star-width label column that wraps, and an auto-width value
    /// column aligned right. Strikethrough greys both texts but strikes only the value.
    /// </summary>
    private static Grid BuildRow(string label, string value, bool priceStyle = false, bool strikethrough = false)
    {
        var grid = new Grid { Margin = new Thickness(0, 0, 0, 10) };
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        var labelTb = new TextBlock
        {
            Text = label,
            FontSize = 13,
            FontWeight = FontWeights.SemiBold,
            Foreground = new SolidColorBrush(strikethrough
                ? Color.FromRgb(0x9C, 0xA3, 0xAF)
                : Color.FromRgb(0x6B, 0x72, 0x80)),
            TextWrapping = TextWrapping.Wrap,
            LineHeight = 18,
            Margin = new Thickness(0, 0, 12, 0),
            VerticalAlignment = VerticalAlignment.Center
        };
        Grid.SetColumn(labelTb, 0);

        var valueTb = new TextBlock
        {
            Text = value,
            FontSize = priceStyle ? 22 : 14,
            FontWeight = priceStyle ? FontWeights.Black : FontWeights.ExtraBold,
            Foreground = new SolidColorBrush(strikethrough
                ? Color.FromRgb(0x9C, 0xA3, 0xAF)
                : Color.FromRgb(0x11, 0x18, 0x27)),
            TextDecorations = strikethrough ? System.Windows.TextDecorations.Strikethrough : null,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Right
        };
        Grid.SetColumn(valueTb, 1);

        grid.Children.Add(labelTb);
        grid.Children.Add(valueTb);
        return grid;
    }

    private static string Fallback(string translated, string original) =>
        string.IsNullOrWhiteSpace(translated) ? original : translated;

    private void Pay_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // Test mode: ask the operator for the outcome instead of charging.
        var r = MessageBox.Show(
            "Test mode — was de betaling succesvol?",
            "Test betaling",
            MessageBoxButton.YesNo,
            MessageBoxImage.Question,
            MessageBoxResult.Yes);

        // GetWindow gives null or another window type when the screen is not hosted in a
        // MainWindow. The null-conditional calls then skip navigation without an error.
        var window = Window.GetWindow(this) as MainWindow;
        if (r == MessageBoxResult.Yes)
        {
            window?.Navigate(new PaymentSuccessScreen(_sub, _breakdown.Total));
        }
        else
        {
            window?.Navigate(new PaymentFailedScreen(_sub, _breakdown.Total));
        }
        // Marks the click as handled so the mouse-down does not bubble to parent elements.
        e.Handled = true;
    }

    private void Back_MouseDown(object sender, MouseButtonEventArgs e)
    {
        (Window.GetWindow(this) as MainWindow)?.NavigateBack();
        // Marks the click as handled so parent elements don't also react to it.
        e.Handled = true;
    }

    private void Help_MouseDown(object sender, MouseButtonEventArgs e)
    {
        (Window.GetWindow(this) as MainWindow)?.Navigate(new HelpScreen());
        // Marks the click as handled so it stops here.
        e.Handled = true;
    }
}
