using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Kiosk.Screens;

/// <summary>
/// Kiosk - Webshop. Lists the subscriptions this club sells online (in their webshop order) with
/// the price for the visitor; a tap opens the checkout of that subscription. The price helpers are
/// shared with the checkout and payment screens, so what is shown is what CommitPurchase charges.
/// </summary>
public partial class WebshopScreen : UserControl
{
    /// <summary>The price of one purchase: the subscription, its pro rata and its mandatory costs.</summary>
    public class PriceBreakdown
    {
        public decimal OriginalBasePrice { get; set; }
        public decimal BasePrice { get; set; }
        public decimal ProRata { get; set; }
        public string ProRataDescription { get; set; }
        public List<(string Description, decimal Amount)> MandatoryExtras { get; } = new List<(string Description, decimal Amount)>();
        public decimal Total => BasePrice + ProRata + MandatoryExtras.Sum(x => x.Amount);
    }

    public WebshopScreen()
    {
        InitializeComponent();
        DataContext = Application.Current;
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

    private void OnLanguageChanged(object sender, EventArgs e) => Render();

    private void Render()
    {
        var app = (App)Application.Current;
        var culture = app.CultureId;
        BackPreviousText.Text = app.Translate("lblkioskBackToPrevious");
        HelpText.Text = app.Translate("MNUHELP");
        TitleText.Text = TranslateWithFallback(app, "lblWebshop", "Webshop");

        ProductsHost.Children.Clear();
        var ownerId = app.Club?.Id ?? 0;
        var statusId = StatusOf(app.SessionMember);
        var subs = app.ConnectedUser == null
            ? new List<Subscription>()
            : app.ConnectedUser.Subscriptions
                .Where(s => s.get_WebVisibleSales(ownerId))
                .OrderBy(s => s.WebshopSequenceNo < 0 ? int.MaxValue : s.WebshopSequenceNo)
                .ThenBy(s => s.Description)
                .ToList();

        foreach (var sub in subs)
        {
            ProductsHost.Children.Add(BuildCard(sub, app, culture, statusId));
        }

        EmptyStateText.Text = TranslateWithFallback(app, "lblkioskNoProducts", "Er zijn momenteel geen producten te koop.");
        EmptyStateText.Visibility = subs.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
    }

    private Border BuildCard(Subscription sub, App app, string culture, int? statusId)
    {
        var stack = new StackPanel();
        stack.Children.Add(new TextBlock
        {
            Text = Fallback(sub.CommercialDescription(culture), sub.Description),
            FontSize = 18,
            FontWeight = FontWeights.Black,
            Foreground = new SolidColorBrush(Color.FromRgb(0x11, 0x18, 0x27)),
            TextWrapping = TextWrapping.Wrap
        });
        stack.Children.Add(new TextBlock
        {
            Text = BuildPeriodBadge(sub, sub.SubscriptionType == SubType.Subscription, app),
            FontSize = 12,
            FontWeight = FontWeights.Bold,
            Foreground = new SolidColorBrush(Color.FromRgb(0x25, 0x63, 0xEB)),
            Margin = new Thickness(0, 6, 0, 0)
        });
        var note = Fallback(sub.WebNoteTranslation(culture), sub.WebNote);
        if (!string.IsNullOrWhiteSpace(note))
        {
            stack.Children.Add(new TextBlock
            {
                Text = note,
                FontSize = 13,
                Foreground = new SolidColorBrush(Color.FromRgb(0x6B, 0x72, 0x80)),
                TextWrapping = TextWrapping.Wrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                MaxHeight = 60,
                Margin = new Thickness(0, 8, 0, 0)
            });
        }
        stack.Children.Add(new TextBlock
        {
            Text = "€ " + FormatPrice(sub.get_WebCostDisplayed(statusId)),
            FontSize = 22,
            FontWeight = FontWeights.Black,
            Foreground = new SolidColorBrush(Color.FromRgb(0x11, 0x18, 0x27)),
            Margin = new Thickness(0, 12, 0, 0)
        });

        var card = new Border
        {
            Background = Brushes.White,
            CornerRadius = new CornerRadius(16),
            Padding = new Thickness(20),
            Margin = new Thickness(8),
            Width = 280,
            Cursor = Cursors.Hand,
            Tag = sub,
            Child = stack
        };
        card.MouseDown += Product_MouseDown;
        return card;
    }

    private void Product_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if ((sender as Border)?.Tag is Subscription sub)
        {
            (Window.GetWindow(this) as MainWindow)?.Navigate(new CheckoutScreen(sub));
        }
        e.Handled = true;
    }

