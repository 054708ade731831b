/*
 * Runs a modal arrival dialog in which every person gets a card of access options and an attend
 * toggle. Clicking an option makes it the only selected one for that person, and clicking the
 * toggle flips whether they attend. After each change, UpdateFooter recounts attendees, relabels
 * the confirm button and asks the optional caller callback for a blocking reason. Confirm is
 * enabled only when someone attends and no reason comes back. The choices stay on the person
 * objects as Include and Chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>One access option for one person: subscription, host card, linked-family-member card,
    /// day pass, or manual check-in.</summary>
    public class CheckinOptionVm : ObservableObject
    {
        /// <summary>
        /// These are plain string values for Kind; nothing in this window reads Kind, it only
        /// toggles Selected.
        /// </summary>
        public const string KindSub = "sub";
        public const string KindHostPunch = "hostpunch";
        public const string KindLinkedCard = "linkedcard";
        public const string KindDayPass = "daypass";
        public const string KindNone = "none";
        public const string KindReserved = "reserved";
        public const string KindGroupPlace = "groupplace";

        public CheckinPersonVm Person { get; set; }
        public string Kind { get; set; }
        public string Label { get; set; }
        public int SubId { get; set; }
        public MemberSubscription HostCard { get; set; }
        public Member LinkedMember { get; set; }
        public MemberSubscription PunchCard { get; set; }
        public MemberSubscription Card { get; set; }
        public PosItem DayPassItem { get; set; }

        public CheckinAccessCheck.GroupPlace GroupPlace { get; set; }

        private bool _selected;
        /// <summary>
        /// Set raises change notification so a bound card redraws; Option_Click keeps at most one
        /// option selected per person.
        /// </summary>
        public bool Selected { get => _selected; set => Set(ref _selected, value); }
    }

    /// <summary>A person being checked in, with its own access options.</summary>
    public class CheckinPersonVm : ObservableObject
    {
        public Member Member { get; set; }
        public string Name { get; set; }
        public string Num { get; set; }
        public bool IsGuest { get; set; }

        private bool _include = true;
        /// <summary>
        /// Defaults to true, so every person passed in starts out attending.
        /// </summary>
        public bool Include { get => _include; set => Set(ref _include, value); }

        private bool _canExclude;
        public bool CanExclude { get => _canExclude; set => Set(ref _canExclude, value); }

        public List<CheckinOptionVm> Options { get; set; } = new List<CheckinOptionVm>();
        /// <summary>
        /// Falls back to the first option when none is selected, and is null only when Options is
        /// empty.
        /// </summary>
        public CheckinOptionVm Chosen => Options.FirstOrDefault(o => o.Selected) ?? Options.FirstOrDefault();

        // Avatar: photo if present, else initials.
        public string Initials
        {
            get
            {
                // A null or whitespace-only name shows "?".
                if (string.IsNullOrWhiteSpace(Name)) return "?";
                var parts = Name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // "ana maria lopez" splits into three parts and gives "AM"; the single word
                // "Alexander" gives "AL"; "b" gives "B".
                return parts.Length >= 2
                    ? (parts[0].Substring(0, 1) + parts[1].Substring(0, 1)).ToUpperInvariant()
                    : Name.Substring(0, Math.Min(2, Name.Length)).ToUpperInvariant();
            }
        }
        public BitmapImage Photo => BitmapUtil.FromBytes(Member?.ImageRaw, 0);
    }

    /// <summary>Arrival flow: one card per person, picking how they get in
    /// (subscription · host card · linked card · day pass · manual entry). Only the attending person(s) are toggled in.</summary>
    public partial class CheckinFlowWindow : Window
    {
        private readonly List<CheckinPersonVm> _persons;
        private readonly Func<string> _accessProblem;   // null = no check

        /// <param name="accessProblem">Optional. Returns a blocking reason if the chosen selection
        /// can't be checked in right now, or null/empty if OK.
        /// The Confirm button is disabled (and the reason shown) until this is clear.</param>
        public CheckinFlowWindow(List<CheckinPersonVm> persons, Func<string> accessProblem = null)
        {
            InitializeComponent();
            _persons = persons ?? new List<CheckinPersonVm>();
            _accessProblem = accessProblem;
            // With a single person CanExclude stays false, so the only arrival can't be excluded
            // through bindings on that flag.
            foreach (var p in _persons) p.CanExclude = _persons.Count > 1;
            icPersons.ItemsSource = _persons;
            UpdateFooter();
        }

        // === Options editing ==========================================================
        private void Option_Click(object sender, RoutedEventArgs e)
        {
            // The clicked element's Tag carries the option; clicks whose Tag isn't an option, or
            // whose option has no Person, are ignored.
            if ((sender as FrameworkElement)?.Tag is not CheckinOptionVm opt || opt.Person == null) return;
            if (!opt.Person.Include) return;                 // excluded people are not editable
            // Comparing by reference selects exactly the clicked instance, even if two options
            // would compare equal.
            foreach (var o in opt.Person.Options) o.Selected = ReferenceEquals(o, opt);
            UpdateFooter();
        }
        private void Include_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as FrameworkElement)?.Tag is not CheckinPersonVm p) return;
            // Include_Click doesn't check CanExclude itself.
            p.Include = !p.Include;
            UpdateFooter();
        }

        // === Footer ===================================================================
        private void UpdateFooter()
        {
            int attending = _persons.Count(p => p.Include);
            // Zero or one attendee gets the plain check-in label; more get the count-formatted
            // message.
            lblConfirm.Text = attending <= 1 ? T.Get("BTNCHECKIN")
                : T.Get("msgCheckInNPersons", attending, "", "");

            // The callback isn't invoked when nobody attends, so it never sees an empty selection.
            string prob = attending > 0 ? _accessProblem?.Invoke() : null;
            bool ok = attending > 0 && string.IsNullOrEmpty(prob);
            btnConfirm.IsEnabled = ok;
            btnConfirm.Opacity = ok ? 1.0 : 0.45;
            // With nobody attending, the pick-someone message replaces any access reason.
            lblError.Text = attending > 0 ? prob : T.Get("msgCheckInPickSomeone");
            lblError.Visibility = ok ? Visibility.Collapsed : Visibility.Visible;
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // The callback is asked again at click time rather than trusting the button state; on
            // failure the footer is refreshed to show the current reason.
            if (!_persons.Any(p => p.Include) || !string.IsNullOrEmpty(_accessProblem?.Invoke())) { UpdateFooter(); return; }
            // Setting DialogResult throws InvalidOperationException when the window wasn't opened
            // with ShowDialog, so the catch just closes it.
            try { DialogResult = true; }
            catch (InvalidOperationException) { Close(); }
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            try { DialogResult = false; }
            catch (InvalidOperationException) { Close(); }
        }
    }
}
