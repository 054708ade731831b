/*
 * Wraps one member test row and exposes its columns as properties. Reads map nullable columns to 0
 * or an empty string, and writes go straight into the row. A test is built either by loading it by
 * id or by wrapping a row the caller already holds. Nothing reaches the database until Update or
 * Delete is called. UpdateBMI derives the BMI from Weight, GetInfos and GetNumerics gather the
 * numbered fields by property name, and TanitaPdf hands the stored device string to TanitaClient.
 */
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer.Integrations.Tanita;
using static Drabezo.TorveNo.DataLayer.DLMember;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MemberTest : BusinessObject
    {
        private readonly STMEMBERTESTRow mRow;

        /// <summary>
        /// Loads the row by id and throws BLException(MemberTestNotFound) unless exactly one row
        /// comes back, so every later property access has a row to read.
        /// </summary>
        public MemberTest(ConnectedUser aConnectedUser, int aId)
        {
            this.ConnectedUser = aConnectedUser;

            STMEMBERTESTDataTable lData = new STMEMBERTESTDataTable();
            using (var lTA = TableAdapters.MemberTestTableAdapter)
            {
                lTA.FillBy(lData, aId);
                if (lData.Rows.Count != 1) { throw new BLException(ReturnCodes.MemberTestNotFound); }
                mRow = (STMEMBERTESTRow)lData.Rows[0];
            }
        }
        /// <summary>
        /// No lookup or check is made here. The instance holds the same row object as the caller,
        /// so setters here change the caller's row too.
        /// </summary>
        public MemberTest(ConnectedUser aConnectedUser, STMEMBERTESTRow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public int Id { get { return mRow.test_id; } set { mRow.test_id = value; } }
        public int TestTypeId { get { return mRow.test_type; } set { mRow.test_type = value; } }

        public decimal Weight { get { return mRow.weight; } set { mRow.weight = value; } }
        public decimal Length { get { return mRow.length; } set { mRow.length = value; } }

        public int MemberId { get { return mRow.member_id; } set { mRow.member_id = value; } }

        /// <summary>
        /// Reads map a null emp_id to 0, so a missing employee and a stored 0 look the same to
        /// callers.
        /// </summary>
        public int EmployeeId { get { return mRow.Isemp_idNull() ? 0 : mRow.emp_id; } set { mRow.emp_id = value; } }
        public string DeviceString { get { return mRow.Isdevice_stringNull() ? string.Empty : mRow.device_string; } set { mRow.device_string = value; } }

        /// <summary>
        /// Returns null when the device string does not start with "{". Without an employee, the
        /// TanitaModel defaults (EmployeeId 1, empty EmployeeName) are sent to GetPdf.
        /// </summary>
        public byte[] TanitaPdf(Club club, Employee employee = null)
        {
            // DeviceString is never null, because its getter turns a null column into an empty
            // string, and an empty string fails this check.
            if(!DeviceString.StartsWith("{")) { return null; }
            TanitaModel lModel;
            if(employee != null) { lModel = new TanitaModel() { TanitaString = DeviceString, MemberId = MemberId, EmployeeName = employee.FullName, EmployeeId = employee.Id}; }
            else { lModel = new TanitaModel() { TanitaString = DeviceString, MemberId = MemberId }; }
            return new TanitaClient(this.ConnectedUser).GetPdf(lModel);

        }

        public int ExerciseId { get { return mRow.exercise_id; } set { mRow.exercise_id = value; } }
        public decimal VO2Max { get { return mRow.vo2max; } set { mRow.vo2max = value; } }
        public int Speed { get { return mRow.speed; } set { mRow.speed = value; } }

        public decimal Fat { get { return mRow.fat; } set { mRow.fat = value; } }
        public decimal VisceralFat { get { return mRow.Isvisceral_fatNull() ? decimal.Zero : mRow.visceral_fat; } set { mRow.visceral_fat = value; } }
        public decimal Fluid { get { return mRow.IsfluidNull() ? decimal.Zero : mRow.fluid; } set { mRow.fluid = value; } }
        public decimal Muscle { get { return mRow.IsmuscleNull() ? decimal.Zero : mRow.muscle; } set { mRow.muscle = value; } }
        public int MetabolicAge { get { return mRow.Ismetabolic_ageNull() ? 0 : mRow.metabolic_age; } set { mRow.metabolic_age = value; } }
        public string CreatedBy { get { return mRow.created_by; } set { mRow.created_by = value; } }
        public DateTime CreatedOn { get { return mRow.created_on; } set { mRow.created_on = value; } }

        /// <summary>
        /// The parameter shadows the Length property, so the BMI uses the argument, and the stored
        /// length is left unchanged. For example, Weight 80 and an argument of 180 give
        /// 10000*80/32400 ≈ 24.69. A zero or negative argument stores 0 instead of dividing by
        /// zero.
        /// </summary>
        public void UpdateBMI(decimal Length)
        {
            if (Length > decimal.Zero)
                mRow.bmi = 10000 * Weight / (Length * Length);
            else
                mRow.bmi = decimal.Zero;
        }

        public decimal BMI { get { return mRow.bmi; } set { mRow.bmi = value; } }

        /// <summary>
        /// Numeric1 to Numeric20 each read a null column as 0, so GetNumerics always gets a value
        /// for all 20.
        /// </summary>
        public decimal Numeric1 { get { return mRow.Isnum_1Null() ? decimal.Zero : mRow.num_1; } set { mRow.num_1 = value; } }
        public decimal Numeric2 { get { return mRow.Isnum_2Null() ? decimal.Zero : mRow.num_2; } set { mRow.num_2 = value; } }
        public decimal Numeric3 { get { return mRow.Isnum_3Null() ? decimal.Zero : mRow.num_3; } set { mRow.num_3 = value; } }
        public decimal Numeric4 { get { return mRow.Isnum_4Null() ? decimal.Zero : mRow.num_4; } set { mRow.num_4 = value; } }
        public decimal Numeric5 { get { return mRow.Isnum_5Null() ? decimal.Zero : mRow.num_5; } set { mRow.num_5 = value; } }
        public decimal Numeric6 { get { return mRow.Isnum_6Null() ? decimal.Zero : mRow.num_6; } set { mRow.num_6 = value; } }
        public decimal Numeric7 { get { return mRow.Isnum_7Null() ? decimal.Zero : mRow.num_7; } set { mRow.num_7 = value; } }
        public decimal Numeric8 { get { return mRow.Isnum_8Null() ? decimal.Zero : mRow.num_8; } set { mRow.num_8 = value; } }
        public decimal Numeric9 { get { return mRow.Isnum_9Null() ? decimal.Zero : mRow.num_9; } set { mRow.num_9 = value; } }
        public decimal Numeric10 { get { return mRow.Isnum_10Null() ? decimal.Zero : mRow.num_10; } set { mRow.num_10 = value; } }
        public decimal Numeric11 { get { return mRow.Isnum_11Null() ? decimal.Zero : mRow.num_11; } set { mRow.num_11 = value; } }
        public decimal Numeric12 { get { return mRow.Isnum_12Null() ? decimal.Zero : mRow.num_12; } set { mRow.num_12 = value; } }
        public decimal Numeric13 { get { return mRow.Isnum_13Null() ? decimal.Zero : mRow.num_13; } set { mRow.num_13 = value; } }
        public decimal Numeric14 { get { return mRow.Isnum_14Null() ? decimal.Zero : mRow.num_14; } set { mRow.num_14 = value; } }
        public decimal Numeric15 { get { return mRow.Isnum_15Null() ? decimal.Zero : mRow.num_15; } set { mRow.num_15 = value; } }
        public decimal Numeric16 { get { return mRow.Isnum_16Null() ? decimal.Zero : mRow.num_16; } set { mRow.num_16 = value; } }
        public decimal Numeric17 { get { return mRow.Isnum_17Null() ? decimal.Zero : mRow.num_17; } set { mRow.num_17 = value; } }
        public decimal Numeric18 { get { return mRow.Isnum_18Null() ? decimal.Zero : mRow.num_18; } set { mRow.num_18 = value; } }
        public decimal Numeric19 { get { return mRow.Isnum_19Null() ? decimal.Zero : mRow.num_19; } set { mRow.num_19 = value; } }
        public decimal Numeric20 { get { return mRow.Isnum_20Null() ? decimal.Zero : mRow.num_20; } set { mRow.num_20 = value; } }

        public string Note { get { return mRow.note; } set { mRow.note = value; } }

        public string Info1 { get { return mRow.info_1; } set { mRow.info_1 = value; } }
        public string Info2 { get { return mRow.info_2; } set { mRow.info_2 = value; } }
        public string Info3 { get { return mRow.info_3; } set { mRow.info_3 = value; } }
        public string Info4 { get { return mRow.info_4; } set { mRow.info_4 = value; } }
        public string Info5 { get { return mRow.info_5; } set { mRow.info_5 = value; } }

        /// <summary>
        /// Looks up Info1 to Info5 by name through reflection. Renaming one of those properties
        /// makes GetProperty return null, and the call then throws. Convert.ToString turns a null
        /// value into an empty string.
        /// </summary>
        public List<string> GetInfos()
        {
            Type lType = this.GetType();
            List<string> lInfos = new List<string>();
            for(int i = 1; i <= 5; i++)
            {
                string lName = "Info" + i.ToString();
                lInfos.Add(Convert.ToString(lType.GetProperty(lName).GetValue(this, null)));
            }
            return lInfos;
        }

        /// <summary>
        /// Returns Numeric1 to Numeric20 in order. The loop bound of 20 has to match the number of
        /// NumericN properties, since each one is looked up by its name.
        /// </summary>
        public List<decimal> GetNumerics()
        {
            Type lType = this.GetType();
            List<decimal> lInfos = new List<decimal>();
            for (int i = 1; i <= 20; i++)
            {
                string lName = "Numeric" + i.ToString();
                lInfos.Add(Convert.ToDecimal(lType.GetProperty(lName).GetValue(this, null)));
            }
            return lInfos;
        }

        /// <summary>
        /// Resolved through ConnectedUser.TestTypes on each access, so changing TestTypeId takes
        /// effect right away.
        /// </summary>
        public TestType TestType { get { return this.ConnectedUser.TestTypes.FindById(TestTypeId); } }

        /// <summary>
        /// Deletes by Id only. The in-memory row is not changed, so the object can still be read
        /// after the delete.
        /// </summary>
        public void Delete()
        {
            using (var lTA = TableAdapters.MemberTestTableAdapter)
            {
                lTA.DeleteTest(Id);
            }
        }
        /// <summary>
        /// Writes the row's pending changes. The property setters only touch mRow, so edits are
        /// lost unless this is called.
        /// </summary>
        public void Update()
        {
            using (var lTA = TableAdapters.MemberTestTableAdapter)
            {
                lTA.Update(mRow);
            }
        }
    }
}
