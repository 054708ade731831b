/*
 * Keeps in-memory tables of member and employee fingerprint templates, plus the highest member
 * finger sequence number loaded so far, so that new member prints in the database can be picked up
 * in small increments. Refresh loads member prints for an owner through the GetFingerprints
 * procedure, all employee prints, and the current maximum sequence number. CheckAddNewPrints,
 * throttled to one query per 10 seconds, loads the prints above that mark and inserts them at the
 * front of the member table. AddMemberPrint does the same right after saving a new print but
 * leaves its own print out. The delete methods remove prints from the entity and from the local
 * tables.
 */
using System;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLEmployee;
using Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLMember;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class FingerPrintManager : BusinessObject
    {
        public RawImage LastFingerPrint;
        public STMEMBERFINGERPRINTDataTable mFingerPrints;
        public STEMPFINGERPRINTDataTable mFingerEmpPrints;
        /// <summary>
        /// The highest finger_sequence_no known to be loaded; FillFromSequenceNo is called with it
        /// to fetch newer prints, and each loader raises it row by row.
        /// </summary>
        public int mMaxFingerPrintSequenceNo = 0;
        /// <summary>
        /// Holds the time of the last database check; because it starts at construction time, a
        /// CheckAddNewPrints call within 10 seconds of creation does nothing.
        /// </summary>
        private DateTime mCheckAddNewPrints = DateTime.Now;

        //---------------------------
        public FingerPrintManager(ConnectedUser aConnectedUser, int aOwnerId = 0)
        {
            ConnectedUser = aConnectedUser;
            Refresh(aOwnerId);
        }

        //---------------------------
        public void Refresh(int aOwnerId = 0)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                using (SqlCommand lCommand = new SqlCommand("GetFingerprints", lConnection) { CommandType = CommandType.StoredProcedure })
                {
                    lCommand.Parameters.Add(new SqlParameter("@owner", SqlDbType.Int, 32,
                                       ParameterDirection.Input, 0, 0, "",
                                       DataRowVersion.Current, false, aOwnerId, "", "", ""));
                    using (SqlDataAdapter lAdapter = new SqlDataAdapter(lCommand))
                    {
                        mFingerPrints = new STMEMBERFINGERPRINTDataTable();
                        // Maps the procedure's first result set to STMEMBERFINGERPRINT, so Fill
                        // puts the rows into the typed table's columns.
                        lAdapter.TableMappings.Add("Table", "STMEMBERFINGERPRINT");
                        // Each Refresh builds a new table, so rows added by earlier checks or adds
                        // are dropped and loaded again from the database.
                        lAdapter.Fill(mFingerPrints);

                        using (STEMPFINGERPRINTTableAdapter lTa = TableAdapters.EmployeeFingerPrintTableAdapter)
                        {
                            mFingerEmpPrints = lTa.GetData();
                            using (STMEMBERFINGERPRINTTableAdapter lTaMem = TableAdapters.MemberFingerPrintTableAdapter)
                            {
                                Nullable<int> lMaxSequenceNo = lTaMem.SelectMaxSequenceNo();
                                // A null maximum, as when no prints exist, leaves the counter
                                // unchanged (0 on the first load).
                                if (lMaxSequenceNo != null)
                                    mMaxFingerPrintSequenceNo = (int)lMaxSequenceNo;
                            }
                        }
                    }
                }
            }
        }


        //-------------------------------------
        public void CheckAddNewPrints()
        {
            // If the last check was less than 10 seconds ago, the method returns at once. For
            // example, a call 7 seconds after the last check returns, while a call after 11
            // seconds queries the database.
            if (mCheckAddNewPrints.AddSeconds(10) > DateTime.Now)
                return;

            // The timestamp moves before the query, so even a query that throws waits 10 seconds
            // before the next try.
            mCheckAddNewPrints = DateTime.Now;
            using (STMEMBERFINGERPRINTTableAdapter lTaMem = TableAdapters.MemberFingerPrintTableAdapter)
            {
                Nullable<int> lNewMax = lTaMem.SelectMaxSequenceNo();
                if (lNewMax == null)
                    return;
                // Only a larger maximum triggers a fetch; a maximum that dropped because prints
                // were deleted goes unnoticed.
                if (lNewMax > mMaxFingerPrintSequenceNo)
                {
                    using (STMEMBERFINGERPRINTDataTable lNewPrints = new STMEMBERFINGERPRINTDataTable())
                    {
                        lTaMem.FillFromSequenceNo(lNewPrints, mMaxFingerPrintSequenceNo);
                        foreach (STMEMBERFINGERPRINTRow lPrint in lNewPrints.Rows)
                        {
                            // The fetched rows are copied into new rows of mFingerPrints, because
                            // a DataRow can belong to only one table.
                            STMEMBERFINGERPRINTRow lRow = mFingerPrints.NewSTMEMBERFINGERPRINTRow();
                            lRow.member_id = lPrint.member_id;
                            lRow.finger_sequence_no = lPrint.finger_sequence_no;
                            lRow.template = lPrint.template;
                            // InsertAt 0 puts each new print ahead of the existing rows.
                            mFingerPrints.Rows.InsertAt(lRow, 0);
                            // The counter is raised per loaded row rather than set to lNewMax, so
                            // it covers only prints actually brought in.
                            if (lPrint.finger_sequence_no > mMaxFingerPrintSequenceNo)
                                mMaxFingerPrintSequenceNo = lPrint.finger_sequence_no;
                        }
                    }
                }
            }
        }

        //---------------------------
        public int CountNeverUsed(int aOwnerId)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                Nullable<int> lRes = (Nullable<int>)DLMemberFingerprints.CountNeverUsed(lConnection, aOwnerId);
                // A null count from the data layer is returned as 0.
                return lRes ?? 0;
            }
        }

        //--------------------------
        public void UpdateLastUsed(int aFingerSequenceNo)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                DLMemberFingerprints.UpdateLastused(lConnection, aFingerSequenceNo);
            }
        }

        //------------------------------
        public void AddMemberPrint(Member aMember, byte[] aTemplate)
        {
            aMember.AddFingerPrint(aTemplate);
            // The local row has no finger_sequence_no set; prints added since the counter are then
            // loaded from the database (except this one) so a later CheckAddNewPrints does not load this print again.
            STMEMBERFINGERPRINTRow lRow = mFingerPrints.NewSTMEMBERFINGERPRINTRow();
            lRow.template = aTemplate;
            lRow.member_id = aMember.MemberId;
            mFingerPrints.Rows.InsertAt(lRow, 0);
            using (STMEMBERFINGERPRINTTableAdapter lTa = TableAdapters.MemberFingerPrintTableAdapter)
            using (STMEMBERFINGERPRINTDataTable lNewPrints = new STMEMBERFINGERPRINTDataTable())
            {
                lTa.FillFromSequenceNo(lNewPrints, mMaxFingerPrintSequenceNo);
                // lOwnSkipped lets exactly one fetched row with this member and the same template
                // bytes be skipped, since a local row for it was inserted above. For example, if
                // the fetch returns print 41 of another member and print 42 of this member with
                // equal bytes, 41 is inserted, 42 is skipped, and the counter becomes 42.
                bool lOwnSkipped = false;
                foreach (STMEMBERFINGERPRINTRow lPrint in lNewPrints.Rows)
                {
                    // The counter is raised before the skip check, so the member's own print
                    // number is counted too, and a later CheckAddNewPrints does not fetch it.
                    if (lPrint.finger_sequence_no > mMaxFingerPrintSequenceNo)
                        mMaxFingerPrintSequenceNo = lPrint.finger_sequence_no;
                    if (!lOwnSkipped && lPrint.member_id == aMember.MemberId && lPrint.template.SequenceEqual(aTemplate))
                    {
                        lOwnSkipped = true;
                        continue;
                    }
                    STMEMBERFINGERPRINTRow lOther = mFingerPrints.NewSTMEMBERFINGERPRINTRow();
                    lOther.member_id = lPrint.member_id;
                    lOther.finger_sequence_no = lPrint.finger_sequence_no;
                    lOther.template = lPrint.template;
                    mFingerPrints.Rows.InsertAt(lOther, 0);
                }
            }
        }

        //------------------------------
        public void AddEmployeePrint(Employee aEmployee, byte[] aTemplate)
        {
            aEmployee.AddFingerPrint(aTemplate);
            // Employee prints are added only to the local table; no sequence counter is kept for
            // them.
            STEMPFINGERPRINTRow lRow = mFingerEmpPrints.NewSTEMPFINGERPRINTRow();
            lRow.template = aTemplate;
            lRow.emp_id = aEmployee.EmployeeId;
            mFingerEmpPrints.Rows.InsertAt(lRow, 0);
        }

        //------------------------------
        public void DeleteMemberPrints(Member aMember)
        {
            aMember.DeleteFingerPrints();

            // The loop runs backwards because Delete removes a row in the Added state from the
            // collection at once, which would shift the indexes in a forward loop.
            for (int i = mFingerPrints.Rows.Count - 1; i >= 0; i--)
            {
                STMEMBERFINGERPRINTRow lRow = (STMEMBERFINGERPRINTRow)mFingerPrints.Rows[i];
                if (lRow.member_id == aMember.MemberId)
                    lRow.Delete();
            }
            // AcceptChanges drops the rows marked deleted from the local table; this table is not
            // saved through an adapter here.
            mFingerPrints.AcceptChanges();
        }

        //------------------------------
        public void DeleteEmployeePrints(Employee aEmployee)
        {
            aEmployee.DeleteFingerPrints();

            for (int i = mFingerEmpPrints.Rows.Count - 1; i >= 0; i--)
            {
                STEMPFINGERPRINTRow lRow = (STEMPFINGERPRINTRow)mFingerEmpPrints.Rows[i];
                if (lRow.emp_id == aEmployee.EmployeeId)
                    lRow.Delete();
            }
            mFingerEmpPrints.AcceptChanges();
        }

        //########################
        public struct RawImage
        {
            public object img;
            public long width;
            public long height;
            public long res;
        }
    }
}
