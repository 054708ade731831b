/*
 * Builds an agenda overview for a set of employees by merging general tasks, lead sale steps,
 * sales-calendar entries, classes, work schedules and absences into one TaskOverviewData. It also
 * drives the absence workflow on top of that overview. GetOverview is the hub: GetAbsenceImpact,
 * GetAvailabilityData and FindFreeSlot call it and then filter or scan its items. Applying or
 * approving an absence first checks the chosen coaches, then reassigns each item or records it in
 * NeedsCoverItems, and returns the former assignees as undo items that UndoAbsence writes back.
 * The employee-task region creates, expands into series, moves, ticks and deletes STEMPTASK rows,
 * and notifies the affected colleagues by push or in-app message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLEmployee;
using static Drabezo.TorveNo.DataLayer.DLSales;
using DL = Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Its only fields are constants; the instance methods reach the clock, table adapters, cached
	/// employee, room, step and activity lists and the factories through ConnectedUser.
	/// </summary>
	public class TaskOverviewFactory : BusinessObject
	{
		/// <summary>
		/// Days before aFrom from which sale steps are loaded, so an open step planned up to 30
		/// days before the period can still be shown as overdue.
		/// </summary>
		private const int LeadOverdueLookbackDays = 30;
		/// <summary>
		/// Days before aFrom that class start dates are searched; together with stop_date &gt;=
		/// aFrom this picks up classes that began up to 31 days earlier and are still running in
		/// the period.
		/// </summary>
		private const int ClassLookbackDays = 31;
		/// <summary>
		/// Upper bound on the number of dates an interval series may produce; BuildIntervalDates
		/// stops adding once it reaches this count.
		/// </summary>
		private const int IntervalSeriesMaxTasks = 366;

		public TaskOverviewFactory(ConnectedUser aConnectedUser)
		{
			ConnectedUser = aConnectedUser;
		}

		// all agenda tasks of the given employees in [from, to), plus the club-wide general tasks of the owner
		public TaskOverviewData GetOverview(DateTime aFrom, DateTime aTo, List<int> aEmpIds, int aOwnerId, bool aIncludeLeads)
		{
			TaskOverviewData lResult = new TaskOverviewData();
			// Only the date part of the user's clock is passed to the task fill queries.
			DateTime lToday = ConnectedUser.Now.Date;

			// One NeedsCoverItems instance is shared by all the Add steps below, so every item
			// type is checked against the same cover list.
			NeedsCoverItems lCover = new NeedsCoverItems(ConnectedUser);

			using (DLEmployeeTableAdapters.STEMPTASKTableAdapter lAdapter = TableAdapters.EmployeeTaskTableAdapter)
			{
				// One query per employee; an id that appears twice in aEmpIds adds that employee's
				// tasks twice.
				foreach (int lEmpId in aEmpIds)
				{
					STEMPTASKDataTable lData = new STEMPTASKDataTable();
					lAdapter.FillForOverview(lData, lEmpId, aFrom, aTo, lToday);
					AddGeneralTasks(lResult, lData, lCover);
				}

				STEMPTASKDataTable lClubData = new STEMPTASKDataTable();
				// The owner's club-wide tasks are read separately and added with aClubWide set,
				// which makes their EmployeeId 0.
				lAdapter.FillForOverviewByOwner(lClubData, aOwnerId, aFrom, aTo, lToday);
				AddGeneralTasks(lResult, lClubData, lCover, true);
			}

			// Lead steps are added only on request; the other sources are always run, though the
			// class and sales-calendar steps return at once for an empty aEmpIds, and schedules
			// and absences then match nothing.
			if (aIncludeLeads)
			{
				AddLeadTasks(lResult, aFrom, aTo, aEmpIds, aOwnerId, lCover, lToday);
			}

			AddSalesCalendarTasks(lResult, aFrom, aTo, aEmpIds, lCover);
			AddClassTasks(lResult, aFrom, aTo, aEmpIds, lCover);
			AddSchedules(lResult, aFrom, aTo, aEmpIds);
			AddAbsences(lResult, aFrom, aTo, aEmpIds);

			// Items keep the order in which the sources were added and are not sorted;
			// GetAbsenceImpact sorts its own filtered copy.
			return lResult;
		}

		// general tasks given (created) by the employee — all open ones plus finished ones within the last period
		public List<TaskOverviewItem> GetGivenTasks(Employee aCreator, int aFinishedDays = 30)
		{
			TaskOverviewData lResult = new TaskOverviewData();
			// A missing creator or a blank name returns an empty list without querying.
			if (aCreator == null || string.IsNullOrWhiteSpace(aCreator.FullName))
			{
				return lResult.Items;
			}

			using (DLEmployeeTableAdapters.STEMPTASKTableAdapter lAdapter = TableAdapters.EmployeeTaskTableAdapter)
			{
				STEMPTASKDataTable lData = new STEMPTASKDataTable();
				// The cutoff is today minus aFinishedDays, so with the default the query reaches
				// back 30 days for finished tasks.
				lAdapter.FillGivenByCreator(lData, aCreator.FullName, aCreator.Id, ConnectedUser.Now.Date.AddDays(-aFinishedDays));
				AddGeneralTasks(lResult, lData, new NeedsCoverItems(ConnectedUser));
			}

			return lResult.Items;
		}

		/// <summary>
		/// Turns each STEMPTASK row into a General item, resolving the finisher, the member and the
		/// covered colleague to display names.
		/// </summary>
		private void AddGeneralTasks(TaskOverviewData aResult, STEMPTASKDataTable aData, NeedsCoverItems aCover,
			bool aClubWide = false)
		{
			foreach (STEMPTASKRow lRow in aData.Rows)
			{
				// When the subject is null or blank, the trimmed task text becomes the title and
				// Meta stays empty; otherwise the subject is the title and the task text goes to
				// Meta. For subject "  " and task " Call back ", Title is "Call back" and Meta is
				// "". NeedsCover is true if either the row flag or the shared cover list marks the
				// task; created_by is read through the indexer so a DBNull becomes an empty
				// string.
				TaskOverviewItem lItem = new TaskOverviewItem
				{
					Type = TaskOverviewType.General,
					Id = lRow.task_id,
					Title = lRow.IssubjectNull() || lRow.subject.Trim().Length == 0 ? (lRow.IstaskNull() ? string.Empty : lRow.task.Trim()) : lRow.subject,
					Meta = lRow.IstaskNull() || lRow.IssubjectNull() || lRow.subject.Trim().Length == 0 ? string.Empty : lRow.task,
					EmployeeId = aClubWide ? 0 : lRow.emp_id,
					Start = lRow.Isstart_dateNull() ? (DateTime?)null : lRow.start_date,
					End = lRow.Isend_dateNull() ? (DateTime?)null : lRow.end_date,
					MemberId = lRow.Ismember_idNull() ? (int?)null : lRow.member_id,
					Done = lRow.task_status == DL.DLEmployee.TaskStatusType.Finished,
					DoneOn = lRow.Isfinished_onNull() ? (DateTime?)null : lRow.finished_on,
					NeedsCover = lRow.needs_cover || aCover.IsFlagged(NeedsCoverItemType.GeneralTask, lRow.task_id),
					CoveringForEmpId = lRow.Iscovering_for_emp_idNull() ? (int?)null : lRow.covering_for_emp_id,
					RecurringId = lRow.Isrecurring_task_idNull() ? (int?)null : lRow.recurring_task_id,
					CreatedBy = ((lRow["created_by"] as string) ?? string.Empty).Trim()
				};

				if(!lRow.Isfinished_byNull())
				{
					// The finisher is looked up in the cached employee list; an unknown id leaves
					// an empty name.
					Employee lFinisher = ConnectedUser.Employees.FindById(lRow.finished_by);
					lItem.DoneByName = lFinisher == null ? string.Empty : lFinisher.FullName;
				}

				if (lItem.MemberId.HasValue)
				{
					// If loading the member throws, the item keeps no member link instead of the
					// whole overview failing.
					try
					{
						lItem.MemberName = new Member(ConnectedUser, lItem.MemberId.Value, true).FullName;
					}
					catch (Exception)
					{
						lItem.MemberId = null;
					}
				}

				if (lItem.CoveringForEmpId.HasValue)
				{
					// For a task taken over during an absence, Meta is replaced by the absent
					// colleague's name, overwriting the task text set above; an unknown id leaves
					// Meta empty.
					Employee lAbsent = ConnectedUser.Employees.FindById(lItem.CoveringForEmpId.Value);
					lItem.Meta = lAbsent == null ? string.Empty : lAbsent.FullName;
				}

				aResult.Items.Add(lItem);
			}
		}

		/// <summary>
		/// Adds the owner's sale steps that are planned for one of the listed employees, including
		/// open steps that are already overdue.
		/// </summary>
		private void AddLeadTasks(TaskOverviewData aResult, DateTime aFrom, DateTime aTo,
			List<int> aEmpIds, int aOwnerId, NeedsCoverItems aCover, DateTime aToday)
		{
			// steps of the sales of the owner in the period, including the lookback for overdue steps
			STSALESTEPDataTable lSteps = new STSALESTEPDataTable();
			using (DLSalesTableAdapters.STSALESTEPTableAdapter lAdapter = TableAdapters.SaleStepTableAdapter)
			{
				// The range starts LeadOverdueLookbackDays before aFrom; the filter in the second
				// loop decides which of those early steps stay.
				lAdapter.FillByDates(lSteps, aFrom.AddDays(-LeadOverdueLookbackDays), aTo, 0, aOwnerId);
			}

			// sale ids that actually have a planned assignee among the overview owners
			HashSet<int> lAssignedSaleIds = new HashSet<int>();
			// A first pass collects the sale ids of matching steps, so member names can be loaded
			// with one search instead of one per step.
			foreach (STSALESTEPRow lStepRow in lSteps.Rows)
			{
				if (!lStepRow.Isplanned_for_emp_idNull() && aEmpIds.Contains(lStepRow.planned_for_emp_id))
				{
					lAssignedSaleIds.Add(lStepRow.sale_id);
				}
			}

			Dictionary<int, string> lMemberNames = new Dictionary<int, string>();
			// Without any matching step the sale search is skipped and every MemberName stays
			// empty.
			if (lAssignedSaleIds.Count > 0)
			{
				STSALEDataTable lSales = new STSALEDataTable();
				new DL.DLSaleSearch(ConnectedUser.GetConnection())
					.FillByParms("WHERE sale_id IN (" + string.Join(",", lAssignedSaleIds) + ")", lSales);
				foreach (STSALERow lSaleRow in lSales.Rows)
				{
					string lFirstName = lSaleRow.IsfirstnameNull() ? string.Empty : lSaleRow.firstname;
					string lLastName = lSaleRow.IslastnameNull() ? string.Empty : lSaleRow.lastname;
					// First and last name are joined with a space and trimmed, so a missing part
					// leaves no stray space: a null first name and last name "Smit" give "Smit".
					lMemberNames[lSaleRow.sale_id] = (lFirstName + " " + lLastName).Trim();
				}
			}

			foreach (STSALESTEPRow lStepRow in lSteps.Rows)
			{
				// Steps without an assignee, with an assignee outside the list, or without a
				// planned date are skipped.
				if (lStepRow.Isplanned_for_emp_idNull() || !aEmpIds.Contains(lStepRow.planned_for_emp_id) ||
					lStepRow.Isplanned_dateNull())
				{
					continue;
				}

				// A step counts as done as soon as it has a finished date.
				bool lIsDone = !lStepRow.Isfinished_dateNull();

				// done steps only within the period, open steps also when overdue
				if (lStepRow.planned_date < aFrom && (lIsDone || lStepRow.planned_date >= aToday))
				{
					continue;
				}

				// The title comes from the cached step list; an unknown step id gives an empty
				// title.
				Sales.Step lStep = ConnectedUser.Steps.FindById(lStepRow.step_id);
				TaskOverviewItem lItem = new TaskOverviewItem
				{
					Type = TaskOverviewType.Lead,
					Id = lStepRow.salestep_id,
					Title = lStep == null ? string.Empty : lStep.Description,
					Meta = string.Empty,
					EmployeeId = lStepRow.planned_for_emp_id,
					Start = lStepRow.planned_date,
					End = lStepRow.Isplanned_date_endNull() ? (DateTime?)null : lStepRow.planned_date_end,
					SaleId = lStepRow.sale_id,
					MemberName = lMemberNames.TryGetValue(lStepRow.sale_id, out string lName) ? lName : string.Empty,
					Done = lIsDone,
					DoneOn = lStepRow.Isfinished_dateNull() ? (DateTime?)null : lStepRow.finished_date,
					NeedsCover = aCover.IsFlagged(NeedsCoverItemType.LeadStep, lStepRow.salestep_id)
				};
				aResult.Items.Add(lItem);
			}
		}

		// sales-calendar entries of the club's calendars that belong to no sale and are assigned to one of the employees
		private void AddSalesCalendarTasks(TaskOverviewData aResult, DateTime aFrom, DateTime aTo,
			List<int> aEmpIds, NeedsCoverItems aCover)
		{
			// Returns without querying when no employees are requested or the current club has no
			// sales calendars.
			if (aEmpIds.Count == 0)
			{
				return;
			}

			// Only calendars of the current club are searched, whatever owner id the caller passed
			// to GetOverview.
			List<int> lSaleCalIds = ConnectedUser.SalesCalendarFactory.GetCalendars(ConnectedUser.CurrentClub.Id)
				.Select(c => c.Id).ToList();
			if (lSaleCalIds.Count == 0)
			{
				return;
			}

			STCALENDARITEMDataTable lData = new STCALENDARITEMDataTable();
			using (DLSalesTableAdapters.STCALENDARITEMTableAdapter lAdapter = ConnectedUser.TableAdapters.SaleCalendarItemTableAdapter)
			{
				// The calendar ids are passed as one comma-separated string.
				lAdapter.FillByDatesSaleCalIds(lData, aFrom, aTo, string.Join(",", lSaleCalIds));
			}

			foreach (STCALENDARITEMRow lRow in lData.Rows)
			{
				// only sales-calendar entries (no sale_id) assigned to one of the overview owners
				if (!lRow.Issale_idNull() && lRow.sale_id > 0)
				{
					continue;
				}
				// The query itself does not filter on employee, so entries of other employees are
				// dropped here.
				if (!aEmpIds.Contains(lRow.emp_id))
				{
					continue;
				}

				// description field holds the goal, the topic heading is `name`; prefer the goal as the task title
				string lTitle = lRow.IsdescriptionNull() ? string.Empty : lRow.description.Trim();
				if (lTitle.Length == 0)
				{
					lTitle = lRow.IsnameNull() ? string.Empty : lRow.name.Trim();
				}

				aResult.Items.Add(new TaskOverviewItem
				{
					Type = TaskOverviewType.SalesCalendar,
					Id = lRow.cal_item_id,
					Title = lTitle,
					Meta = lRow.IsnoteNull() ? string.Empty : lRow.note,
					EmployeeId = lRow.emp_id,
					Start = lRow.start_date,
					End = lRow.stop_date,
					MemberId = lRow.Ismember_idNull() || lRow.member_id == 0 ? (int?)null : lRow.member_id,
					MemberName = lRow.IsnameNull() ? string.Empty : lRow.name,
					Done = lRow.present,
					NeedsCover = aCover.IsFlagged(NeedsCoverItemType.SalesCalendarItem, lRow.cal_item_id),
					SaleCalendarId = lRow.sale_cal_id
				});
			}
		}

		/// <summary>
		/// Adds the non-cancelled classes of the listed employees that run into the period, with
		/// room, allowed instructors and whether the set counts as an appointment.
		/// </summary>
		private void AddClassTasks(TaskOverviewData aResult, DateTime aFrom, DateTime aTo,
			List<int> aEmpIds, NeedsCoverItems aCover)
		{
			if (aEmpIds.Count == 0)
			{
				return;
			}

			DLPlanner.STCALENDARDataTable lData = new DLPlanner.STCALENDARDataTable();
			DL.DLCalendarSearch lDL = new DL.DLCalendarSearch(ConnectedUser.ConnectionString);
			// The filter keeps classes that end on or after aFrom and start in [aFrom minus
			// ClassLookbackDays, aTo). With aFrom at Monday midnight, a class that started three
			// days earlier and ends on Tuesday is included, but one that started 40 days earlier
			// is not, even if it is still running.
			string lParms = "WHERE stop_date >= " + SqlDate(aFrom) +
				" AND start_date >= " + SqlDate(aFrom.AddDays(-ClassLookbackDays)) +
				" AND start_date < " + SqlDate(aTo) + " AND cancelled = 0" +
				" AND cal_emp_id IN (" + string.Join(",", aEmpIds) + ")";
			// The where clause is concatenated from SqlDate strings and int employee ids.
			lDL.FillByParms(lParms, lData);

			Rooms lRooms = ConnectedUser.Rooms;
			// Per-call caches keyed by plan set id, so each activity set is resolved only once
			// however many classes share it.
			Dictionary<string, List<int>> lSetInstructors = new Dictionary<string, List<int>>();
			Dictionary<string, bool> lSetIsAppointment = new Dictionary<string, bool>();
			// The no-class set ids are loaded lazily, only when the first uncached set id is met.
			HashSet<string> lNoClassIds = null;
			foreach (DLPlanner.STCALENDARRow lRow in lData.Rows)
			{
				string lRoomDesc = string.Empty;
				int lRoomId = lRow.room_id;
				// A room id of 0 or less, or one that is not in the room list, leaves the room
				// description empty.
				if (lRoomId > 0)
				{
					Room lRoom = lRooms.FirstOrDefault(r => r.Id == lRoomId);
					lRoomDesc = lRoom == null ? string.Empty : lRoom.Description;
				}

				// the instructors allowed to teach this class by its activity set (null: unlimited)
				List<int> lAllowedEmployeeIds = null;
				// A DBNull, null or blank plan_set_id becomes an empty string, which skips both
				// set lookups and leaves unlimited instructors and the default of true below.
				string lPlanSetId = lRow.IsNull("plan_set_id") ? string.Empty : (lRow.plan_set_id ?? string.Empty).Trim();
				if (lPlanSetId.Length > 0 && !lSetInstructors.TryGetValue(lPlanSetId, out lAllowedEmployeeIds))
				{
					Activity lSet = ConnectedUser.Activities.FindById(lPlanSetId);
					// A set with no employees is stored as null, the same as an unknown set; the
					// null is cached too, so it is not looked up again.
					lAllowedEmployeeIds = lSet == null ? null : lSet.Employees.Select(e => e.Id).ToList();
					if (lAllowedEmployeeIds != null && lAllowedEmployeeIds.Count == 0)
					{
						lAllowedEmployeeIds = null;
					}
					lSetInstructors[lPlanSetId] = lAllowedEmployeeIds;
				}

				// whether the class counts as an appointment (no group activity, or a no-class set)
				bool lSetIsClass = true;
				if (lPlanSetId.Length > 0 && !lSetIsAppointment.TryGetValue(lPlanSetId, out lSetIsClass))
				{
					if (lNoClassIds == null)
					{
						lNoClassIds = ConnectedUser.ReplacementFactory.NoClassSetIds();
					}
					Activity lSet = ConnectedUser.Activities.FindById(lPlanSetId);
					// True when the set is unknown, is not a group activity, or is in the no-class
					// list; the value goes to the item's IsAppointment.
					lSetIsClass = lSet == null || lSet.Type != SetType.GroupActivity || lNoClassIds.Contains(lPlanSetId);
					lSetIsAppointment[lPlanSetId] = lSetIsClass;
				}

				aResult.Items.Add(new TaskOverviewItem
				{
					AllowedEmployeeIds = lAllowedEmployeeIds,
					SetId = lPlanSetId,
					IsAppointment = lSetIsClass,
					Type = TaskOverviewType.Class,
					Id = lRow.cal_id,
					Title = lRow.Iscal_descriptionNull() ? string.Empty : lRow.cal_description,
					Meta = string.Empty,
					EmployeeId = lRow.Iscal_emp_idNull() ? 0 : lRow.cal_emp_id,
					Start = lRow.start_date,
					End = lRow.stop_date,
					RoomId = lRoomId,
					Room = lRoomDesc,
					// a class counts as done once it is over
					Done = lRow.stop_date <= ConnectedUser.Now,
					NeedsCover = aCover.IsFlagged(NeedsCoverItemType.CalendarItem, lRow.cal_id)
				});
			}
		}

		/// <summary>
		/// Schedules are read for the period without an employee filter and then limited to the
		/// listed employees; only rows with schedule_type 1 become bands, which FindFreeSlot scans
		/// as working time.
		/// </summary>
		private void AddSchedules(TaskOverviewData aResult, DateTime aFrom, DateTime aTo, List<int> aEmpIds)
		{
			STSCHEDULEDataTable lData = new STSCHEDULEDataTable();
			using (DLEmployeeTableAdapters.STSCHEDULETableAdapter lAdapter = TableAdapters.EmployeeScheduleTableAdapter)
			{
				lAdapter.FillByDates(lData, aFrom, aTo);
			}

			foreach (STSCHEDULERow lRow in lData.Rows)
			{
				if (lRow.Isemp_idNull() || !aEmpIds.Contains(lRow.emp_id) || lRow.schedule_type != 1)
				{
					continue;
				}

				aResult.Schedules.Add(new TaskScheduleBand
				{
					EmployeeId = lRow.emp_id,
					Start = lRow.start_date,
					End = lRow.stop_date
				});
			}
		}

		private void AddAbsences(TaskOverviewData aResult, DateTime aFrom, DateTime aTo, List<int> aEmpIds)
		{
			// Absences of the period for every employee are loaded and then reduced to the listed
			// ones; their enum values are copied into the band as plain ints.
			EmployeeAbsences lAbsences = new EmployeeAbsences(ConnectedUser, aFrom, aTo);
			foreach (EmployeeAbsence lAbsence in lAbsences)
			{
				if (!aEmpIds.Contains(lAbsence.EmployeeId))
				{
					continue;
				}

				aResult.Absences.Add(new TaskAbsenceBand
				{
					AbsenceId = lAbsence.Id,
					EmployeeId = lAbsence.EmployeeId,
					FromDate = lAbsence.FromDate,
					ToDate = lAbsence.ToDate,
					Kind = (int)lAbsence.AbsenceType,
					Sub = (int)lAbsence.SubType,
					Part = (int)lAbsence.Part,
					Status = (int)lAbsence.Status
				});
			}
		}

		// planboard impact preview: the open tasks and classes of the employee that overlap the whole absence
		// window (part-aware for one-day absences) — classes only for sets that count as a class
		public TaskOverviewData GetAbsenceImpact(int aEmpId, DateTime aFrom, DateTime aTo, EmployeeAbsence.AbsencePartType aPart, int aOwnerId, bool aIncludeLeads)
		{
			// The overview runs from aFrom's date to the day after aTo's date, so the whole last
			// day is included: a one-day absence from 14:00 to 18:00 loads the full day from
			// midnight to the next midnight.
			TaskOverviewData lResult = GetOverview(aFrom.Date, aTo.Date.AddDays(1), new List<int> { aEmpId }, aOwnerId, aIncludeLeads);
			DateTime lNow = ConnectedUser.Now;

			// The part of day is honoured only for one-day absences; a multi-day absence uses the
			// Full window on every day.
			EmployeeAbsence.AbsencePartType lEffectivePart = aFrom.Date == aTo.Date ? aPart : EmployeeAbsence.AbsencePartType.Full;
			TimeSpan lWindowStart = EmployeeAbsence.WindowStartOf(lEffectivePart);
			TimeSpan lWindowEnd = EmployeeAbsence.WindowEndOf(lEffectivePart);

			// Keeps only this employee's items, which drops club-wide items with EmployeeId 0 and
			// undated items, that start inside the day range and are not done. A class must also
			// end after now, using its start when it has no end, and each item must touch the
			// absence's part-of-day window.
			lResult.Items = lResult.Items
				.Where(i => i.EmployeeId == aEmpId && i.Start.HasValue && i.Start.Value >= aFrom.Date &&
					i.Start.Value < aTo.Date.AddDays(1) && !i.Done &&
					(i.Type == TaskOverviewType.Class ? (i.End ?? i.Start.Value) > lNow : true) &&
					OverlapsWindow(i, lWindowStart, lWindowEnd))
				.OrderBy(i => i.Start)
				.ToList();

			// Classes get a second filter through ReplacementFactory.IsClass; the no-class set ids
			// are fetched only when a class is left after the first filter.
			if (lResult.Items.Any(i => i.Type == TaskOverviewType.Class))
			{
				HashSet<string> lNoClass = ConnectedUser.ReplacementFactory.NoClassSetIds();
				lResult.Items = lResult.Items
					.Where(i => i.Type != TaskOverviewType.Class || ConnectedUser.ReplacementFactory.IsClass(i.SetId, lNoClass))
					.ToList();
			}

			return lResult;
		}

		// whether the task overlaps the part-of-day window of the absence on its own day
		private static bool OverlapsWindow(TaskOverviewItem aItem, TimeSpan aWindowStart, TimeSpan aWindowEnd)
		{
			// A window from midnight spanning 24 hours or more is a full-day window and matches
			// every task without comparing times.
			if (aWindowStart == TimeSpan.Zero && aWindowEnd >= TimeSpan.FromHours(24))
			{
				return true;
			}

			DateTime lStart = aItem.Start.Value;
			// A missing end, or one not after the start, is treated as a 30-minute task.
			DateTime lEnd = aItem.End != null && aItem.End.Value > lStart ? aItem.End.Value : lStart.AddMinutes(30);
			// The window is placed on the task's own start day. For a window from 08:00 to 12:00,
			// a task at 11:30 without an end runs until 12:00 and overlaps, while a task starting
			// at 12:00 does not.
			if (lStart >= lStart.Date.Add(aWindowEnd))
			{
				return false;
			}
			return lEnd > lStart.Date.Add(aWindowStart);
		}

		// availability view: all employees of the club, overlaps allowed
		public TaskOverviewData GetAvailabilityData(DateTime aFrom, DateTime aTo, int aOwnerId, bool aIncludeLeads)
		{
			// Uses every employee in the cached list and widens the range to whole days, as
			// GetAbsenceImpact does.
			List<int> lEmpIds = ConnectedUser.Employees.Select(e => e.Id).ToList();
			return GetOverview(aFrom.Date, aTo.Date.AddDays(1), lEmpIds, aOwnerId, aIncludeLeads);
		}

		// applies an absence and re-assigns the employee's tasks of the period to the chosen colleagues
		public AbsenceApplyResult ApplyAbsence(AbsenceApplyModel aModel, int aOwnerId, int aAppliedByEmpId)
		{
			// The coach check runs before the absence is added, so nothing is written by this
			// method before it returns.
			EnsureCoachesFree(aModel.Items);

			AbsenceApplyResult lResult = new AbsenceApplyResult();

			EmployeeAbsences lAbsences = new EmployeeAbsences(ConnectedUser, aModel.FromDate, aModel.ToDate);
			// The absence is stored as approved and requested via a manager; its id goes into the
			// result because ApplyAbsenceItems links the cover entries to it.
			lResult.AbsenceId = lAbsences.Add(aModel.EmployeeId, aOwnerId, aModel.FromDate, aModel.ToDate,
				aModel.Kind, aAppliedByEmpId, aModel.SubType, aModel.Part, EmployeeAbsence.AbsenceStatusType.Approved,
				EmployeeAbsence.AbsenceRequestedViaType.Manager);

			ApplyAbsenceItems(aModel.Items, lResult, aModel.FromDate, aModel.ToDate, aOwnerId, aAppliedByEmpId);

			return lResult;
		}

		// applies a pending (already saved, STEMPABSENCE row) absence after its approval
		public AbsenceApplyResult ApproveAbsence(int aAbsenceId, int aDecidedByEmpId, int aOwnerId, List<AbsenceApplyItem> aItems = null)
		{
			// Throws a BLException with EmployeeNotFound when the absence id does not exist,
			// before anything is changed.
			EmployeeAbsence lAbsence = FindAbsenceById(aAbsenceId);

			EnsureCoachesFree(aItems);

			// The absence is approved before its items are reassigned; a null aItems approves it
			// without touching any task.
			lAbsence.Approve(aDecidedByEmpId);

			AbsenceApplyResult lResult = new AbsenceApplyResult { AbsenceId = aAbsenceId };
			ApplyAbsenceItems(aItems ?? new List<AbsenceApplyItem>(), lResult, lAbsence.FromDate, lAbsence.ToDate, aOwnerId, aDecidedByEmpId);

			return lResult;
		}

		public void RejectAbsence(int aAbsenceId, int aDecidedByEmpId)
		{
			// An unknown id throws through FindAbsenceById.
			FindAbsenceById(aAbsenceId).Reject(aDecidedByEmpId);
		}

		// removes the absence: clears the need-to-cover flags of its tasks, withdraws its replacement requests
		// and logs the removal in the employee's change log
		public void DeleteAbsence(int aAbsenceId, int aByEmpId, int aOwnerId)
		{
			// The steps run in a fixed order: clear task flags, withdraw replacement requests,
			// remove cover entries, delete the absence, then log the change.
			EmployeeAbsence lAbsence = FindAbsenceById(aAbsenceId);
			NeedsCoverItems lCover = new NeedsCoverItems(ConnectedUser);

			// General tasks are the only cover type here with their own needs_cover column; the
			// other types exist only in NeedsCoverItems and are cleared by RemoveByAbsence below,
			// which is why the ids must be read first.
			List<int> lTaskIds = lCover.ItemIdsOfAbsence(NeedsCoverItemType.GeneralTask, aAbsenceId);
			if (lTaskIds.Count > 0)
			{
				using (DLEmployeeTableAdapters.STEMPTASKTableAdapter lAdapter = TableAdapters.EmployeeTaskTableAdapter)
				{
					// The whole task table is loaded and searched by id; only rows that are still
					// flagged are written back.
					STEMPTASKDataTable lTasks = lAdapter.GetData();
					foreach (int lTaskId in lTaskIds)
					{
						STEMPTASKRow lTask = lTasks.FindBytask_id(lTaskId);
						if (lTask != null && lTask.needs_cover)
						{
							lTask.needs_cover = false;
							lAdapter.Update(lTask);
						}
					}
				}
			}

			// A failed withdrawal is logged and not rethrown, so the absence is still removed.
			try
			{
				ConnectedUser.ReplacementFactory.WithdrawByAbsence(aAbsenceId, aByEmpId);
			}
			catch (Exception lEx)
			{
				InsertLoggingError(lEx, false, "DeleteAbsence", "Replacement requests of absence " + aAbsenceId);
			}

			lCover.RemoveByAbsence(aAbsenceId);
			lAbsence.Delete("");
			// The log entry uses the sick key for sick absences and the leave key for every other
			// type.
			new EmployeeChangeLog(ConnectedUser, lAbsence.EmployeeId).Log(
				lAbsence.AbsenceType == EmployeeAbsence.AbsenceTypeType.Sick ? "absence_sick" : "absence_leave",
				lAbsence.Description, null, aByEmpId, aOwnerId);
		}

		// reverts an absence at the process level (used by the planboard undo): restores the assignees,
		// resets the need-to-cover flags and removes the absence
		public void UndoAbsence(int aAbsenceId, List<AbsenceApplyItem> aUndoItems, int aOwnerId)
		{
			NeedsCoverItems lCover = new NeedsCoverItems(ConnectedUser);
			// find the absence within a year around today
			EmployeeAbsences lAbsences = new EmployeeAbsences(ConnectedUser, DateTime.Today.AddYears(-1), DateTime.Today.AddYears(1));
			EmployeeAbsence lAbsence = lAbsences.FindById(aAbsenceId);

			if (aUndoItems != null && aUndoItems.Count > 0)
			{
				// Both tables are loaded lazily, at most once, and only when an undo item of that
				// type appears.
				STEMPTASKDataTable lTasks = null;
				STSALESTEPDataTable lSteps = null;

				foreach (AbsenceApplyItem lUndo in aUndoItems)
				{
					switch ((TaskOverviewType)lUndo.Type)
					{
						case TaskOverviewType.General:
							if (lTasks == null)
							{
								using (DLEmployeeTableAdapters.STEMPTASKTableAdapter lAdapter = TableAdapters.EmployeeTaskTableAdapter)
								{
									lTasks = lAdapter.GetData();
								}
							}
							STEMPTASKRow lTask = lTasks.FindBytask_id(lUndo.Id);
							if (lTask != null)
							{
								// NewEmployeeId holds the former assignee recorded by
								// ApplyAbsenceItems; 0 leaves emp_id as it is, but the covering
								// link and needs_cover are cleared in either case.
								if (lUndo.NewEmployeeId > 0)
								{
									lTask.emp_id = lUndo.NewEmployeeId;
								}
								lTask.Setcovering_for_emp_idNull();
								lTask.needs_cover = false;
								using (DLEmployeeTableAdapters.STEMPTASKTableAdapter lAdapter = TableAdapters.EmployeeTaskTableAdapter)
								{
									lAdapter.Update(lTask);
								}
							}
							break;
						case TaskOverviewType.Lead:
							if (lUndo.NewEmployeeId > 0 && lAbsence != null)
							{
								if (lSteps == null)
								{
									lSteps = new STSALESTEPDataTable();
									using (DLSalesTableAdapters.STSALESTEPTableAdapter lAdapter = TableAdapters.SaleStepTableAdapter)
									{
										// Steps are reloaded for the absence's own days, the same
										// range ApplyAbsenceItems used, so a step outside those
										// days is not found and stays as it is.
										lAdapter.FillByDates(lSteps, lAbsence.FromDate.Date, lAbsence.ToDate.Date.AddDays(1), 0, aOwnerId);
									}
								}
								STSALESTEPRow lStep = lSteps.FindBysalestep_id(lUndo.Id);
								if (lStep != null)
								{
									lStep.planned_for_emp_id = lUndo.NewEmployeeId;
									using (DLSalesTableAdapters.STSALESTEPTableAdapter lAdapter = TableAdapters.SaleStepTableAdapter)
									{
										lAdapter.Update(lStep);
									}
								}
							}
							break;
						case TaskOverviewType.Class:
							if (lUndo.NewEmployeeId > 0)
							{
								new CalendarItem(ConnectedUser, lUndo.Id, 0) { EmployeeId = lUndo.NewEmployeeId }.Update("");
							}
							break;
						case TaskOverviewType.SalesCalendar:
							if (lUndo.NewEmployeeId > 0)
							{
								new Sales.CalendarItem(ConnectedUser, lUndo.Id) { EmployeeId = lUndo.NewEmployeeId }
									.Update(ConnectedUser.CurrentEmployee?.FullName ?? string.Empty);
							}
							break;
					}
				}
			}

			// withdraw the open replacement requests of the removed absence before the flags are removed
			try
			{
				// Withdrawal errors are logged and the undo goes on.
				ConnectedUser.ReplacementFactory.WithdrawByAbsence(aAbsenceId, 0);
			}
			catch (Exception lEx)
			{
				InsertLoggingError(lEx, false, "UndoAbsence", "Replacement requests of absence " + aAbsenceId);
			}

			// Unlike DeleteAbsence, this removes the cover entries and the absence without writing
			// a change-log entry.
			lCover.RemoveByAbsence(aAbsenceId);
			lAbsences.DeleteAbsence(aAbsenceId);
		}

		private EmployeeAbsence FindAbsenceById(int aAbsenceId)
		{
			using (DLEmployeeTableAdapters.STEMPABSENCETableAdapter lAdapter = TableAdapters.EmployeeAbsenceTableAdapter)
			{
				// The whole absence table is loaded and searched in memory; a missing id throws
				// BLException with EmployeeNotFound.
				DLEmployee.STEMPABSENCERow lRow = lAdapter.GetData().FirstOrDefault(r => r.absence_id == aAbsenceId);
				if (lRow == null)
				{
					throw new BLException(ReturnCodes.EmployeeNotFound);
				}
				return new EmployeeAbsence(ConnectedUser, lRow);
			}
		}

		// checks that the coaches chosen to take over classes are free at the times of those classes
		private void EnsureCoachesFree(List<AbsenceApplyItem> aItems)
		{
			// Only class items that get a new coach are checked; classes that have no id or are
			// cancelled are left out of the plan list.
			List<CoachPlan> lPlans = (aItems ?? new List<AbsenceApplyItem>())
				.Where(i => i.Type == (int)TaskOverviewType.Class && i.NewEmployeeId > 0)
				.Select(i =>
				{
					CalendarItem lClass = new CalendarItem(ConnectedUser, i.Id, 0);
					return lClass == null || lClass.Id <= 0 || lClass.Cancelled
						? null
						: new CoachPlan(i.NewEmployeeId, lClass.StartTime, lClass.StopTime, lClass.Id, lClass.Description);
				})
				.Where(p => p != null)
				.ToList();

			// The list is passed on even when it is empty.
			new CoachDoubleBooking(ConnectedUser).EnsureFree(lPlans);
		}

		/// <summary>
		/// For each item the current assignee is first stored in UndoItems, then the item is either
		/// given to NewEmployeeId (counted in Reassigned) or put on the cover list for this absence
		/// (counted in NeedsCover). Task and step ids that cannot be found are skipped and get no
		/// undo item.
		/// </summary>
		private void ApplyAbsenceItems(List<AbsenceApplyItem> aItems, AbsenceApplyResult lResult,
			DateTime aFromDate, DateTime aToDate, int aOwnerId, int aAppliedByEmpId)
		{
			NeedsCoverItems lCover = new NeedsCoverItems(ConnectedUser);

			STEMPTASKDataTable lTasks = null;
			STSALESTEPDataTable lSteps = null;

			foreach (AbsenceApplyItem lApplyItem in aItems)
			{
				switch ((TaskOverviewType)lApplyItem.Type)
				{
					case TaskOverviewType.General:
						if (lTasks == null)
						{
							using (DLEmployeeTableAdapters.STEMPTASKTableAdapter lAdapter = TableAdapters.EmployeeTaskTableAdapter)
							{
								lTasks = lAdapter.GetData();
							}
						}
						STEMPTASKRow lTask = lTasks.FindBytask_id(lApplyItem.Id);
						if (lTask != null)
						{
							lResult.UndoItems.Add(new AbsenceApplyItem
							{
								Type = lApplyItem.Type,
								Id = lApplyItem.Id,
								NewEmployeeId = lTask.emp_id
							});
							if (lApplyItem.NewEmployeeId > 0)
							{
								// The original assignee moves to covering_for_emp_id, which
								// AddGeneralTasks shows as the absent colleague's name.
								lTask.covering_for_emp_id = lTask.emp_id;
								lTask.emp_id = lApplyItem.NewEmployeeId;
								lTask.needs_cover = false;
								lResult.Reassigned++;
							}
							else
							{
								// An uncovered general task is flagged twice: on the row itself
								// and in the cover list linked to the absence.
								lTask.needs_cover = true;
								lCover.Add(NeedsCoverItemType.GeneralTask, lApplyItem.Id, lResult.AbsenceId, aAppliedByEmpId);
								lResult.NeedsCover++;
							}
							using (DLEmployeeTableAdapters.STEMPTASKTableAdapter lAdapter = TableAdapters.EmployeeTaskTableAdapter)
							{
								lAdapter.Update(lTask);
							}
						}
						break;
					case TaskOverviewType.Lead:
						if (lSteps == null)
						{
							lSteps = new STSALESTEPDataTable();
							using (DLSalesTableAdapters.STSALESTEPTableAdapter lAdapter = TableAdapters.SaleStepTableAdapter)
							{
								// Only steps planned on the absence's days are loaded, so a step
								// id outside that range is not found and is skipped.
								lAdapter.FillByDates(lSteps, aFromDate.Date, aToDate.Date.AddDays(1), 0, aOwnerId);
							}
						}
						STSALESTEPRow lStep = lSteps.FindBysalestep_id(lApplyItem.Id);
						if (lStep != null)
						{
							lResult.UndoItems.Add(new AbsenceApplyItem
							{
								Type = lApplyItem.Type,
								Id = lApplyItem.Id,
								NewEmployeeId = lStep.Isplanned_for_emp_idNull() ? 0 : lStep.planned_for_emp_id
							});
							if (lApplyItem.NewEmployeeId > 0)
							{
								lStep.planned_for_emp_id = lApplyItem.NewEmployeeId;
								lResult.Reassigned++;
								using (DLSalesTableAdapters.STSALESTEPTableAdapter lAdapter = TableAdapters.SaleStepTableAdapter)
								{
									lAdapter.Update(lStep);
								}
							}
							else
							{
								// An uncovered lead step is left unchanged and is marked only in
								// the cover list.
								lCover.Add(NeedsCoverItemType.LeadStep, lApplyItem.Id, lResult.AbsenceId, aAppliedByEmpId);
								lResult.NeedsCover++;
							}
						}
						break;
					case TaskOverviewType.Class:
						CalendarItem lItem = new CalendarItem(ConnectedUser, lApplyItem.Id, 0);
						lResult.UndoItems.Add(new AbsenceApplyItem
						{
							Type = lApplyItem.Type,
							Id = lApplyItem.Id,
							NewEmployeeId = lItem.EmployeeId ?? 0
						});
						if (lApplyItem.NewEmployeeId > 0)
						{
							lItem.EmployeeId = lApplyItem.NewEmployeeId;
							lItem.Update("");
							lResult.Reassigned++;
						}
						else
						{
							lCover.Add(NeedsCoverItemType.CalendarItem, lApplyItem.Id, lResult.AbsenceId, aAppliedByEmpId);
							lResult.NeedsCover++;
							// the needed sub places itself in the replacement pool, unless the setting is off
							try
							{
								ReplacementFactory lFactory = ConnectedUser.ReplacementFactory;
								// A replacement request is created only when the setting of the
								// class group's owner enables it and Create returns a request; any
								// failure is logged, and the class still counts in NeedsCover.
								if (lFactory.Settings(lItem.CalendarGroup.OwnerId).AutoOnAbsence &&
									lFactory.Create(lApplyItem.Id, ReplacementTrigger.Absence, aAppliedByEmpId, "", lResult.AbsenceId) != null)
								{
									lResult.ReplacementClassIds.Add(lApplyItem.Id);
								}
							}
							catch (Exception lEx)
							{
								InsertLoggingError(lEx, false, "ApplyAbsenceItems", "Replacement request for class " + lApplyItem.Id);
							}
						}
						break;
					case TaskOverviewType.SalesCalendar:
						Sales.CalendarItem lSalesItem = new Sales.CalendarItem(ConnectedUser, lApplyItem.Id);
						lResult.UndoItems.Add(new AbsenceApplyItem
						{
							Type = lApplyItem.Type,
							Id = lApplyItem.Id,
							NewEmployeeId = lSalesItem.EmployeeId
						});
						if (lApplyItem.NewEmployeeId > 0)
						{
							lSalesItem.EmployeeId = lApplyItem.NewEmployeeId;
							lSalesItem.Update(ConnectedUser.CurrentEmployee?.FullName ?? string.Empty);
							lResult.Reassigned++;
						}
						else
						{
							lCover.Add(NeedsCoverItemType.SalesCalendarItem, lApplyItem.Id, lResult.AbsenceId, aAppliedByEmpId);
							lResult.NeedsCover++;
						}
						break;
				}
			}
		}

		private static string SqlDate(DateTime aDate)
		{
			// Renders the value with the invariant culture as year-month-day and 24-hour time
			// wrapped in a CONVERT with style 120; milliseconds are dropped.
			return "CONVERT(datetime, '" + aDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "', 120)";
		}

		#region employee tasks

		// employees allowed to update others may change any task, everyone else only their own
		public static bool CanChangeGeneralTask(STEMPTASKRow aRow, Employee aEmployee)
		{
			// A null row or employee never allows a change.
			if (aRow == null || aEmployee == null)
			{
				return false;
			}

			return aEmployee.AllowEmployeeUpdate || aRow.emp_id == aEmployee.Id;
		}

		// club-wide tasks may be ticked by anyone, other tasks by whoever may change them
		public static bool CanTickGeneralTask(STEMPTASKRow aRow, Employee aEmployee)
		{
			if (aRow == null || aEmployee == null)
			{
				return false;
			}

			// A task with an owner_id above 0 is club-wide and may be ticked by anyone.
			return (!aRow.Isowner_idNull() && aRow.owner_id > 0) || CanChangeGeneralTask(aRow, aEmployee);
		}

		// aModel.EmployeeId 0: a club-wide task, assigned to the club itself; returns the number of created tasks
		public int CreateGeneralTask(GeneralTaskSaveModel aModel, int aOwnerId, Employee aCreatedBy)
		{
			// The dates are expanded first, so a single task and a series take the same path: one
			// row per date.
			List<(DateTime? Start, DateTime? End)> lDates = BuildSeriesDates(aModel);

			// A club-wide task stores the club in owner_id and the creator as emp_id; a personal
			// task has owner 0 and the chosen employee.
			int lOwnerId = aModel.EmployeeId == 0 ? aOwnerId : 0;
			int lAssignedEmpId = aModel.EmployeeId == 0 ? aCreatedBy.Id : aModel.EmployeeId;
			int? lRecurringId = null;

			// CreatedId is reset so it ends up holding the id of the first saved row.
			aModel.CreatedId = 0;

			using (DLEmployeeTableAdapters.STEMPTASKTableAdapter lAdapter = TableAdapters.EmployeeTaskTableAdapter)
			{
				STEMPTASKDataTable lData = new STEMPTASKDataTable();

				for (int lIndex = 0; lIndex < lDates.Count; lIndex++)
				{
					DateTime? lStart = lDates[lIndex].Start;
					DateTime? lEnd = lDates[lIndex].End;

					STEMPTASKRow lRow = lData.NewSTEMPTASKRow();

					lRow.emp_id = lAssignedEmpId;
					lRow.created_on = ConnectedUser.Now;
					lRow.created_by = aCreatedBy.FullName;
					if (lStart.HasValue)
					{
						lRow.start_date = lStart.Value;
					}
					else
					{
						lRow.Setstart_dateNull();
					}
					if (lEnd.HasValue)
					{
						lRow.end_date = lEnd.Value;
					}
					else
					{
						lRow.Setend_dateNull();
					}
					// The due date, when requested, is the start date at midnight; undated tasks
					// never get one.
					if (aModel.WriteDueDate && lStart.HasValue)
					{
						lRow.due_date = lStart.Value.Date;
					}
					else
					{
						lRow.Setdue_dateNull();
					}
					lRow.subject = aModel.Title ?? string.Empty;
					lRow.task = aModel.Body ?? string.Empty;
					lRow.task_type = (int)aModel.TaskType;
					lRow.task_status = DLEmployee.TaskStatusType.Open;
					lRow.recurring_time_unit = 0;
					lRow.recurring_time_quantity = 0;
					lRow.Setrecurring_end_dateNull();
					lRow.Setrecurring_last_dateNull();
					lRow.owner_id = lOwnerId;
					if (aModel.MemberId.HasValue)
					{
						lRow.member_id = aModel.MemberId.Value;
					}
					else
					{
						lRow.Setmember_idNull();
					}
					lRow.needs_cover = false;
					lRow.Setcovering_for_emp_idNull();
					lRow.Setfinished_onNull();
					lRow.Setfinished_byNull();
					if (lRecurringId.HasValue)
					{
						lRow.recurring_task_id = lRecurringId.Value;
					}
					else
					{
						lRow.Setrecurring_task_idNull();
					}
					lData.AddSTEMPTASKRow(lRow);
					// Each row is saved on its own so its task_id is known before the next one is
					// built.
					lAdapter.Update(lRow);

					if (lIndex == 0)
					{
						aModel.CreatedId = lRow.task_id;
					}
					// In a series, the first row's own id becomes its recurring_task_id, written
					// with a second update, and every later row takes the same id; a single task
					// keeps it null.
					if (lDates.Count > 1 && !lRecurringId.HasValue)
					{
						lRecurringId = lRow.task_id;
						lRow.recurring_task_id = lRow.task_id;
						lAdapter.Update(lRow);
					}
				}

				// One notification covers the whole series; an EmployeeId of 0 sends it to the
				// creator's club colleagues (see Notify).
				NotifyAssignment(aModel.EmployeeId, aCreatedBy, aModel.Title, lDates.Count);

				return lDates.Count;
			}
		}

		// one task per employee — the multi-select assignment of a general task
		public int CreateGeneralTaskForEmployees(GeneralTaskSaveModel aModel, IEnumerable<int> aEmployeeIds,
			int aOwnerId, Employee aCreatedBy)
		{
			int lCount = 0;
			// Ids of 0 or less and duplicates are dropped; an empty list creates nothing and
			// returns 0.
			foreach (int lEmployeeId in aEmployeeIds.Where(e => e > 0).Distinct())
			{
				// The model is reused, so afterwards EmployeeId holds the last employee and
				// CreatedId the first task of that last employee.
				aModel.EmployeeId = lEmployeeId;
				lCount += CreateGeneralTask(aModel, aOwnerId, aCreatedBy);
			}
			return lCount;
		}

		private static List<(DateTime? Start, DateTime? End)> BuildSeriesDates(GeneralTaskSaveModel aModel)
		{
			List<(DateTime? Start, DateTime? End)> lResult = new List<(DateTime? Start, DateTime? End)>();
			// Without a start, one undated task is produced whatever the recurrence.
			if (aModel.Start == null)
			{
				lResult.Add((null, null));
				return lResult;
			}

			// The duration is End minus Start, or zero without an end, and is copied onto every
			// date of the series.
			TimeSpan lDuration = (aModel.End ?? aModel.Start.Value) - aModel.Start.Value;

			if (aModel.Recurrence == RecurrenceType.None)
			{
				lResult.Add((aModel.Start, aModel.Start.Value + lDuration));
				return lResult;
			}

			if (aModel.Recurrence == RecurrenceType.Interval)
			{
				return BuildIntervalDates(aModel, lDuration);
			}

			// The number of weeks is clamped to the range 1 to 52.
			int lWeeks = Math.Max(1, Math.Min(52, aModel.RecurrenceWeeks));

			DateTime lCursor = aModel.Start.Value;
			// The series covers whole weeks from the start date: two weeks starting on a Monday
			// run through the Sunday 13 days later.
			DateTime lLast = aModel.Start.Value.Date.AddDays(7 * lWeeks - 1);
			while (lCursor.Date <= lLast)
			{
				bool lTakes;
				switch (aModel.Recurrence)
				{
					// Daily takes every day, Weekdays skips Saturday and Sunday, Weekly takes the
					// start's weekday, and any other value yields an empty list and so no task.
					// Each date keeps the start's time of day.
					case RecurrenceType.Daily: lTakes = true; break;
					case RecurrenceType.Weekdays: lTakes = lCursor.DayOfWeek != DayOfWeek.Saturday && lCursor.DayOfWeek != DayOfWeek.Sunday; break;
					case RecurrenceType.Weekly: lTakes = lCursor.DayOfWeek == aModel.Start.Value.DayOfWeek; break;
					default: lTakes = false; break;
				}
				if (lTakes)
				{
					lResult.Add((lCursor, lCursor + lDuration));
				}
				lCursor = lCursor.AddDays(1);
			}

			return lResult;
		}

		// repeat every N days/weeks/months/years until the given date or at most 363 days ahead
		private static List<(DateTime? Start, DateTime? End)> BuildIntervalDates(GeneralTaskSaveModel aModel, TimeSpan aDuration)
		{
			List<(DateTime? Start, DateTime? End)> lResult = new List<(DateTime? Start, DateTime? End)>();

			DateTime lFirst = aModel.Start.Value;
			// Without an until date the series ends 363 days after the first date.
			DateTime lLast = aModel.RecurrenceUntil.HasValue ? aModel.RecurrenceUntil.Value.Date : lFirst.Date.AddDays(363);
			int lEvery = Math.Max(1, aModel.RecurrenceEvery);

			for (int lDone = 0; lResult.Count < IntervalSeriesMaxTasks; lDone++)
			{
				DateTime lCursor;
				switch (aModel.RecurrenceUnit)
				{
					// Each date is computed from the first date, not from the previous one, so a
					// monthly series starting on the 31st returns to the 31st wherever the month
					// has one instead of drifting to the 28th.
					case TimeUnit.Weeks: lCursor = lFirst.AddDays(7 * lEvery * lDone); break;
					case TimeUnit.Months: lCursor = lFirst.AddMonths(lEvery * lDone); break;
					case TimeUnit.Years: lCursor = lFirst.AddYears(lEvery * lDone); break;
					default: lCursor = lFirst.AddDays(lEvery * lDone); break;
				}

				// Every two weeks without an until date gives days 0, 14 and so on up to 350,
				// which is 26 tasks; day 364 lies past the limit.
				if (lCursor.Date > lLast)
				{
					break;
				}

				lResult.Add((lCursor, lCursor + aDuration));
			}

			// An until date before the start date still yields the single first task.
			if (lResult.Count == 0)
			{
				lResult.Add((lFirst, lFirst.Add(aDuration)));
			}

			return lResult;
		}

		// the colleague reminder-appointment: a task in the colleague's agenda, no notification on purpose
		// - returns the start of the free slot the task was placed into
		public DateTime CreateSystemTask(int aEmpId, string aTitle, string aBody, int? aMemberId, string aCreatedBy,
			int aOwnerId, int aMinutes = 15)
		{
			// The search begins tomorrow, so the task is never placed today.
			DateTime lStart = FindFreeSlot(aEmpId, aOwnerId, aMinutes, ConnectedUser.Now.Date.AddDays(1));
			string lTitle = aTitle ?? string.Empty;
			string lCreatedBy = aCreatedBy ?? string.Empty;
			using (DLEmployeeTableAdapters.STEMPTASKTableAdapter lAdapter = TableAdapters.EmployeeTaskTableAdapter)
			{
				STEMPTASKDataTable lData = new STEMPTASKDataTable();
				STEMPTASKRow lRow = lData.NewSTEMPTASKRow();

				lRow.emp_id = aEmpId;
				lRow.created_on = ConnectedUser.Now;
				// created_by is cut to 50 characters and the subject to 250.
				lRow.created_by = lCreatedBy.Length > 50 ? lCreatedBy.Substring(0, 50) : lCreatedBy;
				lRow.start_date = lStart;
				lRow.end_date = lStart.AddMinutes(aMinutes);
				lRow.Setdue_dateNull();
				lRow.subject = lTitle.Length > 250 ? lTitle.Substring(0, 250) : lTitle;
				lRow.task = aBody ?? string.Empty;
				lRow.task_type = DLEmployee.TaskType.Regular;
				lRow.task_status = DLEmployee.TaskStatusType.Open;
				lRow.recurring_time_unit = 0;
				lRow.recurring_time_quantity = 0;
				lRow.Setrecurring_end_dateNull();
				lRow.Setrecurring_last_dateNull();
				// An owner of 0 makes it a personal task in the colleague's agenda.
				lRow.owner_id = 0;
				if (aMemberId.HasValue && aMemberId.Value > 0)
				{
					lRow.member_id = aMemberId.Value;
				}
				else
				{
					lRow.Setmember_idNull();
				}
				lRow.needs_cover = false;
				lRow.Setcovering_for_emp_idNull();
				lRow.Setfinished_onNull();
				lRow.Setfinished_byNull();
				lRow.Setrecurring_task_idNull();

				lData.AddSTEMPTASKRow(lRow);
				lAdapter.Update(lRow);

				return lStart;
			}
		}

		// first 15-minute slot in open working time that is free of all bookings of the colleague
		public DateTime FindFreeSlot(int aEmpId, int aOwnerId, int aMinutes, DateTime aEarliest)
		{
			List<int> lEmpIds = new List<int> { aEmpId };
			// The overview covers 14 days from aEarliest's date, with lead steps included, and
			// serves as the source of busy times, schedules and absences.
			DateTime lFrom = aEarliest.Date;
			TaskOverviewData lData = GetOverview(lFrom, lFrom.AddDays(14), lEmpIds, aOwnerId, true);

			TimeSpan lDuration = TimeSpan.FromMinutes(aMinutes);

			// Done items are ignored; items without a usable end block 30 minutes.
			List<(DateTime Start, DateTime End)> lBusy = lData.Items
				.Where(i => i.EmployeeId == aEmpId && i.Start.HasValue && !i.Done)
				.Select(i => (i.Start.Value, i.End != null && i.End.Value > i.Start.Value ? i.End.Value : i.Start.Value.AddMinutes(30)))
				.ToList();

			// Returns true when the slot starting at aStart is free of busy items and of the
			// employee's absence windows.
			bool lOverlaps(DateTime aStart)
			{
				DateTime lEnd = aStart.Add(lDuration);
				if (lBusy.Any(b => b.Start < lEnd && b.End > aStart))
				{
					return false;
				}
				// absences of the employee block their part-of-day window
				foreach (TaskAbsenceBand lAbsence in lData.Absences.Where(a => a.EmployeeId == aEmpId))
				{
					if (aStart.Date < lAbsence.FromDate.Date || aStart.Date > lAbsence.ToDate.Date)
					{
						continue;
					}
					// As in GetAbsenceImpact, the part of day counts only for one-day absences.
					EmployeeAbsence.AbsencePartType lPart = lAbsence.FromDate.Date == lAbsence.ToDate.Date
						? (EmployeeAbsence.AbsencePartType)lAbsence.Part
						: EmployeeAbsence.AbsencePartType.Full;
					if (aStart.Date + EmployeeAbsence.WindowStartOf(lPart) < lEnd &&
						aStart.Date + EmployeeAbsence.WindowEndOf(lPart) > aStart)
					{
						return false;
					}
				}
				return true;
			}

			DateTime? lFirstOpenWindowStart = null;
			// Schedule bands are tried in start order, and the first free quarter-hour inside one
			// is returned.
			foreach (TaskScheduleBand lSchedule in lData.Schedules.Where(s => s.EmployeeId == aEmpId).OrderBy(s => s.Start))
			{
				DateTime lCursor = lSchedule.Start < aEarliest ? aEarliest : lSchedule.Start;
				// The cursor is rounded up to the next quarter hour: 09:07:30 loses its 30 seconds
				// and then gains 8 minutes, giving 09:15.
				if (lCursor.Minute % 15 > 0 || lCursor.Second > 0)
				{
					lCursor = lCursor.AddSeconds(-lCursor.Second).AddMinutes(15 - lCursor.Minute % 15);
				}

				// A slot must end within the band, so a 15-minute task in a band ending at 17:00
				// can start at 16:45 at the latest.
				while (lCursor.Add(lDuration) <= lSchedule.End)
				{
					// The first slot that fits is kept as a fallback even when it turns out to be
					// busy.
					if (!lFirstOpenWindowStart.HasValue)
					{
						lFirstOpenWindowStart = lCursor;
					}
					if (lOverlaps(lCursor))
					{
						return lCursor;
					}
					lCursor = lCursor.AddMinutes(15);
				}
			}

			// no free slot in working time: take the start of the first working time
			if (lFirstOpenWindowStart.HasValue)
			{
				return lFirstOpenWindowStart.Value;
			}

			// no working time at all: scan the following days from 9 to 17 against busy times and absences
			for (int lOffset = 0; lOffset < 14; lOffset++)
			{
				DateTime lDayStart = lFrom.AddDays(lOffset).AddHours(9);
				DateTime lDayEnd = lFrom.AddDays(lOffset).AddHours(17);
				for (DateTime lCursor = lDayStart; lCursor.Add(lDuration) <= lDayEnd; lCursor = lCursor.AddMinutes(15))
				{
					if (lCursor >= aEarliest && lOverlaps(lCursor))
					{
						return lCursor;
					}
				}
			}

			// When nothing is free, 09:00 on the first day is returned even if it is busy or
			// before aEarliest.
			return lFrom.AddHours(9);
		}

		// returns false when the task no longer exists
		public bool UpdateGeneralTask(GeneralTaskSaveModel aModel, int aOwnerId, Employee aChangedBy)
		{
			STEMPTASKRow lRow = GetTaskRow(aModel.Id);
			if (lRow == null)
			{
				return false;
			}

			// Whether the task was club-wide before the edit matters for the notification below.
			bool lWasClubWide = !lRow.Isowner_idNull() && lRow.owner_id > 0;
			// Set when the start changes, the start is removed, or the assignee changes.
			bool lBecameClubWide = false;

			lRow.subject = aModel.Title ?? string.Empty;
			lRow.task = aModel.Body ?? string.Empty;
			if (aModel.Start.HasValue)
			{
				if (lRow.Isstart_dateNull() || lRow.start_date != aModel.Start.Value)
				{
					lBecameClubWide = true;
				}
				lRow.start_date = aModel.Start.Value;
				if (aModel.End.HasValue)
				{
					lRow.end_date = aModel.End.Value;
				}
				else
				{
					lRow.Setend_dateNull();
				}
			}
			else
			{
				if (!lRow.Isstart_dateNull())
				{
					lBecameClubWide = true;
				}
				lRow.Setstart_dateNull();
				lRow.Setend_dateNull();
			}
			if (aModel.MemberId.HasValue)
			{
				lRow.member_id = aModel.MemberId.Value;
			}
			else
			{
				lRow.Setmember_idNull();
			}
			// Switching to club-wide sets the owner but leaves emp_id as it was.
			if (aModel.EmployeeId == 0)
			{
				// a club-wide task belongs to the club
				lRow.owner_id = aOwnerId;
			}
			else
			{
				// a task given to a person: owner cleared, the assignment changed when needed
				lRow.owner_id = 0;
				if (lRow.emp_id != aModel.EmployeeId)
				{
					lRow.emp_id = aModel.EmployeeId;
					lBecameClubWide = true;
				}
			}

			using (DLEmployeeTableAdapters.STEMPTASKTableAdapter lAdapter = TableAdapters.EmployeeTaskTableAdapter)
			{
				lAdapter.Update(lRow);
			}

			// A notification is sent after a change of date or assignee, unless the task now
			// belongs to the person who changed it and was not club-wide before.
			if (lBecameClubWide && (!(aModel.EmployeeId == aChangedBy.Id) || lWasClubWide || aModel.EmployeeId == 0))
			{
				NotifyMove(aModel.EmployeeId, aChangedBy, aModel.Title);
			}

			return true;
		}

		// 0: the task does not exist
		public int DeleteGeneralTask(int aTaskId, bool aWholeSeries)
		{
			STEMPTASKRow lRow = GetTaskRow(aTaskId);
			if (lRow == null)
			{
				return 0;
			}

			using (DLEmployeeTableAdapters.STEMPTASKTableAdapter lAdapter = TableAdapters.EmployeeTaskTableAdapter)
			{
				// For a series task this deletes from the task's start date onward, or every
				// occurrence when it has no start, and returns the count reported by DeleteSeries;
				// otherwise only this task is deleted and 1 is returned.
				if (aWholeSeries && !lRow.Isrecurring_task_idNull())
				{
					DateTime lFrom = lRow.Isstart_dateNull() ? DateTime.MinValue : lRow.start_date.Date;
					using (SqlConnection lConnection = ConnectedUser.GetConnection())
					{
						return DL.DLEmployeeTasks.DeleteSeries(lConnection, lRow.recurring_task_id, lFrom);
					}
				}
				lAdapter.DeleteTask(aTaskId);

				return 1;
			}
		}

		// returns false when no task was updated
		public bool SetGeneralTaskDone(int aTaskId, bool aDone, int aByEmpId)
		{
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			{
				// Finishing sets the status, the current time and the employee; reopening sets the
				// status back to open and clears both.
				return (aDone
					? DL.DLEmployeeTasks.UpdateDone(lConnection, DL.DLEmployee.TaskStatusType.Finished, ConnectedUser.Now, aByEmpId, aTaskId)
					: DL.DLEmployeeTasks.UpdateDone(lConnection, DL.DLEmployee.TaskStatusType.Open, null, null, aTaskId)) > 0;
			}
		}

		// marks a club-owned sales-calendar entry done / open again (strictly: only sale_id <= 0 entries)
		// returns false when no such entry exists
		public bool SetSalesCalendarItemDone(int aCalItemId, bool aDone)
		{
			STCALENDARITEMDataTable lData = new STCALENDARITEMDataTable();
			using (DLSalesTableAdapters.STCALENDARITEMTableAdapter lAdapter = ConnectedUser.TableAdapters.SaleCalendarItemTableAdapter)
			{
				lAdapter.FillByCalItemId(lData, aCalItemId);
				// Looks the entry up by its id and takes the first row, or null when none came
				// back.
				STCALENDARITEMRow lRow = lData.Rows.Count > 0 ? (STCALENDARITEMRow)lData.Rows[0] : null;
				if (lRow == null)
				{
					return false;
				}
				// the present flag is a general column, but this calendar-board flag is for club-owned entries (sale_id <= 0) only
				if (!lRow.Issale_idNull() && lRow.sale_id > 0)
				{
					return false;
				}

				lRow.present = aDone;
				// The modification time is stamped together with the flag.
				lRow.last_modified_on = ConnectedUser.Now;
				lAdapter.Update(lRow);

				return true;
			}
		}

		public bool MoveGeneralTask(int aTaskId, int aNewEmployeeId, DateTime? aNewStart, Employee aMovedBy)
		{
			STEMPTASKRow lRow = GetTaskRow(aTaskId);
			if (lRow == null)
			{
				return false;
			}

			// A club-wide task may get a new start but keeps its assignee.
			bool lIsClubWide = !lRow.Isowner_idNull() && lRow.owner_id > 0;

			if (aNewStart.HasValue)
			{
				// The old duration is kept only when both dates exist and it is positive;
				// otherwise end_date is left unchanged.
				TimeSpan lDuration = TimeSpan.Zero;
				if (!lRow.Isstart_dateNull() && !lRow.Isend_dateNull())
				{
					lDuration = lRow.end_date - lRow.start_date;
				}
				lRow.start_date = aNewStart.Value;
				if (lDuration > TimeSpan.Zero)
				{
					lRow.end_date = aNewStart.Value + lDuration;
				}
			}

			if (!lIsClubWide && aNewEmployeeId > 0 && lRow.emp_id != aNewEmployeeId)
			{
				lRow.emp_id = aNewEmployeeId;
				// The new assignee is notified before the row is saved.
				NotifyMove(aNewEmployeeId, aMovedBy, lRow.IssubjectNull() ? string.Empty : lRow.subject);
			}

			using (DLEmployeeTableAdapters.STEMPTASKTableAdapter lAdapter = TableAdapters.EmployeeTaskTableAdapter)
			{
				lAdapter.Update(lRow);
				return true;
			}
		}

		public int CountSeriesTasks(int aRecurringId, DateTime aFrom)
		{
			using (DLEmployeeTableAdapters.STEMPTASKTableAdapter lAdapter = TableAdapters.EmployeeTaskTableAdapter)
			{
				// Loads the whole task table and counts the series rows whose start date is on or
				// after aFrom's date, comparing dates only.
				return lAdapter.GetData().Count(r => r.RowState != DataRowState.Deleted &&
					!r.Isrecurring_task_idNull() && r.recurring_task_id == aRecurringId &&
					!r.Isstart_dateNull() && r.start_date.Date >= aFrom.Date);
			}
		}

		public STEMPTASKRow GetTaskRow(int aTaskId)
		{
			using (DLEmployeeTableAdapters.STEMPTASKTableAdapter lAdapter = TableAdapters.EmployeeTaskTableAdapter)
			{
				// Loads the whole task table for one lookup; returns null when the id is not
				// found.
				return lAdapter.GetData().FindBytask_id(aTaskId);
			}
		}

		public void NotifyAssignment(int aEmployeeId, Employee aBy, string aTitle, int aCount)
		{
			// A count above 1 uses the series message, which also carries the number of tasks.
			if (aCount > 1)
			{
				Notify(aEmployeeId, aBy, "lblNewTask", "msgTaskAssignedSeries", aTitle, aCount.ToString(), aBy.FullName);
				return;
			}
			Notify(aEmployeeId, aBy, "lblNewTask", "msgTaskAssigned", aTitle, aBy.FullName);
		}

		public void NotifyMove(int aEmployeeId, Employee aBy, string aTitle)
		{
			Notify(aEmployeeId, aBy, "lblTaskMoved", "msgTaskMoved", aTitle, aBy.FullName);
		}

		public void NotifyNeedsCover(int aEmployeeId, Employee aBy, string aTitle)
		{
			Notify(aEmployeeId, aBy, "lblTaskNeedsCover", "msgTaskNeedsCover", aTitle);
		}

		private void Notify(int aEmployeeId, Employee aBy, string aTitleKey, string aMessageKey,
			string aArg1 = "", string aArg2 = "", string aArg3 = "")
		{
			// The sender never gets a message; an id above 0 reaches only that employee, while 0
			// reaches every employee of the sender's club.
			foreach (Employee lRecipient in ConnectedUser.Employees)
			{
				if (lRecipient.Id == aBy.Id)
				{
					continue;
				}
				if (aEmployeeId > 0 && lRecipient.Id != aEmployeeId)
				{
					continue;
				}
				if (aEmployeeId == 0 && !lRecipient.BelongsToClub(aBy.OwnerId))
				{
					continue;
				}

				string lTitle = lRecipient.Translate(aTitleKey);
				string lMessage = lRecipient.Translate(aMessageKey, aArg1, aArg2, aArg3);
				// a push message first, otherwise an in-app notification
				if (!lRecipient.SendPushMessage(lMessage, lTitle, -1, Notifications.NotificationType.TextNotification))
				{
					// push app not present
					ConnectedUser.NotificationFactory.AddEmployee(lRecipient, lMessage, lTitle, null, false, null, Notifications.NotificationType.TextNotification);
				}
			}
		}

		#endregion
	}
}
