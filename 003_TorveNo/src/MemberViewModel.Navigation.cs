/*
 * Fills the member screen's invoice and communication grids from the business layer and moves the
 * screen between members. Each loader clears its row collection, rebuilds it newest first, then
 * raises the change notifications the bindings depend on. Navigation has two modes. When a
 * navigation list of at least two ids is set, stepping follows that list. Otherwise it asks the
 * member factory for the first, last, previous or next id in the club. Every move first asks
 * LeaveMember, then hands the id to Go, which skips ids of zero or less and the member already
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;

namespace TorveNo
{
	public partial class MemberViewModel : ObservableObject, IRecordPhoto
	{
        // Loads the member's invoices for the chosen relation, date window today-20y .. today+100y,
        // newest first.
        private void LoadInvoices()
        {
            InvoiceRows.Clear();
            // With no relation chosen the id becomes 0.
            int lRelation = Convert.ToInt32(_invoiceRelation?.Id ?? 0);
            DateTime lNow = DateTime.Today;
            var lInvoices = new Invoices(_user, lRelation, _member.Id, lNow.AddYears(-20), lNow.AddYears(100), false)
                .Cast<Invoice>().OrderByDescending(x => x.Id);
            foreach (var lInvoice in lInvoices)
            {
                string lStatus;
                int lStatusColor;
                // A failing status lookup does not stop the load: that invoice gets an empty
                // status and no colour.
                try
                {
                    var lSt = lInvoice.StatusId != 0 ? _user.InvoiceStatusses.FindById(lInvoice.StatusId) : null;
                    lStatus = lSt?.Description ?? string.Empty;
                    lStatusColor = lSt?.Color ?? 0;
                }
                catch { lStatus = string.Empty; lStatusColor = 0; }

                InvoiceRows.Add(new MemberInvoiceRowVm
                {
                    Id = lInvoice.Id,
                    Status = lStatus,
                    Customer = lInvoice.Customer,
                    Total = lInvoice.Amount,
                    Remainder = lInvoice.Remainder,
                    CreatedOn = lInvoice.CreatedOn,
                    ValidUntil = lInvoice.ValidTo,
                    CreatedBy = lInvoice.CreatedBy,
                    RefOurs = lInvoice.RefOurs,
                    RefYours = lInvoice.RefYours,
                    StatusId = lInvoice.StatusId,
                    RowBrush = lStatusColor != 0 ? MemberInvoiceRowVm.StatusBrush(lStatusColor) : null
                });
            }
            // Caption, total, view refresh and figures are raised only after all rows are added,
            // so bindings see the complete set once.
            OnPropertyChanged(nameof(InvoicesCaption));
            OnPropertyChanged(nameof(InvoicesTotalText));
            InvoicesView.Refresh();
            RaiseInvoiceFigures();
        }

        // Loads the member's communication items (folder -1 = all), most recent first.
        private void LoadCommunication()
        {
            CommunicationRows.Clear();
            // The date is read once so every row compares against the same day, even if the load
            // runs past midnight.
            DateTime today = SafeNow();
            var lItems = new Communication(_user, _member.Id, -1).GetListCommunicationItem()
                .OrderByDescending(x => x.ItemDate);
            foreach (var lItem in lItems)
            {
                CommunicationRows.Add(new MemberCommunicationRowVm
                {
                    Type = lItem.ItemType,
                    Subject = lItem.Subject,
                    Address = lItem.Address,
                    Date = lItem.ItemDate,
                    MessageId = lItem.MessageId,
                    MailBoxType = lItem.MailBoxType,
                    Today = today
                });
            }
            OnPropertyChanged(nameof(CommunicationCountText));
            RaiseCommunicationFigures();
        }

        /// <summary>
        /// Uses the default string comparer, so lookups are case sensitive.
        /// </summary>
        private static readonly HashSet<string> TabsReadOnSelect = new HashSet<string>
        {
            "credit", "tests", "invoices", "communication", "openitems", "bills"
        };

        /// <summary>
        /// Captured once at type initialisation, so a later change of the thread culture is not
        /// picked up here.
        /// </summary>
        private static readonly System.Globalization.CultureInfo Cul = System.Globalization.CultureInfo.CurrentCulture;
        private static readonly string[] FemaleNames = { "AN", "CLAUDIA", "MARGRIET", "MARLEEN", "NICOLE", "MARIJKE", "EVA", "ELISE", "EMMA", "THEA", "FEMKE", "ELS", "HEIDI", "VERA", "LAURA", "SYLVIE", "CHARLOTTE", "SOFIE", "ANJA", "GRIET", "LENA", "VANESSA", "CAROLINE", "KATRIEN", "KAREN", "ELLEN", "VALERIE", "CAROLA", "GWEN", "HILDE", "EVY", "INGEBORG", "JOKE", "MIRIAM", "ELKE", "AMBER", "TESSA", "VEERLE", "ANKE", "SABINE" };
        private static readonly string[] FemalePrefixes = { "JESS", "HANNE", "ELI", "ROSA", "TIN", "CAT", "EEF", "YASM", "ANN" };

        private static readonly System.Windows.Media.Brush GreenDot = Frozen(System.Windows.Media.Color.FromRgb(0x2E, 0x7D, 0x32));
        private static readonly System.Windows.Media.Brush RedDot = Frozen(System.Windows.Media.Color.FromRgb(0xC6, 0x28, 0x28));
        private static readonly System.Windows.Media.Brush GreyDot = Frozen(System.Windows.Media.Color.FromRgb(0xA0, 0xA0, 0xA0));

        public sealed class LinkedAccount
        {
            public int MemberId { get; set; }
            public string Name { get; set; }
            public string TypeText { get; set; }
        }

        /// <summary>
        /// get the id of selected member
        /// </summary>
        public int MemberId => _member?.Id ?? 0;

	    /// <summary>
	    /// determine if there is a navigation list
	    /// </summary>
	    public bool HasList => _list != null && _list.Count > 1;

	    /// <summary>
	    /// get the text for the navigation information
	    /// </summary>
	    public string NavText => HasList && _member != null
		    ? $"{_list.IndexOf(_member.Id) + 1} / {_list.Count}"
		    : string.Empty;

	    /// <summary>
	    /// determine if it is possible to navigate to the previous member
	    /// </summary>
	    public bool CanPrev => !HasList || (_member != null && _list.IndexOf(_member.Id) > 0);

	    /// <summary>
	    /// determine if it is possible to navigate to the next member
	    /// </summary>
	    public bool CanNext => !HasList || (_member != null && _list.IndexOf(_member.Id) < _list.Count - 1);

        /// <summary>
        /// set the list to navigate through
        /// </summary>
        /// <param name="aList">list of ids</param>
        public void SetNavigationList(List<int> aList)
        {
            // The list is copied, so later changes to the caller's list do not affect navigation.
            // A null list or one with fewer than two ids switches back to factory navigation.
            _list = aList != null && aList.Count > 1 ? new List<int>(aList) : null;
            RaiseNav();
        }

        private void RaiseNav()
        {
            OnPropertyChanged(nameof(HasList));
            OnPropertyChanged(nameof(NavText));
            OnPropertyChanged(nameof(CanPrev));
            OnPropertyChanged(nameof(CanNext));
        }

        /// <summary>
        /// Any exception from the lookup becomes 0, which Go then ignores, so a failed lookup
        /// leaves the current member in place.
        /// </summary>
        private static int SafeId(Func<int> aGet)
        {
            try { return aGet(); }
            catch { return 0; }
        }

        private void Go(int aId)
        {
            if (aId > 0 && aId != MemberId)
                Load(aId);
        }

        public void GoFirst()
        {
            // When LeaveMember returns false the move is abandoned.
            if (!LeaveMember())
                return;
            Go(HasList ? _list[0] : FirstMemberId());
        }

        private int FirstMemberId()
        {
            int lId = SafeId(() => _user.MemberFactory.SelectFirstMemberId(ClubId));
            // If the first-id lookup gives 0 or less, or throws, the non-positive value is passed
            // to SelectNextMemberId as a second attempt.
            return lId > 0 ? lId : SafeId(() => _user.MemberFactory.SelectNextMemberId(lId, ClubId));
        }

        public void GoLast()
        {
            if (!LeaveMember())
                return;
            Go(HasList ? _list[_list.Count - 1] : SafeId(() => _user.MemberFactory.SelectLastMemberId(ClubId)));
        }

        public void GoPrevious()
        {
            if (!LeaveMember())
                return;
            if (HasList)
            {
                // With no member loaded, or a member missing from the list, the index is 0 or -1,
                // so the lIdx > 0 test blocks the move.
                int lIdx = _member == null ? 0 : _list.IndexOf(_member.Id);
                if (lIdx > 0)
                    Go(_list[lIdx - 1]);
                return;
            }
            // With no member loaded, "previous" falls back to the first member.
            Go(_member == null
                ? FirstMemberId()
                : SafeId(() => _user.MemberFactory.SelectPreviousMemberId(_member.Id, ClubId)));
        }

        public void GoNext()
        {
            if (!LeaveMember())
                return;
            if (HasList)
            {
                // Starting at -1 makes a missing member move to the list's first id. IndexOf also
                // returns -1 for an id not in the list, so the same happens then.
                int lIdx = _member == null ? -1 : _list.IndexOf(_member.Id);
                if (lIdx < _list.Count - 1)
                    Go(_list[lIdx + 1]);
                return;
            }
            // With no member loaded, "next" falls back to the last member id.
            Go(_member == null
                ? SafeId(() => _user.MemberFactory.SelectLastMemberId(ClubId))
                : SafeId(() => _user.MemberFactory.SelectNextMemberId(_member.Id, ClubId)));
        }
    }

    public class MemberBillRowVm
    {
        public int Id { get; set; }
        public DateTime? CreatedOn { get; set; }
        public DateTime? BookDate { get; set; }
        public decimal Amount { get; set; }
        public string CreatedBy { get; set; }
        public string PosPoint { get; set; }
        public int? InvoiceId { get; set; }
        public bool Revenue { get; set; }
        public string Reason { get; set; }

        public bool IsInvalid => !Revenue;
        /// <summary>
        /// A null InvoiceId compares as false, so rows without an invoice report no invoice.
        /// </summary>
        public bool HasInvoice => InvoiceId > 0;
        public string AmountText => MemberInvoiceRowVm.Money(Amount);
        public string ReasonText => string.IsNullOrWhiteSpace(Reason) ? "-" : Reason;
        public bool ReasonEmpty => string.IsNullOrWhiteSpace(Reason);
        /// <summary>
        /// BookDate is used when present, then CreatedOn. If both are null the year is 0.
        /// </summary>
        public int Year { get { var d = BookDate ?? CreatedOn; return d == null ? 0 : d.Value.Year; } }
        public List<string> PayNames { get; set; } = new List<string>();

        // Searches bill id, invoice id, creator, pos point, reason, payment method names and
        // amount; text fields are not case sensitive.
        public bool Matches(string aText)
        {
            // Null or empty search text matches every row.
            if (string.IsNullOrEmpty(aText))
                return true;
            // Ids are matched as digit substrings, so "12" matches bill 312 and 1205.
            if (Id.ToString().IndexOf(aText, StringComparison.Ordinal) >= 0)
                return true;
            if ((InvoiceId?.ToString() ?? string.Empty).IndexOf(aText, StringComparison.Ordinal) >= 0)
                return true;
            if ((CreatedBy ?? string.Empty).IndexOf(aText, StringComparison.CurrentCultureIgnoreCase) >= 0)
                return true;
            if ((PosPoint ?? string.Empty).IndexOf(aText, StringComparison.CurrentCultureIgnoreCase) >= 0)
                return true;
            if ((Reason ?? string.Empty).IndexOf(aText, StringComparison.CurrentCultureIgnoreCase) >= 0)
                return true;
            if (PayNames.Any(p => p.IndexOf(aText, StringComparison.CurrentCultureIgnoreCase) >= 0))
                return true;
            // The amount is matched against its formatted text from Money, so the search must use
            // the same separators and symbols that text shows.
            return AmountText.IndexOf(aText, StringComparison.Ordinal) >= 0;
        }
    }
}
