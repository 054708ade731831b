/*
 * Sales-order editing window: loads one order into bindable fields and line view models, tracks
 * unsaved edits, and writes header and lines back through the objects held by the connected user.
 * Data enters through New, Load or MakeCopy. Each of these sets _loading so that field assignments
 * do not mark the form dirty, and each ends with RaiseAll so that every derived property
 * refreshes. Field and line edits call Dirty. Save and the status actions write through the
 * business layer and then reload the order, while Delete fires Deleted instead. CheckChanged
 * guards refresh and browsing by offering to save first. No dialogs are shown here: the window
 * supplies the Ask, Warn, Info and PickRelation delegates and listens to the Written, Deleted and
 * ExpandDetails events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace TorveNo
{
	public sealed class SalesOrderViewModel : ObservableObject
	{
		private readonly ConnectedUser _user;
		private SalesOrder _order;
		/// <summary>
		/// Ids to browse through when the window was opened from a result list; it is null unless
		/// that list held more than one id.
		/// </summary>
		private List<int> _list;
		/// <summary>
		/// True while New, Load or MakeCopy fill the fields, so that Dirty ignores the setter calls
		/// they trigger.
		/// </summary>
		private bool _loading;
		private bool _dirty;
		private bool _copyMode;
		/// <summary>
		/// Id of the order that was last loaded or saved, or 0 for a new order or a copy; Save lets
		/// the number field equal this id without treating it as taken.
		/// </summary>
		private int _lastBrowsedId;
		/// <summary>
		/// Member id that was last resolved to a name, so that MemberEntered does not query the
		/// same member again.
		/// </summary>
		private int _lastCheckedMember;

		/// <summary>Bevragingen naar de andere lagen: vraag bevestiging, vertel iets, kies een factuurtype.</summary>
		public Func<string, bool> Ask;
		public Action<string> Warn;
		public Action<string> Info;
		/// <summary>
		/// Returns aOk false to cancel invoice creation; when no delegate is set, CreateInvoice
		/// goes ahead with a null relation, which becomes relation id 1.
		/// </summary>
		public Func<(bool aOk, InvoiceRelation aRelation)> PickRelation;

		public System.Collections.ObjectModel.ObservableCollection<InvoiceOption> Clubs { get; } = new System.Collections.ObjectModel.ObservableCollection<InvoiceOption>();
		public System.Collections.ObjectModel.ObservableCollection<InvoiceOption> Origins { get; } = new System.Collections.ObjectModel.ObservableCollection<InvoiceOption>();
		public System.Collections.ObjectModel.ObservableCollection<string> Employees { get; } = new System.Collections.ObjectModel.ObservableCollection<string>();
		public System.Collections.ObjectModel.ObservableCollection<SalesOrderLineVm> Lines { get; } = new System.Collections.ObjectModel.ObservableCollection<SalesOrderLineVm>();
		public System.Collections.ObjectModel.ObservableCollection<SalesOrderNextStatus> NextStatuses { get; } = new System.Collections.ObjectModel.ObservableCollection<SalesOrderNextStatus>();

		/// <summary>Het venster mag sluiten.</summary>
		private bool _saved;

		/// <summary>
		/// Nothing in this class sets this back to false, so once any write succeeds it stays true
		/// for the life of the view model.
		/// </summary>
		public bool Saved
		{
			get => _saved;
			private set
			{
				_saved = value;
				if (value)
				{
					Written?.Invoke();
				}
			}
		}

		/// <summary>
		/// Raised every time Saved is set to true, including on repeated saves.
		/// </summary>
		public event Action Written;

		/// <summary>De order werd geschrapt.</summary>
		public event Action Deleted;

		/// <summary>Het venster moet zijn uitklapbare velden tonen.</summary>
		public event Action ExpandDetails;
		private string _idText = "";

		public string OrderIdText
		{
			get => _idText;
			set
			{
				if (Set(ref _idText, (value ?? "").Trim()))
				{
					Dirty();
				}
			}
		}
		private string _memberIdText = "";

		public string MemberIdText
		{
			get => _memberIdText;
			set
			{
				if (Set(ref _memberIdText, (value ?? "").Trim()))
				{
					MemberRed = false;
					if (_memberIdText.Length == 0)
					{
						MemberName = string.Empty;
					}
					Dirty();
				}
			}
		}
		private string _memberName = "";

		public string MemberName
		{
			get => _memberName;
			private set => Set(ref _memberName, value ?? "");
		}
		private string _customer = "";

		public string Customer
		{
			get => _customer;
			private set
			{
				if (Set(ref _customer, value ?? ""))
				{
					OnPropertyChanged("SummaryCustomer");
					OnPropertyChanged("HeaderTitle");
					OnPropertyChanged("HeaderCustomerText");
					OnPropertyChanged("CollapsedSummary");
					Dirty();
				}
			}
		}
		private string _email = "";

		public string Email
		{
			get => _email;
			set
			{
				if (Set(ref _email, value ?? ""))
				{
					OnPropertyChanged("ShowMail");
					Dirty();
				}
			}
		}
		private string _employee = "";

		public string EmployeeText
		{
			get => _employee;
			set
			{
				if (Set(ref _employee, value ?? ""))
				{
					Dirty();
				}
			}
		}
		private string _reference = "";

		public string Reference
		{
			get => _reference;
			set
			{
				if (Set(ref _reference, value ?? ""))
				{
					Dirty();
				}
			}
		}
		private string _note = "";

		public string Note
		{
			get => _note;
			set
			{
				if (Set(ref _note, value ?? ""))
				{
					OnPropertyChanged("HasNote");
					Dirty();
				}
			}
		}
		private DateTime? _orderDate = DateTime.Today;

		public DateTime? OrderDate
		{
			get => _orderDate;
			set
			{
				if (Set(ref _orderDate, value))
				{
					OnPropertyChanged("CollapsedSummary");
					Dirty();
				}
			}
		}
		private InvoiceOption _club;

		public InvoiceOption Club
		{
			get => _club;
			set
			{
				if (Set(ref _club, value))
				{
					Dirty();
				}
			}
		}
		private InvoiceOption _origin;

		public InvoiceOption Origin
		{
			get => _origin;
			set
			{
				if (Set(ref _origin, value))
				{
					OnPropertyChanged("OriginName");
					Dirty();
				}
			}
		}

		// --- toestand ---

		private bool _memberRed;

		public bool MemberRed
		{
			get => _memberRed;
			private set => Set(ref _memberRed, value);
		}


		/// <summary>
		/// The Lines handler keeps the count, the tab caption and the totals in step with every
		/// add, remove, move or clear. The option lists are filled once here, so they show the data
		/// as it was when the window opened.
		/// </summary>
		public SalesOrderViewModel(ConnectedUser aUser)
		{
			_user = aUser;
			Lines.CollectionChanged += (s, e) =>
			{
				OnPropertyChanged("LineCount");
				OnPropertyChanged("LinesCaption");
				RaiseTotals();
			};
			FillLists();
		}

		private Employee Emp => _user?.CurrentEmployee;
		/// <summary>
		/// Evaluates to 0 when there is no user or no current club; New then finds no matching club
		/// unless one of the options has id 0.
		/// </summary>
		private int ClubId => _user?.CurrentClub?.Id ?? 0;
		/// <summary>
		/// Formats through the user's money rounding. Any exception, including a null user, falls
		/// back to two-decimal number formatting.
		/// </summary>
		private string Money(decimal a)
		{
			try
			{
				return _user.RoundMoneyNoRuleCurrency(a);
			}
			catch
			{
				return a.ToString("N2");
			}
		}

		public bool CanOpen => Emp?.AllowPosSalesOrders == true;
		public bool CanUpdate => Emp?.AllowInvoiceUpdate == true;
		public bool ShowDelete => Emp?.AllowInvoiceDelete == true;

		/// <summary>Blader-muisknoppen — alleen als iemand door meerdere orders mag bladeren.</summary>
		public bool ShowNav => (Emp?.AllowInvoicesSearch == true) && !_copyMode;
		public bool HasOrder => _order != null;

		/// <summary>De huidige status laat geen wijzigingen meer toe.</summary>
		public bool StatusReadOnly => _order?.Status?.IsReadyOnly == true;
		public bool FieldsEditable => CanUpdate && !StatusReadOnly;

		/// <summary>Het nummer zelf mag enkel bij een nieuwe order wijzigen — het is het sleutelveld.</summary>
		public bool CanEditId => FieldsEditable && _order == null && (Emp?.AllowInvoiceChangeInvoiceId == true);
		/// <summary>
		/// Requires a real edit: loading sets _dirty false, so a freshly loaded order cannot be
		/// saved until something changes.
		/// </summary>
		public bool CanSave => CanUpdate && _dirty && !StatusReadOnly;
		public bool CanDelete => HasOrder && ShowDelete && !StatusReadOnly;
		public bool CanEditLines => HasOrder && CanUpdate && !StatusReadOnly;
		public bool ShowMail => HasOrder && _email.Length > 0;
		public bool IsDirty => _dirty;
		public bool IsCopy => _copyMode;

		/// <summary>
		/// Raises IsDirty and CanSave only on the first change after a load, not on every
		/// keystroke.
		/// </summary>
		private void Dirty()
		{
			if (_loading)
			{
				return;
			}
			if (!_dirty)
			{
				_dirty = true;
				OnPropertyChanged("IsDirty");
				OnPropertyChanged("CanSave");
			}
		}

		/// <summary>
		/// Each list is filled in its own try block, so a failure in one list leaves the others
		/// intact and is only logged.
		/// </summary>
		private void FillLists()
		{
			if (_user == null)
			{
				return;
			}
			try
			{
				// Rows without an owner are skipped, because the owner column provides the option
				// id.
				foreach (DataRow lRow in _user.Clubs.GetData(true).Rows)
				{
					if (lRow.RowState != DataRowState.Deleted && lRow["owner"] != DBNull.Value)
					{
						Clubs.Add(new InvoiceOption { Id = Convert.ToInt32(lRow["owner"]), Text = lRow["name"] as string ?? string.Empty });
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("verkooporder: clubs: " + ex.Message, "Pos");
			}
			try
			{
				foreach (DataRow lRow in _user.SalesOrderOrigins.GetData(true).Rows)
				{
					if (lRow.RowState != DataRowState.Deleted)
					{
						Origins.Add(new InvoiceOption
						{
							Id = lRow["origin_id"] == DBNull.Value ? 0 : Convert.ToInt32(lRow["origin_id"]),
							Text = lRow["origin_name"] as string ?? string.Empty
						});
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("verkooporder: herkomst: " + ex.Message, "Pos");
			}
			// Guarantees an empty choice with id 0. Save turns that choice into a null origin, and
			// Load selects it for orders without an origin.
			if (!Origins.Any(o => (int)o.Id == 0))
			{
				Origins.Insert(0, new InvoiceOption { Id = 0, Text = string.Empty });
			}
			try
			{
				// A blank entry comes first so that the employee field can be left empty.
				Employees.Add(string.Empty);
				foreach (Employee lEmp in _user.Employees)
				{
					// Oud-personeel valt weg uit de lijst, maar staat een order er nog op, dan blijft de naam zichtbaar.
					if (lEmp.Active && lEmp.HasClubAccess(ClubId))
					{
						Employees.Add(lEmp.FullName);
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("verkooporder: personeel: " + ex.Message, "Pos");
			}
		}

		// --- titelbalk ---

		public string WindowTitle
		{
			// A copy shows only the copy label, because it has no number until it is saved.
			get
			{
				if (_copyMode)
				{
					return T.Get("lblcopy");
				}
				return _order == null ? T.Or("lblNewSalesOrder", "Nieuwe order") : T.Or("lblSalesOrder", "Order") + " " + _order.Id;
			}
		}

		/// <summary>Vaste linkerkolom in de docked-stijl.</summary>
		public string SummaryType => T.Or("Salesorder", "Order");
		public string SummaryId => _order == null ? T.Or("lblnew", "Nieuw") : _order.Id.ToString();
		public string SummaryCustomer => _customer;
		public string StatusText => _order?.Status?.Description ?? string.Empty;
		/// <summary>Brush voor op een XAML-element.</summary>
		public System.Windows.Media.Brush StatusBrush => SalesOrderColors.Of(_order?.Status);
		/// <summary>Achtergrond van het nummervak in de statuskleur.</summary>
		public System.Windows.Media.Brush IdBoxBrush => _order?.Status == null ? (System.Windows.Media.Brush)null : SalesOrderColors.Of(_order.Status);
		/// <summary>Leesbare voorgrond op IdBoxBrush — wit of donker naargelang de helderheid.</summary>
		public System.Windows.Media.Brush IdBoxFore => _order?.Status == null ? (System.Windows.Media.Brush)null : SalesOrderColors.TextOn(SalesOrderColors.Of(_order.Status));
		/// <summary>Wolk in de eigen statuskleur — alpha 38 (15%).</summary>
		public System.Windows.Media.Brush CurrentStatusFill => _order?.Status == null ? (System.Windows.Media.Brush)null : SalesOrderColors.Alpha(SalesOrderColors.Of(_order.Status), 38);
		/// <summary>Wolkrand in de eigen statuskleur — alpha 140 (55%).</summary>
		public System.Windows.Media.Brush CurrentStatusBorder => _order?.Status == null ? (System.Windows.Media.Brush)null : SalesOrderColors.Alpha(SalesOrderColors.Of(_order.Status), 140);
		public bool ShowStatus => _order?.Status != null;
		public string StatusSinceText => _order?.LastStatusChange != null ? T.Or("lblSince", "sinds") + " " + _order.LastStatusChange.Value.ToString("dd/MM/yyyy HH:mm") : string.Empty;
		public bool ShowStatusSince => _order?.LastStatusChange != null;
		public bool HasNextStatuses => NextStatuses.Count > 0;
		/// <summary>Leesbare voorgrond op de eigen statuskleur — wit of donker.</summary>
		public System.Windows.Media.Brush StatusTextBrush => SalesOrderColors.TextOn(SalesOrderColors.Of(_order?.Status));
		/// <summary>
		/// The customer is appended only to an existing order or a copy, so a new, unsaved order
		/// shows just its label.
		/// </summary>
		public string HeaderTitle => (_copyMode ? T.Get("lblcopy") : _order != null ? T.Or("lblSalesOrder", "Order") + " " + _order.Id : T.Or("lblNewSalesOrder", "Nieuwe order")) + (!string.IsNullOrWhiteSpace(_customer) && (_order != null || _copyMode) ? " | " + _customer.Trim() : "");
		public string HeaderOrderText => !_copyMode ? _order == null ? T.Or("lblNewSalesOrder", "Nieuwe order") : T.Or("lblSalesOrder", "Order") + " " + _order.Id : T.Get("lblcopy");
		public string HeaderCustomerText => !string.IsNullOrWhiteSpace(_customer) && (_order != null || _copyMode) ? _customer.Trim() : null;
		public string CreatedHeaderText
		{
			get
			{
				if (_order == null)
				{
					return string.Empty;
				}
				try
				{
					return T.Or("lblCreated", "Aangemaakt").ToLower() + " " + _order.CreatedOn.ToString("dd/MM/yyyy") + (string.IsNullOrWhiteSpace(_order.CreatedBy) ? "" : " " + T.Or("lblBy", "door") + " " + _order.CreatedBy.Trim());
				}
				catch
				{
					return string.Empty;
				}
			}
		}
		public string OriginName => string.IsNullOrWhiteSpace(_origin?.Text) ? null : _origin.Text;
		public bool HasNote => !string.IsNullOrWhiteSpace(_note);
		/// <summary>Het kopje van de Regels-tab, met het aantal regels erachter.</summary>
		public string LinesCaption => Lines.Count > 0 ? string.Format("{0} ({1})", T.Or("lblLinesTab", "Regels"), Lines.Count) : T.Or("lblLinesTab", "Regels");
		/// <summary>Eén regel voor de ingeklapte kaart.</summary>
		public string CollapsedSummary
		{
			// Joins the customer (if any), the order label, the order date and the total with
			// middle dots; an empty customer or a missing date is left out rather than leaving a
			// blank part.
			get
			{
				var lParts = new List<string>();
				if (!string.IsNullOrWhiteSpace(_customer))
				{
					lParts.Add(_customer.Trim());
				}
				lParts.Add(_order == null ? T.Or("lblNewSalesOrder", "Nieuwe order") : T.Or("lblSalesOrder", "Order") + " " + _order.Id);
				if (_orderDate != null)
				{
					lParts.Add(_orderDate.Value.ToString("dd/MM/yyyy"));
				}
				lParts.Add(TotalText);
				return string.Join(" · ", lParts);
			}
		}
		public int InvoicedId => _order?.InvoicedId ?? 0;
		public bool ShowInvoice => InvoicedId > 0;
		public string InvoiceText => T.Or("lblInvoice", "Factuur") + " " + InvoicedId;
		/// <summary>Is er een factuur én kunnen we haar saldo lezen. Het nummer kan opgeslagen zijn terwijl de factuur al weg is.</summary>
		public bool ShowInvoiceSaldo => ShowInvoice && _invoiceSaldo.HasValue;
		public bool ShowNotInvoiced => _order != null && !ShowInvoice;
		public string InvoiceSaldoText => _invoiceSaldo.HasValue ? T.Or("lblsaldo", "Saldo") + ": " + _invoiceSaldo.Value.ToString("C") : string.Empty;
		/// <summary>Groen bij nul, rood bij een openstaand saldo, geen kleur bij een negatief saldo.</summary>
		public System.Windows.Media.Brush InvoiceSaldoBrush
		{
			get
			{
				// A null saldo means there is no invoice or it could not be read. A negative saldo
				// also gets no brush, as the summary above says.
				if (!_invoiceSaldo.HasValue || _invoiceSaldo.Value < 0)
				{
					return null;
				}
				return _invoiceSaldo.Value > 0
					? SalesOrderColors.Frozen(System.Windows.Media.Color.FromRgb(0xC0, 0x39, 0x2B))
					: SalesOrderColors.Frozen(System.Windows.Media.Color.FromRgb(0x2E, 0x8B, 0x57));
			}
		}
		private decimal? _invoiceSaldo;

		/// <summary>
		/// Rebuilds the status buttons and the invoice saldo from the current _order; with no
		/// order, both stay empty.
		/// </summary>
		private void FillStatusFlow()
		{
			NextStatuses.Clear();
			_invoiceSaldo = null;
			if (_order == null)
			{
				return;
			}
			// The invoice id may still be stored after the invoice is gone, in which case the
			// constructor may throw and the saldo stays null.
			if (_order.InvoicedId.HasValue)
			{
				try
				{
					_invoiceSaldo = new Invoice(_user, _order.InvoicedId.Value).Remainder;
				}
				catch
				{
					// een onleesbare factuur laat het saldo gewoon leeg
				}
			}
			try
			{
				// Offers only the statuses that follow the current status id. Inactive ones are
				// still listed but are disabled through Enabled, and SetStatusTo refuses them.
				foreach (SalesOrderStatus lStatus in _user.SalesOrderStatusses.GetNextStatuses(_order.StatusId))
				{
					var lAccent = SalesOrderColors.Of(lStatus);
					NextStatuses.Add(new SalesOrderNextStatus
					{
						Status = lStatus,
						Text = lStatus.Description,
						Accent = lAccent,
						Enabled = lStatus.Active,
						CreatesInvoice = lStatus.CreateIvoice
					});
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("verkooporder " + _order.Id + ": volgende statussen: " + ex.Message, "Pos");
			}
		}

		// --- regels ---

		public int LineCount => Lines.Count;
		/// <summary>
		/// Lines with no total are skipped rather than counted as zero.
		/// </summary>
		public string TotalText => Money(Lines.Where(l => l.LineTotal != null).Sum(l => l.LineTotal.Value));
		public string QuantityText
		{
			get
			{
				decimal lQty = Lines.Where(l => l.Quantity != null).Sum(l => l.Quantity.Value);
				// A whole-number sum shows without decimals, e.g. 3 gives "3", while 2.5 gives
				// "2.50".
				return lQty == Math.Truncate(lQty) ? lQty.ToString("0") : lQty.ToString("0.00");
			}
		}
		private void RaiseTotals()
		{
			OnPropertyChanged("TotalText");
			OnPropertyChanged("QuantityText");
			OnPropertyChanged("CollapsedSummary");
		}

		/// <summary>
		/// Load, New and MakeCopy change almost everything at once, so every derived property is
		/// announced together; a new computed property must be added to this list or it will not
		/// refresh.
		/// </summary>
		private void RaiseAll()
		{
			foreach (string lprop in new[] { "HasOrder", "StatusReadOnly", "FieldsEditable", "CanEditId", "CanSave", "CanDelete", "CanEditLines", "ShowMail", "IsDirty", "IsCopy", "ShowNav", "WindowTitle", "SummaryId", "SummaryCustomer", "StatusText", "StatusBrush", "IdBoxBrush", "IdBoxFore", "CurrentStatusFill", "CurrentStatusBorder", "ShowStatus", "StatusSinceText", "ShowStatusSince", "HasNextStatuses", "InvoicedId", "ShowInvoice", "InvoiceText", "ShowInvoiceSaldo", "InvoiceSaldoText", "InvoiceSaldoBrush", "ShowNotInvoiced", "CanCreateInvoice", "OrderId", "StatusTextBrush", "HeaderTitle", "HeaderOrderText", "HeaderCustomerText", "CreatedHeaderText", "OriginName", "HasNote", "LinesCaption" })
			{
				OnPropertyChanged(lprop);
			}
			RaiseTotals();
			RaiseNav();
		}

		// --- bediening ---

		public int OrderId => _order?.Id ?? 0;

		/// <summary>
		/// Clears every field under _loading, then resets _dirty and raises all properties, so a
		/// blank form opens as unchanged.
		/// </summary>
		public void New()
		{
			_loading = true;
			try
			{
				_order = null;
				_copyMode = false;
				_lastBrowsedId = 0;
				_lastCheckedMember = 0;
				// The chained assignment runs right to left, and every setter sees the same empty
				// string.
				OrderIdText = MemberIdText = Customer = Email = Reference = Note = MemberName = string.Empty;
				EmployeeText = Emp?.FullName ?? string.Empty;
				// The current employee may be inactive or lack club access and so be missing from
				// the list; it is added so the field can still show the name.
				if (!Employees.Contains(_employee))
				{
					Employees.Add(_employee);
				}
				Club = Clubs.FirstOrDefault(c => (int)c.Id == ClubId);
				Origin = DefaultOrigin();
				OrderDate = DateTime.Today;
				Lines.Clear();
				MemberRed = false;
				FillStatusFlow();
			}
			finally
			{
				_loading = false;
			}
			// The flag is reset after _loading is cleared, because the setters above never set it
			// while loading.
			_dirty = false;
			RaiseAll();
		}

		/// <summary>Standaard-herkomst uit de instellingen, anders de eerste uit de lijst.</summary>
		private InvoiceOption DefaultOrigin()
		{
			// Any failure in reading the default leaves lId null, which is then looked up as 0,
			// the empty placeholder.
			int? lId = null;
			try
			{
				lId = _user.SalesOrderOrigins.GetDefault?.Id;
			}
			catch
			{
				// niet ingevuld
			}
			// When the default id is not among the options, the first option is used, normally the
			// empty one that FillLists inserted at the top.
			return Origins.FirstOrDefault(o => (int)o.Id == (lId ?? 0)) ?? Origins.FirstOrDefault();
		}

		/// <summary>
		/// Returns false without changing the form when the order is missing, access is denied or
		/// construction fails; only after the order object exists are the fields overwritten.
		/// </summary>
		public bool Load(int aOrderId)
		{
			bool lExists = false;
			try
			{
				// A failing existence check is treated as not found, so the user gets the
				// not-found message.
				lExists = _user.SalesOrderFactory.ExistsId(aOrderId);
			}
			catch
			{
				lExists = false;
			}
			if (!lExists)
			{
				Warn?.Invoke(T.Get("msgSalesOrderNotFound", aOrderId.ToString(), "", ""));
				return false;
			}
			// Lacking permission returns silently, without a warning.
			if (!CanOpen)
			{
				return false;
			}
			SalesOrder lOrder;
			try
			{
				lOrder = new SalesOrder(_user, aOrderId);
			}
			catch (Exception ex)
			{
				Warn?.Invoke(ex.Message);
				return false;
			}
			_loading = true;
			try
			{
				_order = lOrder;
				_copyMode = false;
				_lastBrowsedId = lOrder.Id;
				OrderIdText = lOrder.Id.ToString();
				MemberIdText = lOrder.MemberId.ToString();
				_lastCheckedMember = lOrder.MemberId;
				string lName = string.Empty;
				try
				{
					// Reading the member can throw, for instance when the member no longer exists;
					// the customer then shows empty instead of aborting the load.
					lName = lOrder.Member?.FullName ?? string.Empty;
				}
				catch
				{
					lName = string.Empty;
				}
				Customer = lName;
				MemberName = lName;
				Note = lOrder.Memo;
				Email = lOrder.Email;
				EmployeeText = lOrder.CreatedBy ?? string.Empty;
				if (!Employees.Contains(_employee))
				{
					Employees.Add(_employee);
				}
				Reference = lOrder.Reference;
				Club = Clubs.FirstOrDefault(c => (int)c.Id == lOrder.OwnerId);
				Origin = Origins.FirstOrDefault(o => (int)o.Id == (lOrder.OriginId ?? 0));
				OrderDate = lOrder.OrderDate;
				MemberRed = false;
				Lines.Clear();
				// Deleted rows are skipped and the rest are appended in saved sequence order;
				// BuildLineTable renumbers them from 1 on save.
				foreach (STSALESORDERITEMRow lRow in lOrder.Lines.STSALESORDERITEM.Where(r => r.RowState != DataRowState.Deleted).OrderBy(r => r.line_seq_no))
				{
					AddLineVm(SalesOrderLineVm.From(lRow), -1);
				}
				FillStatusFlow();
			}
			finally
			{
				_loading = false;
			}
			_dirty = false;
			RaiseAll();
			return true;
		}

		/// <summary>Kopie van de huidige order: regels en hoofd, nieuw nummer, nieuwe datum — pas bij Opslaan wordt er iets aangemaakt.</summary>
		public void MakeCopy()
		{
			// Nothing is copied unless an order is open.
			if (_order == null)
			{
				return;
			}
			// Keeps the member, customer, email, reference, club, origin and all lines. It clears
			// the number, the note and the status flow, and resets the date and the employee to
			// today and the current user.
			_loading = true;
			try
			{
				_order = null;
				_copyMode = true;
				_lastBrowsedId = 0;
				OrderIdText = string.Empty;
				EmployeeText = Emp?.FullName ?? string.Empty;
				if (!Employees.Contains(_employee))
				{
					Employees.Add(_employee);
				}
				Note = string.Empty;
				OrderDate = DateTime.Today;
				FillStatusFlow();
			}
			finally
			{
				_loading = false;
			}
			// Marks the copy dirty straight away, so Save is enabled and CheckChanged asks before
			// the copy is abandoned.
			_dirty = true;
			RaiseAll();
		}

		/// <summary>
		/// Reloads only when CheckChanged allows it; declining to save drops the dirty flag, and
		/// the reload then discards the edits.
		/// </summary>
		public void Refresh()
		{
			if (_order != null && CheckChanged())
			{
				Load(_order.Id);
			}
		}

		// --- meesturen ---

		public void SetMemberId(int aMemberId)
		{
			// A failing existence check counts as unknown member and gives the not-found warning.
			bool lExists = false;
			try
			{
				lExists = _user.MemberFactory.ExistsId(aMemberId);
			}
			catch { }
			if (!lExists)
			{
				Warn?.Invoke(T.Get("msgMemberNotFound", aMemberId.ToString(), "", ""));
				return;
			}
			Member lMember;
			try
			{
				lMember = new Member(_user, aMemberId, false, 0);
			}
			catch (Exception ex)
			{
				Warn?.Invoke(ex.Message);
				return;
			}
			// Setting the text also clears MemberRed. Recording _lastCheckedMember stops
			// MemberEntered from looking up the same id again.
			MemberIdText = aMemberId.ToString();
			_lastCheckedMember = aMemberId;
			MemberName = lMember.FullName;
			// Customer and email are filled from the member only when they are empty, so values
			// the user typed are kept. The company name is preferred over the full name, and the
			// company email is used only if it contains "@".
			if (_customer.Length == 0)
			{
				Customer = lMember.CompanyName.Length > 0 ? lMember.CompanyName : lMember.FullName;
			}
			if (_email.Length == 0)
			{
				Email = lMember.CompanyEmail.Contains("@") ? lMember.CompanyEmail : lMember.EmailAddress;
			}
		}

		/// <summary>
		/// Reacts to a typed member id only when fields are editable, the text is numeric and the
		/// number differs from the last resolved member.
		/// </summary>
		public void MemberEntered()
		{
			if (!FieldsEditable)
			{
				return;
			}
			if (!int.TryParse(_memberIdText, out int lId) || lId == _lastCheckedMember)
			{
				return;
			}
			SetMemberId(lId);
		}

		/// <summary>
		/// Evaluates to 0 when the text is empty or not numeric.
		/// </summary>
		public int MemberId => int.TryParse(_memberIdText, out int lId) ? lId : 0;

		// --- regels bewerken ---

		private void AddLineVm(SalesOrderLineVm aLine, int aIndex)
		{
			// Every line, loaded or new, reports its edits here, so that a change in any cell
			// marks the order dirty and refreshes the totals.
			aLine.Changed += () =>
			{
				Dirty();
				RaiseTotals();
			};
			aLine.ShortcodeEntered += OnShortcode;
			// An out-of-range index appends. Load passes -1 to keep saved order.
			if (aIndex < 0 || aIndex >= Lines.Count)
			{
				Lines.Add(aLine);
			}
			else
			{
				Lines.Insert(aIndex, aLine);
			}
		}
		/// <summary>
		/// With no aAfter the new line is inserted at index 0, the top of the list; with aAfter at
		/// index 2 it goes to index 3. An aAfter that is not in Lines gives IndexOf -1, which also
		/// lands at the top.
		/// </summary>
		public SalesOrderLineVm AddLine(SalesOrderLineVm aAfter = null)
		{
			var lLine = new SalesOrderLineVm();
			lLine.Load(string.Empty, string.Empty, 1, 0, null, 0);
			AddLineVm(lLine, aAfter == null ? 0 : Lines.IndexOf(aAfter) + 1);
			Dirty();
			return lLine;
		}

		public SalesOrderLineVm AddArticle(PosItem aItem, SalesOrderLineVm aAfter = null)
		{
			SalesOrderLineVm lLine = AddLine(aAfter);
			ApplyArticle(lLine, aItem);
			return lLine;
		}

		/// <summary>Tekst en prijs uit het artikel — een regel die al een bedrag heeft, houdt haar prijs.</summary>
		private void ApplyArticle(SalesOrderLineVm aLine, PosItem aItem)
		{
			// Falls back to the plain description when the member-specific line text cannot be
			// built.
			string lText;
			try
			{
				lText = aItem.InvoiceLineText(MemberId);
			}
			catch
			{
				lText = aItem.Description;
			}
			// Keeps a nonzero existing quantity; a null or zero quantity becomes 1.
			decimal? lQty = aLine.Quantity != null && aLine.Quantity.Value != 0 ? aLine.Quantity : (decimal?)1;
			decimal? lPrice = aLine.UnitPrice;
			// Zonder bedrag op de regel komt de prijs exclusief btw uit het artikel.
			if (aLine.LineTotal == null || aLine.LineTotal.Value == 0)
			{
				// Takes the VAT out of the article's price, e.g. Cost1 121 with Vat1 21 gives 121
				// - 121*21/121 = 100.
				lPrice = aItem.Cost1 - (aItem.Cost1 * aItem.Vat1 / (aItem.Vat1 + 100));
			}
			aLine.Load(aItem.Shortcode, lText, lQty, lPrice, aLine.Discount, SalesOrderLineVm.Total(lPrice, lQty, aLine.Discount));
		}

		/// <summary>
		/// Runs when a shortcode is typed into a line; the first article with exactly that code
		/// fills the line.
		/// </summary>
		private void OnShortcode(SalesOrderLineVm aLine)
		{
			string lCode = aLine.Shortcode;
			if (string.IsNullOrEmpty(lCode))
			{
				return;
			}
			PosItem lItem = null;
			try
			{
				lItem = _user.PosItems.Cast<PosItem>().FirstOrDefault(p => p.Shortcode == lCode);
			}
			catch
			{
				lItem = null;
			}
			// An unknown code leaves the line as typed. A line whose description already equals
			// the article's Description is not refilled.
			if (lItem != null && aLine.Description != lItem.Description)
			{
				ApplyArticle(aLine, lItem);
			}
		}

		/// <summary>Artikels met een code, per groep, voor de gekozen club.</summary>
		public List<(string aGroup, List<PosItem> aItems)> ArticleGroups()
		{
			var lResult = new List<(string, List<PosItem>)>();
			// With no club chosen, lOwner is null and articles of every owner are offered.
			int? lOwner = _club?.Id as int?;
			try
			{
				// Keeps articles that belong to no owner (OwnerId 0) or to the chosen club and
				// that have a shortcode, then groups them by GroupId.
				foreach (IGrouping<int, PosItem> lGrp in _user.PosItems.Cast<PosItem>().Where(p => (lOwner == null || p.OwnerId == 0 || p.OwnerId == lOwner) && p.Shortcode.Length > 0).ToList().GroupBy(p => p.GroupId))
				{
					string lName = string.Empty;
					// Group 0 and any group whose lookup fails get an empty name instead of
					// dropping their articles.
					if (lGrp.Key > 0)
					{
						try
						{
							lName = _user.PosGroups.FindById(lGrp.Key)?.Description ?? string.Empty;
						}
						catch { }
					}
					lResult.Add((lName, lGrp.ToList()));
				}
			}
			catch
			{
			}
			return lResult;
		}
		/// <summary>
		/// The input is copied first, so a caller may pass the selection collection that these
		/// removals change.
		/// </summary>
		public void RemoveLines(IEnumerable<SalesOrderLineVm> aLines)
		{
			foreach (SalesOrderLineVm l in aLines.ToList())
			{
				Lines.Remove(l);
			}
			Dirty();
		}
		/// <summary>
		/// Moves the selected lines by aDelta places. A line that would leave the list, or is not
		/// in it, stops the whole move without marking the form dirty.
		/// </summary>
		public void Move(IEnumerable<SalesOrderLineVm> aLines, int aDelta)
		{
			// Lines are taken edge-first, e.g. moving down starts with the lowest line: for lines
			// at 2 and 3, 3 goes to 4 and then 2 to 3, so selected lines never swap with each
			// other. A block already at the edge trips the check on its first line, so nothing
			// moves.
			foreach (SalesOrderLineVm lLine in aLines.OrderBy(l => Lines.IndexOf(l) * aDelta).Reverse().ToList())
			{
				int lFrom = Lines.IndexOf(lLine);
				int lTo = lFrom + aDelta;
				if (lFrom < 0 || lTo < 0 || lTo >= Lines.Count)
				{
					return;
				}
				Lines.Move(lFrom, lTo);
			}
			Dirty();
		}

		private STSALESORDERITEMDataTable BuildLineTable(int aOrderId)
		{
			var lTable = new STSALESORDERITEMDataTable();
			int lSeq = 1;
			foreach (SalesOrderLineVm lVm in Lines)
			{
				STSALESORDERITEMRow lRow = lTable.NewSTSALESORDERITEMRow();
				lRow.salesorder_id = aOrderId;
				lRow.line_seq_no = lSeq++;
				lVm.Fill(lRow);
				lTable.AddSTSALESORDERITEMRow(lRow);
			}
			return lTable;
		}
		// --- opslag ---

		public bool Save()
		{
			// Returns false on any refusal or failure. On success it raises Written and reloads
			// the saved order.
			if (!CanOpen)
			{
				return false;
			}
			// A missing or non-numeric member id blocks saving; the member field turns red and the
			// window expands its details so the field is visible.
			if (!int.TryParse(_memberIdText, out int lMemberId) || lMemberId < 0)
			{
				MemberRed = true;
				ExpandDetails?.Invoke();
				return false;
			}
			MemberRed = false;
			// --- hoofd ---
			bool lNew = true;
			int lId = 0;
			// With an empty number, the order counts as new and gets the next free id. A typed
			// number that already exists is accepted only if it is the order that is loaded.
			if (_idText.Length > 0)
			{
				if (!int.TryParse(_idText, out lId))
				{
					Warn?.Invoke(T.Get("msgNotNumeric"));
					return false;
				}
				bool lExists = false;
				try
				{
					lExists = _user.SalesOrderFactory.ExistsId(lId);
				}
				catch { }
				// After MakeCopy, _lastBrowsedId is 0, so a copy cannot take the number of an
				// existing order.
				if (lExists && lId != _lastBrowsedId)
				{
					Warn?.Invoke(T.Get("msgSalesOrderIdAlreadyExists"));
					return false;
				}
				lNew = !lExists;
			}
			// Only lines with both a unit price and a total count, each rounded to two decimals
			// first, e.g. 12.346 and 3.331 give 12.35 + 3.33 = 15.68.
			decimal lAmount = Lines.Where(l => l.UnitPrice != null && l.LineTotal != null).Sum(l => decimal.Round(l.LineTotal.Value, 2));
			// No chosen club stores owner 0; the empty origin (id 0) is stored as null.
			int lClub = _club?.Id is int lC ? lC : 0;
			int? lOrigin = _origin?.Id is int lO && lO > 0 ? (int?)lO : null;
			string lEmp = Emp?.FullName ?? string.Empty;
			DateTime lDate = (_orderDate ?? DateTime.Today).Date;
			try
			{
				// The existence check is repeated here because another user may have taken the id
				// since the first check, or since GetNextId returned it.
				if (lNew)
				{
					if (lId <= 0)
					{
						lId = _user.SalesOrderFactory.GetNextId();
					}
					if (_user.SalesOrderFactory.ExistsId(lId))
					{
						Warn?.Invoke(T.Get("msgSalesOrderIdAlreadyExists"));
						return false;
					}
					_order = _user.SalesOrderFactory.Add(lId, lMemberId, lDate, lClub, lEmp, _note, _email, _reference, lAmount, lOrigin);
					_copyMode = false;
					_lastBrowsedId = lId;
				}
				else
				{
					// For an existing order the employee field is written as CreatedBy, while the
					// logged-in employee is passed to Update.
					_order.Memo = _note;
					_order.OrderDate = lDate;
					_order.Amount = lAmount;
					_order.Email = _email;
					_order.CreatedBy = _employee;
					_order.OwnerId = lClub;
					_order.MemberId = lMemberId;
					_order.Reference = _reference;
					_order.OriginId = lOrigin;
					_order.Update(lEmp);
				}
				// Lines are written after the header in both branches, using the id that the
				// header ended up with.
				_order.UpdateLines(BuildLineTable(_order.Id));
			}
			catch (Exception ex)
			{
				Warn?.Invoke(ex.Message);
				return false;
			}
			Saved = true;
			_dirty = false;
			// Reloading resets the fields from the stored order, clears _dirty and refreshes the
			// status flow.
			Load(_order.Id);
			return true;
		}

		/// <summary>
		/// Returns true when the caller may go on. The result is false only when the user chose to
		/// save and Save failed.
		/// </summary>
		public bool CheckChanged()
		{
			// There is nothing to ask when nothing changed or the user cannot save anyway.
			if (!_dirty || !CanUpdate)
			{
				return true;
			}
			if (Ask != null && Ask(T.Get("msgSaveChanges")))
			{
				return Save();
			}
			// Declining, or having no Ask delegate, drops the dirty flag but leaves the edited
			// values on screen until the caller loads something else.
			_dirty = false;
			OnPropertyChanged("IsDirty");
			OnPropertyChanged("CanSave");
			return true;
		}

		public void Delete()
		{
			if (_order == null)
			{
				Warn?.Invoke(T.Get("msgPleaseSelectOrder"));
				return;
			}
			// Without an Ask delegate the delete is treated as declined.
			if (!(Ask?.Invoke(T.Get("msgAskRemoveOrder")) ?? false))
			{
				return;
			}
			ReturnModel lResult;
			try
			{
				lResult = _order.Delete(Emp);
			}
			catch (Exception ex)
			{
				Warn?.Invoke(ex.Message);
				return;
			}
			// A null result is treated as success.
			if (lResult != null && lResult.ReturnCode != ReturnCodes.Success)
			{
				Warn?.Invoke(lResult.Message);
				return;
			}
			// Clears dirty so that a later CheckChanged does not ask about the deleted order.
			_dirty = false;
			Saved = true;
			Deleted?.Invoke();
		}

		// --- status ---

		public void SetStatusTo(SalesOrderNextStatus aNext)
		{
			// Disabled, inactive statuses from NextStatuses are ignored here as well as in the
			// window.
			if (_order == null || aNext?.Status == null || !aNext.Enabled)
			{
				return;
			}
			SalesOrderStatus lStatus = aNext.Status;
			if (!(Ask?.Invoke(T.Or("msgasksalesorderstatus", "Ben je zeker dat je naar status {0} wil gaan?").Replace("{0}", lStatus.Description)) ?? false))
			{
				return;
			}
			string lEmp = Emp?.FullName ?? string.Empty;
			try
			{
				// The status is written first. If the invoice step then throws, the new status
				// stays and only the error is shown.
				_order.SetStatus(lStatus, lEmp);
				Saved = true;
				if (lStatus.CreateIvoice)
				{
					InvoiceFactory lFactory = _user.InvoiceFactory;
					// RelationId 1 is set on the factory before the invoice is added.
					lFactory.RelationId = 1;
					Invoice lInvoice = lFactory.Add(_order, lEmp);
					Info?.Invoke(T.Or("msgsalesorderstatusinvoiced", "De status van de verkooporder is gewijzigd naar {0} en factuur {1} werd aangemaakt.").Replace("{0}", lStatus.Description).Replace("{1}", lInvoice.Id.ToString()));
				}
			}
			catch (Exception ex)
			{
				Warn?.Invoke(ex.Message);
			}
			// Runs after success or failure, so the screen always reflects the stored status and
			// invoice.
			ReloadStatus();
		}

		/// <summary>
		/// Rereads only the order and its status flow, not the fields, so unsaved field edits
		/// survive a status change. A failed reread keeps the old order object.
		/// </summary>
		private void ReloadStatus()
		{
			if (_order == null)
			{
				return;
			}
			try
			{
				_order = new SalesOrder(_user, _order.Id);
			}
			catch { }
			FillStatusFlow();
			RaiseAll();
		}

		/// <summary>Kan er een factuur aangemaakt worden: er is er nog geen, en de huidige status laat het toe.</summary>
		public bool CanCreateInvoice
		{
			// An order can be invoiced once, and not in its initial status. Any later status that
			// still allows edits qualifies, as does the read-only status that is itself the
			// configured invoice status.
			get
			{
				if (_order == null || !CanUpdate)
				{
					return false;
				}
				if (_order.InvoicedId != null)
				{
					return false;
				}
				SalesOrderStatus lCurrent = _order.Status;
				if (lCurrent == null)
				{
					return false;
				}
				if (lCurrent.IsInitial)
				{
					return false;
				}
				if (!lCurrent.IsReadyOnly)
				{
					return true;
				}
				SalesOrderStatus lInvoiceStatus = null;
				try
				{
					lInvoiceStatus = _user.SalesOrderStatusses.GetInvoiceStatus;
				}
				catch { }
				return lInvoiceStatus != null && lCurrent.Id == lInvoiceStatus.Id;
			}
		}

		/// <summary>
		/// The invoice is added before the order is set to the invoice status; if adding throws,
		/// the status is left unchanged.
		/// </summary>
		public void CreateInvoice()
		{
			if (!CanCreateInvoice)
			{
				return;
			}
			// Niet-bewaarde wijzigingen worden eerst opgeslagen.
			if (_dirty && !Save())
			{
				return;
			}
			// Checked again because Save reloads the order, and the reloaded status or invoice id
			// can rule creation out.
			if (!CanCreateInvoice)
			{
				return;
			}
			// De factuurstatus uit de statusflow.
			SalesOrderStatus lStatus = null;
			try
			{
				lStatus = _user.SalesOrderStatusses.GetInvoiceStatus;
			}
			catch { }
			if (lStatus == null)
			{
				Info?.Invoke(T.Get("msgnoinvoicestatus"));
				return;
			}
			// A null relation, including the default when no picker is set, falls back to relation
			// id 1.
			var (lPicked, lRelation) = PickRelation != null ? PickRelation() : (true, (InvoiceRelation)null);
			if (!lPicked)
			{
				return;
			}
			int lRelationId = lRelation?.Id ?? 1;
			string lEmp = Emp?.FullName ?? string.Empty;
			try
			{
				InvoiceFactory lFactory = new InvoiceFactory(_user, lRelationId);
				lFactory.Add(_order, lEmp);
				_order.SetStatus(lStatus, lEmp);
				Saved = true;
				Info?.Invoke(ClubUtilities.ResolvePlural(T.Get("msginvoicescreated", "1", "", ""), 1));
			}
			catch (Exception ex)
			{
				Warn?.Invoke(ex.Message);
			}
			ReloadStatus();
		}

		// --- bladeren tussen orders ---

		public bool HasList => _list != null && _list.Count > 1;
		/// <summary>
		/// Shows the one-based position, e.g. "3 / 10"; an order outside the list shows "0 / 10".
		/// </summary>
		public string NavText => HasList && _order != null ? string.Format("{0} / {1}", _list.IndexOf(_order.Id) + 1, _list.Count) : string.Empty;
		/// <summary>
		/// Without a list these stay true, and browsing falls back to the factory's id queries.
		/// </summary>
		public bool CanPrev => !HasList || (_order != null && _list.IndexOf(_order.Id) > 0);
		public bool CanNext => !HasList || (_order != null && _list.IndexOf(_order.Id) < _list.Count - 1);

		public void SetNavigationList(List<int> aList)
		{
			// The list is copied, so later changes by the caller do not affect browsing; a list of
			// zero or one id disables list browsing.
			_list = aList != null && aList.Count > 1 ? new List<int>(aList) : null;
			RaiseNav();
		}
		private void RaiseNav()
		{
			foreach (string lprop in new[] { "HasList", "NavText", "CanPrev", "CanNext", "ShowNav" })
			{
				OnPropertyChanged(lprop);
			}
		}
		private SalesOrderFactory Factory => _user.SalesOrderFactory;
		/// <summary>
		/// Any exception becomes 0, which Go ignores, so a failed lookup leaves the current order
		/// in place.
		/// </summary>
		private static int SafeId(Func<int> aFunc)
		{
			try
			{
				return aFunc();
			}
			catch
			{
				return 0;
			}
		}
		/// <summary>
		/// Ids of 0 or below are ignored. Load may still refuse the id and warn.
		/// </summary>
		private void Go(int aId)
		{
			if (aId > 0)
			{
				Load(aId);
			}
		}
		/// <summary>
		/// Uses the typed number rather than the loaded order, so a number typed into the field is
		/// the starting point for previous and next.
		/// </summary>
		private int CurrentNumber => int.TryParse(_idText, out int lId) ? lId : 0;
		public void GoFirst()
		{
			if (!CheckChanged())
			{
				return;
			}
			Go(HasList ? _list[0] : SafeId(() => Factory.SelectNextId(0, 0)));
		}
		public void GoLast()
		{
			if (!CheckChanged())
			{
				return;
			}
			Go(HasList ? _list[_list.Count - 1] : SafeId(() => Factory.GetMaxId(0)));
		}
		public void GoPrevious()
		{
			if (!CheckChanged())
			{
				return;
			}
			if (HasList)
			{
				// An open order missing from the list gives -1, and with no order the index is 0;
				// in both cases nothing happens.
				int lIdx = _order == null ? 0 : _list.IndexOf(_order.Id);
				if (lIdx > 0)
				{
					Go(_list[lIdx - 1]);
				}
				return;
			}
			// Without a typed number, Previous goes to the id returned by SelectNextId(0, 0), the
			// same id that GoFirst uses.
			Go(CurrentNumber > 0 ? SafeId(() => Factory.GetPreviousId(0, CurrentNumber)) : SafeId(() => Factory.SelectNextId(0, 0)));
		}
		public void GoNext()
		{
			if (!CheckChanged())
			{
				return;
			}
			if (HasList)
			{
				// With no order, or one outside the list, the index is -1, so Next opens the first
				// id in the list.
				int lIdx = _order == null ? -1 : _list.IndexOf(_order.Id);
				if (lIdx < _list.Count - 1)
				{
					Go(_list[lIdx + 1]);
				}
				return;
			}
			// Without a typed number, Next goes to GetMaxId, the same id that GoLast uses.
			Go(CurrentNumber > 0 ? SafeId(() => Factory.SelectNextId(0, CurrentNumber)) : SafeId(() => Factory.GetMaxId(0)));
		}

		/// <summary>De open order.</summary>
		public SalesOrder Order => _order;

		/// <summary>De PDF van de order, of leeg als ze er niet is.</summary>
		public byte[] GetPdf()
		{
			// Returns null when no order is open, access is denied or reading fails; only a
			// failure shows a warning.
			if (_order == null || !CanOpen)
			{
				return null;
			}
			try
			{
				return _order.GetPdf();
			}
			catch (Exception ex)
			{
				Warn?.Invoke(ex.Message);
				return null;
			}
		}

		/// <summary>Het e-mailadres ziet er bruikbaar uit.</summary>
		public bool EmailValid => _email.Length > 4 && _email.Contains("@") && _email.Contains(".") && !_email.Contains(";");
	}
}
