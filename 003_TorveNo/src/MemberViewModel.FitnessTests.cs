/*
 * Manages a member's fitness tests and the state of the member header. LoadTests reads the
 * member's tests of the chosen test type into TestRows, newest first, and ShowTest copies the
 * selected row into editable field objects. AddTest, SaveTest, RemoveTests, ImportInbody and
 * ProcessTanita each end by calling LoadTests with a selection hint. They first go through
 * CheckChangedTests when a test may have unsaved edits, which _testAdd and _testChanged track.
 * _testSync is held true while rows and fields are filled from code. The remaining members derive
 * check-in pill colours, tab counters and validation tips, which RaiseViewState announces
 * together.
 */
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer;
using System.Linq;

namespace TorveNo
{
	public partial class MemberViewModel : ObservableObject, IRecordPhoto
	{
		/// <summary>
		/// aSelectId picks the row to select afterwards. A matching Id wins. Otherwise 0 selects
		/// the first row (newest CreatedOn), and -1 selects the row with the highest Id. For
		/// example, with rows of Id 7, 9 and 4, a hint of 0 picks 7, a hint of -1 picks 9, and a
		/// hint of 4 picks 4.
		/// </summary>
		private void LoadTests(int aSelectId = 0)
		{
			EnsureTestLists();
			_testSync = true;
			try
			{
				// Reloading always drops any pending new or edited test.
				_testAdd = _testChanged = false;
				_testRow = null;
				TestRows.Clear();
				// A missing type counts as Id 0, which gives an empty list, as does having no
				// member.
				var lTypeId = _testType?.Id is int lId ? lId : 0;
				// Newest CreatedOn comes first and ties go to the higher Id. FillCells depends on
				// this order, because it compares each row with the row after it, which is the
				// older test.
				var lRows = _member == null || lTypeId == 0 ? new List<MemberTest>() : new MemberTests(_user, _member.Id)
					.Where(tst => tst.TestTypeId == lTypeId)
					.OrderByDescending(tst => tst.CreatedOn)
					.ThenByDescending(tst => tst.Id)
					.ToList();
				foreach (MemberTest aResult in lRows)
				{
					try
					{
						// Keeps lengths in step. A member without a length takes a test value
						// above 100, rounded (178.6 becomes 179). Otherwise, a test without a
						// length gets the member's length and is stored. A failure is only logged,
						// and the row is still shown.
						if (_member.Length == 0 && aResult.Length > 100)
						{
							_member.UpdateLength((int)Math.Round(aResult.Length));
						}
						else if (aResult.Length == 0 && _member.Length > 0)
						{
							aResult.Length = _member.Length; aResult.Update();
						}
					}
					catch (Exception lEX)
					{
						DebugLog.Warn("fittest: lengte: " + lEX.Message, "Member");
					}
					TestRows.Add(MemberTestRowVm.From(aResult));
				}
				var lTypeName = _testType?.Text ?? string.Empty;
				TestFilledKeys.Clear();
				// The last row gets no previous row. TestFilledKeys ends up holding each cell key
				// that is non-empty in at least one row, before TestLayoutChanged is raised.
				for (int i = 0; i < TestRows.Count; i++)
				{
					var lPrev = i + 1 < TestRows.Count ? TestRows[i + 1] : null;
					TestRows[i].FillCells(lPrev, lTypeName);
					foreach (var kv in TestRows[i].Cell)
					{
						if (!kv.Value.Empty) TestFilledKeys.Add(kv.Key);
					}
				}
			}
			finally
			{
				_testSync = false;
			}
			TestLayoutChanged?.Invoke();
			_testRow = TestRows.FirstOrDefault(r => r.Id == aSelectId) ?? (aSelectId != -1 ? TestRows.FirstOrDefault() : TestRows.OrderByDescending(r => r.Id).FirstOrDefault());
			OnPropertyChanged("SelectedTestRow");
			ShowTest(_testRow);
			RaiseTestState();
		}

