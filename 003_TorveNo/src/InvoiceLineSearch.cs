/*
 * Backs an invoice line search: InvoiceLineSearchViewModel turns the filter fields and ticked
 * lists into filter entries, and InvoiceLineSearchRow holds one resulting line. When a user is
 * given, the constructor loads the choice lists from it, then resets every filter. PrepareQuery
 * builds the filter list at once but returns a function that queries the invoice factory only when
 * it is called. Each result row is mapped by ToRow, keyed by invoice and line number, sorted the
 * same way, and summed for the footer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
	/// <summary>Row of a line search, one invoice line.</summary>
	public class InvoiceLineSearchRow
	{
		public int InvoiceId { get; set; }

		public int LineSeqNo { get; set; }

		public string Shortcode { get; set; }

		public string Description { get; set; }

		public decimal? Quantity { get; set; }

		public decimal? UnitPrice { get; set; }

		public decimal? Vat { get; set; }

		/// <summary>
		/// Filled from the reduction percentage column and not used in TotalIncl.
		/// </summary>
		public int? Discount { get; set; }

		/// <summary>
		/// A missing value counts as zero in TotalIncl, and Vat is a percentage: a LineTotal of 100
		/// with Vat 21 gives 100 * (1 + 21 / 100) = 121.
		/// </summary>
		public decimal? LineTotal { get; set; }

		/// <summary>Line total incl. VAT.</summary>
		public decimal TotalIncl => LineTotal.GetValueOrDefault() * (1 + Vat.GetValueOrDefault() / 100);
	}


	/// <summary>Search on the lines of the invoices.</summary>
	public class InvoiceLineSearchViewModel : SearchViewModelBase<InvoiceLineSearchRow>
	{
		/// <summary>
		/// The setters replace null with an empty string, so these fields are never null and
		/// PrepareQuery can trim them without checks.
		/// </summary>
		private string _description = "";
		private string _code = "";
		private string _amountOp = "";
		private string _amount = "";
		private string _invoiceOp = "";
		private string _invoice = "";
		private string _invoice2 = "";
		private string _memberId = "";
		private string _memberOp = "";
		private string _memberId2 = "";

		public InvoiceLineSearchViewModel(ConnectedUser aUser) : base(aUser)
		{
			// Without a user the lists stay empty and Shortcodes keeps only its leading empty
			// entry.
			if (aUser != null)
			{
				RelationItems = SearchSources.InvoiceRelations(aUser);
				StatusItems = SearchSources.InvoiceStatuses(aUser);
				EmployeeItems = SearchSources.Employees(aUser,null);
				ClubItems = SearchSources.Clubs(aUser);
				// Empty shortcodes are skipped, duplicates are removed and the rest are sorted
				// after the leading empty entry; any exception while reading the pos items is
				// ignored.
				try { Shortcodes.AddRange(aUser.PosItems.Cast<PosItem>().Where(p => p.Shortcode.Length > 0).Select(p => p.Shortcode).Distinct().OrderBy(c => c)); } catch { }
			}
			TitleFollows(RelationItems);
			// Ticks the first active relation and resets the period, so a new search starts from
			// the default filters.
			ClearFilters();
		}

		/// <summary>All shortcodes of the pos items, an empty string as first choice.</summary>
		public List<string> Shortcodes { get; } = new List<string> { string.Empty };

		public void RefreshRelations()
		{
			// Ids are compared as strings, so ticks survive the reload whatever type the ids have.
			var wChecked = new HashSet<string>(RelationItems.Where(i => i.IsChecked).Select(i => Convert.ToString(i.Id)));
			RelationItems.Clear();
			foreach (var wItem in SearchSources.InvoiceRelations(User))
			{
				wItem.IsChecked = wChecked.Contains(Convert.ToString(wItem.Id));
				RelationItems.Add(wItem);
			}
			// If none of the earlier ticks still exists, the first active relation is ticked
			// again.
			if (!RelationItems.Any(i => i.IsChecked)) SearchSources.TickFirstActive(RelationItems);
			TitleFollows(RelationItems);
			RaiseTitle();
		}

		public override string Title
		{
			get
			{
				var wNames = RelationItems.Where(i => i.IsChecked).Select(i => i.Text).ToList();
				// With relations "A" and "B" ticked, the title is the label followed by " [A, B]";
				// with none ticked, just the label.
				return T.Get("lblinvoicelines") + (wNames.Count > 0 ? " [" + string.Join(", ", wNames) + "]" : string.Empty);
			}
		}

		public override string ExportName => T.Get("lblinvoicelines");

		/// <summary>
		/// False when there is no employee.
		/// </summary>
		public override bool CanSearch => Emp?.AllowInvoicesSearch == true;

		public ObservableCollection<MultiSelectItem> RelationItems { get; } = new ObservableCollection<MultiSelectItem>();

		public ObservableCollection<MultiSelectItem> StatusItems { get; } = new ObservableCollection<MultiSelectItem>();

		public ObservableCollection<MultiSelectItem> EmployeeItems { get; } = new ObservableCollection<MultiSelectItem>();

		public ObservableCollection<MultiSelectItem> ClubItems { get; } = new ObservableCollection<MultiSelectItem>();

		public PeriodSelection Period { get; } = new PeriodSelection(SearchPeriod.ThisMonth);

		public string Description { get => _description; set => Set(ref _description, value ?? "", nameof(Description)); }
		public string Code { get => _code; set => Set(ref _code, value ?? "", nameof(Code)); }
		public string AmountOp { get => _amountOp; set => Set(ref _amountOp, value ?? "", nameof(AmountOp)); }
		public string Amount { get => _amount; set => Set(ref _amount, value ?? "", nameof(Amount)); }
		public string InvoiceOp { get => _invoiceOp; set => Set(ref _invoiceOp, value ?? "", nameof(InvoiceOp)); }
		public string InvoiceNr { get => _invoice; set => Set(ref _invoice, value ?? "", nameof(InvoiceNr)); }
		public string InvoiceNr2 { get => _invoice2; set => Set(ref _invoice2, value ?? "", nameof(InvoiceNr2)); }
		public string MemberId { get => _memberId; set => Set(ref _memberId, value ?? "", nameof(MemberId)); }
		public string MemberOp { get => _memberOp; set => Set(ref _memberOp, value ?? "", nameof(MemberOp)); }
		public string MemberId2 { get => _memberId2; set => Set(ref _memberId2, value ?? "", nameof(MemberId2)); }

		public override void ClearFilters()
		{
			// The chained assignment goes through each setter, so each property raises its change.
			Description = Code = Amount = AmountOp = InvoiceNr = InvoiceNr2 = InvoiceOp = MemberId = MemberOp = MemberId2 = string.Empty;
			Untick(StatusItems, EmployeeItems, ClubItems);
			SearchSources.TickFirstActive(RelationItems);
			Period.Reset();
			RaiseTitle();
		}
		
		protected override Func<IEnumerable<InvoiceLineSearchRow>> PrepareQuery()
		{
			var wFilters = new List<FilterKeyValueOperator>();
			var wRelations = InList(RelationItems);
			if (wRelations != null) wFilters.Add(new FilterKeyValueOperator("RELATIONID", wRelations, FilterOperatorType.In));
			var wStatus = InList(StatusItems);
			if (wStatus != null) wFilters.Add(new FilterKeyValueOperator("STATUS", wStatus, FilterOperatorType.In));
			var wClubs = InList(ClubItems);
			if (wClubs != null) wFilters.Add(new FilterKeyValueOperator("OWNERID", wClubs, FilterOperatorType.In));
			// The trailing "%" makes the Like filter match descriptions that start with the typed
			// text.
			if (_description.Trim().Length > 0) wFilters.Add(new FilterKeyValueOperator("DESCRIPTION", _description.Trim() + "%", FilterOperatorType.Like));
			var wEmployee = EmployeeItems.FirstOrDefault(i => i.IsChecked);
			// Only the first ticked employee is used, matched by name prefix on the creator.
			if (wEmployee != null) wFilters.Add(new FilterKeyValueOperator("CREATEDBY", wEmployee.Text + "%", FilterOperatorType.Like));
			if (_code.Trim().Length > 0) wFilters.Add(new FilterKeyValueOperator("INVOICECODE", _code.Trim(), FilterOperatorType.Equals));
			// The amount has no second value, while the invoice number passes InvoiceNr2.
			AddNumber(wFilters, "AMOUNT", _amountOp, _amount, null, true);
			AddMemberId(wFilters, _memberOp, _memberId, _memberId2, false, "MEMBERID");
			AddNumber(wFilters, "INVOICEID", _invoiceOp, _invoice, _invoice2, false);
			// Both date bounds are added together, and only when the period has a range.
			if (Period.HasRange)
			{
				var wRange = Period.Range();
				wFilters.Add(new FilterKeyValueOperator("CREATEDONFROM", wRange.Item1, FilterOperatorType.GreaterThanEqual));
				wFilters.Add(new FilterKeyValueOperator("CREATEDONTO", wRange.Item2, FilterOperatorType.LessThanEqual));
			}
			// Copied into locals so the returned function uses the club, employee and factory from
			// the time the query was prepared.
			var wClub = User.CurrentClub;
			var wEmp = Emp;
			var wFactory = User.InvoiceFactory;
			return () =>
			{
				var wTable = wFactory.GetInvoiceLinesByQuery(wClub, wEmp, wFilters, true);
				// A null table gives a null result instead of an empty sequence.
				return wTable?.Select(ToRow);
			};
		}

		/// <summary>
		/// The value tuple compares by its parts, so two rows with the same invoice and line number
		/// give equal keys.
		/// </summary>
		protected override object KeyOf(InvoiceLineSearchRow r) => (r.InvoiceId, r.LineSeqNo);

		protected override IEnumerable<InvoiceLineSearchRow> Sort(IEnumerable<InvoiceLineSearchRow> aRows) => aRows.OrderBy(r => r.InvoiceId).ThenBy(r => r.LineSeqNo);

		/// <summary>
		/// Null text columns become empty strings and null number columns stay null.
		/// </summary>
		private static InvoiceLineSearchRow ToRow(DLPos.STINVOICELINERow r)
		{
			return new InvoiceLineSearchRow
			{
				InvoiceId = r.invoice_id,
				LineSeqNo = r.line_seq_no,
				Shortcode = r.IsSHORTCODENull() ? string.Empty : r.SHORTCODE,
				Description = r.IsdescriptionNull() ? string.Empty : r.description,
				Quantity = r.IsquantityNull() ? default(decimal?) : r.quantity,
				UnitPrice = r.Isunit_priceNull() ? default(decimal?) : r.unit_price,
				Vat = r.IsvatNull() ? default(decimal?) : r.vat,
				Discount = r.Isreduction_percNull() ? default(int?) : r.reduction_perc,
				LineTotal = r.Isline_totalNull() ? default(decimal?) : r.line_total
			};
		}

		/// <summary>Footer, the total of the selection, the total incl. VAT, the quantity and the total ex VAT.</summary>
		protected override string Totals(IList<InvoiceLineSearchRow> aSelected)
		{
			var wTotal = string.Empty;
			// The selection total is shown only when more than one row is selected.
			if (aSelected.Count > 1) wTotal += "  •  " + T.Get("lblTotalSelected") + " " + Money(aSelected.Sum(r => r.TotalIncl));
			// The quantity is formatted with at most two decimals, so 12.50 shows as "12.5" and 3
			// as "3"; the ex VAT part sums LineTotal with missing values as zero.
			return wTotal + "  •  " + T.Get("lblTotal") + " " + Money(Rows.Sum(r => r.TotalIncl)) + "  •  " + T.Get("lblquantity") + " " + Rows.Sum(r => r.Quantity.GetValueOrDefault()).ToString("0.##") + "  •  " + T.Get("lblExVat") + " " + Money(Rows.Sum(r => r.LineTotal.GetValueOrDefault()));
		}

		/// <summary>All invoice numbers of the shown lines.</summary>
		public List<int> InvoiceIds() => Rows.Select(r => r.InvoiceId).Distinct().ToList();
	}
}
