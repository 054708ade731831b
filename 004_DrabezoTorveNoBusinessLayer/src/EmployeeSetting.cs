using System;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Persoonlijke instelling van een medewerker (bijv. dashboard-indeling). 
    /// We identificeren op medewerker en type instelling om de instelling van een medewerker te kunnen vinden.
    /// </summary>
    public class EmployeeSetting : BaseEntity, IEntity
    {
        /// <summary>This entity has no description of its own.</summary>
        public override string Description { get => string.Empty; set { } }


        /// <summary>
        /// All properties read and write this row directly; changes reach the database only through
        /// Update.
        /// </summary>
        private readonly Drabezo.TorveNo.DataLayer.DLEmployee.STEMPSETTINGSRow mRow;

        /// <summary>De type van de setting.</summary>
        public int Id => mRow.setting_type;
        /// <summary>De medewerker van wie de instelling is.</summary>
        public int EmployeeId => mRow.emp_id;

        public string CreatedBy => mRow.created_by;
        public DateTime CreatedOn => mRow.created_on;

        /// <summary>
        /// Instantie van de entiteit EmployeeSetting.
        /// </summary>
        public EmployeeSetting(ConnectedUser aConnectedUser, Drabezo.TorveNo.DataLayer.DLEmployee.STEMPSETTINGSRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        /// <summary>
        /// Als een IEntity koppeling heeft met andere gegevens kan hier een controle op
        /// plaats vinden.
        /// </summary>
        public override bool IsInUse()
        {
            // A setting has no dependencies, so it can always be deleted.
            return false;
        }

        /// <summary>
        /// De setting, wat voor inhoudelijke invulling de setting-type heeft, bijvoorbeeld json.
        /// </summary>
        public string Value
        {
            get { return mRow.setting; }
            set { mRow.setting = value; }
        }

        /// <summary>
        /// The aEmployee argument is not used; the adapter writes the row as it stands and the
        /// result always reports success.
        /// </summary>
        public override ReturnModel Update(string aEmployee = "")
        {
            using (STEMPSETTINGSTableAdapter adapter = TableAdapters.Create<STEMPSETTINGSTableAdapter>())
            {
                adapter.Update(mRow);
                return new ReturnModel();
            }
        }

        /// <summary>
        /// Wis deze entiteit.
        /// </summary>
        public override bool Delete(string aEmployee = "")
        {
            using (STEMPSETTINGSTableAdapter adapter = TableAdapters.Create<STEMPSETTINGSTableAdapter>())
            {
                // Deletes by employee and setting type, not through the row, so mRow stays in
                // memory unchanged afterwards.
                adapter.Delete(EmployeeId, Id);
                return true;
            }
        }
    }
}