		/// <summary>
		/// A null row clears every field. The caller's _testSync value is saved and restored rather
		/// than reset, so a call from inside LoadTests keeps it true. _testChanged ends false
		/// because the fields now match the row.
		/// </summary>
		private void ShowTest(MemberTestRowVm r)
		{
			bool lSync = _testSync; _testSync = true;
			try
			{
				_testDate = r?.CreatedOn;
				_testNote = r?.Note ?? string.Empty;
				_testEmployee = r?.Employee ?? string.Empty;
				// An employee name that is no longer listed is added to TestEmployees so the field
				// can still show it.
				if (_testEmployee.Length > 0 && !TestEmployees.Contains(_testEmployee))
					TestEmployees.Add(_testEmployee);
				_fVO2Max.SetValue(Num(r?.VO2Max));
				_fWeight.SetValue(Num(r?.Weight));
				_fFat.SetValue(Num(r?.Fat));
				_fBMI.SetValue(Num(r?.BMI));
				_fVisceralFat.SetValue(Num(r?.VisceralFat));
				_fFluid.SetValue(Num(r?.Fluid));
				_fMuscle.SetValue(Num(r?.Muscle));
				_fMetabolicAge.SetValue(Num(r == null ? (decimal?)null : r.MetabolicAge));
				// The 16 numeric fields and the 5 info fields map by index onto the row's Num and
				// Info arrays.
				for (int i = 0; i < 16; i++) TestNumFields[i].SetValue(Num(r?.Num[i]));
				for (int i = 0; i < 5; i++) TestInfoFields[i].SetValue(r?.Info[i] ?? string.Empty);
				foreach (string p in new[] { "TestDate", "TestNote", "TestEmployee" }) OnPropertyChanged(p);
			}
			finally
			{
				_testSync = lSync;
			}
			_testChanged = false;
		}

		/// <summary>
		/// Null and zero both show as blank, so a stored 0 shows as empty. Other values keep up to
		/// two decimals in the current culture: 72.456 gives "72.46" and 80.0 gives "80".
		/// </summary>
		private static string Num(decimal? d) => (d ?? 0) == 0 ? string.Empty : d.Value.ToString("0.##", System.Globalization.CultureInfo.CurrentCulture);

		private IEnumerable<MemberTestField> FixedTestFields() => new[] { _fWeight, _fBMI, _fFat, _fVO2Max, _fVisceralFat, _fFluid, _fMuscle, _fMetabolicAge };

		/// <summary>
		/// Returns quietly when there are no test types or a new test is already in progress.
		/// CheckChangedTests may save or discard earlier edits first, and a failed save stops the
		/// add.
		/// </summary>
		public void AddTest()
		{
			if (_member == null) { Warn?.Invoke(T.Get("msgPleaseSelectMember")); return; }
			EnsureTestLists();
			if (TestTypeChoices.Count == 0 || _testAdd) return;
			if (!CheckChangedTests()) return;
			ShowTest(null);
			_testDate = SafeNow();
			// The logged-in employee is preset only when that name appears in TestEmployees.
			if (EmpName.Length > 0 && TestEmployees.Contains(EmpName)) _testEmployee = EmpName;
			OnPropertyChanged("TestDate");
			OnPropertyChanged("TestEmployee");
			_testAdd = true;
			// A new test counts as changed only if the user may update, so only then does leaving
			// it prompt a save.
			_testChanged = CanUpdate;
			RaiseTestState();
		}

