using System;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;

namespace ClubBarTender
{
    /// <summary>Undoing a sale of today chosen in the bar layout's list (BarLayoutCtrl.UndoSelectedItems).</summary>
    public partial class Main : BaseForm, CTEPDotNetLib.IServiceListener
    {
        /// <summary>
        /// Undoes a sold line: a credit top-up (aCreditSequenceNo -1) is taken back from the member;
        /// a line paid on a subscription goes back to that subscription; a reservation's payment is
        /// undone on the reservation; any other line is deleted, its credit refunded and its stock
        /// put back.
        /// </summary>
        public void UndoItem(int aSequenceNo, int aCreditSequenceNo = 0)
        {
            if (!TestConnection.TestSqlConnection())
                return;
            mLastActionTimeStamp = DateTime.Now;

            if (aCreditSequenceNo == -1)
            {
                STMEMBERCREDITDataTable lCredits = ConnectedUser.TableAdapters.MemberCreditTableAdapter.GetDataBySequenceNo(aSequenceNo);
                if (lCredits.Rows.Count != 1)
                    return;
                var lCreditRow = (STMEMBERCREDITRow)lCredits.Rows[0];
                ConnectedUser.TableAdapters.MemberCreditTableAdapter.DeleteCredit(aSequenceNo);
                ConnectedUser.TableAdapters.MemberTableAdapter.RaiseCredit(-1 * lCreditRow.amount, lCreditRow.member_id);
                RefreshMemberCredit(lCreditRow.member_id);
                BarLayoutCtrl1.RefreshToday();
            }

            STMEMBERPOSDataTable lLines = ConnectedUser.TableAdapters.MemberPosTableAdapter.GetDataBySequenceNo(aSequenceNo);
            if (lLines.Rows.Count != 1)
                return;
            var lLine = (STMEMBERPOSRow)lLines.Rows[0];

            if (!lLine.Issub_pay_sequenceNull() && lLine.sub_pay_sequence > 0)
            {
                UndoSubscriptionItem(lLine.pos_sequence_id, lLine.sub_pay_sequence, lLine.Iscredit_sequence_noNull() ? 0 : lLine.credit_sequence_no);
                return;
            }

            if (!lLine.Isset_sequence_noNull() && lLine.set_sequence_no > 0)
            {
                new Reservation(ConnectedUser, lLine.set_sequence_no, null).UndoPayment(aSequenceNo);
                SendMessageToTorveNo(string.Format("RESERVATION UNPAID {0}", lLine.set_sequence_no));
                return;
            }

            ConnectedUser.TableAdapters.MemberPosTableAdapter.DeletePositem(aSequenceNo);
            if (aCreditSequenceNo > 0)
                UndoCredit(aCreditSequenceNo, lLine.amount, lLine.member_id);
            if (lLine.item_id > 0 && ConnectedUser.PosItems.Contains(lLine.item_id))
            {
                ConnectedUser.PosItems.FindById(lLine.item_id).SubstractStock(-1 * lLine.quantity, Club.Id);
                BarLayoutCtrl1.RefreshFromDB(lLine.item_id);
            }
            SetSalesToday();
        }

        /// <summary>Deletes a credit movement and gives the member the amount back.</summary>
        public void UndoCredit(int aCreditSequenceNo, decimal aAmount, int aMemberId)
        {
            if (!TestConnection.TestSqlConnection())
                return;
            mLastActionTimeStamp = DateTime.Now;
            ConnectedUser.TableAdapters.MemberCreditTableAdapter.DeleteCredit(aCreditSequenceNo);
            ConnectedUser.TableAdapters.MemberTableAdapter.RaiseCredit(aAmount, aMemberId);
            RefreshMemberCredit(aMemberId);
            BarLayoutCtrl1.RefreshToday();
        }

        /// <summary>Deletes a line paid on a subscription and puts the amount back as due on it.</summary>
        public void UndoSubscriptionItem(int aPosSequenceNo, int aPaySequenceNo, int aCreditSequenceNo = 0)
        {
            if (!TestConnection.TestSqlConnection())
                return;
            mLastActionTimeStamp = DateTime.Now;
            STMEMBERPOSDataTable lLines = ConnectedUser.TableAdapters.MemberPosTableAdapter.GetDataBySequenceNo(aPosSequenceNo);
            if (lLines.Rows.Count != 1)
                return;
            var lLine = (STMEMBERPOSRow)lLines.Rows[0];
            ConnectedUser.TableAdapters.MemberPosTableAdapter.DeletePositem(aPosSequenceNo);
            if (aCreditSequenceNo > 0)
            {
                ConnectedUser.TableAdapters.MemberCreditTableAdapter.DeleteCredit(aCreditSequenceNo);
                ConnectedUser.TableAdapters.MemberTableAdapter.RaiseCredit(lLine.amount, lLine.member_id);
                RefreshMemberCredit(lLine.member_id);
            }
            ConnectedUser.TableAdapters.MemberPayTableAdapter.InsertMoney(-1 * lLine.amount, aPaySequenceNo);
            SetSalesToday();
            if (mMember != null && mMember.MemberId == lLine.member_id && BarLayoutCtrl1.PanelMember.Visible)
                BarLayoutCtrl1.ShowMemberUnpayedSubs(mMember.MemberId);
        }

        /// <summary>Reloads the member of the sale when his credit changed.</summary>
        private void RefreshMemberCredit(int aMemberId)
        {
            if (mMember != null && mMember.MemberId == aMemberId)
            {
                mMember = new Member(ConnectedUser, aMemberId, true, 0);
                SetCredit();
            }
        }
    }
}
