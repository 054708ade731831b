using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The lists, factories and helpers of the session that the programs use.
    /// </summary>
    public partial class ConnectedUser
    {
        #region Lists
        private PosRooms mPosRooms;
        public PosRooms PosRooms { get => mPosRooms ?? (mPosRooms = new PosRooms(this)); set => mPosRooms = value; }

        private Cities mCities;
        public Cities Cities { get => mCities ?? (mCities = new Cities(this)); set => mCities = value; }

        private Lockers mLockers;
        public Lockers Lockers { get => mLockers ?? (mLockers = new Lockers(this)); set => mLockers = value; }

        private Documents mDocuments;
        public Documents Documents { get => mDocuments ?? (mDocuments = new Documents(this)); set => mDocuments = value; }

        private EmployeeGroups mEmployeeGroups;
        public EmployeeGroups EmployeeGroups { get => mEmployeeGroups ?? (mEmployeeGroups = new EmployeeGroups(this)); set => mEmployeeGroups = value; }

        private PosStock mPosStock;
        public PosStock PosStock { get => mPosStock ?? (mPosStock = new PosStock(this)); set => mPosStock = value; }

        private Equipments mEquipments;
        public Equipments Equipments { get => mEquipments ?? (mEquipments = new Equipments(this)); set => mEquipments = value; }

        private CodaboxInterfaces mCodaboxInterfaces;
        public CodaboxInterfaces CodaboxInterfaces { get => mCodaboxInterfaces ?? (mCodaboxInterfaces = new CodaboxInterfaces(this)); set => mCodaboxInterfaces = value; }

        private ClubAccessGates mClubAccessGates;
        public ClubAccessGates ClubAccessGates { get => mClubAccessGates ?? (mClubAccessGates = new ClubAccessGates(this)); set => mClubAccessGates = value; }

        private ClubAccesses mClubAccesses;
        public ClubAccesses ClubAccesses { get => mClubAccesses ?? (mClubAccesses = new ClubAccesses(this)); set => mClubAccesses = value; }

        private Tags mTags;
        public Tags Tags { get => mTags ?? (mTags = new Tags(this)); set => mTags = value; }

        private PlannerCategories mPlannerCategories;
        public PlannerCategories PlannerCategories { get => mPlannerCategories ?? (mPlannerCategories = new PlannerCategories(this)); set => mPlannerCategories = value; }

        /// <summary>
        /// Sets the list of free member fields; null makes the next reader load it again.
        /// </summary>
        public void SetInfoFields(InfoFields aInfoFields)
        {
            mInfoFields = aInfoFields;
        }

        /// <summary>
        /// Drops the lists of the till, so the next reader loads them again.
        /// </summary>
        public void InitPosDatatables()
        {
            mPosItems = null; mPosItemStatuses = null; mPosGroups = null; mPosPoints = null; mPosTables = null; mPosLayouts = null;
            mPosRooms = null; mPosStock = null; mRevenueGroups = null; mPayMethods = null;
            PosItemSubItems = null; PosItemInfos = null; PosLayoutGroupItems = null; PayClubs = null;
        }
        #endregion

        #region Factories
        public TransactionFactory TransactionFactory => new TransactionFactory(this);
        public SalesOrderFactory SalesOrderFactory => new SalesOrderFactory(this);
        public SentItemsFactory SentItemsFactory => new SentItemsFactory(this);
        public MoneyFactory MoneyFactory => new MoneyFactory(this);
        public DayStateFactory DayStateFactory => new DayStateFactory(this);
        #endregion

        #region Helpers
        /// <summary>
        /// More than one active club in the database.
        /// </summary>
        public bool IsMultiClubMode => !IsSingleClub;

        /// <summary>Multi-club mode with the parameter multi_club_type set to 2.</summary>
        public bool IsMultiClubModeType2 => IsMultiClubMode && Parameters.GetParameterValue("multi_club_type", 0, false) == "2";

        /// <summary>
        /// The gender a new member gets: male unless the club set default_gender_male to 0.
        /// </summary>
        public GenderType DefaultGender => GetParameterValue("default_gender_male") != "0" ? GenderType.Male : GenderType.Female;

        /// <summary>
        /// The text of the first value a query gives, empty when it gives none.
        /// </summary>
        public string ExecuteFormulaSQLString(string aSql)
        {
            using (SqlConnection lConnection = GetConnection())
            using (SqlCommand lCommand = new SqlCommand(aSql, lConnection))
            {
                object lValue = lCommand.ExecuteScalar();
                return lValue == null || lValue == System.DBNull.Value ? string.Empty : System.Convert.ToString(lValue);
            }
        }

        /// <summary>
        /// The mail domains the members use most, "@" included, most used first.
        /// </summary>
        public List<string> EmailDomains()
        {
            var lResult = new List<string>();
            using (SqlConnection lConnection = GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"SELECT TOP 10 LOWER(SUBSTRING(email_address, CHARINDEX('@', email_address), 100)) AS domain
FROM Member.STMEMBER WHERE CHARINDEX('@', ISNULL(email_address, '')) > 1 AND CHARINDEX(';', email_address) = 0
GROUP BY LOWER(SUBSTRING(email_address, CHARINDEX('@', email_address), 100)) ORDER BY COUNT(*) DESC", lConnection))
            using (SqlDataReader lReader = lCommand.ExecuteReader())
            {
                while (lReader.Read()) lResult.Add(lReader.GetString(0).Trim());
            }
            return lResult;
        }
        #endregion
    }
}
