/*
 * Drives several member panes: the subscription payments header, checks that guard leaving a tab
 * with unsaved edits, club credit top-ups and deductions, open receipt items, invoices, suspends
 * and a test (measurement) editor. Tabs are loaded lazily and tracked in _loadedTabs, and
 * ReloadKeepingTab reloads one of them while restoring _currentTab. Property setters mark editors
 * dirty and raise change notifications for the flags derived from them, while _loading and
 * _testSync suppress dirty marking during programmatic fills. The test editor needs
 * EnsureTestLists, reached through PrepareTests, before any type choices exist. ApplyTestLayout
 * then derives which measurement fields show from the selected test type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
	public partial class MemberViewModel : ObservableObject, IRecordPhoto
	{
		public string PaymentsTitle
		{
			get
			{
				// With no subscription row selected a generic title is shown. Otherwise trailing
				// spaces and dashes are trimmed from the period text before it fills {0}, so "P1 –
				// " becomes "P1".
				return _subRow == null
					? T.Or("NODEPAYS", "Betalingen")
					: T.Or("lblpaymentsfor", "Betalingen voor {0}")
						.Replace("{0}", _subRow.PeriodText.TrimEnd(' ', '–'));
			}
		}

		public bool PaymentsCollapsed
		{
			get
			{
				// Any exception while reading settings is treated as expanded (false), as is a
				// missing settings object.
				try { return _settings != null && _settings.MemberSubPaymentsCollapsed; }
				catch { return false; }
			}
			set
			{
				try
				{
					if (_settings != null)
						_settings.MemberSubPaymentsCollapsed = value;
				}
				catch { }
				// Notifications are raised even when the value is unchanged or the settings write
				// failed. ShowPaymentsGrid is derived from this flag, so its binding would go
				// stale without the second notification.
				OnPropertyChanged("PaymentsCollapsed");
				OnPropertyChanged("ShowPaymentsGrid");
			}
		}

		/// <summary>Zichtbaar = paneel aanwezig en niet ingeklapt (voor binding).</summary>
		public bool ShowPaymentsGrid { get { return HasPaymentsPane && !PaymentsCollapsed; } }

		public bool SubDetailCollapsed
		{
			get
			{
				try { return _settings != null && _settings.MemberSubDetailCollapsed; }
				catch { return false; }
			}
			set
			{
				// The comparison goes through the getter, so with no settings the current value
				// reads as false. Returning early avoids redundant settings writes and
				// notifications.
				if (value == SubDetailCollapsed)
					return;
				try
				{
					if (_settings != null)
						_settings.MemberSubDetailCollapsed = value;
				}
				catch { }
				OnPropertyChanged("SubDetailCollapsed");
			}
		}

		public string SubLineTitle
		{
			get
			{
				if (_subAdd)
					return AddSubText;
				if (_subRow == null)
					return "";
				var lType = _subRow.Type;
				// A type of "Abonnement" with period "P1 – " gives "Abonnement · P1". An empty
				// type drops both the prefix and the separator.
				return (lType.Length > 0 ? lType + " · " : "") + _subRow.PeriodText.TrimEnd(' ', '–');
			}
		}

		/// <summary>
		/// The event is static, so it reaches subscribers regardless of which view model instance
		/// raises it.
		/// </summary>
		public static event System.Action SubscriptionSaved;

		private static void RaiseSubscriptionSaved()
		{
			try
			{
				// An exception from a handler is logged as a warning instead of propagating to the
				// caller. Because multicast invocation stops at the first throwing handler, any
				// handlers after it are not run.
				SubscriptionSaved?.Invoke();
			}
			catch (Exception ex)
			{
				DebugLog.Warn("dashboard: " + ex.Message, "Members");
			}
		}

		public void ShowTab(string aTab)
		{
			// For tabs listed in TabsReadOnSelect with a member selected, the tab is dropped from
			// _loadedTabs before LoadTab, so it is marked as not loaded each time it is shown.
			if (_member != null && aTab != null && TabsReadOnSelect.Contains(aTab))
				_loadedTabs.Remove(aTab);
			LoadTab(aTab);
		}

		public bool CanLeaveTab(string aTab)
		{
			// Returning false vetoes leaving the tab. Only the subscriptions, suspends and tests
			// tabs are checked; every other tab may always be left.
			switch (aTab)
			{
				case TabSubs: return LeaveSubs();
				case TabSuspends: return LeaveSuspends();
				case TabTests: return CheckChangedTests();
				default: return true;
			}
		}

		private bool LeaveSubs()
		{
			// There is nothing to ask about when nothing changed or when subscription editing is
			// disabled.
			if (!_subChanged || !SubsEnabled) return true;
			var lResult = AskYesNoCancel?.Invoke(T.Get("msgSaveChanges"));
			// A null result means cancel, which keeps the user on the tab. With no AskYesNoCancel
			// handler the result is also null, so leaving is refused. A yes result allows leaving
			// only if the save succeeds.
			if (lResult == null) return false;
			if (lResult == true) return SaveSub();
			// A no result discards the edit by clearing the flags and reloading the tab so it
			// shows the stored values again.
			_subChanged = false;
			_subAdd = false;
			ReloadKeepingTab(TabSubs);
			RaiseSubState();
			return true;
		}

		private bool LeaveSuspends()
		{
			// Follows the same yes/no/cancel pattern as LeaveSubs, but resets the suspend editor
			// before reloading.
			if (!_suspChanged || !SuspendsEnabled) return true;
			var lResult = AskYesNoCancel?.Invoke(T.Get("msgSaveChanges"));
			if (lResult == null) return false;
			if (lResult == true) return SaveSuspend();
			ResetSuspendEditor();
			ReloadKeepingTab(TabSuspends);
			RaiseSuspendState();
			return true;
		}

		private void ReloadKeepingTab(string aTab)
		{
			// Only tabs already loaded for the current member are reloaded. _currentTab is saved
			// and restored around ReloadTab so the current-tab marker stays as it was.
			if (_member == null || !_loadedTabs.Contains(aTab))
				return;
			var lTab = _currentTab;
			ReloadTab(aTab);
			_currentTab = lTab;
		}

		public void RaiseCredit()
		{
			if (!CanRaiseCredit)
				return;
			if (_member == null)
			{
				Warn?.Invoke(T.Get("msgPleaseSelectMember"));
				return;
			}
			// A missing pay method or an id of 0 or less counts as none. With a null id, the
			// lifted comparison null > 0 is false, so the result stays null.
			var lPayId = (int?)_creditPay?.Id;
			if (!(lPayId > 0))
				lPayId = null;
			PayMethod lPayMethod = null;
			if (lPayId.HasValue)
			{
				try
				{
					// If the lookup fails, lPayMethod stays null, so the coupon and cash-drawer
					// steps below are skipped.
					lPayMethod = _user.PayMethods.Cast<PayMethod>().FirstOrDefault(
						x => x.Id == lPayId.Value);
				}
				catch { }
			}
			// When this parameter is "1", a pay method must be chosen.
			if (Param("member_mandatory_pay_type") == "1" && !lPayId.HasValue)
			{
				Warn?.Invoke(T.Get("lblPaymethodMandatory"));
				return;
			}
			decimal lAmount;
			// Commas are turned into dots and parsed invariantly, so "12,50" and "12.50" both give
			// 12.50, while "1.234,50" becomes "1.234.50" and fails. Unparsable input or zero
			// clears the field and warns.
			if (!decimal.TryParse(_creditAmount.Trim().Replace(',', '.'),
				NumberStyles.Number, CultureInfo.InvariantCulture, out lAmount)
				|| lAmount == decimal.Zero)
			{
				CreditAmount = String.Empty;
				Warn?.Invoke(T.Get("msgFillInAllFields"));
				return;
			}
			// If rounding throws, the unrounded amount is kept.
			try { lAmount = _user.RoundMoney(lAmount); } catch { }
			// In deduct mode the typed sign is ignored: "5" and "-5" both become -5. In top-up
			// mode the amount keeps the sign that was typed.
			if (_creditDeduct)
				lAmount = -Math.Abs(lAmount);
			Coupon lCoupon = null;
			var lNote = _creditNote.Trim();
			// Coupons apply only to positive amounts paid with a coupon method. The amount is
			// capped at the coupon remainder: 50 against a remainder of 30 books 30. Cancelling
			// the voucher prompt aborts the credit.
			if (lAmount > 0 && lPayMethod != null && lPayMethod.IsCoupon)
			{
				lCoupon = AskVoucher?.Invoke();
				if (lCoupon == null)
					return;
				if (lCoupon.Remainder < lAmount)
					lAmount = lCoupon.Remainder;
				if (lNote.Length == 0)
					lNote = T.Get("lblcoupon") + " " + lCoupon.Key;
			}
			// The credit limit is checked against the final amount, after coupon capping and sign
			// handling.
			if (!_member.CreditMovementAllowed(lAmount, ClubId))
			{
				Warn?.Invoke(T.Get("msgMinCreditReached",
					_member.NegativeCreditLimit(ClubId).ToString()));
				return;
			}
			var lVerb = T.Get("msgRaiseCreditOf",
				_member.FullName, MoneyText(lAmount, true), "");
			// Without an Ask handler the confirmation counts as declined.
			if (!(Ask == null ? false : Ask(lVerb)))
				return;
			// The coupon is claimed before the credit is booked. If booking throws, the claim is
			// refunded with the same amount.
			if (lCoupon != null && !VoucherPayment.Claim(lCoupon, lAmount, Warn))
				return;
			try
			{
				_member.AddCredit(lAmount, lPayId, lNote,
					EmpName, 0, ClubId);
			}
			catch (Exception ex)
			{
				VoucherPayment.Refund(_user, lCoupon, lAmount, Warn);
				Warn?.Invoke(ex.Message);
				return;
			}
			// A drawer failure is only logged, because the credit is already booked by this point.
			if (lPayMethod != null && lPayMethod.OpenDrawer)
			{
				try { TorveNo.Helpers.CashDrawer.Open(true); }
				catch (Exception dex) { DebugLog.Warn("clubsaldo: lade: " + dex.Message, "Members"); }
			}
			CreditAmount = CreditNote = String.Empty;
			CreditPayMethod = PayMethods.FirstOrDefault();
			ReloadTab(TabCredit);
		}

		public bool IsCreditTopUp
		{
			get { return !_creditDeduct; }
			// These two properties behave like a radio pair: only setting one to true changes
			// state, and setting either to false is ignored.
			set { if (value && _creditDeduct) { _creditDeduct = false; OnPropertyChanged("IsCreditTopUp"); OnPropertyChanged("IsCreditDeduct"); } }
		}

		public bool IsCreditDeduct
		{
			get { return _creditDeduct; }
			set { if (value && !_creditDeduct) { _creditDeduct = true; OnPropertyChanged("IsCreditDeduct"); OnPropertyChanged("IsCreditTopUp"); } }
		}

		public string CreditBalanceText { get { return KpiMoney(_creditBalance); } }
		public MemberOpenItemRowVm SelectedOpenItem
		{
			get { return _selectedOpenItem; }
			set { if (Set(ref _selectedOpenItem, value, "SelectedOpenItem")) OnPropertyChanged("CanDeleteOpenItem"); }
		}

		/// <summary>
		/// Without a current employee (Emp is null) deletion is not allowed.
		/// </summary>
		public bool CanDeleteOpenItem { get { return _member != null && _selectedOpenItem != null && (Emp?.AllowPosDelete ?? false); } }

		/// <summary>Artikelen: openstaande bonregels, met aantal in de kop.</summary>
		public string OpenItemsCaption
		{
			get
			{
				// The count is appended only once the open-items tab has been loaded for the
				// member.
				return T.Or("lblOpenArticles", "Openstaande artikels")
					+ (_member != null && _loadedTabs.Contains(TabOpenItems)
						? String.Format(" ({0})", OpenItemRows.Count) : "");
			}
		}

		public void DeleteOpenItem()
		{
			var lRow = _selectedOpenItem;
			if (lRow == null || lRow.Row == null || _member == null)
				return;
			// Permission is checked again here because the command can run without going through
			// CanDeleteOpenItem.
			if (!(Emp?.AllowPosDelete ?? false))
			{
				Warn?.Invoke(T.Get("msgMemberNoAccess"));
				return;
			}
			string lMsg;
			// A non-null message id means the row may not be removed. It is checked before asking
			// for confirmation, and TryDeleteTableItem can still refuse with its own message id.
			try { lMsg = Member.TableItemRemoveBlockedMessageId(lRow.Row); }
			catch (Exception ex) { Warn?.Invoke(ex.Message); return; }
			if (lMsg != null)
			{
				Warn?.Invoke(T.Get(lMsg));
				return;
			}
			if (!(Ask == null ? false : Ask(T.Get("msgAskDelRecords"))))
				return;
			try
			{
				if (!_member.TryDeleteTableItem(lRow.Row, Emp, out lMsg))
					Warn?.Invoke(T.Get(lMsg));
			}
			catch (Exception ex)
			{
				Warn?.Invoke(ex.Message);
			}
			// After confirmation the tab is reloaded whether the delete succeeded, was refused or
			// threw.
			ReloadTab(TabOpenItems);
		}

		private SearchChoice DefaultInvoiceRelation()
		{
			try
			{
				// Relations are walked in their stored order. The first one that is active,
				// accessible for this club and employee, and present among the choices wins.
				// Choice ids are compared through Convert.ToInt32.
				foreach (Drabezo.TorveNo.BusinessLayer.InvoiceRelation lRel in _user.InvoiceRelations)
				{
					if (!lRel.Active || !lRel.HasClubAccess(ClubId, Emp))
						continue;
					var lFound = InvoiceRelations.FirstOrDefault(c =>
						Convert.ToInt32(c.Id) == lRel.Id);
					if (lFound != null)
						return lFound;
				}
			}
			catch (Exception ex) { DebugLog.Warn("facturen: dossier: " + ex.Message, "Members"); }
			// Reached on failure or when nothing matched; returns null if there are no choices.
			return InvoiceRelations.FirstOrDefault();
		}

		public bool CanUpdateInvoices { get { return Emp?.AllowInvoiceUpdate ?? false; } }
		public bool CanExportInvoices { get { return Emp?.AllowExportPos ?? false; } }

		public void SetInvoicesPaid(IList<MemberInvoiceRowVm> aRows)
		{
			if (aRows == null || aRows.Count == 0 || !CanUpdateInvoices)
				return;
			var lChanged = false;
			foreach (var lRow in aRows)
			{
				// Rows with nothing outstanding are skipped. Each remaining row gets its own
				// confirmation, and declining skips only that row.
				if (lRow.Remainder == decimal.Zero)
					continue;
				var lText = String.Format("{0} [{1}]{2}{3}: {4}", lRow.Id, lRow.Customer,
					Environment.NewLine, T.Get("lblremainder"), MoneyText(lRow.Remainder));
				if (!(Ask == null ? false : Ask(T.Get("msginvoicepaid", lText))))
					continue;
				try
				{
					new Invoice(_user, lRow.Id).SetPaid(EmpName);
					lChanged = true;
				}
				catch (Exception ex)
				{
					// A failure is reported with its invoice id, and the remaining rows are still
					// processed.
					Warn?.Invoke(String.Format("{0}: {1}", lRow.Id, ex.Message));
				}
			}
			// The tab is reloaded only if at least one invoice was marked paid.
			if (lChanged)
				ReloadTab(TabInvoices);
		}

		/// <summary>PDF van de factuur.</summary>
		public byte[] InvoicePdf(int aId)
		{
			return new Invoice(_user, aId).GetReportPDF(EmpName);
		}

		public string InvoiceUbl(int aId)
		{
			var lInvoice = new Invoice(_user, aId);
			// The PDF is generated first and embedded as Base64 in the UBL document. If no PDF is
			// produced, null is returned.
			var lPdf = lInvoice.GetReportPDF(EmpName);
			if (lPdf == null)
				return null;
			return lInvoice.GenerateUBLInvoice(CurrentClub, Convert.ToBase64String(lPdf));
		}

		public void AfterInvoiceChanged(int aInvoiceId)
		{
			if (_member == null || !_loadedTabs.Contains(TabInvoices))
				return;
			// For an invoice not in the shown rows, its owner is looked up and the tab is reloaded
			// only if it belongs to this member. If the lookup fails, lOwner stays 0 for the
			// comparison. An id of 0 skips this check and always reloads.
			if (aInvoiceId > 0 && !InvoiceRows.Any(r => r.Id == aInvoiceId))
			{
				var lOwner = 0;
				try { lOwner = new Invoice(_user, aInvoiceId).MemberId; }
				catch { }
				if (lOwner != _member.Id)
					return;
			}
			try { ReloadKeepingTab(TabInvoices); }
			catch (Exception ex) { DebugLog.Warn("facturen: " + ex.Message, "Members"); }
		}

		public void AfterInvoiceRemoved(int aInvoiceId)
		{
			// Only a removal of a displayed row matters. Passing 0 skips the ownership lookup in
			// AfterInvoiceChanged.
			if (InvoiceRows.Any(r => r.Id == aInvoiceId))
				AfterInvoiceChanged(0);
		}

		public void AfterBlock()
		{
			if (_member == null)
				return;
			// The blocked flag is copied from the member so that the window title and state flags
			// reflect it.
			_blocked = _member.Blocked;
			OnPropertyChanged("WindowTitle");
			RaiseState();
		}

		public void RefreshMailsCountAfterSend()
		{
			if (_member == null)
				return;
			try { _cntMails = _member.CountSentMessages; }
			catch { }
			OnPropertyChanged("MailsCountText");
		}

		public void RefreshSuspendTypes()
		{
			// _loading is raised while the choices are refilled and then restored to its previous
			// value, even on exception, so an outer load stays marked as in progress.
			var lLoading = _loading;
			_loading = true;
			try
			{
				SuspendTypeChoices.Clear();
				FillSuspendTypes();
			}
			finally { _loading = lLoading; }
			if (_member == null)
				return;
			// Any unsaved suspend edit is discarded here without asking the user.
			ResetSuspendEditor();
			if (_loadedTabs.Contains(TabSuspends))
				ReloadKeepingTab(TabSuspends);
			RaiseSuspendState();
		}

		public void RefreshTestTypes()
		{
			// Before EnsureTestLists has run there is nothing to rebuild, so only the caption and
			// state flags are refreshed.
			if (_testListsFilled)
			{
				var lKeep = _testType?.Id is int i ? i : 0;
				// _testSync blocks the TestTypeChoice setter and dirty marking while the list is
				// cleared and refilled.
				_testSync = true;
				try
				{
					TestTypeChoices.Clear();
					try
					{
						foreach (Drabezo.TorveNo.BusinessLayer.TestType t in _user.TestTypes)
							TestTypeChoices.Add(new SearchChoice { Id = t.Id, Text = t.Description });
					}
					catch (Exception tex) { DebugLog.Warn("fittest: types: " + tex.Message, "Member"); }
					// The previous selection is kept by id, with the first type as fallback. For
					// example, if type 7 was removed, the first remaining type is selected.
					_testType = TestTypeChoices.FirstOrDefault(c => c.Id is int v && v == lKeep)
						?? TestTypeChoices.FirstOrDefault();
				}
				finally { _testSync = false; }
				OnPropertyChanged("TestTypeChoice");
				ApplyTestLayout();
				if (_member != null && _loadedTabs.Contains(TabTests))
					ReloadKeepingTab(TabTests);
			}
			OnPropertyChanged("TestsCaption");
			RaiseTestState();
		}

		public bool ShowTests { get { return Param("enable_member_tests") == "1"; } }

		/// <summary>
		/// A non-empty configured COM port enables the Tanita option. Any settings error hides it.
		/// </summary>
		public bool ShowTanita { get { try { return (_settings?.ComPortTanita ?? "").Length > 0; } catch { return false; } } }
		public bool ShowInbody { get { return Param("interface_inbody") == "1"; } }
		public bool CanBodyComposition { get { return HasMember && CanUpdate; } }
		/// <summary>
		/// A missing member counts as length 0. A length of 45 counts as missing, while 175 does
		/// not.
		/// </summary>
		public bool BodyHeightMissing { get { return (_member?.Length ?? 0) < 50; } }
		public string BodyCompositionTip
		{
			get
			{
				return T.Or("lblbodycomposition", "Lichaamssamenstelling")
					+ (BodyHeightMissing ? " – " + T.Or("lblheightmissing", "lengte ontbreekt") : "");
			}
		}

		public void AfterBodyComposition()
		{
			OnPropertyChanged("BodyHeightMissing");
			OnPropertyChanged("BodyCompositionTip");
		}

		public string TestsCaption
		{
			get
			{
				var lLabel = Param("fittest_label");
				if (lLabel.Length == 0)
					lLabel = T.Or("lblTests", "Fittest");
				// An empty parameter falls back to the translated label. The count is appended
				// only when positive, as in "Fittest (3)".
				return _cntTests > 0 ? String.Format("{0} ({1})", lLabel, _cntTests) : lLabel;
			}
		}

		/// <summary>
		/// Raised at the end of ApplyTestLayout, once all captions and editor fields are set.
		/// </summary>
		public event System.Action TestLayoutChanged;

		public bool HasTestEditorFields { get { return TestEditorFields.Count > 0; } }

		public string TestPanelTitle
		{
			get { return T.Or("lblmeasurements", "Metingen") + (_testType == null ? "" : " · " + _testType.Text); }
		}

		public bool TestShowVO2Max { get; private set; }
		public bool TestShowFat { get; private set; }
		public bool TestShowWeight { get; private set; }
		public bool TestShowBMI { get; private set; }
		public bool TestShowVisceralFat { get; private set; }
		public bool TestShowMuscle { get; private set; }
		public bool TestShowMetabolicAge { get; private set; }
		public bool TestShowFluid { get; private set; }

		public SearchChoice TestTypeChoice
		{
			get { return _testType; }
			set
			{
				// Assignments made while lists are being synchronised are ignored.
				if (ReferenceEquals(_testType, value) || _testSync) return;
				// If unsaved changes are not resolved, re-raising the notification makes the bound
				// selector revert to the current type. Otherwise the layout is reapplied and the
				// tests reload.
				if (!CheckChangedTests()) { OnPropertyChanged("TestTypeChoice"); return; }
				_testType = value;
				OnPropertyChanged("TestTypeChoice");
				ApplyTestLayout();
				if (_member != null) LoadTests(0);
			}
		}

		public MemberTestRowVm SelectedTestRow
		{
			get { return _testRow; }
			set
			{
				if (ReferenceEquals(_testRow, value) || _testSync) return;
				// While a new test is being added the selection is locked. The notification pushes
				// the old row back to the bound control.
				if (_testAdd) { OnPropertyChanged("SelectedTestRow"); return; }
				if (_testChanged && !CheckChangedTests()) { OnPropertyChanged("SelectedTestRow"); return; }
				_testRow = value;
				OnPropertyChanged("SelectedTestRow");
				ShowTest(value);
				RaiseTestState();
			}
		}

		/// <summary>
		/// Set returns true only on a real change, so only real edits mark the test as dirty. Null
		/// note and employee values are stored as empty strings.
		/// </summary>
		public DateTime? TestDate { get { return _testDate; } set { if (Set(ref _testDate, value, "TestDate")) TestDirty(); } }
		public string TestNote { get { return _testNote; } set { if (Set(ref _testNote, value ?? "", "TestNote")) TestDirty(); } }
		public string TestEmployee { get { return _testEmployee; } set { if (Set(ref _testEmployee, value ?? "", "TestEmployee")) TestDirty(); } }

		public bool TestToolbarOn { get { return HasMember && CanEdit; } }

		public bool TestAddMode { get { return _testAdd; } }

		public bool TestEditorOn { get { return HasMember && CanUpdate && (_testAdd || _testRow != null); } }

		public bool CanSaveTest { get { return _testChanged && CanUpdate; } }

		public bool CanAddTest { get { return HasMember && !_testAdd && CanUpdate && TestTypeChoices.Count > 0; } }
		public bool CanRemoveTest { get { return _testAdd || (_testRow != null && CanUpdate); } }

		public string RemoveTestText { get { return _testAdd ? T.Or("BtnUndoAdd", "Ongedaan maken") : T.Or("lblremove2", "Verwijderen"); } }

		public bool ShowTestsEmpty { get { return !_testAdd && TestRows.Count == 0; } }

		private void RaiseTestState()
		{
			// All of these are derived from _testAdd, _testChanged, _testRow or the row counts, so
			// they are refreshed together.
			foreach (var lName in new[]
			{
				"TestToolbarOn", "TestAddMode", "TestEditorOn", "CanSaveTest", "CanAddTest",
				"CanRemoveTest", "RemoveTestText", "ShowTestsEmpty", "TestsCaption",
				"BodyHeightMissing", "BodyCompositionTip"
			})
				OnPropertyChanged(lName);
		}

		private void TestDirty()
		{
			// Changes made while lists sync or data loads are not user edits. Without update
			// rights the flag stays off, so CanSaveTest remains false.
			if (_testSync || _loading) return;
			if (!CanUpdate) return;
			_testChanged = true;
			RaiseTestState();
		}

		private void ClearTests()
		{
			// Add mode, the dirty flag, the selection and the editor are all cleared without
			// asking.
			_testAdd = _testChanged = false;
			_testRow = null;
			TestRows.Clear();
			ShowTest(null);
			OnPropertyChanged("SelectedTestRow");
			RaiseTestState();
		}

		private void EnsureTestLists()
		{
			// The flag is set before filling, so field Changed handlers are attached once and
			// TestDirty is not subscribed repeatedly.
			if (_testListsFilled) return;
			_testListsFilled = true;
			_testSync = true;
			try
			{
				try
				{
					foreach (Drabezo.TorveNo.BusinessLayer.TestType lType in _user.TestTypes)
						TestTypeChoices.Add(new SearchChoice { Id = lType.Id, Text = lType.Description });
				}
				catch (Exception ex) { DebugLog.Warn("fittest: types: " + ex.Message, "Member"); }
				// The empty first entry allows choosing no employee. When the club has coaching
				// enabled, only active employees allowed to coach are listed. Duplicate full names
				// are added once.
				TestEmployees.Add("");
				try
				{
					var lCoaches = CurrentClub?.CoachEnabled ?? false;
					foreach (Employee lEmp in _user.Employees.Cast<Employee>().Where(
						e => e.Active && (!lCoaches || e.AllowCoach)))
					{
						var lName = lEmp.FullName;
						if (!TestEmployees.Contains(lName))
							TestEmployees.Add(lName);
					}
				}
				catch { }
				_testType = TestTypeChoices.FirstOrDefault();
			}
			finally { _testSync = false; }
			foreach (var lField in FixedTestFields().Concat(TestNumFields).Concat(TestInfoFields))
				lField.Changed += TestDirty;
			OnPropertyChanged("TestTypeChoice");
			ApplyTestLayout();
		}

		public void PrepareTests()
		{
			EnsureTestLists();
		}

		private void ApplyTestLayout()
		{
			Drabezo.TorveNo.BusinessLayer.TestType lType = null;
			try
			{
				// A missing type or a failed lookup leaves lType null. All show flags then become
				// false and every caption is null.
				if (_testType != null)
					lType = _user.TestTypes.FindById((int)_testType.Id);
			}
			catch { }
			TestShowVO2Max = lType?.VO2Max ?? false;
			TestShowFat = lType?.Fat ?? false;
			TestShowWeight = lType?.Weight ?? false;
			TestShowBMI = lType?.BMI ?? false;
			TestShowVisceralFat = lType?.VisceralFat ?? false;
			TestShowMuscle = lType?.Muscle ?? false;
			TestShowMetabolicAge = lType?.MetabolicAge ?? false;
			TestShowFluid = lType?.Fluid ?? false;
			_fWeight.SetCaption(TestShowWeight ? T.Or("lblweight2", "Gewicht") : null);
			_fBMI.SetCaption(TestShowBMI ? T.Or("lblbmi", "BMI") : null);
			_fFat.SetCaption(TestShowFat ? T.Or("lblpercfat2", "% Vet") : null);
			_fVO2Max.SetCaption(TestShowVO2Max ? T.Or("lblVO2Max2", "VO2Max") : null);
			_fVisceralFat.SetCaption(TestShowVisceralFat ? T.Or("lblvisceralfat", "Visceraal vet") : null);
			_fFluid.SetCaption(TestShowFluid ? T.Or("lblBodyFluid", "Vocht") : null);
			_fMuscle.SetCaption(TestShowMuscle ? T.Or("lblmuclemass", "Spiermassa") : null);
			_fMetabolicAge.SetCaption(TestShowMetabolicAge ? T.Or("lblMetabolicAge", "Metabole leeftijd") : null);
			var lNumCaptions = lType == null
				? new string[20]
				: new[]
				{
					lType.Numeric1Caption, lType.Numeric2Caption, lType.Numeric3Caption, lType.Numeric4Caption,
					lType.Numeric5Caption, lType.Numeric6Caption, lType.Numeric7Caption, lType.Numeric8Caption,
					lType.Numeric9Caption, lType.Numeric10Caption, lType.Numeric11Caption, lType.Numeric12Caption,
					lType.Numeric13Caption, lType.Numeric14Caption, lType.Numeric15Caption, lType.Numeric16Caption,
					lType.Numeric17Caption, lType.Numeric18Caption, lType.Numeric19Caption, lType.Numeric20Caption
				};
			for (var i = 0; i < 20; i++)
				TestNumFields[i].SetCaption(lNumCaptions[i]);
			var lInfoCaptions = lType == null
				? new string[5]
				: new[] { lType.Info1Caption, lType.Info2Caption, lType.Info3Caption, lType.Info4Caption, lType.Info5Caption };
			var lInfoWidths = lType == null
				? new int[5]
				: new[] { lType.Info1Width, lType.Info2Width, lType.Info3Width, lType.Info4Width, lType.Info5Width };
			for (var i = 0; i < 5; i++)
				TestInfoFields[i].SetCaption(lInfoCaptions[i], lInfoWidths[i] > 20 ? lInfoWidths[i] : 87);
			TestEditorFields.Clear();
			// Only the first 16 of the 20 numeric fields go into the editor list, and only fields
			// whose Visible is true are included.
			foreach (var lField in FixedTestFields().Concat(TestNumFields.Take(16)).Concat(TestInfoFields).Where(f => f.Visible))
				TestEditorFields.Add(lField);
			OnPropertyChanged("HasTestEditorFields");
			OnPropertyChanged("TestPanelTitle");
			foreach (var lName in new[] { "TestShowVO2Max", "TestShowFat", "TestShowWeight", "TestShowBMI",
				"TestShowVisceralFat", "TestShowMuscle", "TestShowMetabolicAge", "TestShowFluid" })
				OnPropertyChanged(lName);
			// Subscribers are notified after the editor field list and all flags are updated.
			TestLayoutChanged?.Invoke();
		}
	}
}
