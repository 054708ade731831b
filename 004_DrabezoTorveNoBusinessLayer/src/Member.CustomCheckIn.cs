/*
 * Turns the result code of a check-in point's custom external function into a gate decision, a
 * check-in record and, for paid entry, a credit deduction with a bill. The caller gets a
 * CheckInResultType, or null when the code leaves the decision open; codes can also fill the ref
 * prefix, postfix and subscription id. The same partial class also finds the end of a current
 * suspension, builds member settings on first use, releases its adapters and tables, lists linked
 * child members and checks whether an id is the member or one of those children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Drabezo.TorveNo.DataLayer;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Member : BaseImageEntity
    {
        #region Persistant Methods

        //Post info to the extern program and if allowed, open the gate
        private CheckInResultType? ExecuteCustomCheckInFunction(ClientDisplay aCheckInPoint, string aCreatedBy, ref int aSubscriptionId, ref string checkInMessageTextPrefix, ref string checkInMessageTextPostfix)
        {
            // Holds the raw reply; its first characters pick the branch below.
            string lFunctionResult;

            try
            {
                //post parameters to the external program
                if (aCheckInPoint == null)
                {
                    return null;
                }

                // The reply is matched against exact codes first, then prefixes; a null reply
                // passes the equality checks and throws at the first StartsWith, which the catch
                // logs and turns into null.
                lFunctionResult = aCheckInPoint.ExecuteCustomFunction(MemberId, CheckInOwnerId);

                // Code "1" changes nothing and falls through to the final return null.
                if (lFunctionResult == "1")
                {
                }
                else if (lFunctionResult == "2")  //Ok to enter
                {
                    OpenGate = true;
                    CheckInMessage = aCheckInPoint.Description + " access OK";

                    // Code "2" marks the owner's reservations at this point present before the
                    // visit is counted and the check-in is recorded.
                    this.SetReservationsPresent(this.CheckInOwnerId, aCheckInPoint.Id);

                    //Update number of visits and last visit
                    UpdateVisitInfo();

                    //Insert into checkins
                    InsertCheckin(CheckInMessage, CheckInResultType.Success, "", aCheckInPoint.Id, aCheckInPoint.Description, aCreatedBy);
                    return CheckInResultType.Success;
                }
                else if (lFunctionResult == "3") //Not ok to enter
                {
                    OpenGate = false;
                    // The refusal text is the translated label with an asterisk appended.
                    CheckInMessage = Translate("lblNoEntrance") + "*";
                    InsertCheckin(CheckInMessage, CheckInResultType.NoSubScription, "", aCheckInPoint.Id, aCheckInPoint.Description, aCreatedBy);
                    return CheckInResultType.NoSubScription;
                }
                else if (lFunctionResult == "4")  //Enter ok and subtract credit
                {
                    PosItem lPosItem;

                    // Code "4" prices the entry with the POS article configured on the check-in
                    // point; without that article, entry is free.
                    lPosItem = ConnectedUser.PosItems.FindById(aCheckInPoint.CheckInCreditPosArticle);
                    if (lPosItem != null)
                    {
                        // The comparison is strict, so credit equal to the cost is enough: cost 10
                        // with credit 10 is not refused.
                        if (lPosItem.TotalCost > Credit)              //Not enough credit
                        {
                            OpenGate = false;
                            CheckInMessage = Translate("lblNotEnoughCredit");
                            InsertCheckin(CheckInMessage, CheckInResultType.HasNegativeCredit, "", aCheckInPoint.Id, aCheckInPoint.Description, aCreatedBy);
                            // The push payload is an anonymous object serialized to JSON with the
                            // member's MemberId and OwnerId.
                            SendPushMessage(Translate("msgNocreditUseApp"), aCheckInPoint.Description, 7, Notifications.NotificationType.Checkin, null, JsonConvert.SerializeObject(new { MemberId, OwnerId }));
                            return CheckInResultType.HasNegativeCredit;
                        }
                        else
                        {
                            OpenGate = true;

                            // Credit is reduced before the bill is opened, and Credit is read
                            // again for the message below, after this call.
                            SubstractCredit(lPosItem.TotalCost, "Check-In " + aCheckInPoint.Description, aCheckInPoint.Description, aCheckInPoint.Id, CheckInOwnerId);

                            // The bill is opened, paid with the credit pay type and closed in that
                            // order; when OpenBill returns null the payment is linked to bill id
                            // 0.
                            Bill lBill = ConnectedUser.BillFactory.OpenBill(Id, 1, CheckInOwnerId, aCreatedBy);
                            ConnectedUser.PaymentFactory.PayPosItem(MemberId, lPosItem, 1, lPosItem.TotalCost, this.CheckInOwnerId, ConnectedUser.CreditPurchasePayId, aCreatedBy, 1, null, null, null, null, null, lBill?.Id ?? 0);
                            ConnectedUser.BillFactory.CloseBill(lBill, aCreatedBy);

                            CheckInMessage = lPosItem.Description + " " + Translate("lblTotalCredit", ConnectedUser.RoundMoneyNoRuleCurrency(Credit), "", "");
                            InsertCheckin(CheckInMessage, CheckInResultType.Success, ConnectedUser.RoundMoneyCurrency(lPosItem.TotalCost), aCheckInPoint.Id, aCheckInPoint.Description, aCreatedBy);
                        }
                    }
                    else
                    {
                        // No article found means entry without charge, still recorded as a
                        // success.
                        OpenGate = true;
                        CheckInMessage = aCheckInPoint.Description + " OK";
                        InsertCheckin(CheckInMessage, CheckInResultType.Success, "", aCheckInPoint.Id, aCheckInPoint.Description, aCreatedBy);
                    }


                    //Update number of visits and last visit
                    UpdateVisitInfo();
                    // Reached by both the paid and the free path; the refusal path returned
                    // earlier and does not count a visit.
                    return CheckInResultType.Success;


                }
                else if (lFunctionResult.StartsWith("5"))
                {
                    OpenGate = true;

                    //Update number of visits and last visit
                    UpdateVisitInfo();

                    // Code "5" carries its own display text after the digit: "5Welcome" gives
                    // "Welcome", and a bare "5" gives an empty message.
                    CheckInMessage = lFunctionResult.Substring(1);
                    InsertCheckin(CheckInMessage, CheckInResultType.Success, "", aCheckInPoint.Id, aCheckInPoint.Description, aCreatedBy);
                    return CheckInResultType.Success;
                }
                else if (lFunctionResult.StartsWith("6#"))  //subtract real money from credit
                {
                    // Replace removes every "6#" in the reply, so "6#42" gives "42", the POS
                    // article id to charge.
                    string lNumStr = lFunctionResult.Replace("6#", "");
                    if (IsNum(lNumStr))
                    {
                        PosItem lPosItem = ConnectedUser.PosItems.FindById(Int32.Parse(lNumStr));
                        if (lPosItem != null)
                        {
                            // Unlike code "4", a refusal here sends no push message.
                            if (lPosItem.TotalCost > Credit)              //Not enough credit
                            {
                                OpenGate = false;
                                CheckInMessage = Translate("lblNotEnoughCredit");
                                InsertCheckin(CheckInMessage, CheckInResultType.HasNegativeCredit, "", aCheckInPoint.Id, aCheckInPoint.Description, aCreatedBy);
                                return CheckInResultType.HasNegativeCredit;
                            }
                            else
                            {
                                OpenGate = true;

                                // Here the check-in is recorded before the bill is written, and
                                // the bill uses member 0 and the check-in point description as its
                                // creator.
                                SubstractCredit(lPosItem.TotalCost, lPosItem.Description, aCheckInPoint.Description, aCheckInPoint.Id, CheckInOwnerId);
                                CheckInMessage = lPosItem.Description + " OK: " + Translate("lblTotalCredit", ConnectedUser.RoundMoneyNoRuleCurrency(Credit), "", "");
                                InsertCheckin(CheckInMessage, CheckInResultType.Success, ConnectedUser.RoundMoneyCurrency(lPosItem.TotalCost), aCheckInPoint.Id, aCheckInPoint.Description, aCreatedBy);

                                Bill lBill;
                                lBill = ConnectedUser.BillFactory.OpenBill(0, 1, CheckInOwnerId, aCheckInPoint.Description);
                                ConnectedUser.PaymentFactory.PayPosItem(0, lPosItem.Description, 1, lPosItem.TotalCost, lPosItem.RevenueId, lPosItem.Vat1, CheckInOwnerId, ConnectedUser.CreditPurchasePayId, aCheckInPoint.Description, 1, null, null, null, null, lPosItem.Revenue, null, null, "", lBill?.Id ?? 0);
                                ConnectedUser.BillFactory.CloseBill(lBill, aCheckInPoint.Description);

                            }

                        }
                        else
                        {
                            // An unknown article id closes the gate and returns Error.
                            OpenGate = false;
                            CheckInMessage = "PosItem not found: " + lFunctionResult;
                            InsertCheckin(CheckInMessage, CheckInResultType.Success, "", aCheckInPoint.Id, aCheckInPoint.Description, aCreatedBy);
                            return CheckInResultType.Error;
                        }
                    }
                    else
                    {
                        OpenGate = false;
                        // A non-numeric or empty id after "6#" also closes the gate and returns
                        // Error.
                        CheckInMessage = "PosItem missing or not numeric: " + lFunctionResult;
                        InsertCheckin(CheckInMessage, CheckInResultType.Success, "", aCheckInPoint.Id, aCheckInPoint.Description, aCreatedBy);
                        return CheckInResultType.Error;
                    }
                    //Update number of visits and last visit
                    UpdateVisitInfo();
                    // Only reached after a successful deduction, since both failure branches
                    // return.
                    return CheckInResultType.Success;

                }
                else if (lFunctionResult.StartsWith("7#"))  //set prefix info
                {
                    // Codes "7#" and "8#" only hand text back through the ref parameters and end
                    // in the final return null, leaving the gate untouched.
                    checkInMessageTextPrefix = lFunctionResult.Replace("7#", "");
                }
                else if (lFunctionResult.StartsWith("8#"))  //set postfix info
                {
                    checkInMessageTextPostfix = lFunctionResult.Replace("8#", "");
                }
                else
                {
                    int tmp;
                    // "SUB#15" sets the subscription id to 15 only while it is still 0; once set,
                    // or when the number does not parse, the same reply falls to the refusal
                    // below.
                    if (aSubscriptionId == 0 && lFunctionResult.StartsWith("SUB#") && int.TryParse(lFunctionResult.Substring(4), out tmp))
                    {
                        aSubscriptionId = tmp;
                    }
                    else
                    {
                        OpenGate = false;
                        // Any other reply is shown to the member as-is and treated as no
                        // subscription.
                        CheckInMessage = lFunctionResult;
                        InsertCheckin(CheckInMessage, CheckInResultType.NoSubScription, "", aCheckInPoint.Id, aCheckInPoint.Description, aCreatedBy);
                        return CheckInResultType.NoSubScription;
                    }
                }
            }
            catch (Exception lException)
            {
                // Errors are logged with the member's name, id and check-in point, and the caller
                // gets null.
                InsertLoggingError(lException, true, "ExecuteCustomCheckInFunction", String.Format("Member {0} [{1}] in {2}", FullName, Id, aCheckInPoint.Description));
                return null;
            }
            return null;
        }

        /// <summary>
        /// Returns the end date of a suspension covering the given date, or null.
        /// </summary>
        private DateTime? GetSuspensionUntil(DateTime date)
        {
            DLMember.STMEMBERSUSPENDDataTable lTable = new DLMember.STMEMBERSUSPENDDataTable();
            // Without a MemberLoader the active suspensions are read straight from the database;
            // otherwise the loader fills the table.
            if (MemberLoader == null)
            {
                using (var lAdapter = TableAdapters.MemberSuspendTableAdapter)
                {
                    lTable = lAdapter.GetDataByGetCurrent(this.Id);
                }
            }
            else
            {
                MemberLoader.GetActiveSuspensions(ref lTable);
            }
            if (lTable.Rows.Count > 0)
            {
                // Only the first returned row is checked, even if several suspensions are present.
                DLMember.STMEMBERSUSPENDRow lSuspend = (DLMember.STMEMBERSUSPENDRow)lTable.Rows[0];
                // Both bounds are inclusive: a date equal to suspend_to still counts as suspended.
                if (date >= lSuspend.suspend_from && date <= lSuspend.suspend_to)
                {
                    return lSuspend.suspend_to;
                }
            }
            return null;
        }


        #endregion

        #region Properties

        public MemberSettings MemberSettings
        {
            get
            {
                // Built on first access and then kept for the life of this instance.
                if (mSettings == null)
                {
                    mSettings = new MemberSettings(ConnectedUser, Id);
                }
                return mSettings;
            }
        }

        #endregion



        #region Dispose

        public void Dispose()
        {
            // Each field is disposed and then set to null, so a second Dispose call skips what was
            // already released before the base class disposes.
            mMemberPay?.Dispose(); mMemberPay = null;
            mMemberPayAllCurrent?.Dispose(); mMemberPayAllCurrent = null;
            _tableItems?.Dispose(); _tableItems = null;
            this.MemberLoader?.Dispose(); this.MemberLoader = null;
            _adapter?.Dispose(); _adapter = null;
            _adapterpay?.Dispose(); _adapterpay = null;
            base.Dispose();
        }

        #endregion

        public List<Member> GetAllChilds()
        {
            // Returns null, not an empty list, when ChildMembers is null.
            List<Member> lResult = null;
            if (ChildMembers != null)
            {
                lResult = new List<Member>();
                foreach (var row in ChildMembers)
                {
                    // Each child row becomes a new Member sharing this member's ConnectedUser.
                    lResult.Add(new Member(ConnectedUser, row, false));
                }
            }
            return lResult;
        }

        //Determine if the current Member is either himself or one of the registered linked kids
        public bool IsSelfOrLinkedChild(int aMemberId)
        {
            // The member's own id is accepted whatever the linked-accounts setting is.
            if (aMemberId == this.Id) //Don't need to go further
            {
                return true;
            }
            // Linked children count only when the owner's web_show_linked_accounts parameter is
            // exactly "1".
            if (GetParameterValue("web_show_linked_accounts", this.OwnerId) != "1")
            {
                return false;
            }
            var lLinkedMembers = this.GetAllChilds();
            return lLinkedMembers != null && lLinkedMembers.Any(x => x.Id == aMemberId);
        }
    }
}
