/*
 * Loads one employee's leave-allowance rows and answers, per year, what allowance applies and how
 * absences add up against it. The allowance is a stored per-year row when one exists, otherwise a
 * club parameter, with a fixed default behind that. SetAllowance writes a row at once and also
 * adds it to the cached table, so later lookups see it without a Refresh. GetSummary reads the
 * employee's absence rows afresh on each call and sorts the days from CountDays into sick, pending
 * and used totals.
 */
using System;
using Drabezo.TorveNo.DataLayer;
using DLEmployee = Drabezo.TorveNo.DataLayer.DLEmployee;

namespace Drabezo.TorveNo.BusinessLayer
{
    // Leave allowance per employee for a given year plus that year's computed totals.
    // A whole-day absence row counts its calendar days, a same-day partial absence counts as half a day.
    public class EmployeeLeaves : BusinessObject
    {
        // Fallback when the "employee_leave_allowance" parameter is missing, unreadable or not positive.
        public static readonly decimal DefaultAllowanceDays = 20m;

        // Calendar days in the given period that fall inside the given year, halving
        // when the period is a same-day partial absence.
        public static decimal CountDays(System.DateTime aFrom, System.DateTime aTo, EmployeeAbsence.AbsencePartType aPart, int aYear)
        {
            System.DateTime lYearStart = new System.DateTime(aYear, 1, 1);
            System.DateTime lYearEnd = new System.DateTime(aYear, 12, 31);

            System.DateTime lEffectiveFrom = aFrom.Date < lYearStart ? lYearStart : aFrom.Date;
            System.DateTime lEffectiveTo = aTo.Date > lYearEnd ? lYearEnd : aTo.Date;

            // A period wholly outside the year gives 0, e.g. 2023-03-01 to 2023-03-05 counted for
            // 2024.
            if (lEffectiveFrom > lEffectiveTo) return 0;

            // Both ends are inclusive and weekends are not excluded, e.g. 2023-12-30 to 2024-01-02
            // gives 2 for 2024 and 2 for 2023.
            double lDays = (lEffectiveTo - lEffectiveFrom).TotalDays + 1;

            // The half-day test uses the unclamped dates, so a partial part on a multi-day period
            // still counts whole days.
            if (aFrom.Date == aTo.Date && aPart != EmployeeAbsence.AbsencePartType.Full)
            {
                lDays = 0.5;
            }

            return (decimal)lDays;
        }

        private readonly int mEmpId;
        private DLEmployee.STEMPLEAVEDataTable _data;

        public EmployeeLeaves(ConnectedUser aConnectedUser, int aEmpId)
        {
            this.ConnectedUser = aConnectedUser;
            mEmpId = aEmpId;
            this.Refresh();
        }

        public void Refresh()
        {
            // Each call starts from a new table rather than merging into the old one.
            this._data = new DLEmployee.STEMPLEAVEDataTable();
            using (var lAdapter = this.TableAdapters.EmployeeLeaveTableAdapter)
            {
                lAdapter.FillByEmp(this._data, mEmpId);
            }
        }

        public decimal ClubDefaultAllowance(int aOwnerId)
        {
            string lValue = this.ConnectedUser.GetParameterValue("employee_leave_allowance", aOwnerId);
            decimal lParsed;
            // Parsing ignores the user's culture: "12.5" yields 12.5, while a null, unparsable,
            // zero or negative value yields DefaultAllowanceDays.
            return (decimal.TryParse(lValue,
                                     System.Globalization.NumberStyles.Number,
                                     System.Globalization.CultureInfo.InvariantCulture,
                                     out lParsed) && lParsed > 0m) ? lParsed : DefaultAllowanceDays;
        }

        // Explicit per-year row if one exists, otherwise the club-wide default
        // ("employee_leave_allowance"). We don't write a row just by viewing a year, so an employee
        // with no row yet tracks that club's default rather than a hardcoded value.
        public decimal AllowanceFor(int aYear, int aOwnerId)
        {
            // If there are several rows for the year, the first one wins.
            foreach (DLEmployee.STEMPLEAVERow lRow in this._data.Rows)
            {
                if (lRow.leave_year == aYear) return lRow.allowance;
            }

            return ClubDefaultAllowance(aOwnerId);
        }

        public bool HasExplicitAllowance(int aYear)
        {
            foreach (DLEmployee.STEMPLEAVERow lRow in this._data.Rows)
            {
                if (lRow.leave_year == aYear) return true;
            }
            return false;
        }

