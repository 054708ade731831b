using System.Data;
using System.Diagnostics.CodeAnalysis;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Loads all till setup in a single stored-procedure call and hands out collections over its
    /// tables.
    /// </summary>
    [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Existing in database naming")]
    public class PosLoader : BusinessObject
    {
        #region Private

        //Groepen voor POS( Bar en Sales Management) Applicaties
        private PosGroups mPosGroups;

        //Punten voor POS( Bar en Sales Management) Applicaties
        private PosPoints mPosPoints;

        //Artikelen voor POS( Bar en Sales Management) Applicaties
        private PosItems mPosItems;

        //Omzetgroepen voor POS( Bar en Sales Management) Applicaties
        private RevenueGroups mRevenue;

        //Groepen Layout Posgroups voor POS( Bar en Sales Management) Applicaties
        private LayoutGroups mLayoutGroups;

        //Artikelen van de Layout Posgroups voor POS( Bar en Sales Management) Applicaties
        private LayoutGroupItems mLayoutGroupItems;

        //Layout voor POS( Bar en Sales Management) Applicaties
        private PosLayouts mLayouts;

        #endregion

        internal STPOSITEMSUBITEMDataTable mSTPOSITEMSUBITEM;
        internal STPOSITEMINFODataTable mSTPOSITEMINFO;

        private readonly DLPos DLPos1;

        /// <summary>
        /// De constructor haalt de pos informatie op voor de POS Bar en Sales management applicaties .
        /// </summary>
        public PosLoader(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;

            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("GetPos", lConnection))
            {
                lCommand.CommandType = CommandType.StoredProcedure;
                SqlDataAdapter lAdapter = new SqlDataAdapter(lCommand);
                // The mappings assume GetPos returns its result sets in exactly this order; a
                // changed order fills the wrong tables.
                lAdapter.TableMappings.Add("Table", "STPOSGROUP");
                lAdapter.TableMappings.Add("Table1", "STPOSPOINT");
                lAdapter.TableMappings.Add("Table2", "STPOSITEM");
                lAdapter.TableMappings.Add("Table3", "STREVENUE");
                lAdapter.TableMappings.Add("Table4", "STPOSITEMSUBITEM");
                lAdapter.TableMappings.Add("Table5", "STPOSITEMINFO");
                lAdapter.TableMappings.Add("Table6", "STPOSLAYOUTGROUP");
                lAdapter.TableMappings.Add("Table7", "STPOSLAYOUTGROUPITEM");
                lAdapter.TableMappings.Add("Table8", "STPOSLAYOUT");

                DLPos1 = new DLPos();

                // Tolerate a sql server that does not serve the newest columns that have not been deployed yet
                FillAllowingMissingColumns(lAdapter, DLPos1);

                // The sub-article and info tables are exposed directly, without a wrapping
                // collection.
                mSTPOSITEMSUBITEM = DLPos1.STPOSITEMSUBITEM;
                mSTPOSITEMINFO = DLPos1.STPOSITEMINFO;
            }
        }

        /// <summary>
        /// De volledige dataset met data van de POS Artikelen inclusief de bewerkingen die zijn gedaan . 
        /// </summary>
        public DLPos Dataset()
        {
            // Holds any unsaved edits made through the collections below, since they share these
            // tables.
            return this.DLPos1;
        }

        #region Properties

        public PosGroups PosGroups
        {
            get
            {
                // Each collection is built on first use over the dataset's own table, so all of
                // them share the loaded data.
                if (mPosGroups == null)
                {
                    DLPos.STPOSGROUPDataTable lTable = DLPos1.STPOSGROUP;
                    mPosGroups = new PosGroups(this.ConnectedUser, ref lTable);
                }
                return mPosGroups;
            }
        }

        public PosPoints PosPoints
        {
            get
            {
                if (mPosPoints == null)
                {
                    DLPos.STPOSPOINTDataTable lTable = DLPos1.STPOSPOINT;
                    mPosPoints = new PosPoints(this.ConnectedUser, ref lTable);
                }
                return mPosPoints;
            }
        }

        public PosItems PosItems
        {
            get
            {
                if (mPosItems == null)
                {
                    DLPos.STPOSITEMDataTable lTable = DLPos1.STPOSITEM;
                    mPosItems = new PosItems(this.ConnectedUser, ref lTable);
                }
                return mPosItems;
            }
        }

        public RevenueGroups RevenueGroups
        {
            get
            {
                if (mRevenue == null)
                {
                    DLPos.STREVENUEDataTable lTable = DLPos1.STREVENUE;
                    mRevenue = new RevenueGroups(this.ConnectedUser, ref lTable);
                }
                return mRevenue;
            }
        }

        public LayoutGroups LayoutGroups
        {
            get
            {
                if (mLayoutGroups == null)
                {
                    DLPos.STPOSLAYOUTGROUPDataTable lTable = DLPos1.STPOSLAYOUTGROUP;
                    mLayoutGroups = new LayoutGroups(this.ConnectedUser, ref lTable);
                }
                return mLayoutGroups;
            }
        }

        public LayoutGroupItems LayoutGroupItems
        {
            get
            {
                if (mLayoutGroupItems == null)
                {
                    DLPos.STPOSLAYOUTGROUPITEMDataTable lTable = DLPos1.STPOSLAYOUTGROUPITEM;
                    mLayoutGroupItems = new LayoutGroupItems(this.ConnectedUser, ref lTable);
                }
                return mLayoutGroupItems;
            }
        }

        public PosLayouts Layouts 
        {
            get
            {
                if (mLayouts == null)
                {
                    DLPos.STPOSLAYOUTDataTable lTable = DLPos1.STPOSLAYOUT;
                    mLayouts = new PosLayouts(this.ConnectedUser, ref lTable);
                }
                return mLayouts;
            }
        }

        #endregion
    }
}
