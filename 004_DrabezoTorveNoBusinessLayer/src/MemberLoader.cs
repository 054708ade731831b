/*
 * Runs the GetMemberDetails stored procedure once, in the constructor, and fills a single DLMember
 * dataset. The procedure receives the details level, the member id and an optional uid, and the
 * uid is first passed through ScanCode.Unwrap. Table mappings route the result sets in order:
 * counts, member, payments, suspensions, and, at details level 1, also files and attachments. All
 * other members then work on that in-memory snapshot and never reload it. Count properties look up
 * keyed rows in GETMEMBERCOUNTS and fall back to zero. The subscription helpers filter STMEMBERPAY
 * rows by member, subscription and date. Dispose releases the dataset.
 */
using System;
using Microsoft.Data.SqlClient;
using SqlDataAdapter = Microsoft.Data.SqlClient.SqlDataAdapter;

namespace Drabezo.TorveNo.BusinessLayer;
using DataLayer;
using System.ComponentModel;
using System.Data;
using System.Threading.Tasks;

/// <summary>
/// Initialises the member's data when a member is selected
/// </summary>
public class MemberLoader : BusinessObject, IDisposable
{
    /// <summary>
    /// Used by get_CountMemberPay, Files and Attachments. The subscription helpers take their
    /// member id as a separate argument instead.
    /// </summary>
    public int MemberId;

    private MemberFiles mFiles;

    private MemberAttachments mMemberAttachments;

    private readonly DLMember DLMember1;

    public DLMember Dataset()
    { return DLMember1; }

    public readonly int Details;

    public bool Exists
    {
        // True when the procedure returned at least one member row for the given id or uid.
        get { return DLMember1.STMEMBER.Rows.Count > 0; }
    }

    public bool HasCounts
    {
        get { return Details == 1; }
    }