		/// <summary>
		/// Returns false without saving when there is no member, no update right, or no test type.
		/// On success the list reloads.
		/// </summary>
		public bool SaveTest()
		{
			if (_member == null || !CanUpdate) return false;
			var lType = _testType?.Id is int lId ? lId : 0;
			if (lType == 0) return false;
			int lEmployee = 0;
			// The employee Id comes from the first active employee whose FullName matches the
			// entered name. It is 0 when none matches or the lookup throws.
			try { lEmployee = _user.Employees.Cast<Employee>().FirstOrDefault(e => e.Active && e.FullName == _testEmployee)?.EmployeeId ?? 0; } catch { }
			decimal N(int aIndex) => Dec(TestNumFields[aIndex].Value);
			string Inf(int aIndex) => TestInfoFields[aIndex].Value ?? string.Empty;
			int lSelect;
			try
			{
				if (_testAdd)
				{
					// Metabolic age is rounded with Math.Round's default round-half-to-even, so
					// 42.5 gives 42 and 41.5 gives 42.
					_member.AddFitTest(_testDate ?? SafeNow(), lType, _testNote, _testEmployee,
						Dec(_fVO2Max.Value), 0, Dec(_fWeight.Value), Dec(_fFat.Value), Dec(_fBMI.Value),
						Inf(0), Inf(1), Inf(2), Inf(3), Inf(4),
						N(0), N(1), N(2), N(3), N(4), N(5), N(6), N(7), N(8), N(9), 0, lEmployee,
						Dec(_fMuscle.Value), Dec(_fFluid.Value), Dec(_fVisceralFat.Value), (int)Math.Round(Dec(_fMetabolicAge.Value)),
						N(10), N(11), N(12), N(13), N(14), N(15),
						0, 0, 0, 0, "");
					_cntTests++;
					// -1 makes LoadTests select the row with the highest Id.
					lSelect = -1;
				}
				else if (_testRow != null)
				{
					// The date comes from the field and the time of day from the stored test. An
					// edited day with a stored time of 09:15 is saved as that day at 09:15.
					var lDate = _testDate.HasValue ? _testDate.Value.Date + _testRow.CreatedOn.TimeOfDay : _testRow.CreatedOn;
					// Loads the test by Id, overwrites all of its editable values, and stores
					// them.
					new MemberTest(_user, _testRow.Id)
					{
						CreatedBy = _testEmployee, Note = _testNote,
						Numeric1 = N(0), Numeric2 = N(1), Numeric3 = N(2), Numeric4 = N(3), Numeric5 = N(4),
						Numeric6 = N(5), Numeric7 = N(6), Numeric8 = N(7), Numeric9 = N(8), Numeric10 = N(9),
						Numeric11 = N(10), Numeric12 = N(11), Numeric13 = N(12), Numeric14 = N(13), Numeric15 = N(14), Numeric16 = N(15),
						Info1 = Inf(0), Info2 = Inf(1), Info3 = Inf(2), Info4 = Inf(3), Info5 = Inf(4),
						VO2Max = Dec(_fVO2Max.Value), Weight = Dec(_fWeight.Value), Fat = Dec(_fFat.Value), BMI = Dec(_fBMI.Value),
						MetabolicAge = (int)Math.Round(Dec(_fMetabolicAge.Value)), Muscle = Dec(_fMuscle.Value), Fluid = Dec(_fFluid.Value), VisceralFat = Dec(_fVisceralFat.Value),
						EmployeeId = lEmployee, CreatedOn = lDate
					}.Update();
					lSelect = _testRow.Id;
				}
				else return false;
			}
			catch (Exception ex)
			{
				// On failure the method returns before LoadTests, so the entered values and flags
				// stay as they were.
				Warn?.Invoke(ex.Message);
				return false;
			}
			LoadTests(lSelect);
			return true;
		}

		/// <summary>
		/// While a new test is being added, removing only cancels it by reloading. Null entries are
		/// dropped, and with an empty list the selected row is used. Deletion needs the update
		/// right and a confirmation.
		/// </summary>
		public void RemoveTests(List<MemberTestRowVm> aRows)
		{
			if (_testAdd) { LoadTests(0); return; }
			var lRows = (aRows ?? new List<MemberTestRowVm>()).Where(r => r != null).ToList();
			if (lRows.Count == 0 && _testRow != null) lRows.Add(_testRow);
			if (lRows.Count == 0) { Warn?.Invoke(T.Get("msgSelectRow")); return; }
			if (!CanUpdate) return;
			if (!(Ask?.Invoke(T.Get("lblRemove")) ?? false)) return;
			foreach (var r in lRows)
			{
				// Stops at the first failed delete. The counter never drops below 0, and the list
				// always reloads afterwards.
				try { r.Test.Delete(); _cntTests = Math.Max(0, _cntTests - 1); }
				catch (Exception ex) { Warn?.Invoke(ex.Message); break; }
			}
			LoadTests(0);
		}