        public void SetAllowance(int aYear, decimal aDays, int aOwnerId, int aSetByEmpId)
        {
            using (var lAdapter = this.TableAdapters.EmployeeLeaveTableAdapter)
            {
                foreach (DLEmployee.STEMPLEAVERow lRow in this._data.Rows)
                {
                    if (lRow.leave_year == aYear)
                    {
                        lRow.allowance = aDays;
                        // Only this row is written, and the method returns right after the first
                        // match.
                        lAdapter.Update(lRow);
                        return;
                    }
                }

                DLEmployee.STEMPLEAVERow lNew = _data.NewSTEMPLEAVERow();
                lNew.owner_id = aOwnerId;
                lNew.emp_id = mEmpId;
                lNew.leave_year = aYear;
                lNew.allowance = aDays;
                lNew.created_by = aSetByEmpId;
                lNew.created_on = this.ConnectedUser.Now;

                // Adding to the cached table before saving lets AllowanceFor and
                // HasExplicitAllowance see the new row, and a second SetAllowance for the same
                // year then updates it instead of inserting again.
                _data.AddSTEMPLEAVERow(lNew);
                lAdapter.Update(lNew);
            }
        }

        // Per-year totals: leave days taken (approved), pending days, sick days, and when
        // the last approved leave day falls.
        public EmployeeLeaveSummary GetSummary(int aYear, int aOwnerId)
        {
            var lSummary = new EmployeeLeaveSummary { Year = aYear, Allowance = AllowanceFor(aYear, aOwnerId) };

            // Absences are not cached, so each summary reflects the database at call time.
            var lAbsences = new DLEmployee.STEMPABSENCEDataTable();
            using (var lAdapter = this.TableAdapters.EmployeeAbsenceTableAdapter)
            {
                lAdapter.FillByEmp(lAbsences, mEmpId);
            }

            System.DateTime lYearStart = new System.DateTime(aYear, 1, 1);
            System.DateTime lYearEnd = new System.DateTime(aYear, 12, 31);
            System.DateTime lToday = this.ConnectedUser.Now.Date;

            foreach (DLEmployee.STEMPABSENCERow lRow in lAbsences.Rows)
            {
                // Rejected absences count toward none of the totals.
                if (lRow.absence_status == (int)EmployeeAbsence.AbsenceStatusType.Rejected) continue;

                System.DateTime lEffectiveFrom = lRow.from_date.Date < lYearStart ? lYearStart : lRow.from_date.Date;
                System.DateTime lEffectiveTo = lRow.to_date.Date > lYearEnd ? lYearEnd : lRow.to_date.Date;
                // This repeats the clamping in CountDays because the clamped dates are needed
                // again for LastLeaveDay.
                if (lEffectiveFrom > lEffectiveTo) continue;

                decimal lDays = CountDays(lRow.from_date, lRow.to_date, (EmployeeAbsence.AbsencePartType)lRow.absence_part, aYear);

                // Sick absences go to SickDays whatever their status, so a pending sick absence
                // never reaches PendingDays.
                if (lRow.absence_type == (int)EmployeeAbsence.AbsenceTypeType.Sick)
                {
                    lSummary.SickDays += lDays;
                    continue;
                }

                if (lRow.absence_status == (int)EmployeeAbsence.AbsenceStatusType.Pending)
                {
                    lSummary.PendingDays += lDays;
                    continue;
                }

                // approved leave
                lSummary.UsedDays += lDays;
                // The last leave day is capped at today: a period already ended gives its clamped
                // end, one in progress gives today, and one wholly in the future gives none. E.g.
                // with today on 10 March and leave from 8 to 12 March, this gives 10 March while
                // all 5 days still count as used.
                System.DateTime? lLastDayInYear = lEffectiveTo <= lToday ? (System.DateTime?)lEffectiveTo
                                                                          : (lEffectiveFrom <= lToday ? (System.DateTime?)lToday : null);
                // The latest such day across all approved absences is kept.
                if (lLastDayInYear.HasValue && (!lSummary.LastLeaveDay.HasValue || lLastDayInYear.Value > lSummary.LastLeaveDay.Value))
                {
                    lSummary.LastLeaveDay = lLastDayInYear;
                }
            }

            return lSummary;
        }
    }
}
