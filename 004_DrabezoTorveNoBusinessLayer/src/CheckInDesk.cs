using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Cashier desk side of a check-in: who is in the club today, who may be present and which
    /// users have already identified themselves.
    /// </summary>
    public class CheckInDesk : BusinessObject
    {
        public CheckInDesk(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// The check-ins of the owner's club today.
        /// </summary>
        public List<MemberCheckIn> GetToday(int aOwnerId)
        {
            using (var lTable = new DLMember.STMEMBERLOGDataTable())
            {
                // Constraints are dropped so that the rows of the fill load even when they break a
                // constraint of the typed table, such as a missing parent or a null in a required
                // column.
                lTable.Constraints.Clear();
                using (var lAdapter = TableAdapters.Create<STMEMBERLOGTableAdapter>())
                {
                    lAdapter.FillToday(lTable, aOwnerId, Now.Date);
                    var lTodayList = new List<MemberCheckIn>(lTable.Count);
                    foreach (var lRow in lTable)
                    {
                        lTodayList.Add(new MemberCheckIn(ConnectedUser, lRow));
                    }

                    return lTodayList;
                }
            }
        }

        /// <summary>
        /// The person the check-in is for: the child when there is one, otherwise the member.
        /// </summary>
        public static int PersonId(MemberCheckIn aCheckIn)
        {
            return aCheckIn.ChildMemberId > 0 ? aCheckIn.ChildMemberId : aCheckIn.MemberId;
        }

        /// <summary>
        /// Those that are present in clublocation
        /// </summary>
        public int CountPresent(IEnumerable<MemberCheckIn> aToday)
        {
            var lNow = Now;
            // A visit only counts while it has no check-out, has status 0, 5 or 13, and began less
            // than 3 hours ago. Distinct on PersonId makes two visits of the same person count
            // once, and it counts a child apart from its member.
            return aToday.Where(c => (c.CheckOutTime == null) && ((c.Status == 0) || (c.Status == 5) || (c.Status == 13))
                                     && (lNow.Subtract(c.CheckInTime).TotalHours < 3)).Select(PersonId).Distinct().Count();
        }

        /// <summary>
        /// Removes the entry from today's list.
        /// </summary>
        public void Delete(MemberCheckIn aCheckIn)
        {
            if (aCheckIn == null)
            {
                return;
            }

            using (var lAdapter = TableAdapters.Create<STMEMBERLOGTableAdapter>())
            {
                // A stored entry is removed by its sequence number. Without one, it is matched on
                // member and check-in time. An entry with neither a positive id nor a member id of
                // 0 or more is left as it is.
                if (aCheckIn.Id > 0)
                {
                    lAdapter.DeleteBySequenceNo(aCheckIn.Id);
                }
                else if (aCheckIn.MemberId >= 0)
                {
                    lAdapter.DeleteCheckIn(aCheckIn.MemberId, aCheckIn.CheckInTime);
                }
            }
        }

        /// <summary>
        /// The member scanned: the id of its member, or nothing when the barcode is unknown.
        /// </summary>
        public int? FindMemberIdByBarcode(string aBarcode)
        {
            if (string.IsNullOrWhiteSpace(aBarcode))
            {
                return null;
            }

            using (var lAdapter = TableAdapters.Create<STMEMBERTableAdapter>())
            {
                // The member barcode is unwrapped before the lookup, but the employee barcode is
                // looked up as it was given.
                return lAdapter.GetMemberIdByBarcode(ScanCode.Unwrap(ConnectedUser, aBarcode));
            }
        }

        /// <summary>
        /// The employee scanned: the id of its employee, or nothing when the barcode is unknown.
        /// </summary>
        public int? FindEmployeeIdByBarcode(string aBarcode)
        {
            if (string.IsNullOrWhiteSpace(aBarcode))
            {
                return null;
            }

            using (var lAdapter = TableAdapters.Create<STEMPTableAdapter>())
            {
                return (int?)lAdapter.GetEmpIdByBarcode(aBarcode);
            }
        }

        /// <summary>
        /// The quick pick of members the desk offers first, kept on the connected user.
        /// @parameter{checkin_picklist_onlyactive}
        /// </summary>
        public DLGeneral.STMEMBERQUICKPICKDataTable QuickPick(int aClubId)
        {
            // Once built, the check-in pick list stays on the connected user, and the parameter is
            // read only on the first call. A change to checkin_picklist_onlyactive does not apply
            // while this cache is set.
            if (ConnectedUser.mMemberQuickPickCheckIn != null)
            {
                return ConnectedUser.mMemberQuickPickCheckIn;
            }
            
            var lOnlyActive = GetParameterValue("checkin_picklist_onlyactive", aClubId);
            var lMemberQuickPick = new DLGeneral.STMEMBERQUICKPICKDataTable();
            using (var lAdapter = TableAdapters.Create<STMEMBERQUICKPICKTableAdapter>())
            {
                // With "1" the active members of all clubs are loaded, and with "2" only the
                // active members of this club. Any other value reuses the shared member pick list,
                // so both caches then hold the same table.
                if (lOnlyActive == "1")
                {
                    lAdapter.FillByActiveMultiClub(lMemberQuickPick);
                }
                else if (lOnlyActive == "2")
                {
                    lAdapter.FillByActive(lMemberQuickPick, aClubId);
                }
                else
                {
                    if (ConnectedUser.mMemberQuickPick == null)
                    {
                        ConnectedUser.mMemberQuickPick = new DLGeneral.STMEMBERQUICKPICKDataTable();
                        lAdapter.Fill(ConnectedUser.mMemberQuickPick, aClubId);
                    }

                    lMemberQuickPick = ConnectedUser.mMemberQuickPick;
                }
            }

            ConnectedUser.mMemberQuickPickCheckIn = lMemberQuickPick;
            return lMemberQuickPick;
        }

        /// <summary>
        /// The member quick pick, without the checkin settings.
        /// </summary>
        public DLGeneral.STMEMBERQUICKPICKDataTable MemberQuickPick(int aClubId)
        {
            if (ConnectedUser.mMemberQuickPick != null)
            {
                return ConnectedUser.mMemberQuickPick;
            }

            var lMemberQuickPick = new DLGeneral.STMEMBERQUICKPICKDataTable();
            using (var lAdapter = TableAdapters.Create<STMEMBERQUICKPICKTableAdapter>())
            {
                lAdapter.Fill(lMemberQuickPick, aClubId);
            }

            ConnectedUser.mMemberQuickPick = lMemberQuickPick;
            return lMemberQuickPick;
        }

        /// <summary>
        /// Updates the cached quick picks after a member was saved. A new member is added to them,
        /// a known one is only updated where it is already present.
        /// </summary>
        public void RememberSavedMember(int aMemberId, string aName, string aFirstName, string aBarcode, bool aBlocked, bool aNew)
        {
            // Name and first name are joined with one space and trimmed. For example, "Smith" with
            // a null first name gives "Smith".
            var lFullName = ((aName ?? string.Empty) + " " + (aFirstName ?? string.Empty)).Trim();
            var lToday = Now.Date;
            void Put(DLGeneral.STMEMBERQUICKPICKDataTable aTable, bool aOnlyWhenPresent)
            {
                if (aTable == null)
                {
                    return;
                }

                // FindBymember_id is the typed primary key lookup, so a member appears at most
                // once in each table.
                var lRow = aTable.FindBymember_id(aMemberId);
                if (lRow == null)
                {
                    if (aOnlyWhenPresent)
                    {
                        return;
                    }

                    aTable.AddSTMEMBERQUICKPICKRow(aMemberId, lToday, aBarcode ?? string.Empty, aBlocked, lFullName, aFirstName ?? string.Empty);
                }
                else
                {
                    lRow.fullname = lFullName;
                    lRow.firstname = aFirstName ?? string.Empty;
                    lRow.barcode = aBarcode ?? string.Empty;
                    lRow.block = aBlocked;
                    lRow.last_visit = lToday;
                }
            }

            // A new member is added; an existing one is only updated where it is already present.
            // When both caches hold the same table, Put runs on it only once, so a new member is
            // not added twice and no duplicate key error is raised.
            if (!ReferenceEquals(ConnectedUser.mMemberQuickPickCheckIn, ConnectedUser.mMemberQuickPick))
            {
                Put(ConnectedUser.mMemberQuickPickCheckIn, !aNew);
            }

            Put(ConnectedUser.mMemberQuickPick, !aNew);
        }
        
        /// <summary>
        /// The member carrying that full name, when the quick pick knows him.
        /// </summary>
        public int? FindMemberIdByName(string aFullName, int aClubId)
        {
            if (string.IsNullOrWhiteSpace(aFullName))
            {
                return null;
            }

            // Single quotes are doubled so that the name stays a valid DataTable filter literal.
            // When several members share the name, the first row found is returned.
            var lRows = (DLGeneral.STMEMBERQUICKPICKRow[]) QuickPick(aClubId).Select("fullname = '" + aFullName.Replace("'", "''") + "'");
            return lRows.Length == 0 ? (int?) null : lRows[0].member_id;
        }

        /// <summary>
        /// Unwraps a scanned id and tells whether it is a barcode. An id that is no number may be
        /// the full name of a member in the quick pick: then the id of that member is returned.
        /// </summary>
        public string Normalize(string aId, int aClubId, out bool aIsBarcode)
        {
            aIsBarcode = false;
            aId = ScanCode.Unwrap(ConnectedUser, aId);
            // This sets the barcode flag only. The parse below can still override it.
            if (FindMemberIdByBarcode(aId).HasValue)
            {
                aIsBarcode = true;
            }

            // A value counts as a barcode when it is not an integer, or when it has a leading
            // zero, as in "0123". Only "0" itself is allowed to start with zero and still count as
            // an id.
            if (!int.TryParse(aId, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var lMemberId) || ((aId != "0") && aId.StartsWith("0")))
            {
                aIsBarcode = true;

                // A value that starts with zero is never looked up as a name.
                if ((!aId.StartsWith("0")) && (aId.Trim().Length > 0))
                {
                    var lIdFromName = FindMemberIdByName(aId, aClubId);
                    if (lIdFromName != null)
                    {
                        aIsBarcode = false;
                        return lIdFromName.ToString();
                    }
                }
            }

            return aId;
        }

        /// <summary>
        /// The qr code that the scan is, when it is one of ours.
        /// </summary>
        public QrCode FindQrCode(string aId)
        {
            aId = ScanCode.Unwrap(ConnectedUser, aId);
            // Only a value of 36 characters with a dash is tried, which is the length of a
            // hyphenated GUID. Anything else is not sent to QrCode at all.
            if (string.IsNullOrEmpty(aId) || (aId.Length != 36) || !aId.Contains("-"))
            {
                return null;
            }

            try
            {
                return new QrCode(ConnectedUser, aId);
            }
            catch (BLException)
            {
                return null;
            }
        }

        /// <summary>
        /// Remembers the id that was scanned when it is unknown, in a parameter of the club.
        /// </summary>
        public void StoreUnknownUid(string aId, int aClubId)
        {
            // An id that is empty or longer than 50 characters is not stored.
            if (string.IsNullOrEmpty(aId) || (aId.Length > 50))
            {
                return;
            }

            // The parameter is updated when it already exists, and inserted otherwise, so the club
            // keeps only the last unknown id.
            if (ConnectedUser.Parameters.HasParameter("last_unknown_uid", aClubId, true))
            {
                using (var lAdapter = TableAdapters.Create<STPARAMETERTableAdapter>())
                {
                    lAdapter.UpdateParameter(aId, "CheckIn.CheckIn", "last_unknown_uid", aClubId);
                }
            }
            else
            {
                ConnectedUser.Parameters.Insert("last_unknown_uid", aId, aClubId, "", "", true);
            }
        }

        /// <summary>
        /// Refuses a qr code that was already used, and tells whose it is when that is known.
        /// </summary>
        public string RefuseUsedQrCode(QrCode aQrCode, int aClubId, int aPointId, string aPointName, string aCreatedBy, out int aMemberId, out string aFullName, out int aSeqNo)
        {
            aMemberId = 0;
            aFullName = string.Empty;
            aSeqNo = 0;
            string lMessage;
            if (aQrCode.QrType == QrCode.QrTypes.Member)
            {
                // Only a member QR code leaves a check-in line. For an employee code, aMemberId
                // and aSeqNo stay 0, and for any other type the name also stays empty.
                var lMember = new Member(ConnectedUser, aQrCode.ItemId, false, 0) { CheckInOwnerId = aClubId };
                aMemberId = lMember.MemberId;
                aFullName = lMember.FullName;
                lMessage = aQrCode.AlreadyUsedMessage(lMember.LanguageId, lMember.FullName);
                lMember.InsertCheckin(lMessage, CheckInResultType.NoAccessCheckInPoint, "",
                    aPointId, aPointName ?? string.Empty, aCreatedBy);
                aSeqNo = lMember.LastCheckInSequenceNoToday;
            }
            else if (aQrCode.QrType == QrCode.QrTypes.Employee)
            {
                var lEmployee = ConnectedUser.Employees.FindById(aQrCode.ItemId) ?? new Employee(ConnectedUser, aQrCode.ItemId);
                aFullName = lEmployee.FullName;
                lMessage = aQrCode.AlreadyUsedMessage(lEmployee.LanguageId, lEmployee.FullName);
            }
            else
            {
                lMessage = aQrCode.AlreadyUsedMessage(ConnectedUser.CultureId, string.Empty);
            }

            return lMessage;
        }

        /// <summary>
        /// Logs that the gate was opened, when that is asked for (@parameter{checkin_open_gate_log}).
        /// The open is logged on member 0, when that member exists.
        /// </summary>
        /// <returns>Whether the open was logged.</returns>
        public bool LogGateOpened(Club aClub, ClientDisplay aPoint, Employee aEmployee)
        {
            if (aClub == null || GetParameterValue("checkin_open_gate_log", aClub.Id) != "1")
            {
                return false;
            }

            using (var lMemberAdapter = TableAdapters.Create<STMEMBERTableAdapter>())
            {
                // The gate open is written as a check-in of member 0. Without that row nothing is
                // logged, and the method returns false.
                if (Convert.ToInt32(lMemberAdapter.ExistsId(0) ?? 0) <= 0)
                {
                    return false;
                }
            }

            aClub.InsertCheckIn(0, Translate("chkOpenGate"), CheckInResultType.GateOpened, aPoint, aEmployee, "");
            return true;
        }
        
        /// <summary>
        /// True when the member has more than one current subscription today. A subscription of
        /// type 2 without visits left does not count.
        /// </summary>
        public bool HasSeveralSubsToday(Member aMember)
        {
            using (var lAdapter = TableAdapters.Create<STMEMBERPAYTableAdapter>())
            {
                using (var lData = lAdapter.GetDataByCurrentSub(Now.Date, aMember.MemberId))
                {
                    int lSubType = 0, lSubId = 0;
                    foreach (var lRow in lData)
                    {
                        // Rows of the same subscription are counted once. This relies on the rows
                        // of one sub_id coming one after another.
                        if (lRow.sub_id != lSubId)
                        {
                            // A subscription of type 2 is skipped when it has no visits left,
                            // whether the count is null or 0.
                            if (!((lRow.sub_type == (int)SubType.VisitsLimited) && (lRow.Ismax_visits_leftNull() || (lRow.max_visits_left == 0))))
                            {
                                // The method returns as soon as a second counting subscription is
                                // found.
                                if (++lSubType > 1)
                                {
                                    return true;
                                }
                            }
                        }

                        lSubId = lRow.sub_id;
                    }

                    return false;
                }
            }
        }
        
        
        /// <summary>
        /// True when the member has to choose which subscription the check-in uses.
        /// </summary>
        public bool MustChooseSubscription(Member aMember, bool aAlwaysAsk, int aClubId)
        {
            // The subscription count is only queried when the member has no different kinds of
            // subscriptions and asking is forced.
            var lAsksFirstName = (!aMember.HasDifferentKindsOfSubs) && aAlwaysAsk && HasSeveralSubsToday(aMember);
            // When checkin_sub_over_turnard_at_gate is "2", the member is only asked to choose
            // when aAlwaysAsk is set.
            return (aMember.HasDifferentKindsOfSubs || lAsksFirstName)
                && ((GetParameterValue("checkin_sub_over_turnard_at_gate", aClubId) != "2")
                || aAlwaysAsk);
        }

        /// <summary>
        /// The current subscriptions of the member that may give access, each with whether it is
        /// allowed at this check-in point and club, and why not.
        /// </summary>
        public List<CheckInSubChoice> SubscriptionChoices(Member aMember, int aClubId, int aCheckInPointId, string aLanguageId)
        {
            var lChoices = new List<CheckInSubChoice>();
            var lToday = Now.Date;
            foreach (DLMember.STMEMBERPAYRow lRow in aMember.Subscriptions.GetData.Rows)
            {
                // Only subscriptions running today are kept. A null end date means the
                // subscription is open-ended.
                if (lRow.sub_begin > lToday || (!lRow.Issub_endNull() && lRow.sub_end < lToday))
                {
                    continue;
                }

                var lSub = ConnectedUser.Subscriptions.FindSubscriptionById(lRow.sub_id) ?? new Subscription(ConnectedUser, lRow.sub_id);
                var lVisitCounter = lSub.SubscriptionType == SubType.VisitsLimited;
                // Only plain subscriptions and visit-limited ones with visits left are offered.
                // Any other type is skipped.
                if (lSub.SubscriptionType != SubType.Subscription && !(lVisitCounter && (!lRow.Ismax_visits_leftNull() && (lRow.max_visits_left > 0))))
                {
                    continue;
                }

                var lChoice = new CheckInSubChoice { SubId = lSub.Id, Description = lSub.Description, ValidUntil = lRow.Issub_endNull() ? (DateTime?) null : lRow.sub_end};
                if (lVisitCounter)
                {
                    using (var lPayAdapter = TableAdapters.Create<STMEMBERPAYTableAdapter>())
                    {
                        lChoice.VisitsLeft = Convert.ToInt32(lPayAdapter.GetVisistsLeftBySubId(aMember.MemberId, lRow.sub_id));
                    }
                }

                // Point access is checked first, and its message is the reason shown. The club
                // check only applies once point access is granted.
                var lAccess = lSub.HasAccessDisplay(aLanguageId, aCheckInPointId);
                if (lAccess.ReturnCode != ReturnCodes.Ok)
                {
                    lChoice.Allowed = false;
                    lChoice.Reason = lAccess.Message;
                }
                else if (!lSub.get_HasClubAccessCheckIn(aClubId))
                {
                    lChoice.Allowed = false;
                    lChoice.Reason = ConnectedUser.LanguageResources.Translate("msgMultiClubNotAllowed", aLanguageId, ConnectedUser.Clubs.SafeClubDescription(aClubId));
                }

                lChoices.Add(lChoice);
            }

            return lChoices;
        }
    }
}