		/// <summary>
		/// Returns true when the caller may go on. If the user chooses to save, the result is
		/// SaveTest's, so a failed save blocks the caller. Otherwise changes are discarded, and a
		/// new test is replaced by a redisplay of the row selected before.
		/// </summary>
		public bool CheckChangedTests()
		{
			if (!_testChanged || !CanUpdate) return true;
			var lLabel = Param("fittest_label");
			// The prompt names the test using the fittest_label parameter when it is set, and the
			// lblTests text otherwise.
			if (Ask?.Invoke(T.Get("msgSaveChanges", lLabel.Length > 0 ? lLabel : T.Or("lblTests", "Fittest"), "", "")) ?? false)
				return SaveTest();
			var lAdd = _testAdd;
			_testChanged = false; _testAdd = false;
			if (lAdd) ShowTest(_testRow);
			RaiseTestState();
			return true;
		}

		/// <summary>
		/// Works in two calls to ImportInbody. The first passes true, and its Message is shown in
		/// the confirmation. The second passes false and runs only after the user confirms. The
		/// callback gets the stored inbody_userid as its argument, and an empty answer cancels.
		/// </summary>
		public void ImportInbody(Func<string, string> aAskUserId)
		{
			if (_member == null) { Warn?.Invoke(T.Get("msgPleaseSelectMember")); return; }
			EnsureTestLists();
			var lType = _testType?.Id is int i ? i : 0;
			if (TestTypeChoices.Count == 0 || lType == 0) return;
			if (!CheckChangedTests()) return;
			var lUserId = (aAskUserId?.Invoke(Param("inbody_userid")) ?? string.Empty).Trim();
			if (lUserId.Length == 0) return;
			try
			{
				var lPreview = _member.ImportInbody(lType, Emp, true, lUserId);
				if (lPreview.ReturnCode != ReturnCodes.Success) { Warn?.Invoke(lPreview.Message); return; }
				try
				{
					// After a successful first call, the entered user Id is inserted or updated as
					// the inbody_userid parameter. A failure here is only logged and does not stop
					// the import.
					if (!_user.Parameters.HasParameter("inbody_userid", 0))
						_user.Parameters.Insert("inbody_userid", lUserId, 0);
					else
						_user.Parameters.Update(lUserId, "inbody_userid", EmpName, ClubId);
				}
				catch (Exception exParam) { DebugLog.Warn("fittest: inbody_userid: " + exParam.Message, "Member"); }
				if (!(Ask?.Invoke(T.Get("msgImportWeighing", lPreview.Message)) ?? false)) return;
				var lResult = _member.ImportInbody(lType, Emp, false, lUserId);
				if (lResult.ReturnCode != ReturnCodes.Success) { Warn?.Invoke(lResult.Message); return; }
				_cntTests++;
			}
			catch (Exception ex) { Warn?.Invoke(ex.Message); return; }
			// -1 selects the row with the highest Id.
			LoadTests(-1);
		}

