/*
 * Reads a club's lead reports for the chosen period and turns them into cards, bar lists and chart
 * series that a WPF view binds to. LoadAsync passes each report in turn to Part. Part runs a
 * reader method on the thread pool; the reader parses the report into local lists and returns an
 * Action, and Part invokes that Action after the await to publish the lists into the observable
 * collections and properties. A generation counter, shared by LoadAsync and Part, discards the
 * results and errors of a load that a newer one has overtaken. Chart series are plain lists, so
 * the view learns about them through ChartsChanged.
 */
using Drabezo.TorveNo.BusinessLayer;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using JArray = Newtonsoft.Json.Linq.JArray;
using JToken = Newtonsoft.Json.Linq.JToken;
using System.Threading.Tasks;

namespace TorveNo
{
	/// <summary>
	/// Sales dashboard: lead conversion funnel, new leads trend, where the leads come from, how
	/// they are served, how long conversion takes, who converts and follow-through on
	/// appointments. The figures are read for the period chosen in <see cref="Period"/>.
	/// </summary>
	public class LeadsDashboardViewModel : ObservableObject
	{
		private readonly ConnectedUser _user;
		private LeadsPeriod _period;
		/// <summary>
		/// Counts the parts in flight rather than acting as a flag: Part raises it before reading
		/// and lowers it in its finally, so IsBusy stays true while any part of any overlapping
		/// load is running.
		/// </summary>
		private int _busy;
		private string _error;
		private string _updated;
		/// <summary>
		/// The "-" placeholders stay on the cards until the funnel part succeeds, and they remain
		/// if that part fails.
		/// </summary>
		private string _newLeads = "-";
		private string _newLeadsSub;
		private string _booked = "-";
		private string _bookedSub;
		private string _conversion = "-";
		private string _conversionSub;
		private string _convTime = "-";
		private string _convTimeSub;
		private string _followSub;
		/// <summary>
		/// Each LoadAsync increments this; Part compares the value it captured so that a slower,
		/// older load cannot overwrite newer figures or report its errors.
		/// </summary>
		private int _generation;

		public ObservableCollection<LeadFunnelStage> Funnel
		{
			get;
		} = new ObservableCollection<LeadFunnelStage>();

		public ObservableCollection<DashboardBar> Sources
		{
			get;
		} = new ObservableCollection<DashboardBar>();

		public ObservableCollection<DashboardBar> Types
		{
			get;
		} = new ObservableCollection<DashboardBar>();

		public ObservableCollection<LeadOutcomeRow> Outcomes
		{
			get;
		} = new ObservableCollection<LeadOutcomeRow>();

		public ObservableCollection<DashboardBar> Salespeople
		{
			get;
		} = new ObservableCollection<DashboardBar>();

		public ObservableCollection<DashboardBar> FollowThrough
		{
			get;
		} = new ObservableCollection<DashboardBar>();

		/// <summary>
		/// Chart series are replaced as whole lists through auto-properties that raise no
		/// PropertyChanged; the view picks them up only through ChartsChanged.
		/// </summary>
		public List<string> NewLeadsLabels
		{
			get;
			private set;
		} = new List<string>();

		public List<double> NewLeadsValues
		{
			get;
			private set;
		} = new List<double>();

		public List<string> FirstActionLabels
		{
			get;
			private set;
		} = new List<string>();

		public List<double> FirstActionValues
		{
			get;
			private set;
		} = new List<double>();

		/// <summary>(label, leads, share %) for the charts; the bars carry the same numbers
		///  formatted for display.</summary>
		public List<(string Label, int Total, double Value)> SourceData
		{
			get;
			private set;
		} = new List<(string, int, double)>();

		public List<(string Label, int Total, double Value)> TypeData
		{
			get;
			private set;
		} = new List<(string, int, double)>();

		/// <summary>
		/// Rate is the percentage as the report delivers it (0 to 100), and the names already carry
		/// the translated label for unassigned leads.
		/// </summary>
		public List<(string Name, int Leads, int Conversions, double Rate)> SalespeopleData
		{
			get;
			private set;
		} = new List<(string, int, int, double)>();

