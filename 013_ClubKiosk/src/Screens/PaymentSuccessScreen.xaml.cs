/*
 * Two kiosk screens that end the checkout flow. The success screen fills its labels from
 * translations with fixed fallbacks and redraws them when the language changes. On load it commits
 * the purchase once, then runs a one-second countdown that returns to the attract screen at zero
 * or on a tap. Committing adds the chosen subscription plus any mandatory costs the session member
 * lacks, each through AddAndPay, which creates the member subscription, marks it paid with the pay
 * method from the online_purchase_pay_id parameter, logs each step and swallows failures. The
 * failed screen only renders texts and navigates back to checkout or to the attract screen.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Kiosk.Screens;

/// <summary>
/// Kiosk - Payment success. After the payment terminal reports success the
/// kiosk commits the actual subscription purchase (creates a member
/// subscription + paid payment), shows a summary of the access ticket and
/// returns to the start screen after a short countdown.
/// </summary>
public partial class PaymentSuccessScreen : UserControl
{
    /// <summary>
    /// Starting value of the countdown, also passed as the argument of the auto-continue
    /// translation.
    /// </summary>
    private const int AutoRedirectSeconds = 10;
    private readonly Subscription _sub;
    private readonly decimal _amount;
    private DispatcherTimer _timer;
    private int _remaining;
    /// <summary>
    /// Guards CommitPurchase, because WPF can raise Loaded again on the same instance and must not
    /// create the purchase twice.
    /// </summary>
    private bool _purchaseCommitted;

    public PaymentSuccessScreen(Subscription subscription, decimal amount)
    {
        InitializeComponent();
        DataContext = System.Windows.Application.Current;
        _sub = subscription;
        _amount = amount;

        // The language subscription is added in Loaded and removed in Unloaded, so the App event
        // does not keep a replaced screen alive.
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        var app = (App)System.Windows.Application.Current;
        app.LanguageChanged += OnLanguageChanged;
        // Render runs first so the texts show before the synchronous purchase calls; the countdown
        // starts only after CommitPurchase returns, so its seconds count from then.
        Render();
        CommitPurchase();
        StartAutoRedirect();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        var app = (App)System.Windows.Application.Current;
        app.LanguageChanged -= OnLanguageChanged;
        // Dropping the timer stops pending ticks from navigating after the screen has left the
        // window.
        _timer?.Stop();
        _timer = null;
    }

    private void OnLanguageChanged(object sender, System.EventArgs e) => Render();

    /// <summary>
    /// Called on load and on every language change; each translated text falls back to a fixed text
    /// when the translation is empty or whitespace.
    /// </summary>
    private void Render()
    {
        var app = (App)System.Windows.Application.Current;
        var culture = app.CultureId;

        HeadlineText.Text = app.Translate("lblPaymentSuccessful");
        if (string.IsNullOrWhiteSpace(HeadlineText.Text)) HeadlineText.Text = "Betaling geslaagd";

        SubLineText.Text = app.Translate("lblkioskPaymentSuccessNote");
        if (string.IsNullOrWhiteSpace(SubLineText.Text))
            SubLineText.Text = "Jouw toegangsticket wordt nu gedrukt — neem het papier hieronder uit de printer.";

        // Gather everything we'll show in the badge card.
        var ticketName = string.IsNullOrWhiteSpace(_sub?.CommercialDescription(culture)) ? _sub?.Description : _sub.CommercialDescription(culture);
        // Falls back to a fixed label when neither the culture's commercial description nor the
        // plain description gives text, including when _sub is null.
        if (string.IsNullOrWhiteSpace(ticketName)) ticketName = "Toegangsticket";
        TicketNameText.Text = ticketName;

        var memberName = BuildMemberName(app);
        var clubName = app.Club?.Description ?? string.Empty;
        // The date is always formatted with the nl-BE culture, so weekday and month names do not
        // follow a language switch.
        var when = System.DateTime.Now.ToString("ddd d MMM yyyy · HH:mm", CultureInfo.GetCultureInfo("nl-BE"));
        // Rebuilt from the clock on every Render, so a language change a minute later shows a
        // different reference; subscription id 42 gives a reference ending in "-42", a null
        // subscription "-0".
        var refNr = "Ref. #" + System.DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + (_sub?.Id ?? 0);
        var dateLbl = WebshopScreen.TranslateWithFallback(app, "lblDate", "Datum");

        // The member and club lines are left out when blank, while the date line and the
        // reference-and-price line always appear.
        TicketInfoText.Text =
            (string.IsNullOrWhiteSpace(memberName) ? "" : memberName + "\n") +
            $"{dateLbl}: {when}\n" +
            (string.IsNullOrWhiteSpace(clubName) ? "" : clubName + "\n") +
            $"{refNr}  •  € {WebshopScreen.FormatPrice(_amount)}";

        // Fixed text, not passed through Translate.
        PrintStatusText.Text = "Access ticket label wordt gedrukt…";

        // Any digits the translation puts in are cut off by StripTrailingSecondsHint, since the
        // live number is shown on its own in CountdownNumberText.
        var tAutoLabel = app.Translate("lblkioskAutoContinueIn", AutoRedirectSeconds.ToString(), "", "");
        if (string.IsNullOrWhiteSpace(tAutoLabel)) tAutoLabel = "Automatisch terug naar start over";
        CountdownLabelText.Text = StripTrailingSecondsHint(tAutoLabel);

        BackToStartText.Text = app.Translate("BTNREADY");
        if (string.IsNullOrWhiteSpace(BackToStartText.Text)) BackToStartText.Text = "Terug naar start";
    }

    private static string BuildMemberName(App app)
    {
        var first = app.SessionFirstName ?? string.Empty;
        var last = app.SessionLastName ?? string.Empty;
        // Trim removes the joining space when one part is empty; two empty parts give an empty
        // string, which drops the member line.
        return (first + " " + last).Trim();
    }

    private static string StripTrailingSecondsHint(string s)
    {
        if (string.IsNullOrWhiteSpace(s)) return s;
        // Cut the text at the first digit in case the translation contains
        // the seconds directly. ("Terug in 10 s" → "Terug in")
        var idx = s.IndexOfAny(new[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' });
        // Only idx > 0 cuts: a text with no digit (idx -1) or one starting with a digit (idx 0) is
        // returned unchanged.
        if (idx > 0) s = s.Substring(0, idx).TrimEnd();
        return s;
    }

    private void StartAutoRedirect()
    {
        _remaining = AutoRedirectSeconds;
        UpdateCountdown();

        // DispatcherTimer ticks on the UI thread, so the handler can set text and navigate
        // directly.
        _timer = new DispatcherTimer { Interval = System.TimeSpan.FromSeconds(1.0) };
        _timer.Tick += (s, e) =>
        {
            // Traced from 10: nine ticks bring the display down to 1, and the tenth reaches 0,
            // stops the timer and navigates without ever showing 0.
            _remaining--;
            if (_remaining <= 0)
            {
                _timer.Stop();
                GoToStart();
                return;
            }
            UpdateCountdown();
        };
        _timer.Start();
    }

    private void UpdateCountdown()
    {
        CountdownNumberText.Text = _remaining.ToString();
    }

    private void BackToStart_MouseDown(object sender, MouseButtonEventArgs e)
    {
        GoToStart();
        // Marking the event handled stops the mouse-down from bubbling to parent elements.
        e.Handled = true;
    }

    private void GoToStart()
    {
        // Stopping here matters on the tap path, where the timer is still running.
        _timer?.Stop();
        (Window.GetWindow(this) as MainWindow)?.Navigate(new AttractScreen());
    }

    /// <summary>
    /// Create the actual subscription purchase - constructs a MemberSubscription
    /// and marks it paid via the configured "online_purchase_pay_id" parameter.
    /// Fires once per screen load. Fails silently (no exception) so an error
    /// here doesn't disrupt the success UI the customer already sees.
    /// </summary>
    private void CommitPurchase()
    {
        if (_purchaseCommitted) return;
        // The flag is set before any check, so a commit skipped for a missing member, club or pay
        // method is not retried on a later load.
        _purchaseCommitted = true;

        var app = (App)System.Windows.Application.Current;
        // Without a connected user nothing is logged, as all logging goes through ConnectedUser.
        if (app.ConnectedUser == null) return;
        if (_sub == null) return;

        var member = app.SessionMember;
        if (member == null || member.Id <= 0)
        {
            app.ConnectedUser.InsertLoggingInformation(
                $"Kiosk CommitPurchase: skipping — no real SessionMember (guest?).");
            return;
        }
        // The pattern is true for a null Club, a null Id and an Id of zero or below alike.
        if (app.Club?.Id is not > 0)
        {
            app.ConnectedUser.InsertLoggingInformation(
                $"Kiosk CommitPurchase: skipping — no Club/ownerId. member_id={member.Id}, sub_id={_sub.Id}");
            return;
        }

        var ownerId = app.Club.Id;
        // A missing parameter yields 0, which skips the lookup and leads to the skip branch below.
        var payId = app.ConnectedUser.Parameters.GetParameterValueNumeric("online_purchase_pay_id", 0);
        var payMethod = payId > 0 ? app.ConnectedUser.PayMethods.FindById(payId) : null;
        if (payMethod == null)
        {
            app.ConnectedUser.InsertLoggingInformation(
                $"Kiosk CommitPurchase: skipping — 'online_purchase_pay_id' parameter not set or PayMethod not found (payId={payId}). " +
                $"member_id={member.Id}, sub_id={_sub.Id}");
            return;
        }

        // Main subscription plus the mandatory costs the member doesn't have yet.
        var subIds = new System.Collections.Generic.List<int> { _sub.Id };
        // Null or non-positive cost ids are ignored, as are costs member.CheckCost reports the
        // member already has.
        void AppendCost(int? costId)
        {
            if (costId.GetValueOrDefault() <= 0) return;
            if (member.CheckCost(costId.Value, member.MemberId)) return; // already has it
            subIds.Add(costId.Value);
        }
        if (_sub.HasMandatoryCost1) AppendCost(_sub.MandatoryCost1);
        if (_sub.HasMandatoryCost2) AppendCost(_sub.MandatoryCost2);
        if (_sub.HasMandatoryCost3) AppendCost(_sub.MandatoryCost3);

        // A fixed start date wins over today, and the time of day is dropped in both cases.
        var beginDate = (_sub.FixedStartDate ?? System.DateTime.Now).Date;
        var createdBy = "WEBSHOP WIZARD";

        app.ConnectedUser.InsertLoggingInformation(
            $"Kiosk CommitPurchase START — member_id={member.Id} ({member.FullName}), " +
            $"owner_id={ownerId}, total_paid=€{_amount}, payId={payId} ({payMethod.Description}), " +
            $"beginDate={beginDate:yyyy-MM-dd}, sub_ids=[{string.Join(",", subIds)}] " +
            $"(main={_sub.Id} '{_sub.Description}')");

        var created = new System.Collections.Generic.List<int>();
        // Each id is handled on its own; an exception for one is logged and the loop still tries
        // the rest.
        foreach (var subId in subIds)
        {
            try
            {
                var memberSubId = AddAndPay(app, member, ownerId, subId, beginDate, payId, payMethod, createdBy);
                if (memberSubId > 0) created.Add(memberSubId);
            }
            catch (System.Exception ex)
            {
                app.ConnectedUser.InsertLoggingInformation(
                    $"Kiosk CommitPurchase: AddAndPay threw for sub_id={subId} — {ex.Message}");
            }
        }

        // The count compares created ids with attempted ids; for example "created 2/3" when one
        // AddSubscription failed.
        app.ConnectedUser.InsertLoggingInformation(
            $"Kiosk CommitPurchase DONE — member_id={member.Id}, sub_id={_sub.Id}, " +
            $"created {created.Count}/{subIds.Count} member subscription(s): " +
            $"[{string.Join(",", created)}]");
    }

    /// <summary>
    /// Adds one subscription to the member and marks it paid. Logs every step.
    /// </summary>
    private static int AddAndPay(App app, Member member, int ownerId, int subId, System.DateTime beginDate,
                                 int payId, PayMethod payMethod, string createdBy)
    {
        var sub = app.ConnectedUser.Subscriptions.FindSubscriptionById(subId);
        if (sub == null)
        {
            app.ConnectedUser.InsertLoggingInformation(
                $"Kiosk AddAndPay: subscription {subId} not found");
            return 0;
        }

        // The price depends on the member's status id.
        var amount = sub.get_WebCostDisplayed(member.StatusId);
        var endDate = sub.CalculateEndDate(beginDate, ownerId);
        var autoEndDate = sub.CalculateAutoEndDate(beginDate);
        // Pro-rata is computed from the full price before the monthly case below may zero it.
        var proRata = sub.ProRata ? sub.CalculateProRata(beginDate, amount) : 0m;
        // For monthly pro-rata starting after the 1st the full price is zeroed, and the charge
        // comes only from the pro-rata amount computed above from that price.
        if (sub.ProRata && sub.GetProRataType(app.Club) == ProRataType.ProrataType2 && beginDate.Day > 1)
            amount = 0m;

        app.ConnectedUser.InsertLoggingInformation(
            $"Kiosk AddAndPay BEFORE — member_id={member.Id}, sub_id={subId} '{sub.Description}', " +
            $"amount={amount}, proRata={proRata}, beginDate={beginDate:yyyy-MM-dd}, " +
            $"endDate={(endDate.HasValue ? endDate.Value.ToString("yyyy-MM-dd") : "(none)")}, " +
            $"type={sub.SubscriptionType}, autoExtend={sub.HasPayPeriod}");

        // Options carry a zero value; the same object serves both branches.
        var memberOptions = new MemberOptions(0m);
        ReturnModel r;
        // Visits-limited subscriptions pass the maximum visits, or 0 when none is set, in both
        // final arguments; every other type passes -1 in both.
        if (sub.SubscriptionType == SubType.VisitsLimited)
        {
            var amtVisits = sub.HasMaximumVisits ? sub.MaximumVisits.GetValueOrDefault() : 0;
            r = member.Subscriptions.AddSubscription(sub.Id, ownerId, amount, memberOptions, proRata,
                beginDate, endDate, string.Empty, "WEBSHOP WIZARD", payId, createdBy,
                sub.HasPayPeriod, autoEndDate, amtVisits, amtVisits);
        }
        else
        {
            r = member.Subscriptions.AddSubscription(sub.Id, ownerId, amount, memberOptions, proRata,
                beginDate, endDate, string.Empty, "WEBSHOP WIZARD", payId, createdBy,
                sub.HasPayPeriod, autoEndDate, -1, -1);
        }

        // A null result, any error code or a non-positive created id counts as failure and returns
        // 0, so the caller does not count it.
        if (r == null || r.ReturnCode != ReturnCodes.NoError || r.IdCreated <= 0)
        {
            app.ConnectedUser.InsertLoggingInformation(
                $"Kiosk AddAndPay AddSubscription FAILED — sub_id={subId}, " +
                $"code={r?.ReturnCode}, message='{r?.Message}'");
            return 0;
        }

        try
        {
            // The created row is loaded by its new id so it can be marked paid.
            var memberSub = new MemberSubscription(app.ConnectedUser, r.IdCreated);
            memberSub.SetPaid(payMethod, ownerId, createdBy, System.DateTime.Now, "");
            app.ConnectedUser.InsertLoggingInformation(
                $"Kiosk AddAndPay AFTER — member_sub_id={r.IdCreated} created and marked PAID " +
                $"(sub_id={subId}, amount={amount}, proRata={proRata}, payMethod={payMethod.Description})");
            return r.IdCreated;
        }
        catch (System.Exception ex)
        {
            app.ConnectedUser.InsertLoggingInformation(
                $"Kiosk AddAndPay SetPaid FAILED — member_sub_id={r.IdCreated}, " +
                $"sub_id={subId}, error={ex.Message}");
            // When SetPaid throws, the id is still returned, so the caller counts this member
            // subscription as created even though it may not be marked paid.
            return r.IdCreated;
        }
    }

}

/// <summary>
/// Kiosk - Payment failed. Two clear buttons so the customer can either
/// retry the checkout or go back to the start screen.
/// </summary>
public partial class PaymentFailedScreen : UserControl
{
    /// <summary>
    /// Kept so Retry can reopen checkout with the same subscription.
    /// </summary>
    private readonly Subscription _sub;
    private readonly decimal _amount;

    public PaymentFailedScreen(Subscription subscription, decimal amount)
    {
        InitializeComponent();
        DataContext = System.Windows.Application.Current;
        _sub = subscription;
        _amount = amount;

        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    /// <summary>
    /// Rendered on load and again on every language change until unloaded.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        var app = (App)System.Windows.Application.Current;
        app.LanguageChanged += OnLanguageChanged;
        Render();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        var app = (App)System.Windows.Application.Current;
        app.LanguageChanged -= OnLanguageChanged;
    }

    private void OnLanguageChanged(object sender, System.EventArgs e) => Render();

    private void Render()
    {
        var app = (App)System.Windows.Application.Current;

        HeadlineText.Text = app.Translate("msgPaymentFailed");
        if (string.IsNullOrWhiteSpace(HeadlineText.Text)) HeadlineText.Text = "Betaling mislukt";

        SubLineText.Text = app.Translate("lblSomethingWentWrong");
        if (string.IsNullOrWhiteSpace(SubLineText.Text))
            SubLineText.Text = "De betaling kon niet worden verwerkt. Controleer uw kaart of probeer een andere betaalmethode.";

        // The reason texts are fixed and untranslated, and do not depend on what the terminal
        // reported.
        ReasonTitleText.Text = "Reden: Kaart geweigerd";
        ReasonDetailText.Text = "Uw betaalkaart werd geweigerd. Controleer uw saldo, gebruik een andere kaart, of vraag hulp aan het personeel. Uw winkelwagen is bewaard — u hoeft niets opnieuw te selecteren.";

        RetryText.Text = app.Translate("lblkioskRetry");
        if (string.IsNullOrWhiteSpace(RetryText.Text)) RetryText.Text = "Opnieuw proberen";

        BackToStartText.Text = app.Translate("BTNREADY");
        if (string.IsNullOrWhiteSpace(BackToStartText.Text)) BackToStartText.Text = "Terug naar start";
    }

    /// <summary>
    /// Retry builds a fresh CheckoutScreen for the same subscription rather than returning to an
    /// earlier instance.
    /// </summary>
    private void Retry_MouseDown(object sender, MouseButtonEventArgs e)
    {
        (Window.GetWindow(this) as MainWindow)?.Navigate(new CheckoutScreen(_sub));
        e.Handled = true;
    }

    /// <summary>
    /// Goes straight to the attract screen; this screen has no countdown or timer to stop.
    /// </summary>
    private void BackToStart_MouseDown(object sender, MouseButtonEventArgs e)
    {
        (Window.GetWindow(this) as MainWindow)?.Navigate(new AttractScreen());
        e.Handled = true;
    }
}