		public bool ProcessTanita(string aValues)
		{
			DebugLog.Info("AddTanitaTest: " + aValues, "Member");
			if (_member == null) return false;
			aValues = aValues ?? string.Empty;
			// The raw string must contain the markers "Wk", "TI" and "MI", or nothing is
			// processed.
			if (!aValues.Contains("Wk") || !aValues.Contains("TI") || !aValues.Contains("MI")) { Warn?.Invoke("Tanita data not found."); return false; }
			try
			{
				// The test type comes from the tanita_fittest_id parameter and falls back to 1
				// when that is not an integer. The type must exist.
				var lTest = int.TryParse(Param("tanita_fittest_id"), out var i) ? i : 1;
				if (_user.TestTypes.FindById(lTest) == null) { Warn?.Invoke("tanita_fittest_id not found"); return false; }
				// Without a current employee, the name is empty and the Id defaults to 1.
				var lModel = new TanitaModel
				{
					TanitaString = aValues,
					MemberId = _member.MemberId,
					EmployeeName = Emp?.FullName ?? string.Empty,
					EmployeeId = Emp?.Id ?? 1
				};
				var lClient = new Drabezo.TorveNo.BusinessLayer.Integrations.Tanita.TanitaClient(_user);
				var lResult = lClient.Process(lModel);
				DebugLog.Info("Return: " + lResult.Message, "Member");
				if (lResult.ReturnCode != ReturnCodes.Success) { Warn?.Invoke(lResult.Message); return false; }
			}
			catch (Exception ex)
			{
				Warn?.Invoke(ex.Message);
				return false;
			}
			_testChanged = false;
			_cntTests++;
			LoadTests(-1);
			return true;
		}