		/// <summary>
		/// Count out of Total: for the held row, Total is the number of planned appointments; for
		/// both rebook rows, it is the number of held appointments.
		/// </summary>
		public List<(string Label, int Count, int Total, double Rate)> FollowThroughData
		{
			get;
			private set;
		} = new List<(string, int, int, double)>();

		public List<LeadsPeriod> Periods
		{
			get;
		}

		public LeadsPeriod Period
		{
			get
			{
				return _period;
			}
			set
			{
				// Null is ignored. A load starts only when Set reports a change, and it starts
				// without being awaited, so the setter returns before any report is read.
				if (value != null && Set(ref _period, value))
				{
					LoadAsync();
				}
			}
		}

		public string PeriodName
		{
			get
			{
				// _period is never null here: the constructor assigns it and the setter rejects
				// null.
				return _period.Text;
			}
		}

		public DateTime PeriodFrom
		{
			get;
			private set;
		}

		public DateTime PeriodTo
		{
			get;
			private set;
		}

		public bool IsBusy
		{
			get
			{
				return _busy > 0;
			}
		}

		/// <summary>
		/// Set after the first load that finishes as the current generation, and never cleared; it
		/// raises no change notification.
		/// </summary>
		public bool IsLoaded
		{
			get;
			private set;
		}

		public string Error
		{
			get
			{
				return _error;
			}
			private set
			{
				Set(ref _error, value);
			}
		}

		public string UpdatedText
		{
			get
			{
				return _updated;
			}
			private set
			{
				Set(ref _updated, value);
			}
		}

		public string NewLeads
		{
			get
			{
				return _newLeads;
			}
			private set
			{
				Set(ref _newLeads, value);
			}
		}

		public string NewLeadsSub
		{
			get
			{
				return _newLeadsSub;
			}
			private set
			{
				Set(ref _newLeadsSub, value);
			}
		}

		public string Booked
		{
			get
			{
				return _booked;
			}
			private set
			{
				Set(ref _booked, value);
			}
		}

		public string BookedSub
		{
			get
			{
				return _bookedSub;
			}
			private set
			{
				Set(ref _bookedSub, value);
			}
		}

		public string Conversion
		{
			get
			{
				return _conversion;
			}
			private set
			{
				Set(ref _conversion, value);
			}
		}

		public string ConversionSub
		{
			get
			{
				return _conversionSub;
			}
			private set
			{
				Set(ref _conversionSub, value);
			}
		}

		public string ConversionTime
		{
			get
			{
				return _convTime;
			}
			private set
			{
				Set(ref _convTime, value);
			}
		}

		public string ConversionTimeSub
		{
			get
			{
				return _convTimeSub;
			}
			private set
			{
				Set(ref _convTimeSub, value);
			}
		}

		public string FollowThroughSub
		{
			get
			{
				return _followSub;
			}
			private set
			{
				Set(ref _followSub, value);
			}
		}

		/// <summary>Raised after the charts are rebuilt, so the view hands the new arrays to
		///  the chart controls.</summary>
		public event Action ChartsChanged;

		public LeadsDashboardViewModel(ConnectedUser aUser)
		{
			_user = aUser;
			// MonthsBack counts the months before the current one, so "3m" with 2 covers the
			// current month plus the two before it.
			this.Periods = new List<LeadsPeriod> {
				new LeadsPeriod {
					Key = "month",
					Text = T.Or("lblthismonth", "Deze maand"),
					MonthsBack = 0
				},
				new LeadsPeriod {
					Key = "3m",
					Text = String.Format(ClubUtilities.ResolvePlural(T.Or("lbllastmonths", "Laatste {0} maanden"), 3), 3),
					MonthsBack = 2
				},
				new LeadsPeriod {
					Key = "12m",
					Text = String.Format(ClubUtilities.ResolvePlural(T.Or("lbllastmonths", "Laatste {0} maanden"), 12), 12),
					MonthsBack = 11
				}
			};
			// The default goes straight into the field, so the constructor starts no load; the
			// owner has to call LoadAsync itself.
			_period = Periods[1];
		}

