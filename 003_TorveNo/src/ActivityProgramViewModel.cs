/*
 * Holds the state of the activity program window: the activity list at the top, filtered by group
 * and by active flag, and one activity's fields with its linked employees, rooms, subscriptions,
 * options, statuses and prices. Init fills every lookup list and the list once, and NewRecord or
 * LoadRecord then fill the fields while _loading is set, so the setters' Touch calls do not mark
 * the record dirty. Later changes reach IsDirty through Field and Touch or through the row
 * handlers from WireRows and LinkRow. Text fields keep what was typed and are parsed only in
 * Validate and Save, which has no checks of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Planner;

namespace TorveNo
{
	/// <summary>
	/// ViewModel van het venster met het activiteitenprogramma: de lijst boven aan, en het detail-record
	/// verdeeld over tabbladen.
	/// </summary>
	internal sealed class ActivityProgramViewModel : ObservableObject
	{
		private readonly ConnectedUser _user;
		/// <summary>
		/// Null until NewRecord, LoadRecord or Save creates one; IsNew treats null as new.
		/// </summary>
		private Activity _record;
		/// <summary>
		/// While true, Touch does nothing, so bulk assignments in Init, NewRecord, LoadRecord and
		/// the reloads after a failed save do not mark the record dirty; the Mandatory2nd setter
		/// also reads it.
		/// </summary>
		private bool _loading;
		/// <summary>
		/// Starts false, so the list shows inactive activities too until ToggleFilter is used.
		/// </summary>
		private bool _onlyActive;
		/// <summary>
		/// 0 shows every group; a positive id keeps only activities of that group.
		/// </summary>
		private int _groupFilterId;
		// Foto + dirty-vlag.
		private Image _image;
		/// <summary>
		/// Save writes the image only when this is set or the record is new; SetImage and a copy
		/// set it.
		/// </summary>
		private bool _imageChanged;
		private bool _dirty;
		// Statussen en prijzen zijn pas te bewerken na het laden of opslaan van een record.
		private bool _canEditLines;

		// ================================================================= Velden

		// Algemeen.
		private string _description = string.Empty;
		private bool _active = true;
		private bool _private;
		private bool _allowLeads = true;
		/// <summary>
		/// Type codes 1 to 5 follow the Types list: group, single, duo, series and lead; 1 is the
		/// default.
		/// </summary>
		private int _type = 1;
		/// <summary>
		/// 0 means no colour, which HasColor reports.
		/// </summary>
		private int _colorArgb;
		private int? _groupId;
		private int? _clubOwnerId;
		private bool _fixedStartOn;
		private bool _mandatory2nd;
		private bool _autoCancelOn;
		private bool _askRating;
		private int _contactNumber;
		private int _visitType;
		private int _empNotification;
		private int _reservationMailId;
		private int _cancellationMailId;
		private int _popupType;
		/// <summary>
		/// Number of stored popup values; only RefreshPopupValueCount changes it.
		/// </summary>
		private int _popupValueCount;
		private string _vat;
		private int _payCalcSeries;
		private int? _revenueId;
		private bool _useCredits;
		private bool _payPerUse;
		private bool _useClubBalance;
		private ImageSource _picture;

		// De groepfilter boven de lijst.
		public List<ActivityProgramOption> GroupFilters { get; } = new List<ActivityProgramOption>();

		// De lijst boven aan.
		public ObservableCollection<ActivityProgramPickerItem> Picker { get; } = new ObservableCollection<ActivityProgramPickerItem>();

		// ComboBoxen.
		public List<ActivityProgramOption> Groups { get; } = new List<ActivityProgramOption>();
		public List<ActivityProgramOption> Types { get; } = new List<ActivityProgramOption>();
		public List<ActivityProgramOption> PopupTypes { get; } = new List<ActivityProgramOption>();
		public List<ActivityProgramOption> EmpNotifications { get; } = new List<ActivityProgramOption>();
		public List<ActivityProgramOption> PayCalculations { get; } = new List<ActivityProgramOption>();
		public List<ActivityProgramOption> PayCalculationsSeries { get; } = new List<ActivityProgramOption>();
		/// <summary>
		/// Range(0, 33) yields 0 to 32, the same bounds that LoadRecord and Save clamp
		/// ContactNumber to.
		/// </summary>
		public List<int> ContactNumbers { get; } = Enumerable.Range(0, 33).ToList();
		public ObservableCollection<ActivityProgramOption> Clubs { get; } = new ObservableCollection<ActivityProgramOption>();
		public ObservableCollection<string> VatOptions { get; } = new ObservableCollection<string>();
		public List<ActivityProgramOption> RevenueGroups { get; } = new List<ActivityProgramOption>();
		public List<ActivityProgramOption> VisitTypes { get; } = new List<ActivityProgramOption>();
		public ObservableCollection<ActivityProgramOption> StatusChoices { get; } = new ObservableCollection<ActivityProgramOption>();
		/// <summary>
		/// One list behind both mail views, so both combos offer the same templates, with id 0 for
		/// the calendar setting.
		/// </summary>
		private readonly List<ActivityProgramTemplateOption> _templates = new List<ActivityProgramTemplateOption>();

		// De koppeltabbladen. "Include" is het vinkje.
		public ObservableCollection<ActivityProgramLinkRow> Employees { get; } = new ObservableCollection<ActivityProgramLinkRow>();
		public ObservableCollection<ActivityProgramLinkRow> Rooms { get; } = new ObservableCollection<ActivityProgramLinkRow>();
		public ObservableCollection<ActivityProgramLinkRow> Subscriptions { get; } = new ObservableCollection<ActivityProgramLinkRow>();
		public ObservableCollection<ActivityProgramLinkRow> Options { get; } = new ObservableCollection<ActivityProgramLinkRow>();
		public ObservableCollection<ActivityProgramStatusRow> Statuses { get; } = new ObservableCollection<ActivityProgramStatusRow>();
		public ObservableCollection<ActivityProgramPriceRow> Prices { get; } = new ObservableCollection<ActivityProgramPriceRow>();

		// De e-mailsjablonen, gegroepeerd per map.
		public ListCollectionView ReservationMails { get; private set; }
		public ListCollectionView CancellationMails { get; private set; }

		// De filter "actief / alles" boven elk gekoppeld tabblad.
		public ListCollectionView EmployeesView { get; }
		/// <summary>
		/// Both views apply the predicates given in the constructor to their collections.
		/// </summary>
		public ListCollectionView SubscriptionsView { get; }
		/// <summary>
		/// The counts include every ticked row in the collection, also rows the view's filter
		/// hides.
		/// </summary>
		public int EmployeeCount => Employees.Count(r => r.Include);
		public int RoomCount => Rooms.Count(r => r.Include);
		public int SubscriptionCount => Subscriptions.Count(r => r.Include);
		public int OptionCount => Options.Count(r => r.Include);

		// "Lidmaatschappen (0)" / "Opties (0)".
		public string SubscriptionTabCaption => T.Or("lblmemberships", "Lidmaatschappen") + " (" + SubscriptionCount + ")";
		public string OptionTabCaption => T.Or("lbloptions", "Opties") + " (" + OptionCount + ")";

		public int StatusCount => Statuses.Count;
		public int PriceCount => Prices.Count;
		public bool HasNoStatuses => Statuses.Count == 0;
		public bool HasNoPrices => Prices.Count == 0;

		/// <summary>
		/// Numeric and time fields are kept as typed text; ParseInt, TryNumber and TryParseTime
		/// turn them into values in Validate and Save.
		/// </summary>
		private string _duration = "01:00";
		private string _fixedStart = "00:00";
		private string _max = "1";
		private string _min = "0";
		private string _autoCancelMinutes = string.Empty;
		private string _minAge = "0";
		private string _maxAge = "0";
		private string _ratingDays = "0";
		private string _popupQuestion = string.Empty;

		private string _cost1 = "0";
		private string _cost2 = "0";
		private string _cost3 = "0";
		private string _credits = string.Empty;
		private string _cancelUntil = "0";
		private int _payCalc = 1;
		private bool _useSubscription = true;
		private string _invoiceDescription = string.Empty;
		private bool _webVisible = true;
		private string _webTitle = string.Empty;
		private string _webNote = string.Empty;

		// De filter boven de gekoppelde tabbladen: "Actief" (standaard) of "Geen filter".
		// _empIncludedAtFilter is de momentopname van de gekoppelde medewerkers bij het filteren, zodat
		// gekoppelde niet-actieve medewerkers zichtbaar blijven.
		private bool _empOnlyActive = true;
		private bool _subsOnlyActive = true;
		/// <summary>
		/// Ids ticked when ApplyEmployeeFilter last ran; an inactive employee in this set stays
		/// visible under the active filter.
		/// </summary>
		private readonly HashSet<int> _empIncludedAtFilter = new HashSet<int>();

		public ActivityProgramViewModel(ConnectedUser aUser)
		{
			_user = aUser;

			// Elke wijziging aan de statussen of prijzen maakt het record gewijzigd.
			Statuses.CollectionChanged += (s, e) =>
			{
				// New rows get a Touch handler so edits inside them make the record dirty; adding,
				// removing and clearing rows do so too, except while loading.
				WireRows(e.NewItems);
				OnPropertyChanged(nameof(StatusCount));
				OnPropertyChanged(nameof(HasNoStatuses));
				Touch();
			};
			Prices.CollectionChanged += (s, e) =>
			{
				WireRows(e.NewItems);
				OnPropertyChanged(nameof(PriceCount));
				OnPropertyChanged(nameof(HasNoPrices));
				Touch();
			};

			// The predicates are attached once here; later filter changes only need a Refresh of
			// the view.
			EmployeesView = new ListCollectionView(Employees) { Filter = EmployeeVisible };
			SubscriptionsView = new ListCollectionView(Subscriptions) { Filter = SubscriptionVisible };
		}

		/// <summary>
		/// De naam van de aangemelde medewerker.
		/// </summary>
		private string Emp => _user.CurrentEmployee?.FullName ?? string.Empty;

		/// <summary>
		/// De huidige club (0 als er geen is).
		/// </summary>
		private int ClubId => _user.CurrentClub?.Id ?? 0;

		/// <summary>
		/// De parameterwaarde, "" bij een fout.
		/// </summary>
		private string Param(string aName)
		{
			// A failure or a null value gives an empty string, so callers such as the VAT list
			// need no checks of their own.
			try { return _user.GetParameterValue(aName, ClubId) ?? string.Empty; }
			catch { return string.Empty; }
		}

		// ================================================================= Record-status

		public bool IsDirty
		{
			get => _dirty;
			private set
			{
				// CanSave depends on the flag, so it is raised whenever the flag actually changes.
				if (Set(ref _dirty, value, nameof(IsDirty))) OnPropertyChanged(nameof(CanSave));
			}
		}

		/// <summary>
		/// Saving needs both unsaved changes and a non-empty description.
		/// </summary>
		public bool CanSave => _dirty && !string.IsNullOrEmpty(_description);
		public bool IsNew => _record == null || _record.IsNew;
		public bool CanRemove => !IsNew;
		public bool CanCopy => !IsNew;
		/// <summary>
		/// Translating and the popup value window need a stored positive id as well as a record
		/// that is not new.
		/// </summary>
		public bool CanTranslate => !IsNew && _record.Id > 0;
		public bool CanHistory => !IsNew;
		public bool CanPopupValues => !IsNew && _record.Id > 0;

		public bool CanEditLines
		{
			get => _canEditLines;
			private set => Set(ref _canEditLines, value, nameof(CanEditLines));
		}

		public int RecordId => IsNew ? 0 : _record.Id;
		public string RecordSetId => IsNew ? string.Empty : (_record.SetId ?? string.Empty);
		public string RecordTitle => IsNew ? T.Or("lblNew", "Nieuw") : RecordSetId;
		public Activity Record => _record;
		public bool Saved { get; private set; }

		/// <summary>
		/// The one place where edits mark the record dirty; ignored while _loading is set.
		/// </summary>
		private void Touch()
		{
			if (_loading) return;
			IsDirty = true;
		}

		/// <summary>
		/// Stores the value through Set and marks the record dirty only when Set reports a change;
		/// the caller uses the result to raise dependent properties.
		/// </summary>
		private bool Field<TValue>(ref TValue aField, TValue aValue, [CallerMemberName] string aName = null)
		{
			if (!Set(ref aField, aValue, aName)) return false;
			Touch();
			return true;
		}

		private void WireRows(IList aRows)
		{
			// Null for a Reset, as Clear raises, so there is nothing to wire.
			if (aRows == null) return;
			foreach (var row in aRows.OfType<INotifyPropertyChanged>())
				row.PropertyChanged += (s, e) => Touch();
		}

		/// <summary>
		/// Raised after every record switch, save and new record, because these flags read _record,
		/// which has no change notification of its own.
		/// </summary>
		private void RaiseButtons()
		{
			OnPropertyChanged(nameof(IsNew));
			OnPropertyChanged(nameof(CanRemove));
			OnPropertyChanged(nameof(CanCopy));
			OnPropertyChanged(nameof(CanTranslate));
			OnPropertyChanged(nameof(CanHistory));
			OnPropertyChanged(nameof(CanPopupValues));
			OnPropertyChanged(nameof(RecordId));
			OnPropertyChanged(nameof(RecordSetId));
			OnPropertyChanged(nameof(RecordTitle));
		}

		// ================================================================= Properties

		public string Description
		{
			get => _description;
			set
			{
				// Null becomes an empty string; DescriptionMissing and CanSave depend on the text
				// and are raised along with it.
				if (Field(ref _description, value ?? string.Empty))
				{
					OnPropertyChanged(nameof(DescriptionMissing));
					OnPropertyChanged(nameof(CanSave));
				}
			}
		}

		/// <summary>
		/// Whitespace alone counts as missing here.
		/// </summary>
		public bool DescriptionMissing => _description.Trim().Length == 0;

		public int ColorArgb
		{
			get => _colorArgb;
			set
			{
				if (Field(ref _colorArgb, value))
				{
					OnPropertyChanged(nameof(ColorBrush));
					OnPropertyChanged(nameof(HasColor));
				}
			}
		}

		public System.Windows.Media.Brush ColorBrush => ColorPalette.ToBrush(_colorArgb);
		public bool HasColor => _colorArgb != 0;

		public bool Active { get => _active; set => Field(ref _active, value); }
		public int? GroupId { get => _groupId; set => Field(ref _groupId, value); }

		public int Type
		{
			get => _type;
			set
			{
				if (!Field(ref _type, value)) return;
				// A lead allows one participant, so Max and Min are forced to 1 and 0 whenever the
				// type becomes lead.
				if (IsLead)
				{
					Max = "1";
					Min = "0";
				}
				OnLayoutChanged();
				// For leads the employee filter hides staff without sales rights, so the view is
				// filtered again on every type change.
				Refresh(EmployeesView);
			}
		}

		public bool Private { get => _private; set => Field(ref _private, value); }
		public bool AllowLeads { get => _allowLeads; set => Field(ref _allowLeads, value); }

		public string Duration
		{
			get => _duration;
			set
			{
				if (Field(ref _duration, value ?? string.Empty)) OnPropertyChanged(nameof(DurationInvalid));
			}
		}

		/// <summary>
		/// Durations may run up to 99 hours; TryParseTime lists the accepted forms.
		/// </summary>
		public bool DurationInvalid => !TryParseTime(_duration, 99, out _);

		public bool FixedStartOn
		{
			get => _fixedStartOn;
			set
			{
				if (Field(ref _fixedStartOn, value)) OnLayoutChanged();
			}
		}

		public string FixedStart
		{
			get => _fixedStart;
			set
			{
				if (Field(ref _fixedStart, value ?? string.Empty)) OnPropertyChanged(nameof(FixedStartInvalid));
			}
		}

		/// <summary>
		/// Checked only while a fixed start is on, and then limited to 23 hours, so "24:00" fails.
		/// </summary>
		public bool FixedStartInvalid => _fixedStartOn && !TryParseTime(_fixedStart, 23, out _);

		public string Max
		{
			get => _max;
			set
			{
				// Max drives ShowMandatory2nd, so the layout flags are raised along with it.
				if (Field(ref _max, value ?? string.Empty)) OnLayoutChanged();
			}
		}

		public string Min { get => _min; set => Field(ref _min, value ?? string.Empty); }

		public bool Mandatory2nd
		{
			get => _mandatory2nd;
			set
			{
				if (!Field(ref _mandatory2nd, value)) return;
				// Turning the second member off resets PayCalc to 0, price per person, except
				// while loading, where the stored value is set separately.
				if (!value && !_loading) PayCalc = 0;
				OnLayoutChanged();
			}
		}

		public bool AutoCancelOn
		{
			get => _autoCancelOn;
			set
			{
				if (Field(ref _autoCancelOn, value)) OnLayoutChanged();
			}
		}

		public string AutoCancelMinutes { get => _autoCancelMinutes; set => Field(ref _autoCancelMinutes, value ?? string.Empty); }
		public string MinAge { get => _minAge; set => Field(ref _minAge, value ?? string.Empty); }
		public string MaxAge { get => _maxAge; set => Field(ref _maxAge, value ?? string.Empty); }
		public int ContactNumber { get => _contactNumber; set => Field(ref _contactNumber, value); }
		public int? ClubOwnerId { get => _clubOwnerId; set => Field(ref _clubOwnerId, value); }
		public int VisitType { get => _visitType; set => Field(ref _visitType, value); }
		public int EmpNotification { get => _empNotification; set => Field(ref _empNotification, value); }

		public bool AskRating
		{
			get => _askRating;
			set
			{
				if (!Field(ref _askRating, value)) return;
				// Switching rating off clears the days to "0"; Save also writes 0 days while
				// rating is off.
				if (!value) RatingDays = "0";
				OnLayoutChanged();
			}
		}

		public string RatingDays { get => _ratingDays; set => Field(ref _ratingDays, value ?? string.Empty); }
		public int ReservationMailId { get => _reservationMailId; set => Field(ref _reservationMailId, value); }
		public int CancellationMailId { get => _cancellationMailId; set => Field(ref _cancellationMailId, value); }

		public int PopupType
		{
			get => _popupType;
			set
			{
				if (!Field(ref _popupType, value)) return;
				OnPropertyChanged(nameof(PopupQuestionEnabled));
				OnPropertyChanged(nameof(PopupValuesEnabled));
			}
		}

		/// <summary>
		/// A lead never shows the popup question; for other types any popup type except None
		/// enables it.
		/// </summary>
		public bool PopupQuestionEnabled => !IsLead && _popupType != (int)Drabezo.TorveNo.BusinessLayer.PopupType.None;
		/// <summary>
		/// The value list applies only to the list-of-values popup type.
		/// </summary>
		public bool PopupValuesEnabled => !IsLead && _popupType == (int)Drabezo.TorveNo.BusinessLayer.PopupType.ListOfValues;

		public int PopupValueCount
		{
			get => _popupValueCount;
			private set
			{
				if (!Set(ref _popupValueCount, value, nameof(PopupValueCount))) return;
				OnPropertyChanged(nameof(HasPopupValues));
				OnPropertyChanged(nameof(PopupValuesText));
			}
		}

		public bool HasPopupValues => _popupValueCount > 0;

		/// <summary>
		/// The label goes through ClubUtilities.ResolvePlural with the count and is then formatted,
		/// so {0} receives the number.
		/// </summary>
		public string PopupValuesText => string.Format(CultureInfo.CurrentCulture,
			ClubUtilities.ResolvePlural(T.Or("lblPopupValueCount", "{0} waarden"), _popupValueCount), _popupValueCount);

		/// <summary>
		/// Reads the popup type of the stored record rather than the edited PopupType, so a change
		/// of type is counted only after saving; new or id-less records and read errors give 0.
		/// </summary>
		public void RefreshPopupValueCount()
		{
			int count = 0;
			if (!IsNew && _record.Id > 0 && _record.PopupType == Drabezo.TorveNo.BusinessLayer.PopupType.ListOfValues)
			{
				try { count = new ActivityPopupValues(_user, _record.SetId).Count(); }
				catch (Exception ex) { DebugLog.Warn("activiteit: popup waarden tellen: " + ex.Message, "Activity"); }
			}
			PopupValueCount = count;
		}

		public string PopupQuestion { get => _popupQuestion; set => Field(ref _popupQuestion, value ?? string.Empty); }
		public string Cost1 { get => _cost1; set => Field(ref _cost1, value ?? string.Empty); }
		public string Cost2 { get => _cost2; set => Field(ref _cost2, value ?? string.Empty); }
		public string Cost3 { get => _cost3; set => Field(ref _cost3, value ?? string.Empty); }
		public string Vat { get => _vat; set => Field(ref _vat, value); }
		public int PayCalc { get => _payCalc; set => Field(ref _payCalc, value); }
		public int PayCalcSeries { get => _payCalcSeries; set => Field(ref _payCalcSeries, value); }
		public int? RevenueId { get => _revenueId; set => Field(ref _revenueId, value); }
		public string InvoiceDescription { get => _invoiceDescription; set => Field(ref _invoiceDescription, value ?? string.Empty); }

		public bool UseSubscription
		{
			get => _useSubscription;
			set
			{
				if (!Field(ref _useSubscription, value)) return;
				// Dropping subscriptions turns credits off too, and UseCredits in turn clears
				// Credits.
				if (!value) UseCredits = false;
				OnLayoutChanged();
			}
		}

		public bool UseCredits
		{
			get => _useCredits;
			set
			{
				if (!Field(ref _useCredits, value)) return;
				if (!value) Credits = string.Empty;
				OnLayoutChanged();
			}
		}

		public string Credits { get => _credits; set => Field(ref _credits, value ?? string.Empty); }

		public bool PayPerUse
		{
			get => _payPerUse;
			set
			{
				if (Field(ref _payPerUse, value)) OnLayoutChanged();
			}
		}

		public bool UseClubBalance
		{
			get => _useClubBalance;
			set
			{
				if (Field(ref _useClubBalance, value)) OnLayoutChanged();
			}
		}

		public string CancelUntil { get => _cancelUntil; set => Field(ref _cancelUntil, value ?? string.Empty); }
		public bool WebVisible { get => _webVisible; set => Field(ref _webVisible, value); }
		public string WebTitle { get => _webTitle; set => Field(ref _webTitle, value ?? string.Empty); }
		public string WebNote { get => _webNote; set => Field(ref _webNote, value ?? string.Empty); }

		// ================================================================= Layout

		public bool IsLead => _type == 5;
		public bool IsSeries => _type == 4;

		/// <summary>
		/// De uitleg bij het gekozen type activiteit.
		/// </summary>
		public string TypeInfo
		{
			get
			{
				switch (_type)
				{
					case 1: return T.Or("lblActTypeInfoGroup", "Groepsles: meerdere leden schrijven in, tot het maximum aantal deelnemers.");
					case 2: return T.Or("lblActTypeInfoSingle", "Individuele afspraak: één lid per activiteit, bv. personal training.");
					case 3: return T.Or("lblActTypeInfoTwin", "Duo-afspraak: twee leden samen in dezelfde activiteit.");
					case 4: return T.Or("lblActTypeInfoSeries", "Lessenreeks: het lid schrijft in één keer in voor alle lessen van de reeks.");
					case 5: return T.Or("lblActTypeInfoLead", "Afspraak met een lead (intake, proefles) in de leadkalender; max. 1 deelnemer.");
					default: return string.Empty;
				}
			}
		}

		/// <summary>
		/// Max and min apply only to group, series and lead activities.
		/// </summary>
		public bool ShowMaxMin => _type == 1 || IsSeries || IsLead;

		public bool ShowMandatory2nd
		{
			get
			{
				// A group activity shows the second-member option only for a maximum of 2 to 4:
				// "3" gives true, "5" gives false, and unparsable text reads as 0 and gives false.
				int max = ParseInt(_max, 0, 999);
				return _type == 1 && max >= 2 && max <= 4;
			}
		}

		/// <summary>
		/// Leads lock the configuration fields; the Enabled flags below combine this with their own
		/// toggles.
		/// </summary>
		public bool ConfigEnabled => !IsLead;
		public bool PayCalcEnabled => !IsLead && _mandatory2nd;
		public bool ShowPayCalc => !IsSeries;
		public bool ShowPayCalcSeries => IsSeries;
		public bool RatingEnabled => !IsLead && _askRating;
		public bool ShowCreditsCheck => _useSubscription;
		public bool CreditsCheckEnabled => !IsLead && _useSubscription;
		public bool ShowCreditAmount => _useCredits;
		public bool CreditAmountEnabled => !IsLead && _useCredits;
		public bool ShowCancelUntil => _useClubBalance;
		/// <summary>
		/// The cancel-until field is editable with club balance or pay per use, though it is shown
		/// only with club balance.
		/// </summary>
		public bool CancelUntilEnabled => !IsLead && (_useClubBalance || _payPerUse);
		public bool ShowAutoCancel => _autoCancelOn;
		public bool ShowFixedStart => _fixedStartOn;
		public bool MaxMinEnabled => ConfigEnabled && ShowMaxMin;
		public bool Mandatory2ndEnabled => ConfigEnabled && ShowMandatory2nd;
		public bool FixedStartEnabled => ConfigEnabled && _fixedStartOn;
		public bool AutoCancelEnabled => ConfigEnabled && _autoCancelOn;
		public bool ShowConfigTabs => !IsLead;
		/// <summary>
		/// The subscriptions tab shows only for activities that are not leads and that use
		/// subscriptions.
		/// </summary>
		public bool ShowSubscriptionsTab => !IsLead && _useSubscription;

		/// <summary>
		/// Raises every flag derived from type, max and the toggles, so any setter that changes one
		/// of them can call this once.
		/// </summary>
		private void OnLayoutChanged()
		{
			foreach (var name in new[]
			{
				nameof(IsLead), nameof(IsSeries), nameof(ShowMaxMin), nameof(ShowMandatory2nd), nameof(ConfigEnabled),
				nameof(PayCalcEnabled), nameof(ShowPayCalc), nameof(ShowPayCalcSeries), nameof(RatingEnabled),
				nameof(ShowCreditsCheck), nameof(CreditsCheckEnabled), nameof(ShowCreditAmount), nameof(CreditAmountEnabled),
				nameof(ShowCancelUntil), nameof(CancelUntilEnabled), nameof(ShowAutoCancel), nameof(ShowFixedStart),
				nameof(ShowConfigTabs), nameof(ShowSubscriptionsTab), nameof(FixedStartInvalid), nameof(MaxMinEnabled),
				nameof(Mandatory2ndEnabled), nameof(FixedStartEnabled), nameof(AutoCancelEnabled),
				nameof(PopupQuestionEnabled), nameof(PopupValuesEnabled), nameof(TypeInfo)
			})
				OnPropertyChanged(name);
		}

		// ================================================================= Filters

		public string EmployeeFilterCaption => _empOnlyActive ? T.Or("chkactive", "Actief") : T.Or("btnNoFilter", "Geen filter");
		public bool EmployeeFilterOn => _empOnlyActive;
		public string SubscriptionFilterCaption => _subsOnlyActive ? T.Or("chkactive", "Actief") : T.Or("btnNoFilter", "Geen filter");
		public bool SubscriptionFilterOn => _subsOnlyActive;

		/// <summary>
		/// Bij een lead-activiteit enkel medewerkers die leads mogen behandelen.
		/// </summary>
		private bool EmployeeVisible(object aRow)
		{
			// For a lead, staff without sales rights are hidden even when ticked.
			if (!(aRow is ActivityProgramLinkRow row)) return false;
			if (IsLead && !row.AllowSales) return false;
			// Under the active filter, inactive staff stay visible if they were ticked at the last
			// ApplyEmployeeFilter; an inactive employee unticked since then stays visible until
			// the filter is applied again.
			return !_empOnlyActive || row.Active || _empIncludedAtFilter.Contains(row.Id);
		}

		private bool SubscriptionVisible(object aRow)
		{
			return aRow is ActivityProgramLinkRow row && (!_subsOnlyActive || row.Active);
		}

		/// <summary>
		/// A fresh snapshot of ticked staff is taken before the view is filtered again.
		/// </summary>
		public void SetEmployeeFilter(bool aOnlyActive)
		{
			_empOnlyActive = aOnlyActive;
			ApplyEmployeeFilter();
			OnPropertyChanged(nameof(EmployeeFilterCaption));
			OnPropertyChanged(nameof(EmployeeFilterOn));
		}

		/// <summary>
		/// No snapshot is kept here: under the active filter inactive subscriptions are hidden even
		/// when ticked.
		/// </summary>
		public void SetSubscriptionFilter(bool aOnlyActive)
		{
			_subsOnlyActive = aOnlyActive;
			Refresh(SubscriptionsView);
			OnPropertyChanged(nameof(SubscriptionFilterCaption));
			OnPropertyChanged(nameof(SubscriptionFilterOn));
		}

		private void ApplyEmployeeFilter()
		{
			_empIncludedAtFilter.Clear();
			foreach (var row in Employees.Where(e => e.Include)) _empIncludedAtFilter.Add(row.Id);
			Refresh(EmployeesView);
		}

		/// <summary>
		/// A pending add or edit is committed first because ListCollectionView refuses Refresh
		/// during such a transaction; any remaining failure is only logged.
		/// </summary>
		private static void Refresh(ListCollectionView aView)
		{
			try
			{
				if (aView.IsAddingNew) aView.CommitNew();
				if (aView.IsEditingItem) aView.CommitEdit();
				aView.Refresh();
			}
			catch (Exception ex)
			{
				DebugLog.Warn("activiteit: filter: " + ex.Message, "Activity");
			}
		}

		/// <summary>Alles aan- of afvinken in een gekoppeld tabblad.</summary>
		public void SetAll(ListCollectionView aView, bool aSelected)
		{
			// Only rows that pass the view's filter change; each Include change fires its row
			// handler, which updates counts and the dirty flag.
			foreach (var r in aView.OfType<ActivityProgramLinkRow>().ToList()) r.Include = aSelected;
		}

		// ================================================================= Foto

		public ImageSource Picture
		{
			get => _picture;
			private set
			{
				if (Set(ref _picture, value, nameof(Picture))) OnPropertyChanged(nameof(HasPicture));
			}
		}

		public bool HasPicture => _picture != null;

		public Image Image => _image;

		public void SetImage(Image aImage)
		{
			// The image is kept for Save while a frozen copy is shown; a null image clears the
			// picture.
			_image = aImage;
			_imageChanged = true;
			Picture = ToSource(aImage);
			Touch();
		}

		/// <summary>
		/// Een bevroren kopie van de foto voor WPF, zodat de oorspronkelijke afbeelding vrij blijft.
		/// </summary>
		private static ImageSource ToSource(Image aImage)
		{
			if (aImage == null) return null;
			try
			{
				using (var stream = new MemoryStream())
				{
					// The image is copied into a new Bitmap and saved as PNG into memory, so the
					// shown picture does not depend on the source image.
					using (var copy = new Bitmap(aImage)) copy.Save(stream, ImageFormat.Png);
					stream.Position = 0;
					var bitmap = new BitmapImage();
					bitmap.BeginInit();
					// OnLoad reads the whole stream during EndInit, so the stream can be disposed
					// when the using block ends; Freeze makes the bitmap read-only and usable from
					// other threads.
					bitmap.CacheOption = BitmapCacheOption.OnLoad;
					bitmap.StreamSource = stream;
					bitmap.EndInit();
					bitmap.Freeze();
					return bitmap;
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("activiteit: foto tonen: " + ex.Message, "Activity");
				// A failure shows no picture instead of throwing.
				return null;
			}
		}

		// ================================================================= Laden

		public void Init()
		{
			// Must run once, before NewRecord or LoadRecord, which look values up in the lists
			// filled here; each step logs its own failure, so one bad source leaves the rest
			// usable.
			_loading = true;
			try
			{
				try
				{
					// With no groups one group is added and stored, so a new record can take a
					// default group.
					if (_user.ActivityGroups.Count == 0)
					{
						_user.ActivityGroups.AddNew();
						_user.ActivityGroups.Update();
					}
				}
				catch (Exception ex) { DebugLog.Warn("activiteit: groep aanmaken: " + ex.Message, "Activity"); }

				// Id 0 is the entry for all groups and matches a _groupFilterId of 0.
				GroupFilters.Add(new ActivityProgramOption { Id = 0, Text = T.Or("lblall", "Alle") });
				try
				{
					foreach (ActivityGroup group in _user.ActivityGroups)
					{
						GroupFilters.Add(new ActivityProgramOption { Id = group.Id, Text = group.Description });
						Groups.Add(new ActivityProgramOption { Id = group.Id, Text = group.Description });
					}
				}
				catch (Exception ex) { DebugLog.Warn("activiteit: groepen: " + ex.Message, "Activity"); }

				Types.Add(new ActivityProgramOption { Id = 1, Text = T.Or("lblGroup", "Groep") });
				Types.Add(new ActivityProgramOption { Id = 2, Text = T.Or("lblSingleEvent", "Individueel") });
				Types.Add(new ActivityProgramOption { Id = 3, Text = T.Or("lblTwinEvent", "Duo") });
				Types.Add(new ActivityProgramOption { Id = 4, Text = T.Or("lblcourseseries", "Reeks") });
				Types.Add(new ActivityProgramOption { Id = 5, Text = T.Or("lbllead", "Lead") });

				PopupTypes.Add(new ActivityProgramOption { Id = 0, Text = T.Or("lblDisabled", "Uitgeschakeld") });
				PopupTypes.Add(new ActivityProgramOption { Id = 1, Text = T.Or("lblpopup", "Popup") });
				PopupTypes.Add(new ActivityProgramOption { Id = 2, Text = T.Or("lblfreetext", "Vrije tekst") });
				PopupTypes.Add(new ActivityProgramOption { Id = 3, Text = T.Or("lblfreetext", "Vrije tekst") + " - " + T.Or("lblmandatoryfield", "Verplicht veld") });

				EmpNotifications.Add(new ActivityProgramOption { Id = 0, Text = T.Or("lblEmpNotificationNone", "Geen") });
				EmpNotifications.Add(new ActivityProgramOption { Id = 1, Text = T.Or("lblEmpNotificationReservation", "Bij reservatie") });
				EmpNotifications.Add(new ActivityProgramOption { Id = 2, Text = T.Or("lblEmpNotificationCancellation", "Bij annulatie") });
				EmpNotifications.Add(new ActivityProgramOption { Id = 3, Text = T.Or("lblEmpNotificationBoth", "Bij reservatie en annulatie") });

				PayCalculations.Add(new ActivityProgramOption { Id = 0, Text = T.Or("lblpriceperperson", "Prijs per persoon") });
				PayCalculations.Add(new ActivityProgramOption { Id = 1, Text = T.Or("lblpriceperActivity", "Prijs per activiteit") });
				PayCalculationsSeries.Add(new ActivityProgramOption { Id = 0, Text = T.Or("lblcourseseriescalcfull", "Volledige reeks") });
				PayCalculationsSeries.Add(new ActivityProgramOption { Id = 1, Text = T.Or("lblcourseseriescalcprorata", "Pro rata") });

				VisitTypes.Add(new ActivityProgramOption { Id = 0, Text = T.Or("lblNone", "Geen") });
				VisitTypes.Add(new ActivityProgramOption { Id = 1, Text = T.Or("lblArticleTypeAccess", "Toegang") });
				VisitTypes.Add(new ActivityProgramOption { Id = 2, Text = T.Or("lblArticleTypeHoreca", "Horeca") });

				// De e-mailsjablonen: eerst die zonder map, daarna per map.
				_templates.Add(new ActivityProgramTemplateOption { Id = 0, Display = T.Or("lblUseCalendarSettings", "Instelling van de kalender gebruiken"), Group = string.Empty });
				try
				{
					// Templates in folder 0 come first with no group, then those of each folder
					// grouped under the folder's description; only text and e-mail templates are
					// offered.
					foreach (var template in _user.EmailTemplates.GetItemsInFolder(0).Where(x => x.Type == TemplateType.Text || x.Type == TemplateType.Email))
						_templates.Add(new ActivityProgramTemplateOption { Id = template.Id, Display = template.Description, Group = string.Empty });
					foreach (var folder in _user.EmailTemplates.Where(x => x.Type == TemplateType.Folder))
					{
						foreach (var template in _user.EmailTemplates.GetItemsInFolder(folder.Id).Where(x => x.Type == TemplateType.Text || x.Type == TemplateType.Email))
							_templates.Add(new ActivityProgramTemplateOption { Id = template.Id, Display = template.Description, Group = folder.Description });
					}
				}
				catch (Exception ex) { DebugLog.Warn("activiteit: sjablonen: " + ex.Message, "Activity"); }

				// Each combo gets its own view over the shared list, grouped by folder name.
				ReservationMails = new ListCollectionView(_templates);
				ReservationMails.GroupDescriptions.Add(new PropertyGroupDescription("Group"));
				CancellationMails = new ListCollectionView(_templates);
				CancellationMails.GroupDescriptions.Add(new PropertyGroupDescription("Group"));

				// Id 0, shown as "Multi-Club", is stored as owner 0; after it come the active
				// clubs the current employee may access, or all active clubs when there is no
				// employee.
				Clubs.Add(new ActivityProgramOption { Id = 0, Text = "Multi-Club" });
				try
				{
					var employee = _user.CurrentEmployee;
					foreach (Club club in _user.Clubs)
					{
						if (!club.Active) continue;
						if (employee == null || employee.HasClubAccess(club.Id))
							Clubs.Add(new ActivityProgramOption { Id = club.Id, Text = club.Description });
					}
				}
				catch (Exception ex) { DebugLog.Warn("activiteit: clubs: " + ex.Message, "Activity"); }

				// The VAT parameter is split on ';' and trimmed, and empty or repeated entries are
				// dropped: " 21; 6;;21" gives "21" and "6".
				foreach (var vat in Param("vat_options").Split(';').Select(x => x.Trim()).Where(x => x.Length > 0))
				{
					if (!VatOptions.Contains(vat)) VatOptions.Add(vat);
				}

				try
				{
					foreach (RevenueGroup revenue in _user.RevenueGroups)
						RevenueGroups.Add(new ActivityProgramOption { Id = revenue.Id, Text = revenue.Description });
				}
				catch (Exception ex) { DebugLog.Warn("activiteit: omzetgroepen: " + ex.Message, "Activity"); }

				try
				{
					foreach (Status status in _user.Statusses)
						StatusChoices.Add(new ActivityProgramOption { Id = status.Id, Text = status.Description });
				}
				catch (Exception ex) { DebugLog.Warn("activiteit: statussen: " + ex.Message, "Activity"); }

				FillLinkRows();
				_user.Activities = null;
				RebuildPicker();
			}
			finally
			{
				_loading = false;
			}
		}

		private void FillLinkRows()
		{
			try
			{
				// Deleted rows are skipped; an employee that cannot be looked up is listed as
				// inactive without sales rights.
				foreach (DataRow row in _user.Employees.GetData(false).Rows)
				{
					if (row.RowState == DataRowState.Deleted) continue;
					int id = IntOf(row["emp_id"]);
					Employee employee = null;
					try { employee = _user.Employees.FindById(id); } catch { }
					Employees.Add(LinkRow(id, StrOf(row["fullname"]), employee != null && employee.Active, employee != null && employee.AllowSales, nameof(EmployeeCount)));
				}
			}
			catch (Exception ex) { DebugLog.Warn("activiteit: medewerkers: " + ex.Message, "Activity"); }

			try
			{
				foreach (DataRow row in _user.Rooms.GetData(false).Rows)
				{
					if (row.RowState == DataRowState.Deleted) continue;
					int id = IntOf(row["room_id"]);
					// Rooms with id 0 are left out.
					if (id != 0) Rooms.Add(LinkRow(id, StrOf(row["room_name"]), true, false, nameof(RoomCount)));
				}
			}
			catch (Exception ex) { DebugLog.Warn("activiteit: locaties: " + ex.Message, "Activity"); }

			try
			{
				foreach (DataRow row in _user.Subscriptions.GetData(false).Rows)
				{
					if (row.RowState == DataRowState.Deleted) continue;
					// A subscription counts as active only when the table has an active column
					// holding a true value.
					bool active = row.Table.Columns.Contains("active") && row["active"] != DBNull.Value && Convert.ToBoolean(row["active"]);
					Subscriptions.Add(LinkRow(IntOf(row["sub_id"]), StrOf(row["description"]), active, false, nameof(SubscriptionCount)));
				}
			}
			catch (Exception ex) { DebugLog.Warn("activiteit: lidmaatschappen: " + ex.Message, "Activity"); }

			try
			{
				foreach (DataRow row in _user.Options.GetData(false).Rows)
				{
					if (row.RowState == DataRowState.Deleted) continue;
					// Options carry no active state here and are always treated as active.
					Options.Add(LinkRow(IntOf(row["option_id"]), StrOf(row["option_name"]), true, false, nameof(OptionCount)));
				}
			}
			catch (Exception ex) { DebugLog.Warn("activiteit: opties: " + ex.Message, "Activity"); }
		}

		/// <summary>
		/// Each row reports its Include changes: its count is raised, the tab caption too for
		/// subscriptions and options, and the record is touched.
		/// </summary>
		private ActivityProgramLinkRow LinkRow(int aId, string aName, bool aActive, bool aAllowSales, string aCountProperty)
		{
			var row = new ActivityProgramLinkRow { Id = aId, Name = aName, Active = aActive, AllowSales = aAllowSales };
			row.PropertyChanged += (s, e) =>
			{
				OnPropertyChanged(aCountProperty);
				RaiseTabCaption(aCountProperty);
				Touch();
			};
			return row;
		}

		private static int IntOf(object aValue)
		{
			// Null and DBNull give 0; other values are converted with the invariant culture.
			return aValue != null && aValue != DBNull.Value ? Convert.ToInt32(aValue, CultureInfo.InvariantCulture) : 0;
		}

		private static string StrOf(object aValue)
		{
			return aValue != null && aValue != DBNull.Value ? Convert.ToString(aValue, CultureInfo.CurrentCulture) : string.Empty;
		}

		public void SetGroupFilter(int aGroupId)
		{
			_groupFilterId = aGroupId;
			RebuildPicker();
		}

		public void ToggleFilter()
		{
			_onlyActive = !_onlyActive;
			RebuildPicker();
		}

		/// <summary>
		/// The first entry, id -2, is the filter toggle that IsFilter recognises; its text names
		/// the other mode, such as "show all" while only active activities are listed.
		/// </summary>
		public void RebuildPicker()
		{
			Picker.Clear();
			Picker.Add(new ActivityProgramPickerItem
			{
				Id = -2,
				Text = "(" + (_onlyActive ? T.Or("lblshowall", "Alles tonen") : T.Or("lblonlyactive", "Enkel actief")) + "..)",
				FilterOn = !_onlyActive
			});
			try
			{
				foreach (Activity act in _user.Activities)
				{
					// A positive group filter drops other groups, and the active filter drops
					// inactive activities.
					if (_groupFilterId > 0 && act.GroupId != _groupFilterId) continue;
					if (_onlyActive && !act.Active) continue;
					Picker.Add(new ActivityProgramPickerItem
					{
						Id = act.Id,
						Text = act.SetId,
						Inactive = !act.Active,
						Group = Groups.FirstOrDefault(g => g.Id == act.GroupId)?.Text ?? string.Empty,
						ColorArgb = act.ColorId,
						DurationMinutes = act.DurationMinutes
					});
				}
			}
			catch (Exception ex)
			{
				// A failure leaves the list with the toggle and whatever entries were added before
				// the error.
				DebugLog.Warn("activiteit: lijst: " + ex.Message, "Activity");
			}
		}

		/// <summary>
		/// The activities in the list, without the toggle entry.
		/// </summary>
		public List<ActivityProgramPickerItem> Records => Picker.Where(p => !p.IsFilter).ToList();

		public void NewRecord(bool aCopy = false)
		{
			// A fresh record object replaces the current one in both modes; in copy mode the
			// fields, ticks, statuses and prices still on screen become its data.
			_record = new Activity(_user);
			_loading = true;
			try
			{
				if (aCopy)
				{
					// Kopie: de velden en regels blijven staan, de prijsregels worden nieuw.
					_description += " - COPY";
					// The description is changed on the field directly, so "Yoga" becomes "Yoga -
					// COPY"; the record is marked dirty at the end instead.
					OnPropertyChanged(nameof(Description));
					OnPropertyChanged(nameof(DescriptionMissing));
					_imageChanged = true;
					// With price ids set to 0, SavePrices adds the prices as new rows for the copy
					// instead of looking up the source's rows.
					foreach (var price in Prices) price.Id = 0;
				}
				else
				{
					// A new record starts with nothing ticked and the defaults below; the setters
					// run with _loading on, so none of them touches the record.
					foreach (var row in Employees.Concat(Rooms).Concat(Subscriptions).Concat(Options)) row.Include = false;
					ColorArgb = 0;
					Description = string.Empty;
					GroupId = Groups.FirstOrDefault()?.Id;
					Type = 1;
					RevenueId = RevenueGroups.FirstOrDefault()?.Id;
					InvoiceDescription = string.Empty;
					// The owner defaults to the current club when that club is in the list,
					// otherwise to 0.
					ClubOwnerId = Clubs.Any(c => c.Id == ClubId) ? ClubId : 0;
					PopupType = 0;
					EmpNotification = 0;
					ReservationMailId = 0;
					CancellationMailId = 0;
					PopupQuestion = string.Empty;
					// The VAT default comes from a club parameter; an empty value falls back to
					// the first VAT option.
					Vat = SetVat(Param("vat_default_subscription"));
					Cost1 = "0";
					Cost2 = "0";
					Cost3 = "0";
					UseCredits = false;
					Credits = string.Empty;
					ContactNumber = 0;
					UseClubBalance = false;
					PayPerUse = false;
					UseSubscription = true;
					Private = false;
					AllowLeads = true;
					Active = true;
					PayCalc = 1;
					PayCalcSeries = 0;
					CancelUntil = "0";
					Max = "1";
					Min = "0";
					Mandatory2nd = false;
					FixedStartOn = false;
					FixedStart = "00:00";
					AutoCancelMinutes = string.Empty;
					AutoCancelOn = false;
					Duration = "01:00";
					WebVisible = true;
					WebNote = string.Empty;
					WebTitle = string.Empty;
					MaxAge = "0";
					MinAge = "0";
					RatingDays = "0";
					AskRating = false;
					VisitType = 0;
					Statuses.Clear();
					Prices.Clear();
					_image = null;
					_imageChanged = false;
					Picture = null;
				}
			}
			finally
			{
				_loading = false;
			}
			// Layout flags, the employee snapshot and the subscription view are refreshed once,
			// after all fields are set.
			OnLayoutChanged();
			ApplyEmployeeFilter();
			Refresh(SubscriptionsView);
			RaiseButtons();
			// The lines of a new record stay locked until it is saved; a copy keeps the state it
			// had before.
			if (!aCopy) CanEditLines = false;
			// A copy is dirty at once so it can be saved straight away; a blank record is not.
			IsDirty = aCopy;
			RaiseCounts();
		}

		/// <summary>
		/// Raised in one go after a record switch, once all ticks, statuses and prices are in
		/// place.
		/// </summary>
		private void RaiseCounts()
		{
			OnPropertyChanged(nameof(EmployeeCount));
			OnPropertyChanged(nameof(RoomCount));
			OnPropertyChanged(nameof(SubscriptionCount));
			OnPropertyChanged(nameof(OptionCount));
			OnPropertyChanged(nameof(StatusCount));
			OnPropertyChanged(nameof(PriceCount));
			OnPropertyChanged(nameof(SubscriptionTabCaption));
			OnPropertyChanged(nameof(OptionTabCaption));
		}

		/// <summary>
		/// Only subscriptions and options have a tab caption with a count; employee and room counts
		/// have none.
		/// </summary>
		private void RaiseTabCaption(string aCountProperty)
		{
			if (aCountProperty == nameof(SubscriptionCount)) OnPropertyChanged(nameof(SubscriptionTabCaption));
			else if (aCountProperty == nameof(OptionCount)) OnPropertyChanged(nameof(OptionTabCaption));
		}

		/// <summary>
		/// Reads the activity and moves each value into the fields under _loading, clamping numbers
		/// to the ranges the inputs accept; then layout, filters and buttons are raised, lines are
		/// unlocked and the record is left clean.
		/// </summary>
		public void LoadRecord(int aId)
		{
			var rec = new Activity(_user, aId);
			_record = rec;
			_loading = true;
			try
			{
				ColorArgb = rec.ColorId;
				Description = rec.SetId;
				// An unknown type falls back to group (1); the type is set early because the pay
				// calculation and lead steps below read IsSeries and IsLead.
				Type = Types.Any(t => t.Id == (int)rec.Type) ? (int)rec.Type : 1;
				// A group not in the list leaves no group selected.
				GroupId = Groups.Any(g => g.Id == rec.GroupId) ? rec.GroupId : (int?)null;
				Cost1 = rec.Cost1.ToString(CultureInfo.CurrentCulture);
				Cost2 = rec.Cost2.ToString(CultureInfo.CurrentCulture);
				Cost3 = rec.Cost3.ToString(CultureInfo.CurrentCulture);
				// A text such as "21,00" becomes "21" while "5,50" stays as it is; SetVat adds
				// unknown rates to the list.
				Vat = SetVat(rec.Vat.ToString(CultureInfo.CurrentCulture).Replace(".00", string.Empty).Replace(",00", string.Empty));
				Mandatory2nd = rec.Mandatory2ndMember;
				if (IsSeries) PayCalcSeries = rec.ActivityCostType == ActivityCostType.PriceProrataSeries ? 1 : 0;
				else PayCalc = rec.CostTypePerActivity ? 1 : 0;
				// Max is clamped to 0..999 and Min to 0..100, as in Save; a lead is then forced to
				// 1 and 0.
				Max = Math.Min(999, Math.Max(0, rec.Maximum)).ToString(CultureInfo.CurrentCulture);
				Min = Math.Min(100, Math.Max(0, rec.Minimum)).ToString(CultureInfo.CurrentCulture);
				if (IsLead)
				{
					Max = "1";
					Min = "0";
				}
				WebTitle = rec.WebTitle;
				WebNote = rec.WebNote;
				WebVisible = rec.WebVisible;
				// A revenue id of 0, or one not in the list, leaves none selected.
				RevenueId = rec.RevenueId > 0 && RevenueGroups.Any(r => r.Id == rec.RevenueId) ? rec.RevenueId : (int?)null;
				InvoiceDescription = rec.InvoiceDescription;

				_image = null;
				try
				{
					// A copy of the record's image is kept so later work uses its own bitmap; on
					// failure the record shows no picture.
					if (rec.Image != null) _image = new Bitmap(rec.Image);
				}
				catch (Exception ex) { DebugLog.Warn("activiteit: foto: " + ex.Message, "Activity"); }
				_imageChanged = false;
				Picture = ToSource(_image);

				ContactNumber = Math.Max(0, Math.Min(32, rec.ContactNumber));
				UseClubBalance = rec.DeductCredit;
				PayPerUse = rec.PayPerUse;
				UseSubscription = rec.UseSubscription;
				Private = rec.PrivateItem;
				Active = rec.Active;
				AllowLeads = rec.AllowLeads;
				try
				{
					VisitType = (int)rec.VisitTypeOrDerived;
				}
				catch (Exception ex)
				{
					VisitType = 0;
					DebugLog.Warn("activiteit: soort: " + ex.Message, "Activity");
				}
				MinAge = Math.Max(0, Math.Min(120, rec.MinAge)).ToString(CultureInfo.CurrentCulture);
				MaxAge = Math.Max(0, Math.Min(120, rec.MaxAge)).ToString(CultureInfo.CurrentCulture);
				EmpNotification = (int)rec.EmployeeNotification;
				ReservationMailId = _templates.Any(t => t.Id == rec.ReservationEmailId) ? rec.ReservationEmailId : 0;
				CancellationMailId = _templates.Any(t => t.Id == rec.CancellationEmailId) ? rec.CancellationEmailId : 0;

				if (rec.HasCreditsUsed)
				{
					UseCredits = true;
					Credits = rec.CreditsUsed.ToString(CultureInfo.CurrentCulture);
				}
				else
				{
					UseCredits = false;
					Credits = string.Empty;
				}
				// Cancel-until minutes are taken over only with club balance on, clamped to
				// 0..99999; otherwise "0".
				CancelUntil = (rec.DeductCredit ? Math.Min(99999, Math.Max(0, rec.CancelUntilMinutes)) : 0).ToString(CultureInfo.CurrentCulture);

				if (rec.AutoCancelMinutes.HasValue)
				{
					AutoCancelMinutes = rec.AutoCancelMinutes.Value.ToString(CultureInfo.CurrentCulture);
					AutoCancelOn = true;
				}
				else
				{
					AutoCancelMinutes = string.Empty;
					AutoCancelOn = false;
				}

				if (rec.HasfixedStartHour)
				{
					FixedStartOn = true;
					// Hour and optional minute become one time text: hour 9 and minute 30 give 570
					// minutes and "09:30", while hour 9 without a minute gives "09:00".
					FixedStart = FormatMinutes(rec.FixedStartHour * 60 + (rec.HasfixedStartMinute ? rec.FixedStartMinute : 0));
				}
				else
				{
					FixedStartOn = false;
					FixedStart = "00:00";
				}
				// A negative duration shows as "00:00", and 90 minutes as "01:30".
				Duration = FormatMinutes(Math.Max(0, rec.DurationMinutes));

				// Een eigenaar-club die niet in de lijst staat, wordt toegevoegd.
				if (rec.OwnerId > 0 && !Clubs.Any(c => c.Id == rec.OwnerId))
				{
					// An owner club missing from the list, such as an inactive one or one the
					// employee may not access, is added so the combo can show it; an owner not
					// found at all falls back to 0.
					Club owner = null;
					try { owner = _user.Clubs.Cast<Club>().FirstOrDefault(c => c.Id == rec.OwnerId); } catch { }
					if (owner != null) Clubs.Add(new ActivityProgramOption { Id = owner.Id, Text = owner.Description });
				}
				ClubOwnerId = Clubs.Any(c => c.Id == rec.OwnerId) ? rec.OwnerId : 0;

				// Popup types outside 0..3 are clamped into range.
				PopupType = Math.Max(0, Math.Min(3, (int)rec.PopupType));
				PopupQuestion = rec.PopupQuestion;
				// Rating is on whenever the stored days are above 0.
				AskRating = rec.RatingDays > 0;
				RatingDays = Math.Max(0, Math.Min(9999, rec.RatingDays)).ToString(CultureInfo.CurrentCulture);

				// All ticks are cleared first, so a link list that fails to load stays unticked
				// instead of keeping the previous record's ticks.
				foreach (var row in Employees.Concat(Rooms).Concat(Subscriptions).Concat(Options)) row.Include = false;

				var employeeIds = new HashSet<int>();
				try
				{
					foreach (DataRow row in rec.Employees.GetData(false).Rows)
					{
						if (row.RowState != DataRowState.Deleted) employeeIds.Add(IntOf(row["emp_id"]));
					}
				}
				catch (Exception ex) { DebugLog.Warn("activiteit: gekoppelde medewerkers: " + ex.Message, "Activity"); }
				foreach (var row in Employees) row.Include = employeeIds.Contains(row.Id);

				var roomIds = new HashSet<int>();
				try
				{
					// Rooms come from the record's room list rather than from a data table.
					foreach (Room room in rec.Rooms(0)) roomIds.Add(room.Id);
				}
				catch (Exception ex) { DebugLog.Warn("activiteit: gekoppelde locaties: " + ex.Message, "Activity"); }
				foreach (var row in Rooms) row.Include = roomIds.Contains(row.Id);

				var subscriptionIds = new HashSet<int>();
				try
				{
					foreach (DataRow row in rec.ActivitySubs.GetData().Rows)
					{
						if (row.RowState != DataRowState.Deleted) subscriptionIds.Add(IntOf(row["sub_id"]));
					}
				}
				catch (Exception ex) { DebugLog.Warn("activiteit: gekoppelde lidmaatschappen: " + ex.Message, "Activity"); }
				foreach (var row in Subscriptions) row.Include = subscriptionIds.Contains(row.Id);

				var optionIds = new HashSet<int>();
				try
				{
					foreach (DataRow row in rec.ActivityOptions.GetData().Rows)
					{
						if (row.RowState != DataRowState.Deleted) optionIds.Add(IntOf(row["option_id"]));
					}
				}
				catch (Exception ex) { DebugLog.Warn("activiteit: gekoppelde opties: " + ex.Message, "Activity"); }
				foreach (var row in Options) row.Include = optionIds.Contains(row.Id);

				LoadStatuses(rec.SetId);
				LoadPrices(rec.SetId);
			}
			finally
			{
				_loading = false;
			}
			OnLayoutChanged();
			ApplyEmployeeFilter();
			// Each load resets the subscription filter to active only, while the employee filter
			// keeps its mode but takes a fresh snapshot.
			SetSubscriptionFilter(true);
			RaiseButtons();
			CanEditLines = true;
			IsDirty = false;
			RaiseCounts();
		}

		private void LoadStatuses(string aSetId)
		{
			Statuses.Clear();
			try
			{
				foreach (ActivityStatus status in new ActivityStatuses(_user, aSetId))
				{
					// A status id not among the choices gets a "#id" entry so its combo still
					// shows a selection.
					if (!StatusChoices.Any(c => c.Id == status.StatusId))
						StatusChoices.Add(new ActivityProgramOption { Id = status.StatusId, Text = "#" + status.StatusId });
					Statuses.Add(new ActivityProgramStatusRow
					{
						StatusId = status.StatusId,
						Perc = status.ReductionPercentage?.ToString(CultureInfo.CurrentCulture) ?? string.Empty,
						Amount = status.ReductionAmount?.ToString(CultureInfo.CurrentCulture) ?? string.Empty
					});
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("activiteit: statussen laden: " + ex.Message, "Activity");
			}
		}

		private void LoadPrices(string aSetId)
		{
			Prices.Clear();
			try
			{
				// Cost is shown with two decimals in the current culture, so 12.5 shows as "12.50"
				// or "12,50".
				foreach (ActivityPrice price in new ActivityPrices(_user, aSetId))
				{
					Prices.Add(new ActivityProgramPriceRow
					{
						Id = price.Id,
						Description = price.Description,
						Cost = price.Cost.ToString("0.00", CultureInfo.CurrentCulture),
						SeqNo = price.SequenceNo.ToString(CultureInfo.CurrentCulture),
						Active = price.Active
					});
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("activiteit: prijzen laden: " + ex.Message, "Activity");
			}
		}

		/// <summary>
		/// Het btw-tarief; een onbekend tarief wordt aan de keuzelijst toegevoegd, leeg geeft het eerste tarief.
		/// </summary>
		private string SetVat(string aValue)
		{
			// " 21 " gives "21" and adds it when missing; an empty value gives the first option,
			// or null when the list is empty.
			var vat = (aValue ?? string.Empty).Trim();
			if (vat.Length == 0) return VatOptions.FirstOrDefault();
			if (!VatOptions.Contains(vat)) VatOptions.Add(vat);
			return vat;
		}

		// ================================================================= Regels

		public ActivityProgramStatusRow AddStatusLine()
		{
			// A new status line starts on the first choice, and the method returns null when there
			// are no choices; duplicate statuses are caught by Validate.
			var sel = StatusChoices.FirstOrDefault();
			if (sel is null) return null;
			var l = new ActivityProgramStatusRow { StatusId = sel.Id };
			Statuses.Add(l);
			return l;
		}

		public ActivityProgramPriceRow AddPriceLine()
		{
			int s = 0;
			// The new line gets the highest order plus one: orders "10", "x" and "3" read as 10, 0
			// and 3 and give "11".
			foreach (var p in Prices) s = Math.Max(s, ParseInt(p.SeqNo, 0, 9999));
			var row = new ActivityProgramPriceRow { Id = 0, Description = string.Empty, Cost = 0m.ToString("0.00", CultureInfo.CurrentCulture), SeqNo = (s + 1).ToString(CultureInfo.CurrentCulture), Active = true };
			Prices.Add(row);
			return row;
		}

		// ================================================================= Record

		public void Save()
		{
			// Save makes no checks of its own, as Validate holds the required-field rules; a
			// missing record object is created here.
			var rec = _record ?? (_record = new Activity(_user));
			var setId = _description.Trim();
			Activity previous = null;
			if (!rec.IsNew)
			{
				// The stored version from before this save, read for the comparisons that update
				// planned activities; a read failure skips those updates.
				try { previous = new Activity(_user, rec.Id); }
				catch (Exception ex) { DebugLog.Warn("activiteit: vorige versie: " + ex.Message, "Activity"); }
			}
			int fixedStart, duration;
			decimal cost1, cost2, cost3, vat, credits, autoCancel;

			rec.SetId = setId;
			rec.Color = System.Drawing.Color.FromArgb(_colorArgb);
			// Costs that do not parse leave the record's cost unchanged, while VAT that does not
			// parse becomes 0.
			if (TryNumber(_cost1, out cost1)) rec.Cost1 = cost1;
			if (TryNumber(_cost2, out cost2)) rec.Cost2 = cost2;
			if (TryNumber(_cost3, out cost3)) rec.Cost3 = cost3;
			rec.OwnerId = _clubOwnerId.GetValueOrDefault();
			rec.PopupType = (Drabezo.TorveNo.BusinessLayer.PopupType)_popupType;
			rec.PopupQuestion = _popupQuestion;
			rec.Vat = TryNumber(_vat, out vat) ? vat : 0m;
			rec.Maximum = ParseInt(_max, 0, 999);
			rec.Minimum = ParseInt(_min, 0, 100);
			// The parse result is ignored, so an invalid duration is written as 0 minutes.
			TryParseTime(_duration, 99, out duration);
			rec.DurationMinutes = duration;
			rec.Type = (SetType)_type;
			rec.WebVisible = _webVisible;
			rec.Active = _active;
			rec.WebTitle = _webTitle;
			rec.WebNote = _webNote;
			// Rating days are written only while rating is on; otherwise 0.
			rec.RatingDays = _askRating ? ParseInt(_ratingDays, 0, 9999) : 0;
			rec.MinAge = ParseInt(_minAge, 0, 120);
			rec.MaxAge = ParseInt(_maxAge, 0, 120);
			// Series records store full or pro rata pricing, and other types store a price per
			// activity or per person.
			if (IsSeries) rec.ActivityCostType = _payCalcSeries == 1 ? ActivityCostType.PriceProrataSeries : ActivityCostType.PriceFullSeries;
			else rec.CostTypePerActivity = _payCalc == 1;
			rec.RevenueId = _revenueId.GetValueOrDefault();
			rec.InvoiceDescription = _invoiceDescription;
			// The second-member flag is kept only while the option is shown, so raising Max to 5
			// drops it on save.
			rec.Mandatory2ndMember = ShowMandatory2nd && _mandatory2nd;
			// Auto cancel needs both the toggle and a number; otherwise it is cleared and the
			// toggle switched off, so "abc" minutes turn auto cancel off.
			if (_autoCancelOn && TryNumber(_autoCancelMinutes, out autoCancel))
			{
				rec.AutoCancelMinutes = (int)Math.Round(autoCancel);
			}
			else
			{
				rec.AutoCancelMinutes = null;
				AutoCancelOn = false;
			}
			rec.ContactNumber = Math.Max(0, Math.Min(32, _contactNumber));
			rec.DeductCredit = _useClubBalance;
			rec.PayPerUse = _payPerUse;
			rec.UseSubscription = _useSubscription;
			rec.PrivateItem = _private;
			rec.AllowLeads = _allowLeads;
			rec.VisitType = (PosItemType)_visitType;
			// Cancel-until minutes are stored only with club balance on, clamped to 0..99999.
			rec.CancelUntilMinutes = _useClubBalance ? ParseInt(_cancelUntil, 0, 99999) : 0;
			// Credits are rounded to whole credits; empty text, as left after turning credits off,
			// gives 0.
			rec.CreditsUsed = TryNumber(_credits, out credits) ? (int)Math.Round(credits) : 0;
			// 570 minutes are stored as hour 9 and minute 30; a fixed start that is off or invalid
			// clears the fixed hour.
			if (_fixedStartOn && TryParseTime(_fixedStart, 23, out fixedStart))
			{
				rec.FixedStartHour = fixedStart / 60;
				rec.FixedStartMinute = fixedStart % 60;
			}
			else
			{
				rec.HasfixedStartHour = false;
			}
			// Without a selected group the record keeps the group it has.
			if (_groupId.HasValue) rec.GroupId = _groupId.Value;
			// Negative notification values are written as 0.
			rec.EmployeeNotification = (EmployeeNotificationType)Math.Max(_empNotification, 0);
			rec.ReservationEmailId = _reservationMailId;
			rec.CancellationEmailId = _cancellationMailId;
			if (_imageChanged || rec.IsNew) rec.Image = _image;

			rec.Update(Emp);
			_imageChanged = false;

			// Each link tab writes the ids of its ticked rows as invariant strings, rows hidden by
			// a filter included.
			rec.SetActivityEmployee(Employees.Where(r => r.Include).Select(r => r.Id.ToString(CultureInfo.InvariantCulture)).ToArray());
			rec.SetActivityRoom(Rooms.Where(r => r.Include).Select(r => r.Id.ToString(CultureInfo.InvariantCulture)).ToArray());
			rec.SetActivitySubscription(Subscriptions.Where(r => r.Include).Select(r => r.Id.ToString(CultureInfo.InvariantCulture)).ToArray());
			rec.SetActivityOption(Options.Where(r => r.Include).Select(r => r.Id.ToString(CultureInfo.InvariantCulture)).ToArray());

			// Wijzigingen doorvoeren in de geplande activiteiten.
			if (previous != null)
			{
				// Planned activities follow changes in colour, maximum and name; the old name is
				// passed along for the rename.
				if (rec.ColorId != previous.ColorId) rec.UpdateFutureColor();
				if (rec.Maximum != previous.Maximum) rec.UpdateFutureMaxItems();
				if (!string.Equals(rec.SetId, previous.SetId, StringComparison.Ordinal)) rec.UpdateNewDescription(previous.SetId);
				// Cost changes are passed on only when old and new cost are both above 0: 10 to 12
				// is passed on, 0 to 12 is not.
				if (rec.Cost1 > 0m && previous.Cost1 > 0m && rec.Cost1 != previous.Cost1) rec.UpdateNewCost();
			}

			// Saved is set before the lines are written, so the caller sees a save even when
			// statuses or prices then throw.
			Saved = true;
			try
			{
				SaveStatuses(rec.SetId);
				SavePrices(rec.SetId);
			}
			finally
			{
				// Whatever happens to the lines, the list is rebuilt and the description shows the
				// stored set id, which is the trimmed text; if an exception escapes, the record
				// stays dirty because IsDirty is cleared only after this block.
				_user.RefreshMyTorveNo("ACTIVITY");
				_user.Activities = null;
				RebuildPicker();
				_description = rec.SetId;
				OnPropertyChanged(nameof(Description));
				RaiseButtons();
				CanEditLines = true;
			}
			IsDirty = false;
		}

		/// <summary>
		/// Controleer de verplichte velden; de tekstsleutel van de eerste fout (met het tabblad in aTab),
		/// null bij geldig.
		/// </summary>
		public string Validate(out int aTab, out string aFallback)
		{
			// Checks run in a fixed order and stop at the first failure; aTab points to the tab
			// that holds it: 0 for the general fields, 7 for statuses, 2 for prices.
			aTab = 0;
			aFallback = null;
			var setId = _description.Trim();
			if (setId.Length == 0) { aFallback = "Vul een omschrijving in."; return "msgPleaseFillinDescription"; }
			// Uniqueness is checked for a new record, or when the name changes by more than case,
			// so renaming "yoga" to "Yoga" skips the check.
			if (IsNew || !string.Equals(_record.SetId, setId, StringComparison.OrdinalIgnoreCase))
			{
				_user.Activities = null;
				if (_user.Activities.Exists(setId)) { aFallback = "Deze omschrijving bestaat al."; return "msgUniqueKey"; }
			}
			if (DurationInvalid || FixedStartInvalid) { aFallback = "Niet alle velden zijn ingevuld."; return "msgNotAllFieldsFilledIn"; }

			// Tab 7: statussen.
			aTab = 7;
			foreach (var l in Statuses)
			{
				if (l.StatusId <= 0) { aFallback = "Niet alle velden zijn ingevuld."; return "msgNotAllFieldsFilledIn"; }
				// A status line needs a valid status and at least one numeric reduction, and every
				// filled field must parse.
				bool hasP = TryNumber(l.Perc, out var p), hasA = TryNumber(l.Amount, out var a);
				if ((l.Perc.Trim().Length > 0 && !hasP) || (l.Amount.Trim().Length > 0 && !hasA))
				{ aFallback = "Geen geldig getal."; return "msgNotNumeric"; }
				// When a percentage is given only its 0..100 range is checked, otherwise the
				// amount must not be negative: 20 % passes, 120 % fails, and an amount of -5
				// fails.
				if (hasP) { if (p < 0 || p > 100) { aFallback = "Niet alle velden zijn ingevuld."; return "msgNotAllFieldsFilledIn"; } }
				else if (hasA) { if (a < 0) { aFallback = "Niet alle velden zijn ingevuld."; return "msgNotAllFieldsFilledIn"; } }
				else { aFallback = "Niet alle velden zijn ingevuld."; return "msgNotAllFieldsFilledIn"; }
			}
			// Each status may occur only once.
			if (Statuses.GroupBy(s => s.StatusId).Any(g => g.Count() > 1)) { aFallback = "Deze waarde bestaat al."; return "msgUniqueKey"; }

			// Tab 2: prijzen.
			aTab = 2;
			foreach (var row in Prices)
			{
				if (string.IsNullOrWhiteSpace(row.Description)) { aFallback = "Niet alle velden zijn ingevuld."; return "msgNotAllFieldsFilledIn"; }
				// Cost and order may be empty, which Save reads as 0, but filled values must
				// parse.
				if ((row.Cost.Trim().Length > 0 && !TryNumber(row.Cost, out _)) || (row.SeqNo.Trim().Length > 0 && !TryNumber(row.SeqNo, out _)))
				{ aFallback = "Geen geldig getal."; return "msgNotNumeric"; }
			}

			aTab = 0;
			return null;
		}

		private void SaveStatuses(string aSetId)
		{
			// Stored statuses without a row are deleted and the others added or updated; a blank
			// percentage or amount is stored as null.
			var statuses = new ActivityStatuses(_user, aSetId);
			var rows = Statuses.ToList();
			foreach (ActivityStatus status in statuses.ToList())
			{
				if (!rows.Any(w => w.StatusId == status.StatusId)) statuses.Delete(status.StatusId);
			}
			foreach (var row in rows)
			{
				decimal? perc = TryNumber(row.Perc, out var p) ? p : (decimal?)null;
				decimal? amount = TryNumber(row.Amount, out var a) ? a : (decimal?)null;
				var status = statuses.FindById(row.StatusId);
				if (status == null)
				{
					status = statuses.AddNew();
					status.StatusId = row.StatusId;
				}
				// Fields are written only when they differ.
				if (status.ReductionPercentage != perc) status.ReductionPercentage = perc;
				if (status.ReductionAmount != amount) status.ReductionAmount = amount;
			}
			try
			{
				statuses.Update();
			}
			catch (DBConcurrencyException)
			{
				// On a concurrency conflict the rows are reloaded from the store without marking
				// the record dirty, and the exception then passes on to the caller.
				bool loading = _loading;
				_loading = true;
				try { LoadStatuses(aSetId); }
				finally { _loading = loading; }
				throw;
			}
		}

		private void SavePrices(string aSetId)
		{
			var prices = new ActivityPrices(_user, aSetId);
			// Only rows with a stored id are kept, so prices removed on screen are deleted from
			// the store.
			var keep = new HashSet<int>(Prices.Where(r => r.Id > 0).Select(r => r.Id));
			foreach (ActivityPrice price in prices.ToList())
			{
				if (!keep.Contains(price.Id)) prices.Delete(price.Id);
			}
			foreach (var row in Prices)
			{
				// Rows with id 0, or an id no longer stored, are added as new prices.
				var price = row.Id > 0 ? prices.FindById(row.Id) : null;
				if (price == null) price = prices.AddNew();
				decimal cost = TryNumber(row.Cost, out var c) ? c : 0m;
				// Order text is clamped to 0..9999, and unparsable text gives 0.
				int seqNo = ParseInt(row.SeqNo, 0, 9999);
				var description = row.Description.Trim();
				if (price.Description != description) price.Description = description;
				if (price.Cost != cost) price.Cost = cost;
				if (price.SequenceNo != seqNo) price.SequenceNo = seqNo;
				if (price.Active != row.Active) price.Active = row.Active;
			}
			try
			{
				prices.Update();
			}
			catch (DBConcurrencyException)
			{
				bool loading = _loading;
				_loading = true;
				try { LoadPrices(aSetId); }
				finally { _loading = loading; }
				throw;
			}
			// After a successful update the rows are reloaded from the store, each taking its Id
			// from the stored prices, while _loading keeps the reload from dirtying the record.
			bool wasLoading = _loading;
			_loading = true;
			try { LoadPrices(aSetId); }
			finally { _loading = wasLoading; }
			OnPropertyChanged(nameof(PriceCount));
		}

		/// <summary>
		/// A new record has nothing to delete; otherwise the record is deleted, Saved is set and
		/// the list rebuilt, while the fields keep their values.
		/// </summary>
		public void Delete()
		{
			if (IsNew) return;
			_record.Delete(Emp);
			Saved = true;
			_user.Activities = null;
			RebuildPicker();
		}

		// ================================================================= Invoer

		internal static bool TryNumber(string aText, out decimal aValue)
		{
			// Euro signs are stripped before the text goes to DecimalInput.TryParse, and null
			// counts as empty text.
			return DecimalInput.TryParse((aText ?? string.Empty).Replace("€", string.Empty), out aValue);
		}

		internal static int ParseInt(string aText, int aMin, int aMax)
		{
			// Unparsable text gives aMin; values are rounded half to even and then clamped, so
			// ("1234", 0, 999) gives 999 and a parsed 2.5 gives 2.
			if (!TryNumber(aText, out var value)) return aMin;
			return (int)Math.Max(aMin, Math.Min(aMax, Math.Round(value)));
		}

		internal static string FormatMinutes(int aMinutes)
		{
			// 570 gives "09:30"; hours above 99 get more digits, so 6000 gives "100:00".
			return (aMinutes / 60).ToString("00", CultureInfo.InvariantCulture) + ":" + (aMinutes % 60).ToString("00", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Leest een tijd als "u:mm", "u.mm", "uumm" of "uu" (ook met 'u' of 'h' als scheiding) naar minuten.
		/// </summary>
		internal static bool TryParseTime(string aText, int aMaxHours, out int aMinutes)
		{
			aMinutes = 0;
			// '.', 'u' and 'h' all act as the separator, so "9.30", "9u30" and "9h30" read like
			// "9:30".
			var text = (aText ?? string.Empty).Trim().Replace('.', ':').Replace('u', ':').Replace('h', ':');
			if (text.Length == 0) return false;
			int hours, minutes;
			int sep = text.IndexOf(':');
			if (sep >= 0)
			{
				// A leading separator means 0 hours, so ":45" gives 45 minutes; an empty minute
				// part means 0, so "1h" gives 60.
				var hourPart = sep == 0 ? "0" : text.Substring(0, sep);
				var minutePart = text.Substring(sep + 1);
				// Each part may have at most two digits, so "1:30:00" and "123:00" fail; a single
				// minute digit counts as it is, so "1:5" is 65 minutes.
				if (!hourPart.All(char.IsDigit) || !minutePart.All(char.IsDigit) || hourPart.Length > 2 || minutePart.Length > 2) return false;
				hours = int.Parse(hourPart, CultureInfo.InvariantCulture);
				minutes = minutePart.Length == 0 ? 0 : int.Parse(minutePart, CultureInfo.InvariantCulture);
			}
			else
			{
				if (!text.All(char.IsDigit) || text.Length > 4) return false;
				// Without a separator, one or two digits are hours, so "12" gives 720; with three
				// or four digits the last two are minutes, so "930" gives 570.
				if (text.Length <= 2)
				{
					hours = int.Parse(text, CultureInfo.InvariantCulture);
					minutes = 0;
				}
				else
				{
					hours = int.Parse(text.Substring(0, text.Length - 2), CultureInfo.InvariantCulture);
					minutes = int.Parse(text.Substring(text.Length - 2), CultureInfo.InvariantCulture);
				}
			}
			// Hours above aMaxHours or minutes above 59 fail, as "1:75" does.
			if (hours < 0 || hours > aMaxHours || minutes < 0 || minutes > 59) return false;
			aMinutes = hours * 60 + minutes;
			return true;
		}
	}
}