    public MemberLoader(ConnectedUser aConnectedUser, int aDetails, int aMemberId, string aUid = "")
    {
        ConnectedUser = aConnectedUser;
        MemberId = aMemberId;
        Details = aDetails;
        ConnectedUser = aConnectedUser;
        if (!string.IsNullOrEmpty(aUid))
        {
            // The unwrapped value, not the raw scan text, is what the procedure receives as @uid.
            aUid = ScanCode.Unwrap(aConnectedUser, aUid);
        }

        using (SqlConnection connection = ConnectedUser.GetConnection())
        {
            using (SqlCommand dbCommand = new SqlCommand("GetMemberDetails", connection))
            {
                dbCommand.CommandType = CommandType.StoredProcedure;
                dbCommand.Parameters.Add(new SqlParameter("@details", SqlDbType.Int, 32,
                    ParameterDirection.Input, 0, 0, string.Empty, DataRowVersion.Current, false, aDetails,
                    string.Empty, string.Empty, string.Empty));
                dbCommand.Parameters.Add(new SqlParameter("@member_id", SqlDbType.Int, 32,
                    ParameterDirection.Input, 0, 0, string.Empty, DataRowVersion.Current, false, aMemberId,
                    string.Empty, string.Empty, string.Empty));
                // The uid goes in as NVarChar with a size of 50.
                dbCommand.Parameters.Add(new SqlParameter("@uid", SqlDbType.NVarChar, 50,
                    ParameterDirection.Input, 0, 0, string.Empty, DataRowVersion.Current, false, aUid,
                    string.Empty, string.Empty, string.Empty));
                using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(dbCommand))
                {
                    // The mappings depend on the order in which the procedure returns its result
                    // sets. "Table" is the first set, "Table1" the second, and so on. Reordering
                    // the procedure's SELECTs would fill the wrong typed tables.
                    sqlDataAdapter.TableMappings.Add("Table", "GETMEMBERCOUNTS");
                    sqlDataAdapter.TableMappings.Add("Table1", "STMEMBER");
                    sqlDataAdapter.TableMappings.Add("Table2", "STMEMBERPAY");
                    sqlDataAdapter.TableMappings.Add("Table3", "STMEMBERSUSPEND");
                    // At any other details level, STMEMBERFILE and STMEMBERATTACHMENT are not
                    // mapped, so Files and Attachments wrap tables the procedure did not fill.
                    if (aDetails == 1)
                    {
                        sqlDataAdapter.TableMappings.Add("Table4", "STMEMBERFILE");
                        sqlDataAdapter.TableMappings.Add("Table5", "STMEMBERATTACHMENT");
                    }

                    DLMember1 = new DLMember();
                    sqlDataAdapter.Fill(DLMember1);
                }
            }
        }
    }

    public int CountMemberTests
    {
        get
        {
            // The counts table is keyed by id. A missing "membertests" row gives 0 instead of a
            // null reference. The other count properties follow the same rule.
            if (DLMember1.GETMEMBERCOUNTS.FindByid("membertests") != null)
            {
                return DLMember1.GETMEMBERCOUNTS.FindByid("membertests").value;
            }

            return 0;
        }
    }

    public int CountMemberSets
    {
        get
        {
            if (DLMember1.GETMEMBERCOUNTS.FindByid("memberset") != null)
            {
                return DLMember1.GETMEMBERCOUNTS.FindByid("memberset").value;
            }

            return 0;
        }
    }

    public int CountSentItems
    {
        get
        {
            if (DLMember1.GETMEMBERCOUNTS.FindByid("sentitems") != null)
            {
                return DLMember1.GETMEMBERCOUNTS.FindByid("sentitems").value;
            }

            return 0;
        }
    }

    public int CountAmountZero
    {
        get
        {
            // Same lookup as the other counts, written as a conditional expression.
            return (DLMember1.GETMEMBERCOUNTS.FindByid("memberpayamountzero") != null) 
                ? DLMember1.GETMEMBERCOUNTS.FindByid("memberpayamountzero").value 
                : 0;
        }
    }

    public int get_CountMemberPay(int aSubType)
    {
        string memberIdFilter = MemberId.ToString();
        string subTypeFilter = aSubType.ToString();
        // Builds a DataTable.Select filter from two integers. For example, MemberId 12 and
        // aSubType 3 give "member_id = 12 and sub_type = 3", and the result is the number of
        // matching rows.
        return DLMember1.STMEMBERPAY.Select("member_id = " + memberIdFilter + " and sub_type = " +
                                            subTypeFilter).Length;
    }

    public int CountChildMembers
    {
        get
        {
            if (DLMember1.GETMEMBERCOUNTS.FindByid("memberchilds") != null)
            {
                return DLMember1.GETMEMBERCOUNTS.FindByid("memberchilds").value;
            }

            return 0;
        }
    }

    public decimal GetRemainderAllSubscriptions
    {
        get
        {
            if (DLMember1.GETMEMBERCOUNTS.FindByid("getsumopenremainders") != null)
            {
                // A row that exists but holds a null value also yields 0M.
                return (DLMember1.GETMEMBERCOUNTS.FindByid("getsumopenremainders").IsvalueNull())? 0M: DLMember1.GETMEMBERCOUNTS.FindByid("getsumopenremainders").value;
            }

            return 0M;
        }
    }

    public MemberFiles Files
    {
        get
        {
            // Created once from the loaded file table. Later reads return the same instance and
            // its changes.
            if (mFiles == null)
            {
                mFiles = new MemberFiles(ConnectedUser, MemberId, DLMember1.STMEMBERFILE);
                return mFiles;
            }

            return mFiles;
        }
    }
    public MemberAttachments Attachments
    {
        get
        {
            if (mMemberAttachments == null)
            {
                mMemberAttachments = new MemberAttachments(ConnectedUser, MemberId, DLMember1.STMEMBERATTACHMENT);
                return mMemberAttachments;
            }

            return mMemberAttachments;
        }
    }

    /// <summary>
    /// ImportRow copies each match into aTable, and that same table is returned. A row is active
    /// when its begin date is on or before aDate and it either has no end or ends on or after
    /// aDate. Only the row dates are truncated, so an aDate with a time of day fails the end test
    /// for rows ending that same day.
    /// </summary>
    public DLMember.STMEMBERPAYDataTable GetActiveSubscriptions(ref DLMember.STMEMBERPAYDataTable aTable,
        DateTime aDate, int aCheckInMemberId)
    {
        foreach (DLMember.STMEMBERPAYRow lRow in Dataset().STMEMBERPAY)
        {
            if (lRow.member_id == aCheckInMemberId && lRow.sub_type != (int)SubType.Cost && (lRow.sub_begin.Date <= aDate &&
                                                                           (lRow.Issub_endNull() ||
                                                                            lRow.sub_end.Date >=
                                                                            aDate)))
                aTable.ImportRow(lRow);
        }

        return aTable;
    }

    /// <summary>
    /// Same selection as GetActiveSubscriptions, without the date test, so past and future rows of
    /// every non-cost type are included.
    /// </summary>
    public DLMember.STMEMBERPAYDataTable GetAllSubscriptions(ref DLMember.STMEMBERPAYDataTable aTable,
        int aCheckInMemberId)
    {
        foreach (DLMember.STMEMBERPAYRow lRow in Dataset().STMEMBERPAY)
        {
            if (lRow.member_id == aCheckInMemberId && lRow.sub_type != (int)SubType.Cost)
                aTable.ImportRow(lRow);
        }

        return aTable;
    }

    /// <summary>
    /// The mirror of GetActiveSubscriptions: it keeps only rows of the Cost sub type, with the same
    /// inclusive date window.
    /// </summary>
    public DLMember.STMEMBERPAYDataTable GetActiveCosts(ref DLMember.STMEMBERPAYDataTable aTable, DateTime aDate,
        int aCheckInMemberId)
    {
        foreach (DLMember.STMEMBERPAYRow lRow in Dataset().STMEMBERPAY)
        {
            if (lRow.member_id == aCheckInMemberId && lRow.sub_type == (int)SubType.Cost && (lRow.sub_begin.Date <= aDate &&
                                                                           (lRow.Issub_endNull() ||
                                                                            lRow.sub_end.Date >=
                                                                            aDate)))
                aTable.ImportRow(lRow);
        }

        return aTable;
    }
    
    public DLMember.STMEMBERSUSPENDDataTable GetActiveSuspensions(ref DLMember.STMEMBERSUSPENDDataTable aTable)
    {
        foreach (DLMember.STMEMBERSUSPENDRow lRow in Dataset().STMEMBERSUSPEND)
        {
            // Uses DateTime.Today and not ConnectedUser.Today, and does not filter by member, so
            // every loaded suspension row covering today is copied.
            if (lRow.suspend_from.Date <= DateTime.Today && lRow.suspend_to.Date >= DateTime.Today)
                aTable.ImportRow(lRow);
        }

        return aTable;
    }

    public decimal GetSumAmountBySub(int aSubId, int aCheckInMemberId)
    {
        decimal lSum = 0;
        foreach (DLMember.STMEMBERPAYRow lRow in Dataset().STMEMBERPAY)
        {
            // Only rows active on ConnectedUser.Today count, and each adds its
            // MemberSubscription.TotalAmount. With no matching rows the sum stays 0.
            if (lRow.member_id == aCheckInMemberId && lRow.sub_id == aSubId && (lRow.sub_begin.Date <= ConnectedUser.Today && (lRow.Issub_endNull() || lRow.sub_end.Date >= ConnectedUser.Today)))
            {
                var sub = new MemberSubscription(ConnectedUser, lRow);
                lSum += sub.TotalAmount;
            }
        }

        return lSum;
    }

    public decimal GetSumRemainderBySubId(int aSubId, int aCheckInMemberId)
    {
        decimal lSumRemainder = 0;
        foreach (DLMember.STMEMBERPAYRow lRow in Dataset().STMEMBERPAY)
        {
            // Same active-row test as GetSumAmountBySub, but it adds each subscription's
            // Remainder.
            if (lRow.member_id == aCheckInMemberId && lRow.sub_id == aSubId && (lRow.sub_begin.Date <= ConnectedUser.Today && (lRow.Issub_endNull() || lRow.sub_end.Date >= ConnectedUser.Today)))
            {
                var sub = new MemberSubscription(ConnectedUser, lRow);
                lSumRemainder += sub.Remainder;
            }
        }

        return lSumRemainder;
    }
    
    public bool HasActiveSubscription(int aSubId, int aCheckInMemberId)
    {
        foreach (DLMember.STMEMBERPAYRow lRow in Dataset().STMEMBERPAY)
        {
            // Returns at the first row of this subscription that is active on ConnectedUser.Today.
            if (lRow.member_id == aCheckInMemberId && lRow.sub_id == aSubId && (lRow.sub_begin.Date <= ConnectedUser.Today && (lRow.Issub_endNull() || lRow.sub_end.Date >= ConnectedUser.Today)))
                return true;
        }

        return false;
    }
    public bool HasActiveSubscriptionInGrace(int aSubId, int aGraceDays, int aCheckInMemberId)
    {
        foreach (DLMember.STMEMBERPAYRow lRow in Dataset().STMEMBERPAY)
        {
            // The first active matching row decides the answer. An open-ended row returns false.
            // Otherwise the days from DateTime.Today to the full sub_end value are compared with
            // aGraceDays. For example, with aGraceDays 7 and an end three days ahead, 3 ≤ 7 gives
            // true.
            if (lRow.member_id == aCheckInMemberId && lRow.sub_id == aSubId && (lRow.sub_begin.Date <= ConnectedUser.Today && (lRow.Issub_endNull() || lRow.sub_end.Date >= ConnectedUser.Today)))
            {
                if (lRow.Issub_endNull())
                    return false;
                return (lRow.sub_end.Subtract(DateTime.Today)).TotalDays <= aGraceDays;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Matches any loaded row of the subscription for the member, whatever its dates.
    /// </summary>
    public bool CheckWasSubscriptionEverAssigned(int aSubId, int aCheckInMemberId)
    {
        foreach (DLMember.STMEMBERPAYRow lRow in Dataset().STMEMBERPAY)
        {
            if (lRow.member_id == aCheckInMemberId && lRow.sub_id == aSubId)
                return true;
        }
        return false;
    }

    /// <summary>
    /// DLMember derives from MarshalByValueComponent, and the cast calls that type's Dispose on the
    /// loaded dataset.
    /// </summary>
    public void Dispose()
    {
        ((MarshalByValueComponent)DLMember1)?.Dispose();
    }
}
