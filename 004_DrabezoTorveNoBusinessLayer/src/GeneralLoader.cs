/*
 * Loads the general lookup tables in one round trip: the result sets of the GetGeneral stored
 * procedure are mapped by position into a DLGeneral dataset. Properties then wrap each table in a
 * business collection on first access and cache it. Resource versions from a disk cache are read
 * first, and when the cache reports that the procedure supports it, resources are skipped on the
 * server. Several getters clear their source table after building the wrapper, so the dataset no
 * longer holds those rows. The second constructor wraps a dataset that is already filled, and
 * Dispose releases the dataset.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class GeneralLoader : BusinessObject, IDisposable
    {
        private Reports mReports;
        private ClientDisplays mCheckinPoints;
        private Cities mCities;
        private Clubs mClubs;
        /// <summary>
        /// Holds every loaded table; the loader disposes it in Dispose, including a dataset passed
        /// to the second constructor.
        /// </summary>
        private readonly DLGeneral DLGeneral1;
        private CompanyProfiles mCompanyProfiles;
        private LanguageResources _resources;
        /// <summary>
        /// Passed to LanguageResources; the second constructor never sets it, so there it stays
        /// null.
        /// </summary>
        private Dictionary<string, string> _resourceVersions;
        private Languages mLanguages;
        private Documents mDocuments;
        private PayMethods mPayMethods;
        private Days mDays;
        private Parameters mParameters;
        /// <summary>
        /// Readonly and assigned by neither constructor, so it keeps its default, and CreatedOn
        /// falls through to the databases table.
        /// </summary>
        private readonly DateTime mDatabaseCreatedOn;


        //---------------------------
        public DLGeneral Dataset()
        {
            return DLGeneral1;
        }

        //-------------------------------
        public GeneralLoader(ConnectedUser aConnectedUser)
        {
            try
            {
                ConnectedUser = aConnectedUser;

                var versionInfo = ResourceDiskCache.TryGetVersions(aConnectedUser);
                // TryGetVersions may return null; an empty, case-insensitive dictionary is then
                // used and @skipresources is not sent.
                _resourceVersions = versionInfo?.Versions
                    ?? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    using (SqlCommand lCommand = new SqlCommand("GetGeneral", lConnection))
                    {
                        lCommand.CommandType = CommandType.StoredProcedure;
                        if (versionInfo != null && versionInfo.GetGeneralSupportsSkip)
                            lCommand.Parameters.AddWithValue("@skipresources", 1);

                        using (SqlDataAdapter lAdapter = new SqlDataAdapter(lCommand))
                        {
                            // Result sets arrive named Table, Table1, Table2 and so on, so these
                            // mappings depend on the order in which the procedure returns its
                            // sets; a set returned out of that order lands in the wrong table.
                            lAdapter.TableMappings.Add("Table", "STCLIENTDISPLAY");
                            lAdapter.TableMappings.Add("Table1", "STCOUNTRY");
                            lAdapter.TableMappings.Add("Table2", "STDBPROFILE");
                            lAdapter.TableMappings.Add("Table3", "STCITY");
                            lAdapter.TableMappings.Add("Table4", "STDOCUMENT");
                            lAdapter.TableMappings.Add("Table5", "STGUILANG");
                            lAdapter.TableMappings.Add("Table6", "STGUIRESOURCES");
                            lAdapter.TableMappings.Add("Table7", "STPAY");
                            lAdapter.TableMappings.Add("Table8", "STLAYOUT");
                            lAdapter.TableMappings.Add("Table9", "STPARAMETER");
                            lAdapter.TableMappings.Add("Table10", "STREPORT");
                            lAdapter.TableMappings.Add("Table11", "STREPORTACCESS");
                            lAdapter.TableMappings.Add("Table12", "DATABASES");
                            lAdapter.TableMappings.Add("Table13", "STDAY");
                            lAdapter.TableMappings.Add("Table14", "STCOMPANYPROFILE");

                            DLGeneral1 = new DLGeneral();
                            FillAllowingMissingColumns(lAdapter, DLGeneral1);
                            // The countries result set is loaded and then cleared at once, so
                            // STCOUNTRY stays empty in this loader.
                            DLGeneral1.STCOUNTRY.Clear();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and rethrown, so no loader is returned without its data.
                InsertLoggingError(ex, ".ctor", "");
                throw;
            }
        }
        //---------------------------
        public GeneralLoader(ConnectedUser aConnectedUser, DLGeneral aData)
        {
            ConnectedUser = aConnectedUser;
            // The dataset is kept as passed, not copied, and is disposed with this loader.
            DLGeneral1 = aData;
        }

        //--------------------------
        public void Dispose()
        {
            // Only the dataset is disposed; wrappers built by the getters may still hold
            // references to its tables.
            if (DLGeneral1 != null)
                DLGeneral1.Dispose();
        }

        #region Property Implementations --------------------------

        //--------------------- 
        public ClientDisplays ClientDisplays
        {
            get
            {
                if (mCheckinPoints == null)
                {
                    DLGeneral.STCLIENTDISPLAYDataTable lData = DLGeneral1.STCLIENTDISPLAY;
                    // lData is a local copy of the table reference, so anything the constructor
                    // assigns to it through ref does not change DLGeneral1.STCLIENTDISPLAY.
                    mCheckinPoints = new ClientDisplays(ConnectedUser, ref lData);
                }
                return mCheckinPoints;
            }


        }

        //--------------------- 
        public Cities Cities
        {
            get
            {
                if (mCities == null)
                    mCities = new Cities(ConnectedUser, DLGeneral1.STCITY);
                // The table is cleared right after wrapping and again on every later access, so
                // nothing can read cities from DLGeneral1 afterwards; later calls return the
                // cached Cities and clear an already empty table.
                DLGeneral1.STCITY.Clear();
                return mCities;
            }
        }

        //-------------------------
        public Clubs Clubs
        {
            get
            {
                if (mClubs == null)
                {
                    DLGeneral.STDBPROFILEDataTable lData = DLGeneral1.STDBPROFILE;
                    mClubs = new Clubs(ConnectedUser, ref lData);
                }
                return mClubs;
            }
        }

        //-------------------------
        public CompanyProfiles CompanyProfiles
        {
            get
            {
                if (mCompanyProfiles == null)
                {
                    DLGeneral.STCOMPANYPROFILEDataTable lData = DLGeneral1.STCOMPANYPROFILE;
                    mCompanyProfiles = new CompanyProfiles(ConnectedUser, ref lData);
                }
                return mCompanyProfiles;
            }
        }

        //--------------------- 
        public LanguageResources LanguageResources
        {
            get
            {
                if (_resources == null)
                    _resources = new LanguageResources(ConnectedUser, DLGeneral1.STGUIRESOURCES, _resourceVersions);
                // Like Cities, the resource rows are cleared on every access once the wrapper
                // exists.
                DLGeneral1.STGUIRESOURCES.Clear();
                return _resources;
            }
        }


        //---------------------------
        public Languages Languages
        {
            get
            {
                if (mLanguages == null)
                    mLanguages = new Languages(ConnectedUser, DLGeneral1.STGUILANG);
                DLGeneral1.STGUILANG.Clear();
                return mLanguages;
            }
        }

        //---------------------
        public Documents Documents
        {
            get
            {
                if (mDocuments == null)
                    mDocuments = new Documents(ConnectedUser, DLGeneral1.STDOCUMENT);
                return mDocuments;
            }
        }
        //------------------------
        public DLGeneral.STLAYOUTDataTable GridLayouts
        {
            // Returns the live layout table directly, with no wrapper and no caching.
            get { return DLGeneral1.STLAYOUT; }
        }

        //---------------------- 
        public Days Days
        {
            get
            {
                if (mDays == null)
                    mDays = new Days(ConnectedUser, DLGeneral1.STDAY);
                DLGeneral1.STDAY.Clear();
                return mDays;
            }

        }
        //---------------------
        public PayMethods PayMethods
        {
            get
            {
                if (mPayMethods == null)
                {
                    DLGeneral.STPAYDataTable lData = DLGeneral1.STPAY;
                    mPayMethods = new PayMethods(ConnectedUser, ref lData);
                }
                return mPayMethods;
            }
        }
        public Parameters Parameters
        {
            get
            {
                if (mParameters == null)
                {
                    DLGeneral.STPARAMETERDataTable lData = DLGeneral1.STPARAMETER;
                    mParameters = new Parameters(ConnectedUser, ref lData);
                }
                return mParameters;
            }
        }

        //---------------------
        public Reports Reports
        {
            get
            {
                if (mReports == null)
                {
                    DLGeneral.STREPORTDataTable lReports = DLGeneral1.STREPORT;
                    DLGeneral.STREPORTACCESSDataTable lReportAccess = DLGeneral1.STREPORTACCESS;
                    // Reports needs both the report table and the report access table.
                    mReports = new Reports(ConnectedUser, ref lReports, ref lReportAccess);
                }
                return mReports;
            }

        }

        //--------------------
        public DateTime CreatedOn
        {
            get
            {
                // Because mDatabaseCreatedOn keeps its default, this returns create_date from the
                // first databases row, or DateTime.MinValue when that table is empty.
                if ((mDatabaseCreatedOn == default(DateTime)) && (DLGeneral1.databases.Rows.Count > 0))
                    return DLGeneral1.databases[0].create_date;
                return mDatabaseCreatedOn;
            }
        }
        #endregion

    }
}