		private DateTime Today
		{
			get
			{
				try
				{
					// The user's own date comes first; if reading it throws for any reason, the
					// machine's local date is used instead.
					return _user.Today;
				}
				catch
				{
					return DateTime.Today;
				}
			}
		}

		/// <summary>The shown period, open-ended on its right so nothing created today drops
		///  out of it.</summary>
		private (DateTime From, DateTime To) Window()
		{
			// With "3m" on the 17th of a month, From is the first of the month two months back and
			// To is the 18th of this month, which is exclusive.
			DateTime lStart = new DateTime(Today.Year, Today.Month, 1);
			return (lStart.AddMonths(-_period.MonthsBack), Today.AddDays(1));
		}

		private string PeriodText
		{
			get
			{
				return _period.Text.ToLower(CultureInfo.CurrentCulture);
			}
		}

		/// <summary>
		/// The reports are read on the thread pool. A failing card says so; the rest of the
		/// dashboard stands.
		/// </summary>
		public async Task LoadAsync()
		{
			// Captured before any await, so each Part call below can tell whether this load is
			// still the latest.
			int lGen = ++_generation;
			Error = null;

			(DateTime lFrom, DateTime lTo) = Window();

			//	The trend charts cover the last twelve months
			DateTime lStart = new DateTime(Today.Year, Today.Month, 1);
			// The trend charts cover twelve whole months whatever Period says: from the first of
			// the month eleven months back up to the first of next month, which is exclusive.
			DateTime lYearFrom = lStart.AddMonths(-11);
			DateTime lYearTo = lStart.AddMonths(1);

			Club lClub = _user.CurrentClub;
			// Without a club, nothing is read: the error is already cleared, but IsLoaded and the
			// timestamp stay as they were.
			if (lClub == null)
			{
				return;
			}

			PeriodFrom = lFrom;
			// PeriodTo is the inclusive last day, which is Window's exclusive end minus one day,
			// so it is today.
			PeriodTo = lTo.AddDays(-1);

			//	The reports are read one after the other
			await Part(lGen, () => Funnel_(lClub, lFrom, lTo), "funnel");
			await Part(lGen, () => ConversionTime_(lClub, lFrom, lTo), "conversietijd");
			await Part(lGen, () => NewLeadsLine(lClub, lYearFrom, lYearTo), "nieuwe leads");
			await Part(lGen, () => SourcesAndTypes(lClub, lFrom, lTo), "bronnen");
			await Part(lGen, () => Outcome(lClub, lFrom, lTo), "resultaat per bron");
			await Part(lGen, () => ConversionRate(lClub, lFrom, lTo), "conversie");
			await Part(lGen, () => FollowThrough_(lClub, lFrom, lTo), "opvolging afspraken");
			await Part(lGen, () => FirstAction(lYearFrom, lYearTo), "eerste actie");

			// A load that a newer one has overtaken does not stamp the time.
			if (lGen != _generation)
			{
				return;
			}
			IsLoaded = true;
			// The clock time comes from the machine's DateTime.Now, not from the user's date used
			// for the windows.
			UpdatedText = "  ·  " + T.Or("lblUpdatedAt", "bijgewerkt") + " " + DateTime.Now.ToString("HH:mm");
		}

