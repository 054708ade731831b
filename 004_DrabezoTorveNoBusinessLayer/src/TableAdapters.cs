/*
 * Builds data-access table adapters, each bound to the connection string held by the ConnectedUser
 * passed to the constructor. The using directives bring the generated adapter namespaces into
 * scope so most properties can name their adapter type without a prefix. Callers either read one
 * of the typed properties or call Create<T> for any suitable type. Both paths construct a brand
 * new adapter on every call and pass it ConnectedUser.ConnectionString. The readonly ConnectedUser
 * reference is the only state the class keeps, so the only required order is to construct the
 * class before reading any property.
 */
using Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Drabezo.TorveNo.DataLayer.DLLockerTableAdapters;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;
using System;

namespace Drabezo.TorveNo.BusinessLayer {

    /// <summary>
    /// Acts as a factory rather than a container: it stores no adapter, so one instance can serve a
    /// whole request or form while holding nothing but the ConnectedUser reference, and every
    /// adapter it returns belongs to the caller.
    /// </summary>
    public class TableAdapters {
        /// <summary>
        /// Set once in the constructor and never replaced, so every adapter this instance creates
        /// uses the same ConnectedUser object; only the ConnectionString value read from it can
        /// differ between calls, and only if that object lets it change.
        /// </summary>
        private readonly ConnectedUser ConnectedUser;

