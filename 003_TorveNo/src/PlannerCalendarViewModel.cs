/*
 * Holds the state behind a planner calendar: the chosen calendar group, its view (day, week, month
 * or scheduler), the first visible date and the columns, blocks, shift bands and captions drawn
 * for that period. ShowGroup or SetView set the view and snap the date, and Navigate and GoTo move
 * it. LoadAsync then fetches columns and feed data on a background thread and hands the result to
 * Apply. Apply turns feed items into styled blocks through BuildBlock, builds the shift bands and
 * absence captions through BuildRoster, and marks the columns that have a lesson running now. A
 * generation counter makes sure only the most recent load writes its results back.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Colors = System.Windows.Media.Colors;

namespace TorveNo
{
	/// <summary>
	/// Het model achter de kalender: welke dag, welke weergave, welke agenda en welke blokken
	/// op welke kolom.
	/// </summary>
	internal sealed class PlannerCalendarViewModel : ObservableObject
	{
		/// <summary>
		/// The connected user supplies the calendar groups, employees, parameters, money formatting
		/// and the server clock used by this model.
		/// </summary>
		private readonly ConnectedUser _user;
		private readonly PlannerCalendarFeed _feed;

		/// <summary>
		/// Raised by every LoadAsync call, so a load that finishes after a newer one has started
		/// can tell that its results are stale.
		/// </summary>
		private int _generation;
		private bool _isBusy;
		private PlannerView _view = PlannerView.Day;
		private DateTime _firstDate = DateTime.Today;
		private string _title = string.Empty;

		/// <summary>
		/// The feed is created once per model and reused by every load.
		/// </summary>
		public PlannerCalendarViewModel(ConnectedUser aUser)
		{
			this._user = aUser;
			this._feed = new PlannerCalendarFeed(aUser);
		}

		public ConnectedUser User { get { return this._user; } }

		public PlannerCalendarFeed Feed { get { return this._feed; } }

		public CalendarGroup Group { get; private set; }
		public Employee Employee { get { return this._user == null ? null : this._user.CurrentEmployee; } }

		public PlannerView View
		{
			get { return this._view; }
			private set { this.Set(ref this._view, value, "View"); }
		}

		public DateTime FirstDate
		{
			get { return this._firstDate; }
			private set { if (this.Set(ref this._firstDate, value, "FirstDate")) { this.OnPropertyChanged("PeriodText"); this.OnPropertyChanged("CanToday"); } }
		}

		public string Title
		{
			get { return this._title; }
			private set { this.Set(ref this._title, value, "Title"); }
		}

		public bool IsBusy
		{
			get { return this._isBusy; }
			private set { this.Set(ref this._isBusy, value, "IsBusy"); }
		}

		public List<PlannerResource> Resources { get; private set; } = new List<PlannerResource>();
		public List<PlannerBlock> Blocks { get; private set; } = new List<PlannerBlock>();
		public List<PlannerShiftBand> Shifts { get; private set; } = new List<PlannerShiftBand>();
		public List<PlannerCaption> Captions { get; private set; } = new List<PlannerCaption>();
		public bool UseShiftBands { get; private set; }
		public DateTime LoadedAt { get; private set; }

		/// <summary>
		/// Toont de agenda kolommen per instructeur (anders per ruimte)?
		/// Zonder agenda is het antwoord nee.
		/// </summary>
		public bool EmployeeView { get { return this.Group == null ? false : this.Group.EmployeeView; } }

		/// <summary>
		/// Mag deze gebruiker in de planner verplaatsen, verwijderen of reserveren.
		/// </summary>
		public bool AllowUpdate { get { return Gate(() => this.Employee.AllowPlannerUpdate); } }
		/// <summary>
		/// AllowUpdate, AllowDelete and AllowReservation all go through Gate, so a missing employee
		/// or a throwing check reads as not allowed.
		/// </summary>
		public bool AllowDelete { get { return Gate(() => this.Employee.AllowPlannerDelete); } }
		public bool AllowReservation { get { return Gate(() => this.Employee.AllowPlannerReservation); } }

		/// <summary>
		/// Turns any exception from the check into false, including the one thrown when Employee is
		/// null.
		/// </summary>
		private static bool Gate(Func<bool> aCheck)
		{
			try { return aCheck(); }
			catch { return false; }
		}

		/// <summary>
		/// Without a group, a month spans Weeks * 7 = 5 * 7 = 35 days. Day and Scheduler both show
		/// a single day.
		/// </summary>
		public int VisibleDays
		{
			get
			{
				switch (this.View)
				{
					case PlannerView.Week:     return 7;
					case PlannerView.Month:    return this.Weeks * 7;
					default:                   return 1;
				}
			}
		}

		/// <summary>Hoeveel weken de <see cref="PlannerView.Month"/> toont; zonder agenda 5.</summary>
		public int Weeks { get { return Math.Max(1, this.Group == null ? 5 : this.Group.WeeksInMonth); } }

		/// <summary>Het raster in minuten, afgeleid van de resolutie van de agenda
		/// (<see cref="CalendarGroup.Timespan"/>).</summary>
		public int Resolution
		{
			// Maps the group's Timespan value to minutes per grid cell; for example 512 gives a
			// 30-minute grid. No group counts as 2048, so the grid is 15 minutes, and any value
			// not listed also falls back to 15.
			get
			{
				switch (this.Group == null ? 2048 : this.Group.Timespan)
				{
					case  256: return 60;
					case  128: return 120;
					case  512: return 30;
					case 1024: return 20;
					case 2048: return 15;
					case 4096: return 10;
					case 8192: return 6;
					case 16384: return 5;
					case 32768: return 1;
					default:   return 15;
				}
			}
		}

		/// <summary>Het uur waarop de werkdag begint.</summary>
		public TimeSpan WorkBegin
		{
			// Without a group the working day runs from 08:00 (here) to 22:00 (WorkEnd).
			get { return this.Group == null ? TimeSpan.FromHours(8) : new TimeSpan(this.Group.StartHour, this.Group.StartMinute, 0); }
		}

		/// <summary>Het uur waarop de werkdag eindigt.</summary>
		public TimeSpan WorkEnd
		{
			get { return this.Group == null ? TimeSpan.FromHours(22) : new TimeSpan(this.Group.StopHour, this.Group.StopMinute, 0); }
		}

		public string PeriodText
		{
			get
			{
				// Uses the current culture, so month and day names follow the user's locale.
				CultureInfo lCulture = CultureInfo.CurrentCulture;
				switch (this.View)
				{
					case PlannerView.Week:
					case PlannerView.Month:
					{
						// The last visible day is inclusive, so a week ends six days after
						// FirstDate. The year is written on both ends only when the range crosses
						// a year boundary, for example a week that runs from late December into
						// January.
						DateTime lLast = this.FirstDate.AddDays(this.VisibleDays - 1);
						if (this.FirstDate.Year != lLast.Year)
						{
							return this.FirstDate.ToString("d MMM yyyy", lCulture) + " – " + lLast.ToString("d MMM yyyy", lCulture);
						}
						return this.FirstDate.ToString("d MMM", lCulture) + " – " + lLast.ToString("d MMM yyyy", lCulture);
					}
					default:
						return this.FirstDate.ToString("dddd d MMMM yyyy", lCulture);
				}
			}
		}

		public bool CanToday
		{
			// The Today command is disabled only in a single-day view that already shows today.
			// Week and month views always allow it, because their FirstDate is a Monday.
			get { return !((this.View == PlannerView.Day || this.View == PlannerView.Scheduler) && this.FirstDate == DateTime.Today); }
		}

		// ---- het venster -------------------------------------------------------------------

		/// <summary>
		/// Stelt de agenda en haar weergave in, en schuift naar de dag <paramref name="aAround"/>.
		/// </summary>
		public void ShowGroup(int aGroupId, DateTime aAround)
		{
			// A group id that is not found leaves Group null, and every derived property then
			// falls back to its default.
			this.Group = this._user.CalendarGroups.FindById(aGroupId);
			this.Title = (this.Group == null ? null : this.Group.Description) ?? string.Empty;

			// The group's stored view code is decoded with ViewOf; with no group the code 1 gives
			// the day view.
			var lView = ViewOf(this.Group == null ? 1 : this.Group.View);      // 1 = dag
			this.View = lView;
			this.FirstDate = Snap(lView, aAround);
			// Emptying the columns makes the next LoadAsync rebuild them for the new group.
			this.Resources = new List<PlannerResource>();                       // de kolommen zijn van deze agenda, niet van de vorige

			this.OnPropertyChanged("PeriodText");
		}

		/// <summary>
		/// Both 2 and 4 map to the week view; every code not listed, including 1, maps to the day
		/// view.
		/// </summary>
		public static PlannerView ViewOf(int aValue)
		{
			switch (aValue)
			{
				case 2:
				case 4:
					return PlannerView.Week;
				case 8:   // maand
					return PlannerView.Month;
				case 16:
					return PlannerView.Scheduler;
				default:  // 1 = dag
					return PlannerView.Day;
			}
		}

		/// <summary>
		/// Snaps the date before announcing PeriodText and CanToday, so both are computed from the
		/// new view and date together.
		/// </summary>
		public void SetView(PlannerView aView, DateTime aAround)
		{
			this.View = aView;
			this.FirstDate = Snap(aView, aAround);
			this.OnPropertyChanged("PeriodText");
			this.OnPropertyChanged("CanToday");

			// De agenda onthoudt haar eigen weergave.
			try
			{
				// Writes the enum's integer value back to the group only when it differs. A
				// failure while storing it is only logged, and the view change itself still
				// stands.
				if (this.Group != null && this.Group.View != (int)aView)
				{
					this.Group.View = (int)aView;
				}
			}
			catch (Exception lEx) { DebugLog.Warn("planner: weergave bewaren: " + lEx.Message, "Planner"); }
		}

		/// <summary>De eerste dag die in beeld mag verschijnen voor <paramref name="aDate"/>: de dag zelf, of de maandag.</summary>
		public static DateTime Snap(PlannerView aView, DateTime aDate)
		{
			// Week and month start on the Monday of the week that holds the date. Day and
			// scheduler keep the date itself, with the time of day dropped.
			switch (aView)
			{
				case PlannerView.Week:
				case PlannerView.Month:
					return FirstDateOfWeek(aDate.Date);
				default:
					return aDate.Date;
			}
		}

		/// <summary>
		/// With Sunday as 0, a Sunday gives (0 - 1 + 7) % 7 = 6 and moves back six days; a
		/// Wednesday gives 2; a Monday gives 0 and stays put.
		/// </summary>
		public static DateTime FirstDateOfWeek(DateTime aDay)
		{
			// De eerste dag van de week: altijd maandag.
			return aDay.AddDays(-(((int)aDay.DayOfWeek - 1 + 7) % 7));
		}

		/// <summary>Blader een dag of een week verder, naarmate de weergave een dag of een week toont.</summary>
		public void Navigate(int aDirection)
		{
			// Week and month views both step seven days, so a month view moves by one week per
			// step.
			int lStep = this.View == PlannerView.Day || this.View == PlannerView.Scheduler ? 1 : 7;
			this.FirstDate = this.FirstDate.AddDays(aDirection * lStep);
		}

		/// <summary>Springt naar deze datum.</summary>
		public void GoTo(DateTime aDate)
		{
			this.FirstDate = Snap(this.View, aDate);
		}

		// ---- laden -------------------------------------------------------------------------

		/// <summary>
		/// Haalt de kolommen (indien nodig) en de blokken van de zichtbare periode op de
		/// achtergrond op. Geeft <c>False</c> terug als er geen agenda is of als er
		/// ondertussen een nieuwere lading gestart is.
		/// </summary>
		public async Task<bool> LoadAsync()
		{
			// The group, view and date range are read here on the calling thread before the await,
			// so later navigation cannot change what this load asks for.
			var lGroup = this.Group;
			if (lGroup == null) { return false; }

			int lGen = ++this._generation;
			var lView = this.View;
			var lFrom = this.FirstDate;
			// lTo is exclusive: one day past the last visible day.
			var lTo = this.FirstDate.AddDays(this.VisibleDays);
			// Columns are only built when the list is empty, which is the case after ShowGroup or
			// ForgetResources.
			bool lNeedResources = this.Resources.Count == 0;

			this.IsBusy = true;
			try
			{
				// BuildResources, the feed load and the user's clock all run on a worker thread.
				// The tuple carries their results back so they can be applied after the await.
				var lResult = await Task.Run(() =>
				{
					var lResources = lNeedResources ? this.BuildResources(lGroup) : null;

					var lData = this._feed.Load(lGroup, lFrom, lTo, lView == PlannerView.Month);
					return Tuple.Create(lResources, lData, this._user.Now);
				});
				// A newer LoadAsync has raised the generation, so this result is dropped and the
				// newer load decides the view.
				if (lGen != this._generation) { return false; }      // er is ondertussen opnieuw geladen

				if (lResult.Item1 != null) { this.Resources = lResult.Item1; }

				this.Apply(lResult.Item2, lFrom, lTo);
				this.LoadedAt = lResult.Item3;
				return true;
			}
			finally
			{
				// Only the newest load clears IsBusy; an older load finishing early must not hide
				// the busy state of the one still running.
				if (lGen == this._generation) { this.IsBusy = false; }
			}
		}

		/// <summary>
		/// De kolommen: instructeurs of ruimtes, met hun onthouden zichtbaarheid.
		/// Is er geen enkele kolom zichtbaar, dan verschijnt de eerste.
		/// </summary>
		private List<PlannerResource> BuildResources(CalendarGroup aGroup)
		{
			// Runs on the background thread started by LoadAsync.
			var lResult = new List<PlannerResource>();

			if (aGroup.EmployeeView)
			{
				foreach (Employee lEmployee in aGroup.Employees)
				{
					var lResource = new PlannerResource { EmployeeId = lEmployee.EmployeeId, Text = lEmployee.FullName };
					try
					{
						// An avatar takes precedence over a colour dot. A failure while decoding
						// or reading the colour leaves the column without either.
						if (lEmployee.HasImage)
						{
							lResource.Chip = Decode(lEmployee.ImageRaw);
						}
						else if (lEmployee.ColorId != 0)
						{
							lResource.Dot = Color.FromRgb(lEmployee.Color.R, lEmployee.Color.G, lEmployee.Color.B);
						}
					}
					catch { }
					// If the stored visibility cannot be read, the exception is swallowed and the
					// column keeps PlannerResource's default Visible value.
					try { lResource.Visible = aGroup.CalendarEmployees.GetVisible(lEmployee.EmployeeId); }
					catch { }
					lResult.Add(lResource);
				}
			}
			else
			{
				foreach (Room lRoom in aGroup.Rooms)
				{
					var lResource = new PlannerResource { RoomId = lRoom.Id, Text = (lRoom.Description ?? string.Empty).Trim() };
					try { lResource.Visible = aGroup.CalendarRooms.GetVisible(lRoom.Id); }
					catch { }
					lResult.Add(lResource);
				}
			}

			// Keeps at least one column on screen: when every column is hidden, the first one is
			// shown again. An empty list stays empty.
			if (lResult.Count > 0 && lResult.All(r => !r.Visible))
			{
				lResult[0].Visible = true;
			}

			return lResult;
		}

		/// <summary>Het avatartje op kleine breedte gedecodeerd.</summary>
		internal static ImageSource Decode(byte[] aBytes)
		{
			// A null or empty byte array gives no image instead of an exception.
			if (aBytes == null || aBytes.Length == 0) { return null; }
			var lImage = new BitmapImage();
			using (var lStream = new MemoryStream(aBytes))
			{
				lImage.BeginInit();
				// OnLoad caching reads the whole stream during EndInit, which is why the stream
				// can be disposed right after it. DecodePixelWidth 40 decodes only a small
				// thumbnail.
				lImage.CacheOption = BitmapCacheOption.OnLoad;
				lImage.DecodePixelWidth = 40;
				lImage.StreamSource = lStream;
				lImage.EndInit();
			}
			// Freezing is needed because the image is created on the worker thread and later used
			// by the UI thread.
			lImage.Freeze();
			return lImage;
		}

		private void Apply(PlannerFeed aData, DateTime aFrom, DateTime aTo)
		{
			// BuildBlock is called once per feed item, and null results are filtered out.
			var lBlocks = aData.Items.Select(this.BuildBlock).Where(b => b != null).ToList();

			this.Blocks = lBlocks;
			// Shift bands are turned on when the feed has any shift, or an absence list, even an
			// empty one.
			this.UseShiftBands = aData.Shifts.Count > 0 || aData.Absences != null;

			List<PlannerShiftBand> lShiftBands;
			List<PlannerCaption> lCaptions;
			BuildRoster(aData, this.Resources, this._user, aFrom, aTo, out lShiftBands, out lCaptions);
			this.Shifts   = lShiftBands;
			this.Captions = lCaptions;

			// Runs last because it reads the Blocks and Resources just assigned.
			SetBusyLights(aFrom);
		}

		/// <summary>
		/// Per instructeur: wanneer hij dienst heeft, de notities bij zijn diensten en
		/// de dagen waarop hij afwezig is.
		/// </summary>
		internal static void BuildRoster(PlannerFeed aData, List<PlannerResource> aResources, ConnectedUser aUser, DateTime aFrom, DateTime aTo,
			out List<PlannerShiftBand> aShifts, out List<PlannerCaption> aCaptions)
		{
			// Columns are matched by employee id, so in a room view, where columns have no
			// employee ids, shifts rarely find a column.
			var lShifts = new List<PlannerShiftBand>();
			var lCaptions = new List<PlannerCaption>();

			foreach (PlannerFeedShift lShift in aData.Shifts)
			{
				int lResource = aResources.FindIndex(r => r.EmployeeId == lShift.EmployeeId);
				// Shifts of employees without a column in this group are skipped.
				if (lResource < 0) { continue; }

				if (lShift.IsWorking)
				{
					Color? lColor = null;
					try
					{
						Employee lEmployee = aUser.Employees.FindById(lShift.EmployeeId);
						if (lEmployee != null && lEmployee.ColorId != 0)
						{
							lColor = Color.FromRgb(lEmployee.Color.R, lEmployee.Color.G, lEmployee.Color.B);
						}
					}
					catch { }

					// A working shift becomes a band on its column, coloured with the employee's
					// own colour when one is set; otherwise Color stays null.
					lShifts.Add(new PlannerShiftBand { Resource = lResource, Start = lShift.Start, Stop = lShift.Stop, Color = lColor });
				}

				// A note produces a caption at the shift's start, whether or not the shift is a
				// working one.
				if (lShift.Note.Length > 0)
				{
					lCaptions.Add(new PlannerCaption { Resource = lResource, At = lShift.Start, Text = lShift.Note });
				}
			}

			// Wie afwezig is, krijgt per dag een opschrift op zijn kolom.
			if (aData.Absences != null)
			{
				// Walks each day from aFrom up to aTo, with aTo excluded, and each visible
				// employee column. Only the first matching absence per day and column is shown.
				for (DateTime lDay = aFrom.Date; lDay < aTo.Date; lDay = lDay.AddDays(1))
				{
					for (int lResource = 0; lResource < aResources.Count; lResource++)
					{
						var lRes = aResources[lResource];
						if (lRes.EmployeeId == 0 || !lRes.Visible) { continue; }

						// The loop variable is copied so the lambda captures this day's value.
						DateTime lDayCopy = lDay;
						EmployeeAbsence lAbsence = aData.Absences.FirstOrDefault(a =>
							a.EmployeeId == lRes.EmployeeId && a.Covers(lDayCopy));
						if (lAbsence == null) { continue; }

						lCaptions.Add(new PlannerCaption { Resource = lResource, At = lDay, Text = AbsenceCaption(lAbsence),
							IsAbsence = true, Sick = lAbsence.AbsenceType == EmployeeAbsence.AbsenceTypeType.Sick });
					}
				}
			}

			aShifts = lShifts;
			aCaptions = lCaptions;
		}

		/// <summary>"Ziekte" of "Verlof", plus "(voormiddag)" of "(namiddag)", plus "?" bij een aanvraag.</summary>
		internal static string AbsenceCaption(EmployeeAbsence aAbsence)
		{
			// For example, a pending sick leave for the morning reads "Ziekte (voormiddag) ?" with
			// the default texts. T.Or supplies the Dutch fallback when the key has no translation.
			string lText = aAbsence.AbsenceType == EmployeeAbsence.AbsenceTypeType.Sick
				? T.Or("lblTasksSickness", "Ziekte") : T.Or("lblTasksLeave", "Verlof");
			if (aAbsence.Part == EmployeeAbsence.AbsencePartType.Morning)
				lText += " (" + T.Or("lblTasksMorning", "voormiddag").ToLowerInvariant() + ")";
			else if (aAbsence.Part == EmployeeAbsence.AbsencePartType.Afternoon)
				lText += " (" + T.Or("lblTasksAfternoon", "namiddag").ToLowerInvariant() + ")";
			if (aAbsence.Status == EmployeeAbsence.AbsenceStatusType.Pending)
				lText += " ?";
			return lText;
		}

		/// <summary>
		/// Markeert de kolommen waarop op dit moment een les bezig is, gezocht in de
		/// geladen blokken.
		/// </summary>
		private void SetBusyLights(DateTime aFrom)
		{
			// Every busy flag is cleared first, so a column that no longer has a running lesson
			// goes dark.
			foreach (PlannerResource lResource in this.Resources) { lResource.Busy = false; }

			// In the scheduler view the check always runs. Other views skip it when the current
			// time falls outside the loaded range.
			DateTime lNow  = DateTime.Now;
			if (this.View != PlannerView.Scheduler &&
				!(lNow >= aFrom && lNow <= aFrom.AddDays(this.VisibleDays))) { return; }

			foreach (PlannerBlock lBlock in this.Blocks)
			{
				if (lBlock.Feed.Kind != PlannerFeedKind.Activity || lBlock.Feed.Cancelled) { continue; }
				if (lBlock.Start > lNow || lBlock.End <= lNow) { continue; }

				// Blocks drawn in CreditColor or DarkGray text are skipped; BuildBlock uses these
				// for credit and cost texts and for empty or cancelled lessons.
				if (lBlock.Fore == CreditColor || lBlock.Fore == System.Windows.Media.Colors.DarkGray) { continue; }

				// Guards against an index outside the current column list.
				if (lBlock.Resource < 0 || lBlock.Resource >= this.Resources.Count) { continue; }

				this.Resources[lBlock.Resource].Busy = true;
			}
		}

		// ---- de blokken --------------------------------------------------------------------

		/// <summary>
		/// Welke kolom dit blok heeft: die van de instructeur of die van de ruimte.
		/// </summary>
		private int ResourceOf(PlannerFeedItem f)
		{
			// Mirror items follow the employee-or-room setting of their source group. Every kind
			// except Activity is placed by employee. An Activity item follows this group's own
			// setting.
			int lFound = (f.Kind == PlannerFeedKind.Mirror ? f.SourceEmployeeView : f.Kind != PlannerFeedKind.Activity || this.EmployeeView)
				? (f.EmployeeId.HasValue ? this.Resources.FindIndex(r => r.EmployeeId == f.EmployeeId.Value) : -1)
				: this.Resources.FindIndex(r => r.RoomId == f.RoomId);

			// An item whose employee or room has no column falls into column 0 instead of being
			// left out.
			return Math.Max(0, lFound);
		}

		private PlannerBlock BuildBlock(PlannerFeedItem f)
		{
			// Only the parameter value "0" turns off the private marker; any other value,
			// including a missing parameter, turns it on.
			return BuildBlock(f, this.ResourceOf(f), this.Group, this.View == PlannerView.Month, this.EmployeeView,
				this.Param("planner_show_private_special") != "0", this.AllowUpdate, this._user);
		}

		/// <summary>
		/// De opmaak van een blok: kleuren, teksten en pictogrammen.
		/// </summary>
		internal static PlannerBlock BuildBlock(PlannerFeedItem aFeedItem, int aResource, CalendarGroup aGroup, bool aMonthly,
			bool aEmployeeView, bool aPrivateSpecial, bool aMovable, ConnectedUser aUser)
		{
			// All-day means the item starts exactly at midnight and lasts at least 24 hours.
			var lResult = new PlannerBlock { Feed = aFeedItem, Start = aFeedItem.Start, End = aFeedItem.End, Text = aFeedItem.Description, Resource = aResource };
			lResult.AllDay = aFeedItem.Start <= aFeedItem.Start.Date && aFeedItem.End >= aFeedItem.Start.AddDays(1);

			switch (aFeedItem.Kind)
			{
				// Mirror and sales kinds get their styling here and return early; every other kind
				// falls through and is styled as a lesson below.
				case PlannerFeedKind.Mirror:
					lResult.Back = MirrorColor;
					lResult.BottomText = aFeedItem.SourceGroupName;
					lResult.Movable = aMovable;
					return lResult;

				case PlannerFeedKind.SaleStep:
					lResult.Movable = aMovable;
					lResult.BottomText = aFeedItem.LeadName;
					// An overdue sale step with no colour of its own gets a red background; its
					// black text then becomes white through ReadableOn.
					lResult.Back = aFeedItem.Color != 0 ? FromArgb(aFeedItem.Color)
						: aFeedItem.Overdue ? System.Windows.Media.Colors.Red : System.Windows.Media.Colors.LightGreen;
					lResult.Fore = ReadableOn(lResult.Back, System.Windows.Media.Colors.Black);
					return lResult;

				case PlannerFeedKind.SalesCalendarItem:
				case PlannerFeedKind.SalesMirror:
					lResult.Movable = aMovable;
					lResult.BottomText = aFeedItem.LeadName.Length > 0 ? aFeedItem.LeadName : aFeedItem.Note;
					lResult.Back = aFeedItem.Color != 0 ? FromArgb(aFeedItem.Color)
						: aFeedItem.Kind == PlannerFeedKind.SalesMirror ? MirrorColor : AppColor;
					lResult.Fore = ReadableOn(lResult.Back, System.Windows.Media.Colors.Black);
					return lResult;
			}

			// ---- les --------------------------------------------------------------------------
			bool lMonthly = aMonthly;
			int  lBooked  = aFeedItem.Booked;
			int  lMax     = aFeedItem.MaxItems;

			Color lBack = Colors.White;
			Color? lBusy = null;
			Color lFore = Colors.Black;

			// The state chooses the icon in IconOf: -1 none, 0 cancelled, 1 full, 4, 5 or 6 for
			// all, some or no members present.
			int    lState = -1;
			string lRight = string.Empty, lBottom = string.Empty;

			if (!lMonthly)
			{
				// In the month view the background stays white unless a colour below replaces it.
				lBack = (lBooked == 0) ? AppColorEmpty : AppColor;
			}
			if (aPrivateSpecial) { lResult.Private = aFeedItem.Private; }

			int lProgress = 0;
			// Booked 3 of 4 gives 75. Overbooking gives 100. With a maximum of 0, any booking
			// counts as overbooked and also gives 100.
			if (lBooked > 0 && lBooked <= lMax) lProgress = (lMax == 0) ? 0 : (int)Math.Round((double)lBooked / lMax * 100.0);
			else if (lBooked > lMax) lProgress = 100;
			lResult.Progress = lProgress;

			bool lSingle = aFeedItem.Start.Date == aFeedItem.End.Date;

			if (aFeedItem.Cancelled)
			{
				lBack = Colors.LightGray;
				lFore = Colors.DarkGray;
				if (lSingle) { lState = 0; }       // cancelled
			}
			else
			{
				if (aFeedItem.Color != 0)
				{
					// The item's own colour fills the whole block in the month view or in
					// full-colour mode; otherwise it only becomes the busy stripe.
					if (lMonthly || aGroup.FullColorMode) lBack = FromArgb(aFeedItem.Color);
					else lBusy = FromArgb(aFeedItem.Color);
				}

				// No free seat left. The full icon and its count are shown only for a single-day
				// item with more than one seat.
				if (lMax - lBooked < 1)
				{
					if (lSingle && lMax > 1)
					{
						lState = 1;            // full
						if (aGroup.ShowCountReservations) lRight = string.Format("{0}/{1}", lBooked, lMax);
						else if (aGroup.ShowMaxAvailable) lRight = string.Format("{0}/{1}", lMax - lBooked, lMax);
					}
				}
				else
				{
					// With 3 of 4 booked, ShowCountReservations shows "3/4" and ShowMaxAvailable
					// shows "1/4". When both are set, the count of reservations wins.
					if (aGroup.ShowCountReservations) lRight = string.Format("{0}/{1}", lBooked, lMax);
					else if (aGroup.ShowMaxAvailable) lRight = string.Format("{0}/{1}", lMax - lBooked, lMax);
				}

				// Het aantal op de wachtlijst naast de bezetting
				if (aGroup.WaitingListMember && (aGroup.ShowCountReservations || aGroup.ShowMaxAvailable))
				{
					// Two people waiting add " +2R" to the count.
					if (aFeedItem.WaitingCount > 0) lRight += string.Format(" +{0}R", aFeedItem.WaitingCount);
				}

				bool lAllEqual = true, lSomeEqual = false, lMember = false;

				if (lBooked > 0)
				{
					// Each member's name goes on its own line of the bottom text and also feeds
					// the presence flags.
					foreach (PlannerFeedMember lMember2 in aFeedItem.Members)
					{
						lMember = true;
						lBottom += lMember2.Name + "\r\n";

						if (lMember2.Present) { lSomeEqual = true; }
						else { lAllEqual = false; if (lState != 1) lState = -1; }
					}
				}

				// Vandaag of vroeger: de aanwezigheid van de deelnemers
				if (aFeedItem.Start.Date <= DateTime.Today && lMember)
				{
					// Only for items that start today or earlier and have at least one member
					// listed: all present gives 4, some gives 5, none gives 6. This overrides a
					// full state set earlier.
					lState = lAllEqual ? 4 : lSomeEqual ? 5 : 6;
				}

				if (!aEmployeeView)
				{
					if (aFeedItem.EmployeeName.Length > 0) lBottom += "#" + aFeedItem.EmployeeName;
				}
				else
				{
					if (aFeedItem.RoomName.Length > 0) lBottom += aFeedItem.RoomName;
				}
			}

			// A block with no member or person text falls back to the item's note.
			if (string.IsNullOrEmpty(lBottom)) lBottom = aFeedItem.Note;

			if (aGroup.OnlyNote)
			{
				lFore = Colors.Black;
			}
			else if (lProgress > 0 && (lProgress < 100 || lMax == 1))
			{
				lFore = Colors.Black;

				if (aFeedItem.Color != 0) { }
				else if (lMonthly || aGroup.FullColorMode) { lBack = AppColor; }
				else { lBusy = AppColor; }
			}
			else if (lProgress >= 100)
			{
				// A full or overbooked lesson gets red text.
				lFore = Colors.Red;
			}
			else
			{
				// An empty lesson gets dark grey text and, without its own colour, the pale empty
				// background.
				lFore = Colors.DarkGray;
				if (aFeedItem.Color == 0) lBack = AppColorEmpty;
			}

			// Checked after the background is final, so the text colour is only corrected against
			// the colour actually drawn.
			lFore = ReadableOn(lBack, lFore);

			if (aFeedItem.Cost.HasValue && aFeedItem.Cost.Value > 0m && string.IsNullOrEmpty(lBottom))
			{
				// A cost is shown only when no other bottom text exists; trailing zero cents are
				// stripped from the formatted amount.
				lBottom = aUser.RoundMoneyCurrency(aFeedItem.Cost.Value).Replace(".00", "").Replace(", 00", "");
				lFore = CreditColor;
			}
			else if (aFeedItem.SetId.Length > 0
				&& string.IsNullOrEmpty(lBottom)
				&& aFeedItem.CreditsUsed.Length > 0
				&& aFeedItem.CreditsUsed != "0")
			{
				lBottom = aFeedItem.CreditsUsed;
				lFore = CreditColor;
			}

			if (aGroup.ShowMemberAboveDescription && !lMonthly)
			{
				// This mode replaces the occupancy text with NoApText and appends the note under
				// the members when the note differs from them.
				lRight = PlannerBlock.NoApText;
				if (lBottom.Length == 0 && aFeedItem.Note.Length > 0) lBottom = aFeedItem.Note;
				else if (aFeedItem.Note.Length > 0 && lBottom.Trim() != aFeedItem.Note.Trim()) lBottom = lBottom.Trim() + "\r\n" + aFeedItem.Note;
			}

			lResult.Back = lBack;
			lResult.Busy = lBusy;
			lResult.Fore = lFore;
			lResult.RightText = lRight;
			lResult.BottomText = lBottom;

			var lIcon = IconOf(lState);
			if (lIcon != null) { lResult.Icons.Add(lIcon); }

			// The double-booking icon and tooltip are added only when that icon was loaded and the
			// lesson is not cancelled.
			if (aFeedItem.DoubleCoach && !aFeedItem.Cancelled && PlannerIcons.DoubleCoach != null)
			{
				lResult.Icons.Add(PlannerIcons.DoubleCoach);
				lResult.ToolTip = T.Or("lblNsetCoachDouble", "Coach staat op dit uur dubbel ingepland");
			}

			lResult.Movable = aMovable;

			return lResult;
		}

		private static ImageSource IconOf(int aIndex)
		{
			switch (aIndex)
			{
				case 0: return PlannerIcons.Cancelled;     // cancelled
				case 1: return PlannerIcons.Full;          // full
				case 4: return PlannerIcons.PresentAll;    // presented
				case 5: return PlannerIcons.PresentSome;   // presented some
				case 6: return PlannerIcons.PresentNone;   // presented none
				default: return null;
			}
		}
		/// <summary>Een ARGB-getal uit de database, naar een WPF-kleur. Alpha wordt genegeerd.</summary>
		internal static Color FromArgb(int aArgb)
		{
			// The database value is read by System.Drawing as packed ARGB; only its red, green and
			// blue bytes are kept.
			var lColor = System.Drawing.Color.FromArgb(aArgb);
			return Color.FromRgb(lColor.R, lColor.G, lColor.B);
		}

		/// <summary>Past de tekstkleur aan zodat ze leesbaar blijft op een donkere achtergrond.</summary>
		internal static Color ReadableOn(Color aBack, Color aIntended)
		{
			// Weighted brightness from 0 to 255. LightSteelBlue (176, 196, 222) scores about 193
			// and keeps the intended colour, while pure red scores about 76 and switches black
			// text to white.
			double lLightness = 0.299 * aBack.R + 0.587 * aBack.G + 0.114 * aBack.B;
			if (lLightness >= 140) return aIntended;

			// Only black, dark grey and red are lightened; any other intended colour is kept even
			// on a dark background.
			if (aIntended == Colors.Black) return Colors.White;
			if (aIntended == Colors.DarkGray) return Colors.LightGray;
			if (aIntended == Colors.Red) return Color.FromRgb(0xFF, 0x6E, 0x6E);
			return aIntended;
		}

		public string Param(string aName)
		{
			// Looks the parameter up for the current club, or club 0 when there is none. A null
			// result or an exception gives an empty string.
			try { return this._user.GetParameterValue(aName, this._user.CurrentClub == null ? 0 : this._user.CurrentClub.Id) ?? string.Empty; }
			catch { return string.Empty; }
		}

		private static readonly Color AppColor = Colors.Lavender;
		private static readonly Color AppColorEmpty = Colors.GhostWhite;
		private static readonly Color CreditColor = Colors.LightGray;
		private static readonly Color MirrorColor = Colors.LightSteelBlue;

		/// <summary>Kolom in beeld of uit, en die keuze onthouden bij de agenda.</summary>
		public void SetResourceVisible(int aIndex, bool aVisible)
		{
			// aIndex must be a valid column index. The on-screen flag is changed before storing,
			// so it stands even when storing fails.
			var lResource = this.Resources[aIndex];
			lResource.Visible = aVisible;

			try
			{
				// Stores the choice with the group's employee or room list, matching how
				// BuildResources read it.
				if (this.EmployeeView)
				{
					this.Group.CalendarEmployees.SetVisible(lResource.EmployeeId, aVisible);
				}
				else
				{
					this.Group.CalendarRooms.SetVisible(lResource.RoomId, aVisible);
				}
			}
			catch (Exception lEx) { DebugLog.Warn("planner: kolom bewaren: " + lEx.Message, "Planner"); }
		}

		/// <summary>
		/// Clearing the columns makes the next LoadAsync build them again from the group.
		/// </summary>
		public void ForgetResources() { this.Resources = new List<PlannerResource>(); }
	}
}