		/// <summary>
		/// aRead runs on the thread pool, so it should only read and compute. Everything bound to
		/// the view happens in the Action it returns, which runs here after the await, and only if
		/// aGen is still current.
		/// </summary>
		private async Task Part(int aGen, Func<Action> aRead, string aWhat)
		{
			_busy++;
			OnPropertyChanged(nameof(IsBusy));
			try
			{
				Action lApply = await Task.Run(aRead);
				if (aGen == _generation)
				{
					lApply();
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("leadsdashboard: " + aWhat + ": " + ex, "Sales");
				// Error holds one message only: each failing part of the current load overwrites
				// the previous one.
				if (aGen == _generation)
				{
					Error = T.Or("lblCouldNotLoad", "Kon niet laden") + ": " + aWhat + " (" + ex.Message + ")";
				}
			}
			finally
			{
				_busy--;
				OnPropertyChanged(nameof(IsBusy));
			}
		}

		/// <summary>
		/// A report's payload under <paramref name="aKey"/>, <see langword="null"/> when it has none<br/>
		/// A text value is parsed as JSON, any other value is converted as it is.
		/// </summary>
		private static JToken Json(object aExpando, string aKey)
		{
			// The report is either a JObject or an IDictionary; any other object fails the cast
			// below, and Part catches that.
			object lValue = null;
			// A report that takes its Data out and puts it back as text comes back as a JObject, the
			// others as an ExpandoObject.
			if (aExpando is JObject lObject)
				lValue = lObject[aKey] is JValue lStored ? lStored.Value : lObject[aKey];
			else
				((IDictionary<string, object>)aExpando).TryGetValue(aKey, out lValue);
			// A missing key and a null value both give null, which the readers turn into an empty
			// JArray through ?.[] and ??.
			if (lValue == null)
			{
				return null;
			}
			// A string is parsed as JSON, so invalid text throws into Part; other values are
			// serialized with JToken.FromObject.
			return lValue is string lText
				? JToken.Parse(lText)
				: JToken.FromObject(lValue);
		}

		private static string Pct(double aPart, double aWhole)
		{
			// Pct(12, 48) gives "25.0%", with the current culture's decimal separator; a whole of
			// zero or less gives "-".
			return aWhole <= 0
				? "-"
				: (aPart * 100 / aWhole).ToString("0.0") + "%";
		}

		/// <summary>
		/// The funnel: the new leads, the ones with an appointment booked, the ones that attended
		/// it and the ones that bought a subscription, each measured against the new leads.
		/// </summary>
		private Action Funnel_(Club aClub, DateTime aFrom, DateTime aTo)
		{
			// Expects Data.Data to be an array of stage objects, each with a Value that sets its
			// order and a Count.
			dynamic lData = Json(aClub.GetLeadConversionFunnelData(aFrom, aTo), "Data");

			// Sorting by Value, not by array position, puts the new-leads stage first, where index
			// 0 expects it.
			IEnumerable<JToken> lOrdered = ((lData?["Data"] as JArray)
				?? new JArray())
				.OrderBy(s => (int)s["Value"]);
			List<int> lCounts = lOrdered.Select(s => (int)s["Count"]).ToList();
			// Padding to four stages with zeros keeps the lookups of lCounts[1] and lCounts[3]
			// below within range when the report has fewer stages.
			while (lCounts.Count < 4)
			{
				lCounts.Add(0);
			}

			int lNew = lCounts[0];
			string[] lNames = new string[] {
				T.Or("lblNewLeads", "Nieuwe leads"),
				T.Or("lblMeetingBooked", "Afspraak geboekt"),
				T.Or("lblMeetingAttended", "Afspraak bijgewoond"),
				T.Or("lblSubscriptionBought", "Abonnement gekocht")
			};
			// Shares are measured against the new leads and capped at 1: with 40 new and 10
			// booked, Share is 0.25 and the text "25.0%". The first stage has no percent text.
			List<LeadFunnelStage> lStages = lCounts.Select(
						(n, i) => new LeadFunnelStage {
							Label = lNames[i],
							Count = n,
							Share = lNew > 0
								? Math.Min(1, (double)n / lNew)
								: 0,
							PercentText = i == 0
								? String.Empty
								: Pct(n, lNew)
						}).ToList();

			return () =>
			{
				Funnel.Clear();
				foreach (LeadFunnelStage lStage in lStages)
				{
					Funnel.Add(lStage);
				}
				NewLeads = lNew.ToString("N0");
				NewLeadsSub = PeriodText;
				Booked = Pct(lCounts[1], lNew);
				BookedSub = String.Format(
					ClubUtilities.ResolvePlural(T.Or("lblHomeXOfYLeads", "{0} van {1} leads"), lNew),
					lCounts[1].ToString("N0"),
					lNew.ToString("N0"));
				Conversion = Pct(lCounts[3], lNew);
				ConversionSub = String.Format(
					ClubUtilities.ResolvePlural(T.Or("lblHomeXSignups", "{0} inschrijvingen"), lCounts[3]),
					lCounts[3].ToString("N0"));
			};
		}

		/// <summary>
		/// How long conversion takes, averaged over the leads that converted.<br/>
		/// The buckets <c>GetAvgLeadConversionTimeData</c> returns are averaged here, weighted
		/// with the number of leads each bucket stands for.
		/// </summary>
		private Action ConversionTime_(Club aClub, DateTime aFrom, DateTime aTo)
		{
			dynamic lData = Json(aClub.GetAvgLeadConversionTimeData(aFrom, aTo), "Data");
			// Each month bucket gives an average in days and a lead count n; buckets where n is
			// missing or zero are dropped before the weighting.
			List<(double Days, int N)> lBucket = (((lData?["months"] as JArray)
				?? new JArray()))
					.Select(m => ((double)(double)m["avgDays"], ((int?)m["n"]) ?? 0))
					.Where(m => m.Item2 > 0)
					.ToList();

			// Buckets of (10 days, 3 leads) and (20 days, 1 lead) give (30 + 20) / 4 = 12.5 days,
			// shown as "12.5" in the lblDaysShort format.
			int lN = lBucket.Sum(m => m.N);
			double? lAvg = lN <= 0
				? (double?)null
				: lBucket.Sum(m => m.Days * m.N) / lN;

			return () =>
			{
				ConversionTime = lAvg.HasValue
					? String.Format(T.Or("lblDaysShort", "{0} d"), lAvg.Value.ToString("0.0"))
					: "-";
				// With no converted leads, the subtitle falls back to the period text, and the
				// value shows "-".
				ConversionTimeSub = lN > 0
					? String.Format(
						ClubUtilities.ResolvePlural(T.Or("lblHomeOnXConverted", "op {0} omgezette leads"), lN),
						lN.ToString("N0"))
					: PeriodText;
			};
		}

		private Action NewLeadsLine(Club aClub, DateTime aFrom, DateTime aTo)
		{
			dynamic lData = Json(aClub.GetNewLeads(aFrom, aTo), "Data");
			// Expects a DT array with one label and value per month; the points keep the array's
			// order.
			JArray lMonths = lData?["DT"] as JArray ?? new JArray();
			List<(string Label, double Value)> lPoints = lMonths.Select(
				m => ((string)m["label"], (double)(double)m["value"])).ToList();

			return () =>
			{
				NewLeadsLabels = lPoints.Select(p => p.Label).ToList();
				NewLeadsValues = lPoints.Select(p => p.Value).ToList();
				// Raised after both lists are replaced, so a handler always sees labels and values
				// of the same length.
				ChartsChanged?.Invoke();
			};
		}

		/// <summary>
		/// The leads per source and per type.
		/// </summary>
		private Action SourcesAndTypes(Club aClub, DateTime aFrom, DateTime aTo)
		{
			List<(string, int, double)> lSourceData;
			List<(string, int, double)> lTypeData;
			// Both reports go through ShareBars: the bars are capped at eight, while the exact
			// data keeps every item.
			List<DashboardBar> lSources = ShareBars(aClub.GetLeadsBySource(aFrom, aTo), out lSourceData);
			List<DashboardBar> lTypes = ShareBars(aClub.GetLeadsByType(aFrom, aTo), out lTypeData);

			return () =>
			{
				SourceData = lSourceData;
				TypeData = lTypeData;
				Sources.Clear();
				foreach (DashboardBar lBar in lSources)
				{
					Sources.Add(lBar);
				}
				Types.Clear();
				foreach (DashboardBar lBar in lTypes)
				{
					Types.Add(lBar);
				}
			};
		}

		private static string Unknown(string aName)
		{
			// Blank names and the literal "Unknown" map to the same translated label, so ShareBars
			// merges them into one group.
			return String.IsNullOrWhiteSpace(aName) || aName == "Unknown"
				? T.Or("lblUnknown", "Onbekend")
				: aName;
		}

		/// <summary>
		/// How each source's leads were served: converted, still running and lost.
		/// <c>GetLeadSourceOutcomeData</c> delivers the three values as three parallel
		/// arrays, so the rows are zipped here.
		/// </summary>
		private Action Outcome(Club aClub, DateTime aFrom, DateTime aTo)
		{
			dynamic lData = Json(aClub.GetLeadSourceOutcomeData(aFrom, aTo), "Data");
			// The three value arrays run parallel to labels. The labels decide the row count: a
			// shorter value array pads with 0, and values past the last label are ignored.
			List<string> lLabels = (((lData?["labels"] as JArray) ?? new JArray()))
				.Select(x => (string)x).ToList();
			List<int> lConv = (((lData?["converted"] as JArray) ?? new JArray()))
				.Select(x => (int)x).ToList();
			List<int> lPend = (((lData?["pending"] as JArray) ?? new JArray()))
				.Select(x => (int)x).ToList();
			List<int> lLost = (((lData?["lost"] as JArray) ?? new JArray()))
				.Select(x => (int)x).ToList();

			// Only rows whose Total is above zero are kept, and at most the first eight of those
			// in report order.
			List<LeadOutcomeRow> lRows = lLabels
				.Select((l, i) => new LeadOutcomeRow {
					Label = Unknown(l),
					Converted = i < lConv.Count ? lConv[i] : 0,
					Pending = i < lPend.Count ? lPend[i] : 0,
					Lost = i < lLost.Count ? lLost[i] : 0
				})
				.Where(r => r.Total > 0)
				.Take(8)
				.ToList();

			int lMax = lRows.Count == 0 ? 0 : lRows.Max(r => r.Total);
			string lConverted = T.Or("lblConverted", "Omgezet");
			string lPending = T.Or("lblPending", "Lopend");
			string lLost2 = T.Or("lblLost", "Verloren");
			foreach (LeadOutcomeRow lRow in lRows)
			{
				// The star width is the gap to the largest row: a row with Total 30 beside a
				// largest row of 50 gets 20*, and the largest row gets 0*.
				lRow.RestWidth = new GridLength(lMax - lRow.Total, GridUnitType.Star);
				lRow.Tip = lRow.Label + " · " + lConverted + " " + lRow.Converted + " · " + lPending + " " + lRow.Pending + " · " + lLost2 + " " + lRow.Lost;
			}

			return () =>
			{
				Outcomes.Clear();
				foreach (LeadOutcomeRow lRow in lRows)
				{
					Outcomes.Add(lRow);
				}
			};
		}

		/// <summary>
		/// The sales people's conversion rate, not just how many leads landed with them.
		/// </summary>
		private Action ConversionRate(Club aClub, DateTime aFrom, DateTime aTo)
		{
			dynamic lData = Json(aClub.GetConversionRateData(aFrom, aTo), "Data");
			// Employees with no leads are dropped; the rest are ranked by lead count, not by rate,
			// and the first eight are kept.
			List<(string Name, int Leads, int Conversions, double Rate)> lRows = (
					((lData?["byEmployee"] as JArray) ?? new JArray()))
				.Select(x => (
					(string)x["Name"],
					(int)x["TotalLeads"],
					(int)x["ConvertedLeads"],
					(double)(double)x["ConversionRate"]))
				.Where(x => x.Item2 > 0)
				.OrderByDescending(x => x.Item2)
				.Take(8)
				.ToList();

			// A rate of 37.5 gives Share 0.375 and the text "37.5%"; the cap at 1 guards against
			// rates over 100.
			List<DashboardBar> lBars = lRows.Select(x => new DashboardBar {
					Label = x.Item1 == "Unassigned" ? T.Or("lblUnassigned", "Niet toegewezen") : x.Item1,
					Share = Math.Min(1, x.Item4 / 100),
					ValueText = x.Item4.ToString("0.0") + "%",
					Tip = String.Format(
						ClubUtilities.ResolvePlural(T.Or("lblHomeXOfYConverted", "{0} van {1} leads omgezet"), x.Item2),
						x.Item3,
						x.Item2)
				}).ToList();

			// Applies the same translation of "Unassigned" as the bars, so the chart data and the
			// bar labels match.
			List<(string Name, int Leads, int Conversions, double Rate)> lExact = lRows
				.Select(x => (x.Item1 == "Unassigned" ? T.Or("lblUnassigned", "Niet toegewezen") : x.Item1, x.Item2, x.Item3, x.Item4))
				.ToList();

			return () =>
			{
				Salespeople.Clear();
				foreach (DashboardBar lBar in lBars)
				{
					Salespeople.Add(lBar);
				}
				SalespeopleData = lExact;
			};
		}

		/// <summary>
		/// Whether the appointments were held, rebooked right away or rebooked later, next to
		/// the number of appointments planned in the period.
		/// </summary>
		private Action FollowThrough_(Club aClub, DateTime aFrom, DateTime aTo)
		{
			// Missing keys read as 0 through the two local functions; Convert accepts whatever
			// boxed numeric type the dictionary holds.
			IDictionary<string, object> d = aClub.GetAppointmentFollowThroughData(aFrom, aTo);
			int GetInt(string k) { return d.TryGetValue(k, out object v) ? Convert.ToInt32(v) : 0; }
			double GetDbl(string k) { return d.TryGetValue(k, out object v) ? Convert.ToDouble(v) : 0; }
			int lPlanned = GetInt("Planned");
			// Shares are the report's rates divided by 100, without a cap. The two rebook tips
			// count against held appointments, not planned ones.
			List<DashboardBar> lBars = new List<DashboardBar> {
				new DashboardBar { Label = T.Or("lblAppointmentsHeld", "Afspraak gehouden"), Share = GetDbl("CompletedRate") / 100, ValueText = GetDbl("CompletedRate").ToString("0.0") + "%", Tip = GetInt("Completed") + " / " + lPlanned },
				new DashboardBar { Label = T.Or("lblRebookedInRoom", "Meteen herboekt"), Share = GetDbl("RebookedInRoomRate") / 100, ValueText = GetDbl("RebookedInRoomRate").ToString("0.0") + "%", Tip = GetInt("RebookedInRoom") + " / " + GetInt("Completed") },
				new DashboardBar { Label = T.Or("lblEventuallyRebooked", "Later herboekt"), Share = GetDbl("EventuallyRebookedRate") / 100, ValueText = GetDbl("EventuallyRebookedRate").ToString("0.0") + "%", Tip = GetInt("EventuallyRebooked") + " / " + GetInt("Completed") }
			};
			string lSub = String.Format(
					ClubUtilities.ResolvePlural(T.Or("lblHomeXAppointmentsPlanned", "{0} geplande afspraken"), lPlanned),
					lPlanned.ToString("N0"));
			List<(string Label, int Count, int Total, double Rate)> lExact = new List<(string, int, int, double)> {
				(lBars[0].Label, GetInt("Completed"), lPlanned, GetDbl("CompletedRate")),
				(lBars[1].Label, GetInt("RebookedInRoom"), GetInt("Completed"), GetDbl("RebookedInRoomRate")),
				(lBars[2].Label, GetInt("EventuallyRebooked"), GetInt("Completed"), GetDbl("EventuallyRebookedRate"))
			};

			return () =>
			{
				FollowThrough.Clear();
				foreach (DashboardBar lBar in lBars)
				{
					FollowThrough.Add(lBar);
				}
				FollowThroughData = lExact;
				FollowThroughSub = lSub;
			};
		}

		/// <summary>
		/// The time to the first action on a lead, in hours, per month.
		/// </summary>
		private Action FirstAction(DateTime aFrom, DateTime aTo)
		{
			// Each analytic row is keyed by its item_description, which the month loop below looks
			// up as "yyyy-MM"; Count is divided by 60 to give hours. A repeated description makes
			// ToDictionary throw, which fails only this part.
			Dictionary<string, double> lData = new SalesLeadsAnalytics(
					_user, aFrom, aTo,
					_user.CurrentClub.Id, "leads_timetofirstaction")
				.Cast<SalesLeadsAnalytic>()
				.Where(x => !String.IsNullOrEmpty(x.item_description))
				.ToDictionary(x => x.item_description, x => x.Count / 60.0);

			List<string> lLabels = new List<string>();
			List<double> lValues = new List<double>();
			// Steps month by month from aFrom up to the exclusive aTo, which gives twelve points
			// for the trend window; a month with no row gets 0.
			for (DateTime lMonth = aFrom; lMonth < aTo; lMonth = lMonth.AddMonths(1))
			{
				lLabels.Add(lMonth.ToString("MMM yy", CultureInfo.CurrentCulture));
				lValues.Add(lData.TryGetValue(lMonth.ToString("yyyy-MM"), out double lH)
					? Math.Round(lH, 1)
					: 0);
			}

			return () =>
			{
				FirstActionLabels = lLabels;
				FirstActionValues = lValues;
				ChartsChanged?.Invoke();
			};
		}

		/// <summary>
		/// Bars for the items of a report, grouped by name and sorted by count. Past eight items
		/// the long tail collapses into "Other"; the exact figures keep every item.
		/// </summary>
		internal static List<DashboardBar> ShareBars(object aData, out List<(string, int, double)> aExact)
		{
			// Reads data.Items as name/value pairs. Names pass through Unknown before grouping, so
			// duplicates and blanks merge, and the groups are ranked by their summed count.
			List<(string Name, int Count)> lItems = (((Json(aData, "data")?["Items"] as JArray)
						?? new JArray()))
					.Select(x => (Unknown((string)x["name"]), (int)x["value"]))
					.GroupBy(x => x.Item1)
					.Select(g => (g.Key, g.Sum(x => x.Item2)))
					.OrderByDescending(x => x.Item2)
					.ToList();

			int lTotal = lItems.Sum(x => x.Item2);
			// Percentages are taken over all items before any collapse: values 60, 30 and 10 give
			// 60, 30 and 10 percent.
			aExact = lItems.Select(x => (x.Item1, x.Item2, lTotal > 0 ? x.Item2 * 100.0 / lTotal : 0)).ToList();

			// With ten items, the first seven stay and the last three are summed into one Other
			// bar, so there are never more than eight bars.
			if (lItems.Count > 8)
			{
				int lRest = lItems.Skip(7).Sum(x => x.Item2);
				lItems = lItems.Take(7).Concat(new[] { (T.Or("lblOther", "Andere"), lRest) }).ToList();
			}
			int lMax = lItems.Count == 0 ? 0 : lItems.Max(x => x.Item2);
			return lItems.Select((x, i) => {
				DashboardBar lBar = new DashboardBar();
				lBar.Label = x.Item1;
				lBar.ValueText = x.Item2.ToString("N0");
				// Bar lengths are relative to the largest bar, which can be the Other bar when the
				// tail is heavy.
				lBar.Share = lMax > 0 ? (double)x.Item2 / lMax : 0;
				lBar.Tip = x.Item1 + ": " + x.Item2.ToString("N0") + " (" + Pct(x.Item2, lTotal) + ")";
				// Marks the collapsed bar by its position (the eighth of eight) and by its label.
				lBar.IsOther = lItems.Count == 8 && i == 7 && x.Item1 == T.Or("lblOther", "Andere");
				return lBar;
			}).ToList();
		}
	}
}