        /// <summary>
        /// Stores the reference without a null check, so passing null does not fail here; instead,
        /// the first property read or Create&lt;T&gt; call throws NullReferenceException when it
        /// dereferences ConnectedUser.ConnectionString.
        /// </summary>
        public TableAdapters(ConnectedUser aConnectedUser) {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Generic route for adapter types without a dedicated property. The IDisposable constraint
        /// is checked only at compile time and does not guarantee that T has a constructor taking
        /// the connection string, so a mismatch surfaces only at run time.
        /// </summary>
        public T Create<T>() where T : IDisposable {
            // Activator.CreateInstance picks a public constructor that accepts the single argument
            // in the array. For example, for a T meeting the constraint such as
            // STMEMBERTableAdapter, Create<STMEMBERTableAdapter>() acts as if new
            // STMEMBERTableAdapter(ConnectedUser.ConnectionString) were written, just like the
            // MemberTableAdapter property. If no constructor matches, MissingMethodException is
            // thrown; if the constructor itself throws, the exception arrives wrapped in
            // TargetInvocationException. The cast to T cannot fail, because the instance is
            // created from typeof(T).
            return (T)Activator.CreateInstance(typeof(T), new object[] { ConnectedUser.ConnectionString });
        }

        #region general

        /// <summary>
        /// Every property from here on follows this pattern: the getter runs new on each read and
        /// hands over a fresh adapter. For example, var a = TransTableAdapter; var b =
        /// TransTableAdapter; leaves ReferenceEquals(a, b) false, though both are built from the
        /// same connection string. Keep the returned adapter in a local when several calls must go
        /// through one object.
        /// </summary>
        public STTRANSTableAdapter TransTableAdapter { get { return new STTRANSTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// The getter reads ConnectedUser.ConnectionString at call time rather than in the
        /// constructor, so each read passes whatever value that property holds at that moment.
        /// </summary>
        public STLOCKERTableAdapter LockerTableAdapter { get { return new STLOCKERTableAdapter(ConnectedUser.ConnectionString); } }
        public STTERMINALTableAdapter TerminalTableAdapter { get { return new STTERMINALTableAdapter(ConnectedUser.ConnectionString); } }
        public STCLUBACCESSTableAdapter ClubAccessTableAdapter { get { return new STCLUBACCESSTableAdapter(ConnectedUser.ConnectionString); } }
        public STCLUBACCESSGATETableAdapter ClubAccessGateTableAdapter { get { return new STCLUBACCESSGATETableAdapter(ConnectedUser.ConnectionString); } }
        public STSUBACCESSTableAdapter SubAccessTableAdapter { get { return new STSUBACCESSTableAdapter(ConnectedUser.ConnectionString); } }
        public STSUBACCESSDETAILTableAdapter SubAccessDetailTableAdapter { get { return new STSUBACCESSDETAILTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Naming pattern used throughout: the adapter type keeps its upper-case ST-prefixed name
        /// while the property usually gets a readable alias, so search by the type name when
        /// tracing which property reaches which adapter.
        /// </summary>
        public STDAYTableAdapter DayTableAdapter { get { return new STDAYTableAdapter(ConnectedUser.ConnectionString); } }
        public STCOUPONTableAdapter CouponTableAdapter { get { return new STCOUPONTableAdapter(ConnectedUser.ConnectionString); } }
        public STVOUCHERTableAdapter VoucherTableAdapter { get { return new STVOUCHERTableAdapter(ConnectedUser.ConnectionString); } }
        public STDBPROFILETableAdapter DBProfileTableAdapter { get { return new STDBPROFILETableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Login, token, API key and client settings adapters sit in the same general region as
        /// reporting ones; the region labels only aid reading and impose no separation, since every
        /// getter uses the same connection string.
        /// </summary>
        public STLOGINTableAdapter LoginTableAdapter { get { return new STLOGINTableAdapter(ConnectedUser.ConnectionString); } }
        public STTOKENTableAdapter TokenTableAdapter { get { return new STTOKENTableAdapter(ConnectedUser.ConnectionString); } }
        public STCLIENTSETTINGSTableAdapter ClientSettingsTableAdapter { get { return new STCLIENTSETTINGSTableAdapter(ConnectedUser.ConnectionString); } }
        public STAPPTableAdapter AppTableAdapter { get { return new STAPPTableAdapter(ConnectedUser.ConnectionString); } }
        public STSUBGROUPTableAdapter SubGroupTableAdapter { get { return new STSUBGROUPTableAdapter(ConnectedUser.ConnectionString); } }
        public STPOSLAYOUTTableAdapter PosLayoutTableAdapter { get { return new STPOSLAYOUTTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// The DLPosTableAdapters prefix pins this property to the Pos namespace's money adapter.
        /// The general region therefore already mixes Pos and Member types, so a region says
        /// nothing about which namespace declares a type.
        /// </summary>
        public DLPosTableAdapters.STMONEYTableAdapter PosMoneyTableAdapter { get { return new DLPosTableAdapters.STMONEYTableAdapter(ConnectedUser.ConnectionString); } }
        public STPOSLAYOUTGROUPITEMTableAdapter PosLayoutItemTableAdapter { get { return new STPOSLAYOUTGROUPITEMTableAdapter(ConnectedUser.ConnectionString); } }
        public STPOSLAYOUTGROUPTableAdapter PosLayoutGroupTableAdapter { get { return new STPOSLAYOUTGROUPTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// The property name keeps the type's upper-case stem instead of a readable alias; callers
        /// must use it exactly as spelled.
        /// </summary>
        public STMEMBERQUICKPICKTableAdapter MEMBERQUICKPICKTableAdapter { get { return new STMEMBERQUICKPICKTableAdapter(ConnectedUser.ConnectionString); } }
        public STLAYOUTTableAdapter LayoutTableAdapter { get { return new STLAYOUTTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Qualified with DLMemberTableAdapters so the suspend-type adapter is taken from the
        /// Member namespace; keep the prefix if this line moves to another region.
        /// </summary>
        public DLMemberTableAdapters.STSUSPENDTYPETableAdapter SuspendTypeTableAdapter { get { return new DLMemberTableAdapters.STSUSPENDTYPETableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERHISTORYSEARCHTableAdapter MemberHistorySearchTableAdapter { get { return new STMEMBERHISTORYSEARCHTableAdapter(ConnectedUser.ConnectionString); } }
        public STINFOFIELDSTableAdapter INFOFIELDSTableAdapter { get { return new STINFOFIELDSTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Returns the same type, STGROUPTableAdapter, as GroupTableAdapter in the fitness region;
        /// the two properties are interchangeable, and each read still creates a separate instance.
        /// </summary>
        public STGROUPTableAdapter FitnessGROUPTableAdapter { get { return new STGROUPTableAdapter(ConnectedUser.ConnectionString); } }
        public STREVENUEREPORTTableAdapter REVENUEREPORTTableAdapter { get { return new STREVENUEREPORTTableAdapter(ConnectedUser.ConnectionString); } }
        public STTRANSACTIONTableAdapter TRANSACTIONTableAdapter { get { return new STTRANSACTIONTableAdapter(ConnectedUser.ConnectionString); } }
        public STTRENDSTableAdapter TrendsTableAdapter { get { return new STTRENDSTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// This property and TrendSubTableAdapter below have twins, TRENDREVENUEAdapter and
        /// TRENDSUBAdapter, at the end of the fitness region, and the twins return the same types.
        /// </summary>
        public STTRENDREVENUETableAdapter TrendRevenueTableAdapter { get { return new STTRENDREVENUETableAdapter(ConnectedUser.ConnectionString); } }
        public STTRENDSUBTableAdapter TrendSubTableAdapter { get { return new STTRENDSUBTableAdapter(ConnectedUser.ConnectionString); } }
        public STCODABOXTableAdapter CODABOXTableAdapter { get { return new STCODABOXTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// JobTableAdapter, PayJobTableAdapter and JobLogTableAdapter are three distinct types;
        /// each getter builds only its own adapter, and nothing in this class links one to another.
        /// </summary>
        public STJOBTableAdapter JobTableAdapter { get { return new STJOBTableAdapter(ConnectedUser.ConnectionString); } }
        public STPAYJOBTableAdapter PayJobTableAdapter { get { return new STPAYJOBTableAdapter(ConnectedUser.ConnectionString); } }
        public STJOBLOGTableAdapter JobLogTableAdapter { get { return new STJOBLOGTableAdapter(ConnectedUser.ConnectionString); } }
        public STIMAGETableAdapter ImageTableAdapter { get { return new STIMAGETableAdapter(ConnectedUser.ConnectionString); } }
        public STAPIKEYTableAdapter ApiKeyTableAdapter { get { return new STAPIKEYTableAdapter(ConnectedUser.ConnectionString); } }
        public STAPIKEYLOGGINGTableAdapter ApiKeyLoggingTableAdapter { get { return new STAPIKEYLOGGINGTableAdapter(ConnectedUser.ConnectionString); } }

        /// <summary>
        /// SalesConfigTableAdapter and the internal SalesSubConfigTableAdapter two lines down are
        /// separate types; only the former is reachable from outside this assembly.
        /// </summary>
        public STCONFIGTableAdapter SalesConfigTableAdapter { get { return new STCONFIGTableAdapter(ConnectedUser.ConnectionString); } }
        public STSALEDASHBOARDTableAdapter SalesDashboardTableAdapter { get { return new STSALEDASHBOARDTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Internal, so it is visible only within this assembly and outside callers cannot read
        /// this property; making it public widens the class's surface for every consumer.
        /// </summary>
        internal STSUBCONFIGTableAdapter SalesSubConfigTableAdapter { get { return new STSUBCONFIGTableAdapter(ConnectedUser.ConnectionString); } }
        public STSALETableAdapter SaleTableAdapter { get { return new STSALETableAdapter(ConnectedUser.ConnectionString); } }
        public STSALEHISTORYTableAdapter SaleHistoryTableAdapter { get { return new STSALEHISTORYTableAdapter(ConnectedUser.ConnectionString); } }
        public STSALEANALYTICSTableAdapter SaleAnalyticsTableAdapter { get { return new STSALEANALYTICSTableAdapter(ConnectedUser.ConnectionString); } }
        public STSALESTEPTableAdapter SaleStepTableAdapter { get { return new STSALESTEPTableAdapter(ConnectedUser.ConnectionString); } }
        public STSALESTEPINFOTableAdapter SaleStepInfoTableAdapter { get { return new STSALESTEPINFOTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Also internal, while the StepResult, StepInfo and StepResultType adapters beside it are
        /// public, so outside code can reach step results but not steps through this class.
        /// </summary>
        internal STSTEPTableAdapter StepTableAdapter { get { return new STSTEPTableAdapter(ConnectedUser.ConnectionString); } }
        public STSTEPRESULTTableAdapter StepResultTableAdapter { get { return new STSTEPRESULTTableAdapter(ConnectedUser.ConnectionString); } }
        public STSTEPINFOTableAdapter StepInfoTableAdapter { get { return new STSTEPINFOTableAdapter(ConnectedUser.ConnectionString); } }
        public STSTEPRESULTTYPETableAdapter StepResultTypeTableAdapter { get { return new STSTEPRESULTTYPETableAdapter(ConnectedUser.ConnectionString); } }
        public STSALESTEPREPORTTableAdapter SaleStepReportTableAdapter { get { return new STSALESTEPREPORTTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// The prefix is required here: STCALENDARTableAdapter exists in both DLSalesTableAdapters
        /// and DLPlannerTableAdapters, both imported above, and CalendarTableAdapter in the fitness
        /// region uses the Planner one. Dropping either prefix makes the name ambiguous and stops
        /// compilation.
        /// </summary>
        public DLSalesTableAdapters.STCALENDARTableAdapter SaleCalendarTableAdapter { get { return new DLSalesTableAdapters.STCALENDARTableAdapter(ConnectedUser.ConnectionString); } }
        public STCALENDARITEMTableAdapter SaleCalendarItemTableAdapter { get { return new STCALENDARITEMTableAdapter(ConnectedUser.ConnectionString); } }
        public STCALENDAREMPLOYEETableAdapter SaleCalendarEmployeeTableAdapter { get { return new STCALENDAREMPLOYEETableAdapter(ConnectedUser.ConnectionString); } }
        public STREPORTTableAdapter ReportTableAdapter { get { return new STREPORTTableAdapter(ConnectedUser.ConnectionString); } }
        public STDOCUMENTTableAdapter DocumentTableAdapter { get { return new STDOCUMENTTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// The notification adapter and the HTML adapter on the next line are internal, so only
        /// code in this assembly can obtain them through this class.
        /// </summary>
        internal STNOTIFICATIONTableAdapter NotificationTableAdapter { get { return new STNOTIFICATIONTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// The DLGeneralTableAdapters prefix selects the HTML adapter from the General namespace.
        /// </summary>
        internal DLGeneralTableAdapters.STHTMLTableAdapter HtmlTableAdapter { get { return new DLGeneralTableAdapters.STHTMLTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Public, unlike the two internal adapters just above, even though it is qualified from
        /// the same General namespace.
        /// </summary>
        public DLGeneralTableAdapters.STREPORTACCESSTableAdapter ReportAccessTableAdapter { get { return new DLGeneralTableAdapters.STREPORTACCESSTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// The sub, action and bank batch adapters that follow each return an independent object,
        /// so work that spans BankBatchTableAdapter and BankBatchLineTableAdapter, for instance,
        /// uses two separate adapters, each built from the current connection string.
        /// </summary>
        public STSUBTableAdapter SubTableAdapter { get { return new STSUBTableAdapter(ConnectedUser.ConnectionString); } }
        public STSUBOWNERTableAdapter SubOwnerTableAdapter { get { return new STSUBOWNERTableAdapter(ConnectedUser.ConnectionString); } }
        public STACTIONTableAdapter ActionTableAdapter { get { return new STACTIONTableAdapter(ConnectedUser.ConnectionString); } }
        public STACTIONUSETableAdapter ActionUseTableAdapter { get { return new STACTIONUSETableAdapter(ConnectedUser.ConnectionString); } }
        public STBANKBATCHTableAdapter BankBatchTableAdapter { get { return new STBANKBATCHTableAdapter(ConnectedUser.ConnectionString); } }
        public STBANKBATCHLINETableAdapter BankBatchLineTableAdapter { get { return new STBANKBATCHLINETableAdapter(ConnectedUser.ConnectionString); } }
        public STSUBACTIONTableAdapter SubActionTableAdapter { get { return new STSUBACTIONTableAdapter(ConnectedUser.ConnectionString); } }
        public STACTIONITEMTableAdapter ActionItemTableAdapter { get { return new STACTIONITEMTableAdapter(ConnectedUser.ConnectionString); } }
        
        /// <summary>
        /// Fingerprint, file and test type adapters close the general region; the employee
        /// fingerprint adapter in the planner region is a separate type.
        /// </summary>
        public STMEMBERFINGERPRINTTableAdapter MemberFingerPrintTableAdapter { get { return new STMEMBERFINGERPRINTTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERFILETableAdapter MemberFileTableAdapter { get { return new STMEMBERFILETableAdapter(ConnectedUser.ConnectionString); } }
        public STTESTTYPETableAdapter TesttypeTableAdapter { get { return new STTESTTYPETableAdapter(ConnectedUser.ConnectionString); } }
        
        #endregion

        #region planner

        /// <summary>
        /// The planner region opens with calendar group, room and multi-set adapters, but it also
        /// holds the e-mail, employee, GUI, client display and parameter adapters below, so here
        /// too the region is only a reading aid.
        /// </summary>
        public STCALENDARGROUPSETTableAdapter CalendarGroupSetTableAdapter { get { return new STCALENDARGROUPSETTableAdapter(ConnectedUser.ConnectionString); } }
        public STCALENDARGROUPROOMTableAdapter CalendarGroupRoomTableAdapter { get { return new STCALENDARGROUPROOMTableAdapter(ConnectedUser.ConnectionString); } }
        public STCALENDARGROUPEMPLOYEETableAdapter CalendarGroupEmployeeTableAdapter { get { return new STCALENDARGROUPEMPLOYEETableAdapter(ConnectedUser.ConnectionString); } }
        public STROOMTableAdapter RoomTableAdapter { get { return new STROOMTableAdapter(ConnectedUser.ConnectionString); } }
        public STMULTISETTableAdapter MultiSetTableAdapter { get { return new STMULTISETTableAdapter(ConnectedUser.ConnectionString); } }
        public STMULTISETPOSITEMTableAdapter MultiSetPosItemTableAdapter { get { return new STMULTISETPOSITEMTableAdapter(ConnectedUser.ConnectionString); } }
        public STMULTISETTAGTableAdapter MultiSetTagTableAdapter { get { return new STMULTISETTAGTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// SetMultiSetTableAdapter and MultiSetTableAdapter are distinct types despite the shared
        /// stem; choose by type, not by how similar the names look.
        /// </summary>
        public STSETMULTISETTableAdapter SetMultiSetTableAdapter { get { return new STSETMULTISETTableAdapter(ConnectedUser.ConnectionString); } }
        public STTAGTableAdapter TagTableAdapter { get { return new STTAGTableAdapter(ConnectedUser.ConnectionString); } }
        public STCATEGORYTableAdapter CategoryTableAdapter { get { return new STCATEGORYTableAdapter(ConnectedUser.ConnectionString); } }
        public STPOPUPVALUETableAdapter PopupValueTableAdapter { get { return new STPOPUPVALUETableAdapter(ConnectedUser.ConnectionString); } }
        public STSETPOPUPVALUETableAdapter SetPopupValueTableAdapter { get { return new STSETPOPUPVALUETableAdapter(ConnectedUser.ConnectionString); } }
        public STSETCALENDARITEMTableAdapter SetCalendarItemTableAdapter { get { return new STSETCALENDARITEMTableAdapter(ConnectedUser.ConnectionString); } }
        public STSETPRICETableAdapter SetPriceTableAdapter { get { return new STSETPRICETableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// The e-mail adapters through MAILOVERVIEWTableAdapter are exposed one by one, and nothing
        /// in this class groups them, so a caller working with a mail and its files reads two
        /// properties and gets two adapters.
        /// </summary>
        public STEMAILTableAdapter EmailTableAdapter { get { return new STEMAILTableAdapter(ConnectedUser.ConnectionString); } }
        public STEMAILLANGTableAdapter EmailLangTableAdapter { get { return new STEMAILLANGTableAdapter(ConnectedUser.ConnectionString); } }
        public STEMAILFILETableAdapter EmailFileTableAdapter { get { return new STEMAILFILETableAdapter(ConnectedUser.ConnectionString); } }
        public STSENTITEMSOVERVIEWTableAdapter SENTITEMSOVERVIEWTableAdapter { get { return new STSENTITEMSOVERVIEWTableAdapter(ConnectedUser.ConnectionString); } }
        public STSENTITEMSTableAdapter SentItemsTableAdapter { get { return new STSENTITEMSTableAdapter(ConnectedUser.ConnectionString); } }
        public STOUTBOXTableAdapter OutBoxTableAdapter { get { return new STOUTBOXTableAdapter(ConnectedUser.ConnectionString); } }
        public STINBOXTableAdapter InBoxTableAdapter { get { return new STINBOXTableAdapter(ConnectedUser.ConnectionString); } }
        public STMAILOVERVIEWTableAdapter MAILOVERVIEWTableAdapter { get { return new STMAILOVERVIEWTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Qualified with DLGeneralTableAdapters, like HtmlTableAdapter and
        /// ReportAccessTableAdapter, to pin the General namespace's service logging adapter.
        /// </summary>
        public DLGeneralTableAdapters.STSERVICELOGGINGTableAdapter ServiceLoggingTableAdapter { get { return new DLGeneralTableAdapters.STSERVICELOGGINGTableAdapter(ConnectedUser.ConnectionString); } }

        // Employees

        public STEMPTableAdapter EmployeeTableAdapter { get { return new STEMPTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Employee adapters: each property adds Employee to the type's stem, so
        /// EmployeeTaskTableAdapter returns STEMPTASKTableAdapter; the schedule property further
        /// down breaks this pattern.
        /// </summary>
        public STEMPTASKTableAdapter EmployeeTaskTableAdapter { get { return new STEMPTASKTableAdapter(ConnectedUser.ConnectionString); } }
        public STEMPFINGERPRINTTableAdapter EmployeeFingerPrintTableAdapter { get { return new STEMPFINGERPRINTTableAdapter(ConnectedUser.ConnectionString); } }
        public STEMPLOYEELOGTableAdapter EmployeeLogTableAdapter { get { return new STEMPLOYEELOGTableAdapter(ConnectedUser.ConnectionString); } }
        public STEMPHISTORYTableAdapter EmployeeHistoryTableAdapter { get { return new STEMPHISTORYTableAdapter(ConnectedUser.ConnectionString); } }
        public STEMPGROUPTableAdapter EmployeeGroupTableAdapter { get { return new STEMPGROUPTableAdapter(ConnectedUser.ConnectionString); } }
        public STEMPOWNERTableAdapter EmployeeOwnerTableAdapter { get { return new STEMPOWNERTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Named for employees but typed STSCHEDULETableAdapter, which has no EMP in its name, so
        /// trace it by the type.
        /// </summary>
        public STSCHEDULETableAdapter EmployeeScheduleTableAdapter { get { return new STSCHEDULETableAdapter(ConnectedUser.ConnectionString); } }
        public STEMPABSENCETableAdapter EmployeeAbsenceTableAdapter { get { return new STEMPABSENCETableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// NeedsCoverTableAdapter has no Employee prefix although it sits among the employee
        /// adapters.
        /// </summary>
        public STNEEDSCOVERTableAdapter NeedsCoverTableAdapter { get { return new STNEEDSCOVERTableAdapter(ConnectedUser.ConnectionString); } }
        public STEMPLEAVETableAdapter EmployeeLeaveTableAdapter { get { return new STEMPLEAVETableAdapter(ConnectedUser.ConnectionString); } }
        public STEMPNOTETableAdapter EmployeeNoteTableAdapter { get { return new STEMPNOTETableAdapter(ConnectedUser.ConnectionString); } }
        public STEMPCHANGELOGTableAdapter EmployeeChangeLogTableAdapter { get { return new STEMPCHANGELOGTableAdapter(ConnectedUser.ConnectionString); } }
        
        public STGUIRESOURCESTableAdapter GUIResourcesTableAdapter { get { return new STGUIRESOURCESTableAdapter(ConnectedUser.ConnectionString); } }
        public STGUILANGTableAdapter GUILanguagesTableAdapter { get { return new STGUILANGTableAdapter(ConnectedUser.ConnectionString); } }

        /// <summary>
        /// The four client display adapters (display, panel, panel item and help item) are separate
        /// properties; each read creates one adapter, so loading all four levels creates four
        /// objects.
        /// </summary>
        public STCLIENTDISPLAYTableAdapter ClientDisplayTableAdapter { get { return new STCLIENTDISPLAYTableAdapter(ConnectedUser.ConnectionString); } }
        public STCLIENTDISPLAYPANELTableAdapter ClientDisplayPanelTableAdapter { get { return new STCLIENTDISPLAYPANELTableAdapter(ConnectedUser.ConnectionString); } }
        public STCLIENTDISPLAYPANELITEMTableAdapter ClientDisplayPanelItemTableAdapter { get { return new STCLIENTDISPLAYPANELITEMTableAdapter(ConnectedUser.ConnectionString); } }
        public STCLIENTDISPLAYHELPITEMTableAdapter ClientDisplayHelpItemTableAdapter { get { return new STCLIENTDISPLAYHELPITEMTableAdapter(ConnectedUser.ConnectionString); } }

        /// <summary>
        /// ParameterTableAdapter and ParameterHistoryTableAdapter are separate adapters; nothing
        /// here keeps them in step, so any pairing of parameter and history writes is up to the
        /// caller.
        /// </summary>
        public STPARAMETERTableAdapter ParameterTableAdapter { get { return new STPARAMETERTableAdapter(ConnectedUser.ConnectionString); } }
        public STPARAMETERHISTORYTableAdapter ParameterHistoryTableAdapter { get { return new STPARAMETERHISTORYTableAdapter(ConnectedUser.ConnectionString); } }

        #endregion

        #region member

        /// <summary>
        /// Member region: the core member adapter plus history, chip, log, contract and points
        /// adapters. The types STMEMBERLOGAnalyticsTableAdapter and
        /// STMEMBERSETAnalyticsTableAdapter put a mixed-case suffix on otherwise upper-case names,
        /// so spell them exactly.
        /// </summary>
        public STMEMBERTableAdapter MemberTableAdapter { get { return new STMEMBERTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERHISTORYTableAdapter MemberHistoryTableAdapter { get { return new STMEMBERHISTORYTableAdapter(ConnectedUser.ConnectionString); } }
        public STSUBHISTORYTableAdapter SubHistoryTableAdapter { get { return new STSUBHISTORYTableAdapter(ConnectedUser.ConnectionString); } }
        public STCALENDARGROUPHISTORYTableAdapter CalendarGroupHistoryTableAdapter { get { return new STCALENDARGROUPHISTORYTableAdapter(ConnectedUser.ConnectionString); } }
        public STCHANGELOGTableAdapter ChangeLogTableAdapter { get { return new STCHANGELOGTableAdapter(ConnectedUser.ConnectionString); } }

        public STMEMBERATTACHMENTTableAdapter MemberAttachmentTableAdapter { get { return new STMEMBERATTACHMENTTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERBARCODETableAdapter MemberBarcodeTableAdapter { get { return new STMEMBERBARCODETableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERCHIPTableAdapter MemberChipTableAdapter { get { return new STMEMBERCHIPTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// ChipTableAdapter and MemberChipTableAdapter are different types, both built the same way
        /// from the connection string.
        /// </summary>
        public STCHIPTableAdapter ChipTableAdapter { get { return new STCHIPTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERLOGTableAdapter MemberLogTableAdapter { get { return new STMEMBERLOGTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERLOGAnalyticsTableAdapter MemberLogAnalyticsTableAdapter { get { return new STMEMBERLOGAnalyticsTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERSETAnalyticsTableAdapter MemberSetAnalyticsTableAdapter { get { return new STMEMBERSETAnalyticsTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERTESTTableAdapter MemberTestTableAdapter { get { return new STMEMBERTESTTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERCONTRACTTableAdapter MemberContractTableAdapter { get { return new STMEMBERCONTRACTTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERPOINTSTableAdapter MemberPointsTableAdapter { get { return new STMEMBERPOINTSTableAdapter(ConnectedUser.ConnectionString); } }

        /// <summary>
        /// Bill, order and sales order adapters follow. Sales order status, origin, status flow,
        /// history and item each come from their own property, so a caller touching several of them
        /// holds several adapters.
        /// </summary>
        public STBILLTableAdapter BillTableAdapter { get { return new STBILLTableAdapter(ConnectedUser.ConnectionString); } }
        public STBILLITEMSTableAdapter BillItemsTableAdapter { get { return new STBILLITEMSTableAdapter(ConnectedUser.ConnectionString); } }
        public STORDERTableAdapter OrderTableAdapter { get { return new STORDERTableAdapter(ConnectedUser.ConnectionString); } }
        public STORDERITEMTableAdapter OrderItemTableAdapter { get { return new STORDERITEMTableAdapter(ConnectedUser.ConnectionString); } }
        public STSALESORDERTableAdapter SalesOrderTableAdapter { get { return new STSALESORDERTableAdapter(ConnectedUser.ConnectionString); } }
        public STSALESORDERSTATUSTableAdapter SalesOrderStatusTableAdapter { get { return new STSALESORDERSTATUSTableAdapter(ConnectedUser.ConnectionString); } }
        public STSALESORDERORIGINTableAdapter SalesOrderOriginTableAdapter { get { return new STSALESORDERORIGINTableAdapter(ConnectedUser.ConnectionString); } }
        public STSALESORDERSTATUSFLOWTableAdapter SalesOrderStatusFlowTableAdapter { get { return new STSALESORDERSTATUSFLOWTableAdapter(ConnectedUser.ConnectionString); } }
        public STSALESORDERHISTORYTableAdapter SalesOrderHistoryTableAdapter { get { return new STSALESORDERHISTORYTableAdapter(ConnectedUser.ConnectionString); } }
        public STSALESORDERITEMTableAdapter SalesOrderItemTableAdapter { get { return new STSALESORDERITEMTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Point-of-sale item, group, table and room adapters; PosTableTableAdapter repeats the
        /// word Table because the type's stem is POSTABLE.
        /// </summary>
        public STPOSITEMTableAdapter PosItemTableAdapter { get { return new STPOSITEMTableAdapter(ConnectedUser.ConnectionString); } }
        public STPOSGROUPTableAdapter PosGroupTableAdapter { get { return new STPOSGROUPTableAdapter(ConnectedUser.ConnectionString); } }
        public STPOSITEMINFOTableAdapter PosItemInfoTableAdapter { get { return new STPOSITEMINFOTableAdapter(ConnectedUser.ConnectionString); } }
        public STPOSITEMSUBITEMTableAdapter PosItemSubItemTableAdapter { get { return new STPOSITEMSUBITEMTableAdapter(ConnectedUser.ConnectionString); } }
        public STPOSTABLEITEMTableAdapter PosTableItemTableAdapter { get { return new STPOSTABLEITEMTableAdapter(ConnectedUser.ConnectionString); } }
        public STPOSROOMTableAdapter PosRoomTableAdapter { get { return new STPOSROOMTableAdapter(ConnectedUser.ConnectionString); } }
        public STPOSTABLETableAdapter PosTableTableAdapter { get { return new STPOSTABLETableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Stock, stock item and stock history adapters are independent; this class does not pair a
        /// stock change with a history row.
        /// </summary>
        public STSTOCKTableAdapter StockTableAdapter { get { return new STSTOCKTableAdapter(ConnectedUser.ConnectionString); } }
        public STSTOCKITEMTableAdapter StockItemTableAdapter { get { return new STSTOCKITEMTableAdapter(ConnectedUser.ConnectionString); } }
        public STSTOCKHISTORYTableAdapter StockHistoryTableAdapter { get { return new STSTOCKHISTORYTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// PayTableAdapter returns STPAYTableAdapter, while the Member-prefixed payment properties
        /// return STMEMBERPAY types; mixed-case names such as MemberPayhistoryTableAdapter and
        /// MemberSUSPENDpayTableAdapter must be used exactly as spelled.
        /// </summary>
        public STPAYTableAdapter PayTableAdapter { get { return new STPAYTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERPAYTableAdapter MemberPayTableAdapter { get { return new STMEMBERPAYTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERSUSPENDTableAdapter MemberSuspendTableAdapter { get { return new STMEMBERSUSPENDTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERPAYHISTORYTableAdapter MemberPayhistoryTableAdapter { get { return new STMEMBERPAYHISTORYTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERSUSPENDHISTORYTableAdapter MemberSUSPENDhistoryTableAdapter { get { return new STMEMBERSUSPENDHISTORYTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERSUSPENDPAYTableAdapter MemberSUSPENDpayTableAdapter { get { return new STMEMBERSUSPENDPAYTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Returns the same type as SubGroupTableAdapter in the general region; either property
        /// gives an equivalent new adapter on the same connection string.
        /// </summary>
        public STSUBGROUPTableAdapter MemberSTSUBGROUPTableAdapter { get { return new STSUBGROUPTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERPAYOPTIONTableAdapter MemberPayoptionTableAdapter { get { return new STMEMBERPAYOPTIONTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERPOSTableAdapter MemberPosTableAdapter { get { return new STMEMBERPOSTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERSETTableAdapter MemberSetTableAdapter { get { return new STMEMBERSETTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// MemberSetWaitTableAdapter ends the member region; MemberSetTableAdapter above and
        /// SetTableAdapter in the fitness region are different types.
        /// </summary>
        public STMEMBERSETWAITTableAdapter MemberSetWaitTableAdapter { get { return new STMEMBERSETWAITTableAdapter(ConnectedUser.ConnectionString); } }

        #endregion

        #region fitness
        /// <summary>
        /// Qualified with DLPlannerTableAdapters because SaleCalendarTableAdapter takes a type of
        /// the same name from DLSalesTableAdapters; this property returns the planner calendar
        /// adapter.
        /// </summary>
        public DLPlannerTableAdapters.STCALENDARTableAdapter CalendarTableAdapter { get { return new DLPlannerTableAdapters.STCALENDARTableAdapter(ConnectedUser.ConnectionString); } }
        public STCALENDARHISTORYTableAdapter CalendarHistoryTableAdapter { get { return new STCALENDARHISTORYTableAdapter(ConnectedUser.ConnectionString); } }
        
        /// <summary>
        /// Exercise and scheme adapters. The scheme, scheme day and scheme exercise types each have
        /// a member-specific counterpart such as MemberSchemeTableAdapter, and every one is created
        /// independently.
        /// </summary>
        public STEXERCISETableAdapter ExerciseTableAdapter { get { return new STEXERCISETableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERSCHEMEEXERCISETableAdapter MemberSchemeExerciseTableAdapter { get { return new STMEMBERSCHEMEEXERCISETableAdapter(ConnectedUser.ConnectionString); } }
        public STSCHEMETEMPLATETableAdapter SchemeTemplateTableAdapter { get { return new STSCHEMETEMPLATETableAdapter(ConnectedUser.ConnectionString); } }
        public STMATERIALTableAdapter MaterialTableAdapter { get { return new STMATERIALTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Same type as FitnessGROUPTableAdapter in the general region; both getters build a fresh
        /// STGROUPTableAdapter.
        /// </summary>
        public STGROUPTableAdapter GroupTableAdapter { get { return new STGROUPTableAdapter(ConnectedUser.ConnectionString); } }
        public STSCHEMEGROUPTableAdapter SchemeGroupTableAdapter { get { return new STSCHEMEGROUPTableAdapter(ConnectedUser.ConnectionString); } }
        public STMUSCLETableAdapter MuscleTableAdapter { get { return new STMUSCLETableAdapter(ConnectedUser.ConnectionString); } }
        public STSCHEMETableAdapter SchemeTableAdapter { get { return new STSCHEMETableAdapter(ConnectedUser.ConnectionString); } }
        public STSCHEMEDAYTableAdapter SchemeDayTableAdapter { get { return new STSCHEMEDAYTableAdapter(ConnectedUser.ConnectionString); } }
        public STEXERCISEPICTURETableAdapter ExercisePictureTableAdapter { get { return new STEXERCISEPICTURETableAdapter(ConnectedUser.ConnectionString); } }
        public STEXERCISEMATERIALTableAdapter ExerciseMaterialTableAdapter { get { return new STEXERCISEMATERIALTableAdapter(ConnectedUser.ConnectionString); } }
        public STEXERCISEGROUPTableAdapter ExerciseGroupTableAdapter { get { return new STEXERCISEGROUPTableAdapter(ConnectedUser.ConnectionString); } }
        public STEXERCISEMUSCLETableAdapter ExerciseMuscleTableAdapter { get { return new STEXERCISEMUSCLETableAdapter(ConnectedUser.ConnectionString); } }
        public STSCHEMEEXERCISETableAdapter SchemeExerciseTableAdapter { get { return new STSCHEMEEXERCISETableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERSCHEMETableAdapter MemberSchemeTableAdapter { get { return new STMEMBERSCHEMETableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERSCHEMEDAYTableAdapter MemberSchemeDayTableAdapter { get { return new STMEMBERSCHEMEDAYTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Workout session and session set adapters are separate, so a session and its sets are
        /// loaded or saved through two different objects.
        /// </summary>
        public STWORKOUTSESSIONTableAdapter WorkoutSessionTableAdapter { get { return new STWORKOUTSESSIONTableAdapter(ConnectedUser.ConnectionString); } }
        public STWORKOUTSESSIONSETTableAdapter WorkoutSessionSetTableAdapter { get { return new STWORKOUTSESSIONSETTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERRECORDTableAdapter MemberRecordTableAdapter { get { return new STMEMBERRECORDTableAdapter(ConnectedUser.ConnectionString); } }
        public STSCHEMEVERSIONTableAdapter SchemeVersionTableAdapter { get { return new STSCHEMEVERSIONTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// AiWorkoutDraftTableAdapter closes the exercise block; like the rest, it needs no setup
        /// beyond the connection string.
        /// </summary>
        public STAIWORKOUTDRAFTTableAdapter AiWorkoutDraftTableAdapter { get { return new STAIWORKOUTDRAFTTableAdapter(ConnectedUser.ConnectionString); } }

        /// <summary>
        /// Qualified with DLPlannerTableAdapters to pin the planner namespace's calendar group
        /// adapter; the authorisation, access, mirror and option access adapters that follow are
        /// unqualified.
        /// </summary>
        public DLPlannerTableAdapters.STCALENDARGROUPTableAdapter CalendarGroupTableAdapter { get { return new DLPlannerTableAdapters.STCALENDARGROUPTableAdapter(ConnectedUser.ConnectionString); } }
        // CALENDAR GROUP AUTH
        public STCALENDARGROUPAUTHORISATIONTableAdapter CalendarGroupAuthorisationTableAdapter { get { return new STCALENDARGROUPAUTHORISATIONTableAdapter(ConnectedUser.ConnectionString); } }
        public STCALENDARGROUPACCESSTableAdapter CalendarGroupAccessTableAdapter { get { return new STCALENDARGROUPACCESSTableAdapter(ConnectedUser.ConnectionString); } }
        public STCALENDARGROUPMIRRORTableAdapter CalendarGroupMirrorTableAdapter { get { return new STCALENDARGROUPMIRRORTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Named for employee access, but this and the next property are typed STACCESSTableAdapter
        /// and STACCESSCLUBTableAdapter; the Employee prefix exists only on the property names.
        /// </summary>
        public STACCESSTableAdapter EmployeeAccessTableAdapter { get { return new STACCESSTableAdapter(ConnectedUser.ConnectionString); } }
        public STACCESSCLUBTableAdapter EmployeeAccessClubTableAdapter { get { return new STACCESSCLUBTableAdapter(ConnectedUser.ConnectionString); } }
        public STCALENDARGROUPOPTIONACCESSTableAdapter CalendarGroupOptionAccessTableAdapter { get { return new STCALENDARGROUPOPTIONACCESSTableAdapter(ConnectedUser.ConnectionString); } }
        
        public STMEMBERCREDITTableAdapter MemberCreditTableAdapter { get { return new STMEMBERCREDITTableAdapter(ConnectedUser.ConnectionString); } }
        public STSTATUSTableAdapter StatusTableAdapter { get { return new STSTATUSTableAdapter(ConnectedUser.ConnectionString); } }
        public STSUBSTATUSTableAdapter SubStatusTableAdapter { get { return new STSUBSTATUSTableAdapter(ConnectedUser.ConnectionString); } }
        public STSUBOPTIONTableAdapter SubOptionTableAdapter { get { return new STSUBOPTIONTableAdapter(ConnectedUser.ConnectionString); } }
        public STOPTIONTableAdapter OptionTableAdapter { get { return new STOPTIONTableAdapter(ConnectedUser.ConnectionString); } }
        public STMEMBERLINKTableAdapter MemberLinkTableAdapter { get { return new STMEMBERLINKTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// SetTableAdapter, SetRoomTableAdapter and SetEmpTableAdapter carry the
        /// DLPlannerTableAdapters prefix, while the set group, sub, status and option adapters
        /// further down do not.
        /// </summary>
        public DLPlannerTableAdapters.STSETTableAdapter SetTableAdapter { get { return new DLPlannerTableAdapters.STSETTableAdapter(ConnectedUser.ConnectionString); } }
        public DLPlannerTableAdapters.STSETROOMTableAdapter SetRoomTableAdapter { get { return new DLPlannerTableAdapters.STSETROOMTableAdapter(ConnectedUser.ConnectionString); } }
        public DLPlannerTableAdapters.STSETEMPTableAdapter SetEmpTableAdapter { get { return new DLPlannerTableAdapters.STSETEMPTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// The invoice adapters (header, history, line, payment, status and relation) each come
        /// from their own property; PosPointTableAdapter sits between them but is a separate type.
        /// </summary>
        public STINVOICETableAdapter InvoiceTableAdapter { get { return new STINVOICETableAdapter(ConnectedUser.ConnectionString); } }
        public STINVOICEHISTORYTableAdapter InvoiceHistoryTableAdapter { get { return new STINVOICEHISTORYTableAdapter(ConnectedUser.ConnectionString); } }
        public STPOSPOINTTableAdapter PosPointTableAdapter { get { return new STPOSPOINTTableAdapter(ConnectedUser.ConnectionString); } }
        public STINVOICELINETableAdapter InvoiceLineTableAdapter { get { return new STINVOICELINETableAdapter(ConnectedUser.ConnectionString); } }
        public STINVOICEPAYMENTTableAdapter InvoicePaymentTableAdapter { get { return new STINVOICEPAYMENTTableAdapter(ConnectedUser.ConnectionString); } }
        public STINVOICESTATUSTableAdapter InvoiceStatusTableAdapter { get { return new STINVOICESTATUSTableAdapter(ConnectedUser.ConnectionString); } }
        public STINVOICERELATIONTableAdapter InvoiceRelationTableAdapter { get { return new STINVOICERELATIONTableAdapter(ConnectedUser.ConnectionString); } }
        public STINVOICERELATIONOWNERTableAdapter InvoiceRelationOwnerTableAdapter { get { return new STINVOICERELATIONOWNERTableAdapter(ConnectedUser.ConnectionString); } }
        public STPAYOWNERTableAdapter PayOwnerTableAdapter { get { return new STPAYOWNERTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Named RevenueGroupTableAdapter but returns STREVENUETableAdapter; no group type is
        /// involved.
        /// </summary>
        public STREVENUETableAdapter RevenueGroupTableAdapter { get { return new STREVENUETableAdapter(ConnectedUser.ConnectionString); } }
        public STBALANCETableAdapter BalanceTableAdapter { get { return new STBALANCETableAdapter(ConnectedUser.ConnectionString); } }
        public STEQUIPMENTTableAdapter EquipmentTableAdapter { get { return new STEQUIPMENTTableAdapter(ConnectedUser.ConnectionString); } }
        public STSETGROUPTableAdapter SetGroupTableAdapter { get { return new STSETGROUPTableAdapter(ConnectedUser.ConnectionString); } }
        public STSETSUBTableAdapter SetsubTableAdapter { get { return new STSETSUBTableAdapter(ConnectedUser.ConnectionString); } }
        public STSETSTATUSTableAdapter SetStatusTableAdapter { get { return new STSETSTATUSTableAdapter(ConnectedUser.ConnectionString); } }
        public STSETOPTIONTableAdapter SetoptionTableAdapter { get { return new STSETOPTIONTableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Feed and feed like adapters are built like all the others, with no state shared between
        /// them.
        /// </summary>
        public STFEEDTableAdapter FeedTableAdapter { get { return new STFEEDTableAdapter(ConnectedUser.ConnectionString); } }
        public STFEEDLIKETableAdapter FeedLikeTableAdapter { get { return new STFEEDLIKETableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Same type as TrendRevenueTableAdapter in the general region; the name leaves out the
        /// word Table, so the two differ in spelling only.
        /// </summary>
        public STTRENDREVENUETableAdapter TRENDREVENUEAdapter { get { return new STTRENDREVENUETableAdapter(ConnectedUser.ConnectionString); } }
        /// <summary>
        /// Twin of TrendSubTableAdapter; both getters create a new STTRENDSUBTableAdapter on each
        /// read.
        /// </summary>
        public STTRENDSUBTableAdapter TRENDSUBAdapter { get { return new STTRENDSUBTableAdapter(ConnectedUser.ConnectionString); } }
        #endregion
    }
    
}
