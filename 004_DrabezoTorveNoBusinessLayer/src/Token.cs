using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Token : BusinessObject
    {
        #region auto update fields

        private readonly STTOKENRow _row;
        public int TokenId { get { return _row.token_id; } }
      
        public Guid TokenNo { get { return _row.Guid; } }
        public bool IsMember { get { return !_row.Ismember_idNull(); } }
        public bool IsEmployee { get { return !_row.Isemployee_idNull(); } }
        /// <summary>
        /// Whole minutes since the last access to Member, Employee or the Member setter; starts at
        /// construction time.
        /// </summary>
        public int LastUsedMinutesAgo { get { return ( int )System.DateTime.Now.Subtract( _lastused ).TotalMinutes; } }
        public DateTime _lastused = DateTime.Now;

        #endregion

        #region constructor
        public Token(ConnectedUser aConnectedUser, Guid aTokenNo)
        {
            ConnectedUser = aConnectedUser;
            using STTOKENTableAdapter lTableAdapter = TableAdapters.TokenTableAdapter;
            using STTOKENDataTable lTokenTable = lTableAdapter.GetDataByGuid(aTokenNo);
            // An unknown guid raises TokenNotFound instead of returning an empty token.
            if(lTokenTable.Rows.Count == 0)
                throw new BLException(ReturnCodes.TokenNotFound);
            _row = ( STTOKENRow )lTokenTable.Rows[0];
        }
        #endregion

        #region constructor
        public Token(ConnectedUser aConnectedUser, STTOKENRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }
        #endregion

        #region constructor
        /// <summary>
        /// This constructor leaves _row null, so every row-based member throws until a row exists.
        /// </summary>
        public Token(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }
        #endregion

        /// <summary>
        /// de naam van de persoon voor wie de token is aangemaakt
        /// </summary> 
        public string FullName
        {
            get { return _row.Isfull_nameNull() ? string.Empty : _row.full_name; }
            set { _row.full_name = value; }
        }

        public string JsonConfig
        {
            get { return _row.Isjson_configNull() ? string.Empty : _row.json_config; }
            set { _row.json_config = value; }
        }

        /// <summary>
        /// de member waarvoor deze token gebruikt kan worden
        /// </summary>
        public int? MemberId
        {
            get { return _row.Ismember_idNull() ? null : _row.member_id; }
            // Assigning null throws; the column can only be cleared through the typed row itself.
            set { _row.member_id = value ?? throw new ArgumentNullException(nameof(value)); }
        }

        /// <summary>
        /// de employee waarvoor deze token gebruikt kan worden
        /// </summary>
        public int? EmployeeId
        {
            get { return _row.Isemployee_idNull() ? null : _row.employee_id; }
            set { _row.employee_id = value ?? throw new ArgumentNullException(nameof(value)); }
        }

        /// <summary>
        /// de report waarvoor deze token gebruikt kan worden
        /// </summary>
        public int? ReportId
        {
            get { return _row.Isrep_idNull() ? null : _row.rep_id; }
            set { _row.rep_id = value ?? throw new ArgumentNullException(nameof(value)); }
        }

        /// <summary>
        /// de document waarvoor deze token gebruikt kan worden
        /// </summary>
        public int? DocumentId
        {
            get { return _row.Isdoc_idNull() ? null : _row.doc_id; }
            set { _row.doc_id = value ?? throw new ArgumentNullException(nameof(value)); }
        }

        /// <summary>
        /// wanneer deze token is aangemaakt
        /// </summary>

        public DateTime CreatedOn
        {
            get { return _row.created_on; }
            set { _row.created_on = value; }
        }

        /// <summary>
        /// stel in hoelang de token geldig blijft
        /// </summary>
        public DateTime ValidUntil
        {
            get { return _row.valid_until; }
            set { _row.valid_until = value; ; }
        }

        /// <summary>
        /// is de token nog geldig?
        /// </summary>
        public bool IsValid
        {
            get
            {
                // A missing valid_until makes the token invalid; validity ends exactly at
                // ValidUntil (exclusive).
                return !_row.Isvalid_untilNull() && Now < ValidUntil;
            }
        }

        /// <summary>
        /// is de token geldig en hoort hij bij een employee?
        /// </summary>
        public bool IsValidEmployee
        {
            get
            {
                return IsValid && IsEmployee;
            }
        }

        /// <summary>
        /// is de token geldig en hoort hij bij een member?
        /// </summary>
        public bool IsValidMember
        {
            get
            {
                return IsValid && IsMember;
            }
        }

        /// <summary>
        /// is de token geldig en hoort hij bij een rapport?
        /// </summary>
        public bool IsValidReport
        {
            get
            {
                return IsValid && ReportId.HasValue;
            }
        }

        /// <summary>
        /// is de token geldig en hoort hij bij een document?
        /// </summary>
        public bool IsValidDocument
        {
            get
            {
                return IsValid && DocumentId.HasValue;
            }
        }

        Member mMember = null;
        public Member Member 
        {
            get
            {
                _lastused = Now;
                if(mMember == null)
                    mMember = new Member(ConnectedUser,MemberId.Value,true,0);
                return mMember; 
            } 
            set 
            {
                _lastused = Now;
                mMember = value;
            } 
        }

        public Member LoadedMember
        {
            get
            {
                return mMember;
            }
        }

        public Employee Employee 
        { 
            get 
            {
                // An employee not in the cached list clears it, so the next access reloads the
                // list before searching.
                if(!ConnectedUser.Employees.Contains(EmployeeId.Value))
                    ConnectedUser.Employees = null;
                Employee lEmployee = ConnectedUser.Employees.FindById(EmployeeId.Value);
                // Not found even after a reload, the employee is loaded directly.
                if(lEmployee == null)
                    lEmployee = new Employee(ConnectedUser, EmployeeId.Value);
                _lastused = Now;
                return lEmployee;
            } 
        }

        public Report Report
        {
            get
            {
                return ConnectedUser.Reports.FindByReportId(ReportId.Value);
            }
        }

        public string Translate(string aId, string aArg1="", string aArg2="", string aArg3="") 
        {
            // Member takes precedence over employee; without either the connected user's culture
            // is used.
            if (IsMember)
                return Member.Translate(aId,aArg1,aArg2,aArg3); 
            if (IsEmployee)
                return Employee.Translate(aId,aArg1,aArg2,aArg3);
            return ConnectedUser.LanguageResources.Translate(aId,ConnectedUser.CultureId,aArg1,aArg2,aArg3);
        }

        public string Translate(string aId, int aArg1, string aArg2 = "", string aArg3 = "")
        {
            if (IsMember)
                return Member.Translate(aId, aArg1,aArg2, aArg3);
            if (IsEmployee)
                return Employee.Translate(aId, aArg1.ToString(), aArg2, aArg3);
            return ConnectedUser.LanguageResources.Translate(aId, ConnectedUser.CultureId, aArg1.ToString(), aArg2, aArg3);
        }

        public string LanguageId
        {
            get
            {
                if (IsMember)
                    return Member.LanguageId;
                if (IsEmployee)
                    return Employee.LanguageId;
                return ConnectedUser.CultureId;
            }
        }

        public Member MaintainMember { get; set; }

        /// <summary>
        /// Is dit een onderhouds-token? Alleen zinvol bij een employee-token met JSON-configuratie.
        /// </summary>
        public bool? IsMaintenanceSession
        {
            get
            {
                // null means not applicable or unreadable JSON, unlike an explicit false.
                if(!IsEmployee || string.IsNullOrEmpty(JsonConfig))
                    return null;
                try { return CommonHelper.DeserializeObject<EmployeeTokenConfig>(JsonConfig)?.Maintenance; } catch { return null; }
            }
        }
    }

    /// <summary>
    /// Extra configuratie bij een employee-token (wordt als JSON bewaard in json_config).
    /// </summary>
    public class EmployeeTokenConfig
    {
        public bool? Maintenance { get; set; }
    }

    /// <summary>
    /// infrastructurele support voor create tokens
    /// </summary>
    public class TokenFactory : BusinessObject
    {
        #region constructor
        public TokenFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }
        #endregion

        /// <summary>
        /// maak een token aan voor een member en sla deze op.
        /// </summary>
        /// <param name="aMemberId">het id van de member</param>
        /// <param name="aFullName">de fullname van de persoon die de token heeft aangevraagd</param>
        /// <param name="aValidUntil">de datumtijd tot wanneer de token geldig is</param>
        /// <returns></returns>
        public Token AddMember(int aMemberId, string aFullName,DateTime aValidUntil)
        {
            Guid lTokenGuid = Guid.NewGuid();
            using (STTOKENTableAdapter lTableAdapter = TableAdapters.TokenTableAdapter)
            {
                lTableAdapter.Insert(Now, lTokenGuid, aMemberId, null, aFullName, aValidUntil,null,null,null);
                return new Token(ConnectedUser, lTokenGuid);
            }
        }

        /// <summary>
        /// maak een token aan voor een employee en sla deze op.
        /// </summary>
        /// <param name="aEmployeeId">het id van de employee</param>
        /// <param name="aFullName">de fullname van de persoon die de token heeft aangevraagd</param>
        /// <param name="aValidUntil">de datumtijd tot wanneer de token geldig is</param>
        /// <returns></returns>
        public Token AddEmployee(int aEmployeeId, string aFullName, DateTime aValidUntil)
        {
            Guid lTokenGuid = Guid.NewGuid();
            using (STTOKENTableAdapter lTableAdapter = TableAdapters.TokenTableAdapter)
            {
                lTableAdapter.Insert(Now, lTokenGuid, null, aEmployeeId, aFullName, aValidUntil,null,null,null);
                return new Token(ConnectedUser, lTokenGuid);
            }
        }

        public Token AddEmployee(int aEmployeeId, string aFullName, DateTime aValidUntil, bool aMaintenance)
        {
            Guid lTokenGuid = Guid.NewGuid();
            string lJsonConfig = CommonHelper.SerializeObject(new EmployeeTokenConfig { Maintenance = aMaintenance }, false);
            using (STTOKENTableAdapter lTableAdapter = TableAdapters.TokenTableAdapter)
            {
                lTableAdapter.Insert(Now, lTokenGuid, null, aEmployeeId, aFullName, aValidUntil, lJsonConfig, null, null);
                return new Token(ConnectedUser, lTokenGuid);
            }
        }

        public Token AddReport(int aReportId, string aFullName, ReportParameters aJsonConfig)
        {
            Guid lTokenGuid = Guid.NewGuid();
            string lJsonConfig = null;
            if(aJsonConfig != null)
            {
                lJsonConfig = CommonHelper.SerializeObject(aJsonConfig, false);
            }

            using (STTOKENTableAdapter lTableAdapter = TableAdapters.TokenTableAdapter)
            {
                // Report tokens always expire one day after creation; no expiry can be passed in.
                lTableAdapter.Insert(Now, lTokenGuid, null, null, aFullName, Now.AddDays(1), lJsonConfig, aReportId, null);
                return new Token(ConnectedUser, lTokenGuid);
            }
        }

        public Token AddDocument(int aDocId, string aFullName, ReportParameters aJsonConfig)
        {
            Guid lTokenGuid = Guid.NewGuid();
            string lJsonConfig = null;
            if (aJsonConfig != null)
            {
                lJsonConfig = CommonHelper.SerializeObject(aJsonConfig, false);
            }

            using (STTOKENTableAdapter lTableAdapter = TableAdapters.TokenTableAdapter)
            {
                // Expiry here comes from ConnectedUser.Now while the created date uses Now.
                lTableAdapter.Insert(Now, lTokenGuid, null, null, aFullName, ConnectedUser.Now.AddDays(1), lJsonConfig, null, aDocId);
                return new Token(ConnectedUser, lTokenGuid);
            }
        }

        /// <summary>
        /// haal de eerst volgende geldige token
        /// </summary>
        /// <param name="aId">member_id of employee_id</param>
        /// <param name="IdType">id type: leeg of niet 1 is employee, 1 is member</param>
        /// <returns>null of de gevonden token</returns>
        public Token GetAvailableToken(int aId, string IdType)
        {
            using STTOKENTableAdapter lTableAdapter = TableAdapters.TokenTableAdapter;
            STTOKENDataTable lTokenTable;
            // Only the exact string "1" selects members; null, empty or any other value selects
            // employees.
            if (IdType == "1")
                lTokenTable = lTableAdapter.GetDataByMemberId(aId, ConnectedUser.Now);
            else
                lTokenTable = lTableAdapter.GetDataByEmpId(aId, ConnectedUser.Now);

            foreach (STTOKENRow lTokenRow in lTokenTable.Rows)
            {
                // Rows are checked again for id and expiry, and the first matching row in the
                // order returned is taken.
                if(IdType == "1" && !lTokenRow.Ismember_idNull() && !lTokenRow.Isvalid_untilNull() && lTokenRow.member_id == aId && ConnectedUser.Now < lTokenRow.valid_until)
                    return new Token(ConnectedUser, lTokenRow);
                else if (IdType != "1" && !lTokenRow.Isemployee_idNull() && !lTokenRow.Isvalid_untilNull() && lTokenRow.employee_id == aId && ConnectedUser.Now < lTokenRow.valid_until)
                    return new Token(ConnectedUser, lTokenRow);
            }
            return null;
        }
    }

    public class ReportParameter
    {
        public ReportParameter(string aField, string  aValue)
        {
            Field = aField;
            value = aValue;
        }

        public ReportParameter()
        {
        }

        public string Field { get; set; }
        public string value { get; set; }
    }

    public class ReportParameters
    {
        public int EmployeeId { get; set; }
        public int ReportId { get; set; }
        public int OutputType { get; set; }
        public int ClubId { get; set; }
        public string LanguageId { get; set; }
        public string OutputFormat { get; set; }
        public string FullName { get; set; }
        public List<ReportParameter> Parameters { get; set; }
    }

    public class Tokens : BusinessObject
    {
        #region constructor
        public Tokens(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }
        #endregion
    }
}