    private void Back_MouseDown(object sender, MouseButtonEventArgs e)
    {
        (Window.GetWindow(this) as MainWindow)?.NavigateBack();
        e.Handled = true;
    }

    private void Help_MouseDown(object sender, MouseButtonEventArgs e)
    {
        (Window.GetWindow(this) as MainWindow)?.Navigate(new HelpScreen());
        e.Handled = true;
    }

    /// <summary>The member's status gives the discounted web price; a guest or no status pays the standard one.</summary>
    private static int? StatusOf(Member member) => member != null && member.StatusId > 0 ? member.StatusId : (int?)null;

    /// <summary>
    /// The same amounts as PaymentSuccessScreen.AddAndPay books: the web price for the member's
    /// status (zero when a monthly pro rata starts after the 1st), the pro rata from the start
    /// date, and each mandatory cost the member does not hold yet with its own pro rata.
    /// </summary>
    public static PriceBreakdown ComputeBreakdown(Subscription sub, App app, string culture)
    {
        var result = new PriceBreakdown();
        var member = app.SessionMember;
        var statusId = StatusOf(member);
        var beginDate = (sub.FixedStartDate ?? DateTime.Now).Date;

        var (standard, _) = Amounts(sub, app, null, beginDate);
        var (amount, proRata) = Amounts(sub, app, statusId, beginDate);
        result.OriginalBasePrice = standard;
        result.BasePrice = amount;
        result.ProRata = proRata;
        if (proRata > 0)
        {
            result.ProRataDescription = TranslateWithFallback(app, "lblProRata", "Pro rata") + " ("
                + sub.CalculateProRataDays(beginDate) + " " + TranslateWithFallback(app, "lblDays", "dagen") + ")";
        }

        foreach (var (has, costId) in new[] { (sub.HasMandatoryCost1, sub.MandatoryCost1), (sub.HasMandatoryCost2, sub.MandatoryCost2), (sub.HasMandatoryCost3, sub.MandatoryCost3) })
        {
            if (!has || costId.GetValueOrDefault() <= 0) continue;
            if (member != null && member.Id > 0 && member.CheckCost(costId.Value, member.MemberId)) continue;
            var cost = app.ConnectedUser.Subscriptions.FindSubscriptionById(costId.Value);
            if (cost == null) continue;
            var (costAmount, costProRata) = Amounts(cost, app, statusId, beginDate);
            result.MandatoryExtras.Add((Fallback(cost.CommercialDescription(culture), cost.Description), costAmount + costProRata));
        }
        return result;
    }

    private static (decimal Amount, decimal ProRata) Amounts(Subscription sub, App app, int? statusId, DateTime beginDate)
    {
        var amount = sub.get_WebCostDisplayed(statusId);
        var proRata = sub.ProRata ? sub.CalculateProRata(beginDate, amount) : 0m;
        if (sub.ProRata && sub.GetProRataType(app.Club) == ProRataType.ProrataType2 && beginDate.Day > 1)
            amount = 0m;
        return (amount, proRata);
    }

    /// <summary>Prices as the kiosk shows them after the euro sign: two decimals, Belgian notation.</summary>
    public static string FormatPrice(decimal value) => value.ToString("N2", CultureInfo.GetCultureInfo("nl-BE"));

    public static string TranslateWithFallback(App app, string key, string fallback)
    {
        var t = app.Translate(key);
        return string.IsNullOrWhiteSpace(t) ? fallback : t;
    }

    /// <summary>
    /// "Every n months/weeks" for a recurring subscription; otherwise how long it runs: until its
    /// fixed end date, or its quantity and duration unit.
    /// </summary>
    public static string BuildPeriodBadge(Subscription sub, bool isRecurring, App app)
    {
        var culture = app.CultureId;
        if (isRecurring && sub.HasPayPeriod)
        {
            var months = sub.PayPeriodMonths.GetValueOrDefault(1);
            var unit = months < 0 ? TranslateWithFallback(app, "lblWeeks", "weken") : TranslateWithFallback(app, "lblMonths", "maanden");
            return TranslateWithFallback(app, "lblEvery", "Elke") + " " + Math.Abs(months) + " " + unit;
        }
        if (sub.FixedEndDate.HasValue)
        {
            return TranslateWithFallback(app, "lblUntil", "Tot") + " " + sub.FixedEndDate.Value.ToString("dd/MM/yyyy");
        }
        if (sub.DurationUnit == TimeTypes.Type.Always)
        {
            return sub.DurationUnitDescription(culture);
        }
        return sub.Quantity + " " + sub.DurationUnitDescription(culture);
    }

    private static string Fallback(string translated, string original) =>
        string.IsNullOrWhiteSpace(translated) ? original : translated;
}
