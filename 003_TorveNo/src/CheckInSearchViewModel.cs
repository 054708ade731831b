/*
 * Turns the bound filter fields into a check-in query, runs it, maps each result row into a
 * CheckInSearchRow with colours and a small picture, and deletes selected check-ins in bulk.
 * PrepareQuery builds the filter list and returns a delegate that queries, converts with ToRow and
 * keeps only rows allowed by the member filter. The constructor fills _clubs, which ToRow later
 * reads to name each row's club. It also fills NumberKinds before calling ClearFilters, because
 * ClearFilters selects NumberKinds[0].
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
	public class CheckInSearchViewModel : SearchViewModelBase<CheckInSearchRow>
	{
		private SearchChoice _numberKind;
		private string _number = "";
		private string _message = "";
		private string _timeMode = "";
		private string _timeFrom = "";
		private string _timeTo = "";
		private string _countOp = "";
		private string _count = "";
		private bool _noSub;
		/// <summary>
		/// Maps club id to description. Duplicate ids keep the last description, and an owner id
		/// that is not found gives an empty club name in ToRow.
		/// </summary>
		private readonly Dictionary<int, string> _clubs = new Dictionary<int, string>();
	
		public PeriodSelection Period { get; } = new PeriodSelection(SearchPeriod.Today);
		public SearchFilterOnFilter FilterOnFilter { get; } = new SearchFilterOnFilter().Add(1, "chkmemberfilter", "Ledenfilter", SearchMemberSource.Members, false);
		public System.Collections.ObjectModel.ObservableCollection<MultiSelectItem> WeekdayItems { get; } = SearchSources.Weekdays();
		public System.Collections.ObjectModel.ObservableCollection<MultiSelectItem> LocationItems { get; } = new System.Collections.ObjectModel.ObservableCollection<MultiSelectItem>();

		public CheckInSearchViewModel(ConnectedUser aUser)
			: base(aUser)
		{
			NumberKinds = new List<SearchChoice>
			{
				new SearchChoice{ Id = "MEMBERID", Text = T.Get("lblmemberid") },
				new SearchChoice{ Id = "PARENTID", Text = T.Get("lblparentmemberid") },
			};
			if (aUser != null)
			{
				// Locations are sorted by description in the current culture, ignoring case. If
				// reading them throws, the list keeps whatever was added before the failure.
				try { foreach (var wCp in aUser.ClientDisplays.OfType<ClientDisplay>().OrderBy(c => c.Description, StringComparer.CurrentCultureIgnoreCase)) LocationItems.Add(new MultiSelectItem { Id = wCp.Id, Text = wCp.Description }); } catch { }
				try { foreach (var wClub in aUser.Clubs) _clubs[wClub.Id] = wClub.Description; }
				catch { }
			}
			// This runs after NumberKinds is set, since ClearFilters indexes its first entry.
			ClearFilters();
		}

		public override string Title { get { return T.Get("NodeSearchCheckIn"); } }
		public override string ExportName { get { return T.Get("lblCheckIn"); } }
		protected override string CountKey { get { return "lblCheckInsFound"; } }
		protected override bool ExcelAllowed { get { return Emp?.AllowExportMember ?? false; } }
		/// <summary>
		/// OnCountChanged raises the change notification so this is read again after each count
		/// change.
		/// </summary>
		public bool CanDelete { get { return HasRows && (Emp?.AllowCheckInDelete ?? false); } }

		public List<SearchChoice> NumberKinds { get; }

		public SearchChoice NumberKind { get { return _numberKind; } set { Set(ref _numberKind, value); } }
		public string Number { get { return _number; } set { Set(ref _number, value ?? ""); } }
		public string Message { get { return _message; } set { Set(ref _message, value ?? ""); } }
		public string TimeMode { get { return _timeMode; } set { Set(ref _timeMode, value ?? ""); } }
		public string TimeFrom { get { return _timeFrom; } set { Set(ref _timeFrom, value ?? ""); } }
		public string TimeTo { get { return _timeTo; } set { Set(ref _timeTo, value ?? ""); } }
		public string CountOp { get { return _countOp; } set { Set(ref _countOp, value ?? ""); } }
		public string Count { get { return _count; } set { Set(ref _count, value ?? ""); } }
		public bool NoSubscription { get { return _noSub; } set { Set(ref _noSub, value); } }

		public override void ClearFilters()
		{
			Number = Message = TimeMode = TimeFrom = TimeTo = CountOp = Count = string.Empty;
			NoSubscription = false;
			NumberKind = NumberKinds[0];
			Untick(WeekdayItems, LocationItems);
			FilterOnFilter.Clear();
			Period.Reset();
		}

		protected override Func<IEnumerable<CheckInSearchRow>> PrepareQuery()
		{
			var wFilters = new List<FilterKeyValueOperator>();
			DateTime wFrom; DateTime wTo;
			// Without a range, both bounds fall back to today's date at midnight.
			if (Period.HasRange) { var wRange = Period.Range(); wFrom = wRange.Item1; wTo = wRange.Item2; }
			else { wFrom = DateTime.Today; wTo = DateTime.Today; }
			wFilters.Add(new FilterKeyValueOperator("VISITFROM", wFrom, FilterOperatorType.GreaterThanEqual));
			wFilters.Add(new FilterKeyValueOperator("VISITTO", wTo, FilterOperatorType.LessThan));
			// The number must parse as a non-negative integer, so "42" adds an equals filter on 42
			// while "-3" or "abc" adds none. With no kind selected the key falls back to MEMBERID.
			if (int.TryParse(_number, out var wId) && wId >= 0)
				wFilters.Add(new FilterKeyValueOperator((string)(NumberKind?.Id ?? "MEMBERID"), wId, FilterOperatorType.Equals));
			// Trimming first means a message of only spaces adds no filter.
			if (_message.Trim().Length > 0) wFilters.Add(new FilterKeyValueOperator("MESSAGE", _message.Trim(), FilterOperatorType.Like));
			var wLocations = InList(LocationItems);
			if (wLocations != null) wFilters.Add(new FilterKeyValueOperator("LOCATION", wLocations, FilterOperatorType.In));
			var wDays = InList(WeekdayItems);
			if (wDays != null) wFilters.Add(new FilterKeyValueOperator("WEEKDAY", wDays, FilterOperatorType.In));
			if (_noSub) wFilters.Add(new FilterKeyValueOperator("NOSUB", 1, FilterOperatorType.Equals));
			// Both parts are needed: a count of "5" with an empty operator adds nothing.
			if (_countOp.Length > 0 && int.TryParse(_count, out var wCount)) wFilters.Add(new FilterKeyValueOperator("COUNT", wCount, Op(_countOp)));
			AddTime(wFilters, _timeMode, _timeFrom, _timeTo);
			// User, club and member set are read into locals now, so the returned delegate uses
			// these values even if the properties change before it runs.
			var wUser = User;
			var wClub = ClubId;
			var wOnly = FilterOnFilter.MemberSet(wUser);
			// ToList materialises the rows after Keep filters them by MemberId against the member
			// set.
			return () => SearchFilterOnFilter.Keep(SearchQueries.CheckIns(wUser, wClub, wFilters, 250000).Rows.Cast<DataRow>().Select(ToRow), wOnly, r => r.MemberId).ToList();
		}

		private bool _hasPictures;

		/// <summary>
		/// Whether the current result has any picture, to show the picture column on
		/// demand. The blob holds the full image, so it is decoded at a small size.
		/// </summary>
		public bool HasPictures { get { return _hasPictures; } private set { Set(ref _hasPictures, value); } }

		protected override void AfterSearch()
		{
			// HasPictures is true when at least one row decoded a picture.
			HasPictures = Rows.Any(r => r.Picture != null);
		}

		private static ImageSource CheckInPicture(DataRow aRow)
		{
			// Null is returned when the column is absent, the value is not a non-empty byte array,
			// or decoding throws.
			if (!aRow.Table.Columns.Contains("picture_checkin")) return null;
			if (!(aRow["picture_checkin"] is byte[] wBytes) || wBytes.Length == 0) return null;
			try
			{
				using (var wStream = new MemoryStream(wBytes))
				{
					var wImage = new BitmapImage();
					wImage.BeginInit();
					// OnLoad reads the whole stream during EndInit, so the image stays usable
					// after the using block disposes the stream. Freeze then allows it to be used
					// from other threads.
					wImage.CacheOption = BitmapCacheOption.OnLoad;
					// Only the height is set, so the width scales to keep the aspect ratio.
					wImage.DecodePixelHeight = 150;
					wImage.StreamSource = wStream;
					wImage.EndInit();
					wImage.Freeze();
					return wImage;
				}
			}
			catch { return null; }
		}

		protected override object KeyOf(CheckInSearchRow aRow) { return aRow.Id; }
		/// <summary>
		/// Rows are keyed and ordered by sequence number.
		/// </summary>
		protected override IEnumerable<CheckInSearchRow> Sort(IEnumerable<CheckInSearchRow> aRows) { return aRows.OrderBy(r => r.Id); }
		protected override void OnCountChanged(System.Collections.Generic.IList<CheckInSearchRow> aSelected)
		{
			OnPropertyChanged("CanDelete");
		}

		private CheckInSearchRow ToRow(DataRow aRow)
		{
			var wMemberId = SearchRowValues.I(aRow, "member_id");
			var wOwnerId = SearchRowValues.I(aRow, "owner_id") ?? 0;
			// A negative member_id becomes null, so -1 gives null, 0 stays 0, and a missing value
			// stays null. A missing owner_id becomes 0 for the club lookup.
			var wRow = new CheckInSearchRow
			{
				Id = SearchRowValues.I(aRow, "sequence_no") ?? 0,
				MemberId = (wMemberId ?? 0) >= 0 ? wMemberId : (int?)null,
				VisitDate = SearchRowValues.D(aRow, "visit_date"),
				CheckOut = SearchRowValues.D(aRow, "check_out"),
				Name = SearchRowValues.S(aRow, "fullname"),
				Message = SearchRowValues.S(aRow, "checkin_message"),
				Subscription = SearchRowValues.S(aRow, "subscription"),
				Location = SearchRowValues.S(aRow, "checkin_point_name"),
				ClubName = _clubs.TryGetValue(wOwnerId, out var wClub) ? wClub : string.Empty,
				BookingStatus = SearchRowValues.S(aRow, "booking_status"),
				CreatedBy = SearchRowValues.S(aRow, "created_by"),
				Picture = CheckInPicture(aRow),
			};
			// A missing status is treated as 0.
			var wStatus = (CheckInResultType)(SearchRowValues.I(aRow, "checkin_status") ?? 0);
			wRow.Status = wStatus;
			// If colour lookup throws, Back and Fore keep their defaults.
			try
			{
				wRow.Back = CheckInColors.Back(wStatus);
				wRow.Fore = CheckInColors.Fore(wStatus);
			}
			catch { }
			return wRow;
		}

		public async System.Threading.Tasks.Task Delete(System.Collections.Generic.IList<CheckInSearchRow> aRows)
		{
			// An empty selection warns and stops before asking. A missing Ask handler counts as a
			// refusal.
			if (aRows.Count == 0) { Warn?.Invoke(T.Get("msgNoRowsSelected")); return; }
			if (!(Ask?.Invoke(T.Get("msgAskDelRecords")) ?? false)) return;
			var wDesk = new CheckInDesk(User);
			// The loop runs over a copy of aRows. A row that fails to delete is reported with its
			// id and stays in Rows, and the callback returns true either way.
			await RunBulkAsync(T.Or("btnRemove", "Verwijderen"), aRows.ToList(), r =>
			{
				try { wDesk.Delete(new MemberCheckIn(User, r.Id)); Rows.Remove(r); }
				catch (Exception wException) { Warn?.Invoke($"{r.Id}: {wException.Message}"); }
				return true;
			});
			// The count is refreshed with an empty selection once all rows are processed.
			UpdateCount(new List<CheckInSearchRow>());
		}
	}
}
