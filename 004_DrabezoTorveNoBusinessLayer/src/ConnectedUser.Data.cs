using System;
using Drabezo.TorveNo.BusinessLayer.BlobStorage;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.BusinessLayer.Integrations.Ponto;
using Drabezo.TorveNo.BusinessLayer.Integrations.WhatsApp;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The lists and factories of the session. Each list is loaded on first use and kept; setting
    /// it to null drops it, so the next reader loads it again from the database.
    /// </summary>
    public partial class ConnectedUser
    {
        #region Tables, helpers
        private TableAdapters mTableAdapters;
        public TableAdapters TableAdapters => mTableAdapters ?? (mTableAdapters = new TableAdapters(this));

        public DataLayerFunctions DataLayer => new DataLayerFunctions(this);

        private Parameters mParameters;
        public Parameters Parameters { get => mParameters ?? (mParameters = new Parameters(this)); set => mParameters = value; }

        private LanguageResources mLanguageResources;
        public LanguageResources LanguageResources { get => mLanguageResources ?? (mLanguageResources = new LanguageResources(this, CultureId)); set => mLanguageResources = value; }

        private Translations mTranslations;
        public Translations Translations { get => mTranslations ?? (mTranslations = new Translations(this)); set => mTranslations = value; }

        /// <summary>
        /// Drops every list of the session and loads the clubs again; with an owner the session
        /// works for that club.
        /// </summary>
        public void InitGeneralDatatables(int aOwnerId = -1)
        {
            mParameters = null; mLanguageResources = null; mTranslations = null; mClubs = null; mCurrentClub = null;
            mEmployees = null; mPayMethods = null; mSubscriptions = null; mCalendarGroups = null; mActivities = null;
            mPosItems = null; mRooms = null; mEmailTemplates = null; mRevenueGroups = null; mClientDisplays = null;
            PayClubs = null; CalendarGroupEmps = null; CalendarAuthorisations = null; SubscriptionClubs = null;
            InvoiceRelationClubs = null; PosLayoutGroupItems = null; PosItemSubItems = null; PosItemInfos = null;
            CalendarGroupSets = null; CalendarGroupRooms = null;
            if (aOwnerId > 0)
            {
                mCurrentClub = Clubs.FindByClubId(aOwnerId);
            }
        }
        #endregion

        #region Lists
        private Clubs mClubs;
        public Clubs Clubs { get => mClubs ?? (mClubs = new Clubs(this)); set => mClubs = value; }

        private Employees mEmployees;
        public Employees Employees { get => mEmployees ?? (mEmployees = new Employees(this)); set => mEmployees = value; }

        private PayMethods mPayMethods;
        public PayMethods PayMethods { get => mPayMethods ?? (mPayMethods = new PayMethods(this)); set => mPayMethods = value; }

        private Subscriptions mSubscriptions;
        public Subscriptions Subscriptions { get => mSubscriptions ?? (mSubscriptions = new Subscriptions(this)); set => mSubscriptions = value; }

        private CalendarGroups mCalendarGroups;
        public CalendarGroups CalendarGroups { get => mCalendarGroups ?? (mCalendarGroups = new CalendarGroups(this)); set => mCalendarGroups = value; }

        private Activities mActivities;
        public Activities Activities { get => mActivities ?? (mActivities = new Activities(this)); set => mActivities = value; }

        private MultiActivities mMultiActivities;
        public MultiActivities MultiActivities { get => mMultiActivities ?? (mMultiActivities = new MultiActivities(this)); set => mMultiActivities = value; }

        private ActivityGroups mActivityGroups;
        public ActivityGroups ActivityGroups { get => mActivityGroups ?? (mActivityGroups = new ActivityGroups(this)); set => mActivityGroups = value; }

        private PosItems mPosItems;
        public PosItems PosItems { get => mPosItems ?? (mPosItems = new PosItems(this)); set => mPosItems = value; }

        private PosItemStatuses mPosItemStatuses;
        public PosItemStatuses PosItemStatuses { get => mPosItemStatuses ?? (mPosItemStatuses = new PosItemStatuses(this)); set => mPosItemStatuses = value; }

        private PosGroups mPosGroups;
        public PosGroups PosGroups { get => mPosGroups ?? (mPosGroups = new PosGroups(this)); set => mPosGroups = value; }

        private PosPoints mPosPoints;
        public PosPoints PosPoints { get => mPosPoints ?? (mPosPoints = new PosPoints(this)); set => mPosPoints = value; }

        private PosTables mPosTables;
        public PosTables PosTables { get => mPosTables ?? (mPosTables = new PosTables(this)); set => mPosTables = value; }

        private PosLayouts mPosLayouts;
        public PosLayouts PosLayouts { get => mPosLayouts ?? (mPosLayouts = new PosLayouts(this)); set => mPosLayouts = value; }

        /// <summary>
        /// A new adapter on the tabs of the POS layouts; the caller disposes it.
        /// </summary>
        private LayoutGroups mPosLayoutGroups;
        public LayoutGroups PosLayoutGroups
        {
            get { return mPosLayoutGroups ?? (mPosLayoutGroups = new LayoutGroups(this)); }
            set { mPosLayoutGroups = value; }
        }

        private Rooms mRooms;
        public Rooms Rooms { get => mRooms ?? (mRooms = new Rooms(this)); set => mRooms = value; }

        private RevenueGroups mRevenueGroups;
        public RevenueGroups RevenueGroups { get => mRevenueGroups ?? (mRevenueGroups = new RevenueGroups(this)); set => mRevenueGroups = value; }

        private ClientDisplays mClientDisplays;
        public ClientDisplays ClientDisplays { get => mClientDisplays ?? (mClientDisplays = new ClientDisplays(this)); set => mClientDisplays = value; }

        private Apps mApps;
        public Apps Apps { get => mApps ?? (mApps = new Apps(this)); set => mApps = value; }

        private WebViews mWebViews;
        public WebViews WebViews { get => mWebViews ?? (mWebViews = new WebViews(this)); set => mWebViews = value; }

        private Schemes mSchemes;
        public Schemes Schemes { get => mSchemes ?? (mSchemes = new Schemes(this)); set => mSchemes = value; }

        private SchemeGroups mSchemeGroups;
        public SchemeGroups SchemeGroups { get => mSchemeGroups ?? (mSchemeGroups = new SchemeGroups(this)); set => mSchemeGroups = value; }

        private ExerciseGroups mExerciseGroups;
        public ExerciseGroups ExerciseGroups { get => mExerciseGroups ?? (mExerciseGroups = new ExerciseGroups(this)); set => mExerciseGroups = value; }

        private ExerciseCache mExerciseCache;
        public ExerciseCache ExerciseCache { get => mExerciseCache ?? (mExerciseCache = new ExerciseCache(this)); set => mExerciseCache = value; }

        private Materials mMaterials;
        public Materials Materials { get => mMaterials ?? (mMaterials = new Materials(this)); set => mMaterials = value; }

        private SubscriptionAccesses mSubscriptionAccesses;
        public SubscriptionAccesses SubscriptionAccesses { get => mSubscriptionAccesses ?? (mSubscriptionAccesses = new SubscriptionAccesses(this)); set => mSubscriptionAccesses = value; }

        private SubscriptionAccessDetails mSubscriptionAccessesDetails;
        public SubscriptionAccessDetails SubscriptionAccessesDetails { get => mSubscriptionAccessesDetails ?? (mSubscriptionAccessesDetails = new SubscriptionAccessDetails(this)); set => mSubscriptionAccessesDetails = value; }

        private SubscriptionGroups mSubscriptionGroups;
        public SubscriptionGroups SubscriptionGroups { get => mSubscriptionGroups ?? (mSubscriptionGroups = new SubscriptionGroups(this)); set => mSubscriptionGroups = value; }

        private Days mDays;
        public Days Days { get => mDays ?? (mDays = new Days(this)); set => mDays = value; }

        private Actions mActions;
        public Actions Actions { get => mActions ?? (mActions = new Actions(this)); set => mActions = value; }

        private Options mOptions;
        public Options Options { get => mOptions ?? (mOptions = new Options(this)); set => mOptions = value; }

        private LayoutColumns mLayoutColumns;
        public LayoutColumns LayoutColumns { get => mLayoutColumns ?? (mLayoutColumns = new LayoutColumns(this)); set => mLayoutColumns = value; }

        private Htmls mHtmls;
        public Htmls Htmls { get => mHtmls ?? (mHtmls = new Htmls(this)); set => mHtmls = value; }

        private CompanyProfiles mCompanyProfiles;
        public CompanyProfiles CompanyProfiles { get => mCompanyProfiles ?? (mCompanyProfiles = new CompanyProfiles(this)); set => mCompanyProfiles = value; }

        private Statusses mStatusses;
        public Statusses Statusses { get => mStatusses ?? (mStatusses = new Statusses(this)); set => mStatusses = value; }

        private PopupValues mPopupValues;
        public PopupValues PopupValues { get => mPopupValues ?? (mPopupValues = new PopupValues(this)); set => mPopupValues = value; }

        private Jobs mJobs;
        public Jobs Jobs { get => mJobs ?? (mJobs = new Jobs(this)); set => mJobs = value; }

        private PayJobs mPayJobs;
        public PayJobs PayJobs { get => mPayJobs ?? (mPayJobs = new PayJobs(this)); set => mPayJobs = value; }

        private PresenceAnalysis mPresenceAnalysis;
        public PresenceAnalysis PresenceAnalysis { get => mPresenceAnalysis ?? (mPresenceAnalysis = new PresenceAnalysis(this)); set => mPresenceAnalysis = value; }

        private Languages mLanguages;
        public Languages Languages { get => mLanguages ?? (mLanguages = new Languages(this)); set => mLanguages = value; }

        private AccessGroups mAccessGroups;
        public AccessGroups AccessGroups { get => mAccessGroups ?? (mAccessGroups = new AccessGroups(this)); set => mAccessGroups = value; }

        private Reports mReports;
        public Reports Reports { get => mReports ?? (mReports = new Reports(this)); set => mReports = value; }

        private CancelTypes mCancelTypes;
        public CancelTypes CancelTypes { get => mCancelTypes ?? (mCancelTypes = new CancelTypes(this)); set => mCancelTypes = value; }

        private SuspendTypes mSuspendTypes;
        public SuspendTypes SuspendTypes { get => mSuspendTypes ?? (mSuspendTypes = new SuspendTypes(this)); set => mSuspendTypes = value; }

        private TestTypes mTestTypes;
        public TestTypes TestTypes { get => mTestTypes ?? (mTestTypes = new TestTypes(this)); set => mTestTypes = value; }

        private ApiKeys mApiKeys;
        public ApiKeys ApiKeys { get => mApiKeys ?? (mApiKeys = new ApiKeys(this)); set => mApiKeys = value; }

        private InfoFields mInfoFields;
        /// <summary>The values of one free member field, taken from the club's list of all field values (loaded once).</summary>
        public InfoFields InfoFields(int aInfoFieldId) => new InfoFields(this, aInfoFieldId, (DLMember.STINFOFIELDSDataTable)(mInfoFields ?? (mInfoFields = new InfoFields(this))).GetData());

        private LockerTerminals mLockerTerminals;
        public LockerTerminals LockerTerminals { get => mLockerTerminals ?? (mLockerTerminals = new LockerTerminals(this)); set => mLockerTerminals = value; }

        private PriceSubsidies mPriceSubsidies;
        public PriceSubsidies PriceSubsidies { get => mPriceSubsidies ?? (mPriceSubsidies = new PriceSubsidies(this)); set => mPriceSubsidies = value; }

        private InvoiceRelations mInvoiceRelations;
        public InvoiceRelations InvoiceRelations { get => mInvoiceRelations ?? (mInvoiceRelations = new InvoiceRelations(this)); set => mInvoiceRelations = value; }

        private InvoiceStatusses mInvoiceStatusses;
        public InvoiceStatusses InvoiceStatusses { get => mInvoiceStatusses ?? (mInvoiceStatusses = new InvoiceStatusses(this)); set => mInvoiceStatusses = value; }

        private SalesOrderStatuses mSalesOrderStatusses;
        public SalesOrderStatuses SalesOrderStatusses { get => mSalesOrderStatusses ?? (mSalesOrderStatusses = new SalesOrderStatuses(this)); set => mSalesOrderStatusses = value; }

        private SalesOrderOrigins mSalesOrderOrigins;
        public SalesOrderOrigins SalesOrderOrigins { get => mSalesOrderOrigins ?? (mSalesOrderOrigins = new SalesOrderOrigins(this)); set => mSalesOrderOrigins = value; }

        private Balances mBalance;
        public Balances Balance { get => mBalance ?? (mBalance = new Balances(this)); set => mBalance = value; }

        private Muscles mMuscles;
        public Muscles Muscles { get => mMuscles ?? (mMuscles = new Muscles(this)); set => mMuscles = value; }

        private System.Collections.Generic.List<WebWidget> mWebWidgets;
        public System.Collections.Generic.List<WebWidget> WebWidgets { get => mWebWidgets ?? (mWebWidgets = WebWidget.LoadAll(this)); set => mWebWidgets = value; }

        /// <summary>
        /// Size and limits of the club database.
        /// </summary>
        public DatabaseFactory Database => new DatabaseFactory(this);

        private Templates mEmailTemplates;
        public Templates EmailTemplates { get => mEmailTemplates ?? (mEmailTemplates = new Templates(this)); set => mEmailTemplates = value; }

        private Sales.ConfigItems mSaleConfigItems;
        public Sales.ConfigItems SaleConfigItems { get => mSaleConfigItems ?? (mSaleConfigItems = new Sales.ConfigItems(this)); set => mSaleConfigItems = value; }

        private Sales.SubConfigItems mSaleSubConfigItems;
        public Sales.SubConfigItems SaleSubConfigItems { get => mSaleSubConfigItems ?? (mSaleSubConfigItems = new Sales.SubConfigItems(this)); set => mSaleSubConfigItems = value; }

        private Sales.Calendars mSalesCalendars;
        public Sales.Calendars SalesCalendars { get => mSalesCalendars ?? (mSalesCalendars = new Sales.Calendars(this)); set => mSalesCalendars = value; }

        private Sales.Steps mSteps;
        /// <summary>
        /// The steps of the sales funnel.
        /// </summary>
        public Sales.Steps Steps { get => mSteps ?? (mSteps = new Sales.Steps(this, Sales.StepType.Sale)); set => mSteps = value; }
        #endregion

        #region Shared rows
        private DLGeneral.STPAYOWNERDataTable mPayClubs;
        /// <summary>
        /// Which pay methods each club uses.
        /// </summary>
        public DLGeneral.STPAYOWNERDataTable PayClubs
        {
            get { if (mPayClubs == null) { using (var lAdapter = TableAdapters.PayOwnerTableAdapter) { mPayClubs = lAdapter.GetData(); } } return mPayClubs; }
            set { mPayClubs = value; }
        }

        private DLMember.STSUBOWNERDataTable mSubscriptionClubs;
        public DLMember.STSUBOWNERDataTable SubscriptionClubs
        {
            get { if (mSubscriptionClubs == null) { using (var lAdapter = TableAdapters.SubOwnerTableAdapter) { mSubscriptionClubs = lAdapter.GetData(); } } return mSubscriptionClubs; }
            set { mSubscriptionClubs = value; }
        }

        private DLPos.STINVOICERELATIONOWNERDataTable mInvoiceRelationClubs;
        public DLPos.STINVOICERELATIONOWNERDataTable InvoiceRelationClubs
        {
            get { if (mInvoiceRelationClubs == null) { using (var lAdapter = TableAdapters.InvoiceRelationOwnerTableAdapter) { mInvoiceRelationClubs = lAdapter.GetData(); } } return mInvoiceRelationClubs; }
            set { mInvoiceRelationClubs = value; }
        }

        private DLPlanner.STCALENDARGROUPEMPLOYEEDataTable mCalendarGroupEmps;
        public DLPlanner.STCALENDARGROUPEMPLOYEEDataTable CalendarGroupEmps
        {
            get { if (mCalendarGroupEmps == null) { using (var lAdapter = TableAdapters.CalendarGroupEmployeeTableAdapter) { mCalendarGroupEmps = lAdapter.GetData(); } } return mCalendarGroupEmps; }
            set { mCalendarGroupEmps = value; }
        }

        private DLPlanner.STCALENDARGROUPAUTHORISATIONDataTable mCalendarAuthorisations;
        public DLPlanner.STCALENDARGROUPAUTHORISATIONDataTable CalendarAuthorisations
        {
            get { if (mCalendarAuthorisations == null) { using (var lAdapter = TableAdapters.CalendarGroupAuthorisationTableAdapter) { mCalendarAuthorisations = lAdapter.GetData(); } } return mCalendarAuthorisations; }
            set { mCalendarAuthorisations = value; }
        }

        private DLPlanner.STCALENDARGROUPSETDataTable mCalendarGroupSets;
        public DLPlanner.STCALENDARGROUPSETDataTable CalendarGroupSets
        {
            get { if (mCalendarGroupSets == null) { using (var lAdapter = TableAdapters.CalendarGroupSetTableAdapter) { mCalendarGroupSets = lAdapter.GetData(); } } return mCalendarGroupSets; }
            set { mCalendarGroupSets = value; }
        }

        private DLPlanner.STCALENDARGROUPROOMDataTable mCalendarGroupRooms;
        public DLPlanner.STCALENDARGROUPROOMDataTable CalendarGroupRooms
        {
            get { if (mCalendarGroupRooms == null) { using (var lAdapter = TableAdapters.CalendarGroupRoomTableAdapter) { mCalendarGroupRooms = lAdapter.GetData(); } } return mCalendarGroupRooms; }
            set { mCalendarGroupRooms = value; }
        }

        private LayoutGroupItems mPosLayoutGroupItems;
        public LayoutGroupItems PosLayoutGroupItems
        {
            get { return mPosLayoutGroupItems ?? (mPosLayoutGroupItems = new LayoutGroupItems(this)); }
            set { mPosLayoutGroupItems = value; }
        }

        private DLPos.STPOSITEMSUBITEMDataTable mPosItemSubItems;
        public DLPos.STPOSITEMSUBITEMDataTable PosItemSubItems
        {
            get { if (mPosItemSubItems == null) { using (var lAdapter = TableAdapters.PosItemSubItemTableAdapter) { mPosItemSubItems = lAdapter.GetData(); } } return mPosItemSubItems; }
            set { mPosItemSubItems = value; }
        }

        private DLPos.STPOSITEMINFODataTable mPosItemInfos;
        public DLPos.STPOSITEMINFODataTable PosItemInfos
        {
            get { if (mPosItemInfos == null) { using (var lAdapter = TableAdapters.PosItemInfoTableAdapter) { mPosItemInfos = lAdapter.GetData(); } } return mPosItemInfos; }
            set { mPosItemInfos = value; }
        }

        /// <summary>
        /// The quick-pick lists of the front desk, filled by CheckInDesk.
        /// </summary>
        public DLGeneral.STMEMBERQUICKPICKDataTable mMemberQuickPick;
        public DLGeneral.STMEMBERQUICKPICKDataTable mMemberQuickPickCheckIn;

        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, DLGeneral.STTRENDSDataTable> mTrendsCache =
            new System.Collections.Concurrent.ConcurrentDictionary<string, DLGeneral.STTRENDSDataTable>();

        public DLGeneral.STTRENDSDataTable GetCachedTrends(string aKey)
        {
            DLGeneral.STTRENDSDataTable lValue;
            return mTrendsCache.TryGetValue(UniqueDatabaseKey + "|" + aKey, out lValue) ? lValue : null;
        }

        public void SetCachedTrends(string aKey, DLGeneral.STTRENDSDataTable aValue)
        {
            mTrendsCache[UniqueDatabaseKey + "|" + aKey] = aValue;
        }
        #endregion

        #region Factories
        public BillFactory BillFactory => new BillFactory(this);
        public EmailFileFactory EmailFileFactory => new EmailFileFactory(this);
        public WhatsAppFactory WhatsAppFactory => new WhatsAppFactory(this);
        public PontoFactory PontoFactory => new PontoFactory(this);
        public NotificationFactory NotificationFactory => new NotificationFactory(this);
        public ReservationWizardFactory ReservationWizardFactory => new ReservationWizardFactory(this);
        public ReplacementFactory ReplacementFactory => new ReplacementFactory(this);
        public InvoiceFactory InvoiceFactory => new InvoiceFactory(this);
        public TaskOverviewFactory TaskOverviewFactory => new TaskOverviewFactory(this);
        public OrderFactory OrderFactory => new OrderFactory(this);
        public CouponFactory CouponFactory => new CouponFactory(this);
        public TokenFactory TokenFactory => new TokenFactory(this);
        public SubscriptionFactory SubscriptionFactory => new SubscriptionFactory(this);
        public OutboxFactory OutboxFactory => new OutboxFactory(this);
        public InboxFactory InboxFactory => new InboxFactory(this);
        public FeedFactory FeedFactory => new FeedFactory(this);
        public GlobalSearchFactory GlobalSearchFactory => new GlobalSearchFactory(this);
        public LoginFactory LoginFactory => new LoginFactory(this);
        public QrCodeFactory QrCodeFactory => new QrCodeFactory(this);
        public RosterPatternFactory RosterPatternFactory => new RosterPatternFactory(this);
        public StaffScheduleFactory StaffScheduleFactory => new StaffScheduleFactory(this);
        public UpgradeFactory UpgradeFactory => new UpgradeFactory(this);
        public EmployeeFactory EmployeeFactory => new EmployeeFactory(this);
        public VoucherFactory VoucherFactory => new VoucherFactory(this);
        public MemberPaymentFactory PaymentFactory => new MemberPaymentFactory(this);
        public Sales.SaleFactory SaleSaleFactory => new Sales.SaleFactory(this);
        public Sales.CalendarFactory SalesCalendarFactory => new Sales.CalendarFactory(this);
        public MemberFactory MemberFactory => new MemberFactory(this);
        public LeadBotFactory LeadBotFactory => new LeadBotFactory(this);
        #endregion

        #region Services
        /// <summary>
        /// The token with that number when it exists, else null.
        /// </summary>
        public Token CheckToken(string aToken)
        {
            Guid lGuid;
            if (!Guid.TryParse(aToken, out lGuid)) return null;
            try
            {
                return new Token(this, lGuid);
            }
            catch (BLException)
            {
                return null;
            }
        }

        /// <summary>
        /// The cost added to an online payment of a club.
        /// </summary>
        public decimal TransactionCost(int aOwnerId)
        {
            decimal lCost;
            return decimal.TryParse(GetParameterValue("webshop_transaction_cost", aOwnerId), System.Globalization.NumberStyles.Number,
                System.Globalization.CultureInfo.InvariantCulture, out lCost) ? lCost : decimal.Zero;
        }

        /// <summary>
        /// The article that books the transaction cost, or null when none is set.
        /// </summary>
        public PosItem TransactionCostItem(int aOwnerId)
        {
            int lItemId;
            if (!int.TryParse(GetParameterValue("webshop_transaction_cost_item_id", aOwnerId), out lItemId) || lItemId <= 0) return null;
            try
            {
                return new PosItem(this, lItemId);
            }
            catch (BLException)
            {
                return null;
            }
        }

        /// <summary>
        /// The club's public file store.
        /// </summary>
        public BlobStorageService GetBlobStorageService(int aOwnerId = 0)
        {
            return new BlobStorageService(GetParameterValue("azure_storage_connection"), AzureContainerName(aOwnerId));
        }

        /// <summary>
        /// A private container of the club's file store.
        /// </summary>
        public BlobStorageService GetPrivateBlobStorageService(string aContainer)
        {
            return new BlobStorageService(GetParameterValue("azure_storage_connection"), (AzureContainerName() + "-" + aContainer).ToLowerInvariant());
        }

        /// <summary>
        /// Options that keep the Azure calls on HTTP/1.1.
        /// </summary>
        public static Azure.Identity.ClientSecretCredentialOptions Http11AzureOptions()
        {
            var lHandler = new System.Net.Http.HttpClientHandler();
            return new Azure.Identity.ClientSecretCredentialOptions
            {
                Transport = new Azure.Core.Pipeline.HttpClientTransport(new System.Net.Http.HttpClient(lHandler))
            };
        }

        public Microsoft.Graph.GraphServiceClient CreateGraphClient(Azure.Core.TokenCredential aCredential)
        {
            return new Microsoft.Graph.GraphServiceClient(aCredential, new[] { "https://graph.microsoft.com/.default" });
        }

        /// <summary>
        /// The mail client of the product's own tenant, or null when its secret is not given.
        /// </summary>
        public Microsoft.Graph.GraphServiceClient GraphServiceClientTorveNo
        {
            get
            {
                if (!ServerSecrets.Has(ServerSecret.GraphAppSecret)) return null;
                string lTenant = GetParameterValue("graph_tenant_id");
                string lClient = GetParameterValue("graph_client_id");
                if (lTenant.Length == 0 || lClient.Length == 0) return null;
                return CreateGraphClient(new Azure.Identity.ClientSecretCredential(lTenant, lClient, ServerSecrets.Get(ServerSecret.GraphAppSecret), Http11AzureOptions()));
            }
        }
        #endregion
    }
}