		/// <summary>
		/// Returns null when the row has no PDF, when DeviceString is not wrapped in braces, or on
		/// any error. Each call writes a new temp file with a unique name, and nothing here deletes
		/// it.
		/// </summary>
		public string TestPdfFile(MemberTestRowVm aRow)
		{
			if (aRow == null || !aRow.HasPdf) return null;
			try
			{
				var lTest = new MemberTest(_user, aRow.Id);
				var lDevice = lTest.DeviceString ?? string.Empty;
				if (!lDevice.StartsWith("{") || !lDevice.EndsWith("}")) return null;
				var lFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), $"fittest_{aRow.Id}_{Guid.NewGuid():N}.pdf");
				System.IO.File.WriteAllBytes(lFile, lTest.TanitaPdf(CurrentClub, Emp));
				return lFile;
			}
			catch (Exception ex) { Warn?.Invoke(ex.Message); return null; }
		}

		/// <summary>
		/// Lists the .xls and .xlsx files in the "Fittest" data folder, skipping those that end in
		/// _temp. Any error returns the list built so far.
		/// </summary>
		public List<string> TestTemplates()
		{
			var lList = new List<string>();
			try
			{
				var lDir = ClientFolders.Data("Fittest");
				if (!System.IO.Directory.Exists(lDir)) return lList;
				foreach (var lFile in System.IO.Directory.GetFiles(lDir))
				{
					// The whole path is lowercased, so the extension checks ignore case.
					var ext = lFile.ToLowerInvariant();
					if (ext.EndsWith(".xls") || ext.EndsWith(".xlsx"))
					{
						if (!ext.EndsWith("_temp.xls") && !ext.EndsWith("_temp.xlsx")) lList.Add(lFile);
					}
				}
			}
			catch { }
			return lList;
		}

		public string HeaderTitle => _member == null ? T.Or("BTNNEWMEMBER", "Nieuw lid") : WindowTitle;

		/// <summary>
		/// The pill is hidden when its message only repeats the member's block message.
		/// </summary>
		public bool ShowCheckInPill => _member != null && CheckInMessage.Length > 0 && !RepeatsBlockMessage;
		private bool RepeatsBlockMessage
		{
			get
			{
				if (!_blocked) return false;
				// Runs of whitespace collapse to one space and the ends are trimmed before a
				// case-insensitive compare. So "Blocked  by desk " equals "blocked by desk".
				try { return Squash(CheckInMessage).Equals(Squash(_member.BlockMessage), StringComparison.OrdinalIgnoreCase); }
				catch { return false; }
			}
		}
		private static string Squash(string s) => System.Text.RegularExpressions.Regex.Replace(s ?? string.Empty, @"\s+", " ").Trim();
		/// <summary>
		/// When the check-in brush is missing or not a solid brush, mid-grey (160,160,160) is used.
		/// </summary>
		private System.Windows.Media.Color CheckInPillColor => (CheckInBrush as System.Windows.Media.SolidColorBrush)?.Color ?? System.Windows.Media.Color.FromRgb(160, 160, 160);
		/// <summary>
		/// The background uses the pill colour at alpha 56 of 255.
		/// </summary>
		public System.Windows.Media.Brush CheckInPillBack => PillBrush(System.Windows.Media.Color.FromArgb(56, CheckInPillColor.R, CheckInPillColor.G, CheckInPillColor.B));
		public System.Windows.Media.Brush CheckInPillBorder
		{
			// The cast holds because CheckInPillFore returns only brushes made by PillBrush. The
			// border is the foreground colour at alpha 85.
			get { var c = ((System.Windows.Media.SolidColorBrush)CheckInPillFore).Color; return PillBrush(System.Windows.Media.Color.FromArgb(85, c.R, c.G, c.B)); }
		}
		public System.Windows.Media.Brush CheckInPillFore
		{
			get
			{
				var c = CheckInPillColor;
				var lDark = (System.Windows.Application.Current as App)?.IsDarkTheme ?? false;
				var nMax = Math.Max(c.R, Math.Max(c.G, c.B));
				// Black is returned unchanged, which also avoids dividing by a zero maximum.
				if (nMax == 0) return PillBrush(c);
				// On a light theme, colours are darkened so the brightest channel is at most 150:
				// (200,100,0) has factor 0.75 and becomes (150,75,0). On a dark theme, each
				// channel moves 35% toward 255, so 100 becomes 154.
				var lFactor = lDark ? Math.Max(1.0, 230.0 / nMax) : Math.Min(1.0, 150.0 / nMax);
				byte Scale(byte v) => (byte)Math.Min(255.0, lDark ? v + (255 - v) * 0.35 : v * lFactor);
				return PillBrush(lDark
					? System.Windows.Media.Color.FromRgb(Scale(c.R), Scale(c.G), Scale(c.B))
					: System.Windows.Media.Color.FromRgb((byte)(c.R * lFactor), (byte)(c.G * lFactor), (byte)(c.B * lFactor)));
			}
		}
		/// <summary>
		/// Any result other than success, or an exception, shows the warning icon.
		/// </summary>
		public string CheckInPillIcon { get { try { return _member != null && _member.mCheckinResult == CheckInResultType.Success ? "CircleCheck" : "TriangleAlert"; } catch { return "TriangleAlert"; } } }
		/// <summary>
		/// Raises only the theme-dependent brushes.
		/// </summary>
		public void RefreshCheckInPill() { OnPropertyChanged("CheckInPillFore"); OnPropertyChanged("CheckInPillBorder"); }
		/// <summary>
		/// A frozen brush cannot change and can be used from any thread.
		/// </summary>
		private static System.Windows.Media.Brush PillBrush(System.Windows.Media.Color c) { var b = new System.Windows.Media.SolidColorBrush(c); b.Freeze(); return b; }

		public bool HasCostsText => CostsText.Length > 0;
		/// <summary>CostsText met regeleinden vervangen door · (compacte notice-notitie).</summary>
		public string CostsLine => CostsText.Replace(Environment.NewLine, "  ·  ");

		public bool HasCheckInBrush => CheckInBrush != null;

		public bool HasAccountText => AccountText.Length > 0;

		public bool ShowReadIdCard => CanNew;
		public bool ShowMailbox => HasMember && !ShowCommunication;
		public bool ShowAttachments => HasMember;
		public bool ShowVisits => CurrentClub?.AllowCheckIn ?? false;
		public bool ShowPush => HasMember && (CurrentClub?.AllowCheckIn ?? false);
		public bool ShowFingerPrint => Param("finger_print") == "1";
		public bool ShowReservations => CurrentClub?.AllowPlanner ?? false;
		public bool CanReservations => HasMember && CanUpdate;
		public bool CanMemberFile => HasMember && CanUpdate;
		public bool CanLinks => HasMember && CanUpdate;
		public bool ShowPoints { get { try { return _user.EnableMemberPoints(ClubId); } catch { return false; } } }
		/// <summary>
		/// The button shows when the parameter is "1" or longer than one character, such as a
		/// command.
		/// </summary>
		public bool ShowCustomButton => Param("member_custom_button1") == "1" || Param("member_custom_button1").Length > 1;
		public string CustomButtonParam => Param("member_custom_button1");
		public bool ShowTakePicture => CanEdit && (Emp?.AllowMember ?? false);
		public bool ShowWriteIdCode => CanChangeCard;

		/// <summary>
		/// Zero or negative counts give an empty string, and 3 gives "(3)".
		/// </summary>
		private static string Count(int n) => n <= 0 ? string.Empty : $"({n})";
		public string MailsCountText => Count(_cntMails);
		public string AttachmentsCountText => Count(_cntAttachments);
		public string FingerPrintsCountText => Count(_cntFingerPrints);
		public string ReservationsCountText => Count(_cntReservations);
		public string FilesCountText => Count(_cntFiles);
		public string PointsCountText => _member != null && _member.Points != 0 ? $"({_member.Points})" : string.Empty;

		/// <summary>
		/// Every count is first reset to 0. Preloaded counts from MemberLoader are used when it has
		/// them, and direct queries are used otherwise. Each count sits in its own try, so a
		/// failure leaves just that count at 0. Attachments stay at 0 without a loader, and tests
		/// are counted only when ShowTests is true.
		/// </summary>
		private void RefreshCounts()
		{
			_cntMails = _cntAttachments = _cntFingerPrints = _cntReservations = _cntFiles = _cntTests = 0;
			if (_member == null) return;
			var lLoad = _member.MemberLoader != null && _member.MemberLoader.HasCounts ? _member.MemberLoader : null;
			try { _cntMails = lLoad?.CountSentItems ?? _member.CountSentMessages; } catch { }
			// Parsed as ShowTests ? (loader count ?? query count) : 0.
			try { _cntTests = ShowTests ? lLoad?.CountMemberTests ?? new MemberTests(_user, _member.Id).Count : 0; } catch { }
			try { _cntFiles = lLoad?.Files.Count ?? _member.Files.Count; } catch { }
			try { _cntAttachments = lLoad?.Attachments.Count ?? 0; } catch { }
			try { if (ShowReservations) _cntReservations = _member.get_CountPendingReservations(0); } catch { }
			try { if (ShowFingerPrint) _cntFingerPrints = _member.CountFingerPrints(); } catch { }
		}

		public void RefreshAttachmentsCount()
		{
			if (_member == null) return;
			try { _cntAttachments = new MemberAttachments(_user, _member.Id).Count; } catch { }
			OnPropertyChanged("AttachmentsCountText");
		}

		public void RefreshFilesCount()
		{
			if (_member == null) return;
			try { _cntFiles = new MemberFiles(_user, _member.Id).Count; } catch { }
			OnPropertyChanged("FilesCountText");
		}

		public void RefreshReservationsCount()
		{
			if (_member == null) return;
			try { if (ShowReservations) _cntReservations = _member.get_CountPendingReservations(0); } catch { }
			OnPropertyChanged("ReservationsCountText");
		}

		public void RefreshFingerPrintsCount()
		{
			if (_member == null) return;
			try { if (ShowFingerPrint) _cntFingerPrints = _member.CountFingerPrints(); } catch { }
			OnPropertyChanged("FingerPrintsCountText");
		}

		private void RaiseCounts() { foreach (var p in new[] { "MailsCountText", "AttachmentsCountText", "FingerPrintsCountText", "ReservationsCountText", "FilesCountText", "PointsCountText", "TestsCaption" }) OnPropertyChanged(p); }

		private void RaiseViewState()
		{
			// Counts are recomputed first so that the count texts raised at the end are current.
			RefreshCounts();
			foreach (var p in new[]
			{
				"HeaderTitle", "IsNewMember", "MemberId", "MemberIdHint", "ShowCheckInPill", "CheckInPillBack", "CheckInPillBorder", "CheckInPillFore", "CheckInPillIcon", "HasCostsText",
				"CostsLine", "HasCheckInBrush", "HasAccountText", "ShowMailbox", "ShowAttachments", "ShowPush", "CanReservations", "CanMemberFile", "CanLinks",
				"ShowTakePicture", "ShowValidateEmail", "ShowValidateSms", "EmailValidatedTip", "SmsValidatedTip", "EmailValidated", "NationalIdLinkText",
				"CreditCaption", "CreditTotalText", "BodyHeightMissing", "BodyCompositionTip", "CanBodyComposition", "TestToolbarOn"
			}) OnPropertyChanged(p);
			RaiseCounts();
		}

		/// <summary>
		/// Needs a member, an unmasked address containing "@" and ".", and enable_validation_email
		/// not set to "0".
		/// </summary>
		public bool ShowValidateEmail => HasMember && !Masked && _email.Contains("@") && _email.Contains(".") && Param("enable_validation_email") != "0";
		public bool EmailValidated { get { try { return _member?.EMailValidated != null; } catch { return false; } } }
		public string EmailValidatedTip => ValidationTip(SafeDate(() => _member?.EMailValidated), "lblsendconfirmationEmail");
		public bool ShowValidateSms
		{
			get
			{
				// Needs a mobile number of at least 4 characters, validation not disabled with
				// "0", and an SMS provider.
				if (!HasMember || Masked || _mobile.Length < 4 || Param("enable_validation_mobile_nbr") == "0") return false;
				try { return _user.HasSMSProvider; } catch { return false; }
			}
		}
		public string SmsValidatedTip => ValidationTip(SafeDate(() => _member?.MobileNumberValidated), "lblsendconfirmationMobile");
		/// <summary>
		/// Any exception while reading the date is treated as not validated.
		/// </summary>
		private static DateTime? SafeDate(Func<DateTime?> f) { try { return f(); } catch { return null; } }
		/// <summary>
		/// Gives the confirmed text with the date formatted as dd/MM/yyyy H:mm, or the
		/// not-confirmed text, followed by a new line and the translated body text.
		/// </summary>
		private static string ValidationTip(DateTime? aValidated, string aBodyKey)
		{
			return (aValidated != null ? T.Or("lblconfirmation", "Bevestigd") + " " + aValidated.Value.ToString("dd/MM/yyyy H:mm") : T.Or("lblnotconfirmed", "Niet bevestigd"))
				+ Environment.NewLine + T.Get(aBodyKey);
		}
		public void SendEmailValidation()
		{
			if (_member == null) return;
			try
			{
				var lResult = _member.SendValidationForEmailAddress(_email.Trim(), EmpName);
				if (lResult.ReturnCode == ReturnCodes.Success) Info?.Invoke(lResult.Message); else Warn?.Invoke(lResult.Message);
			}
			catch (Exception lEX) { Warn?.Invoke(lEX.Message); }
			// Raised whether or not sending worked, so the tip reflects the member's current
			// state.
			OnPropertyChanged("EmailValidatedTip"); OnPropertyChanged("EmailValidated");
		}
		public void SendSmsValidation()
		{
			if (_member == null) return;
			try
			{
				var lResult = _member.SendValidationForMobileNUmber(_mobile.Trim(), EmpName);
				if (lResult.ReturnCode == ReturnCodes.Success) Info?.Invoke(lResult.Message); else Warn?.Invoke(lResult.Message);
			}
			catch (Exception lEX) { Warn?.Invoke(lEX.Message); }
			OnPropertyChanged("SmsValidatedTip");
		}

		/// <summary>
		/// Shows the stored national Id, or a label when national_id_type is "2". Otherwise it is
		/// empty.
		/// </summary>
		public string NationalIdLinkText => _nationalId.Length > 0 ? _nationalId : (Param("national_id_type") == "2" ? T.Or("lblnationalId", "Rijksregister Nr.") : string.Empty);
	}
}
