/*
 * Wraps one stored order row and exposes its columns as properties. Setters change only the
 * in-memory row, and nothing reaches the database until Update runs; SetPaid, SetCancelled,
 * SetPrinted, AddTransactionCost and the error path of ExecuteCustomFunction call Update
 * themselves. Order items and linked POS payment rows are loaded on first read and cached on the
 * instance. AddOrderItem inserts an item straight away and then drops those caches, so the next
 * read picks up the new item. The class also runs a configured database check function, pushes the
 * order to a payment terminal or bartender endpoint over HTTP, moves subscription removal dates
 * for bank transfers, and maps statuses to display colours.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLPos;
using static Drabezo.TorveNo.DataLayer.DLMember;
using System.Net;
using System.Net.Http;
using Drabezo.TorveNo.BusinessLayer.API.Models.Mollie;
using Drabezo.TorveNo.BusinessLayer.API.Models;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Order : BusinessObject
    {
        /// <summary>
        /// AddOrderItem stores each value by its name, not its number, and
        /// PostponeSubscriptionRemoval compares against those names, so renaming a member stops
        /// existing rows from matching.
        /// </summary>
        public enum OrderItemType
        {
            RESERVATION = 0,
            TRANSACTIONCOST = 1,
            POSITEM = 2,
            NEWSUBSCRIPTION = 3,
            UNPAIDSUBSCRIPTION = 4,
            CREDIT = 5,
            INVOICE = 6,
            COUPON = 7,
            USE_COUPON = 8,
            PROMOCODE = 9,
            REDUCTION = 10,
            USE_CREDIT = 11,
            INVOICEREQUEST = 12,
        }


        /// <summary>
        /// Statuses are written to order_status as their names (for example "PAID"), so the names
        /// are the values kept in storage.
        /// </summary>
        public enum OrderStatus
        {
            CREATED = 0,
            ERROR = 1,
            PAID = 2,
            WAITINGFORPAYMENT = 3,
            WAITINGFORWEBSHOP = 4,
            FAILED = 5,
            EXPIRED = 6,
            CANCELLED = 7,
            PAYATRECEPTION = 8,
            OPEN = 9,
        }

        /// <summary>
        /// The single row behind every property; setters edit it here and only Update persists it.
        /// </summary>
        private readonly STORDERRow mData;
        /// <summary>
        /// The raw item table, filled by GetData and overwritten whenever Items reloads.
        /// </summary>
        private STORDERITEMDataTable mItems;
        /// <summary>
        /// The wrapped item list; RefreshItems sets it to null so the next Items read queries
        /// again.
        /// </summary>
        private List<OrderItem> mOrderItems;
        /// <summary>
        /// The POS rows linked to this order; both Update and RefreshItems clear this and
        /// mPosItems.
        /// </summary>
        private STMEMBERPOSDataTable mPosData;
        private List<MemberPayment> mPosItems;

        public int Id
        {
            get
            {
                return mData.order_id;
            }
        }
        public string CreatedBy
        {
            get
            {
                return mData.created_by;
            }
        }
        public string Guid
        {
            get
            {
                return mData.Guid.ToString();
            }
        }
        public int MemberId
        {
            get
            {
                return mData.member_id;
            }
        }
        /// <summary>
        /// Looked up again on every read by matching OwnerId against the connected user's clubs.
        /// </summary>
        public Club Owner
        {
            get
            {
                return ConnectedUser.Clubs.FindByClubId(OwnerId);
            }
        }

        public string MessageShown = "";

        /// <summary>
        /// Loads the row by id and throws BLException with OrderNotFound when no row comes back;
        /// when more than one row returns, only the first is kept.
        /// </summary>
        public Order(ConnectedUser aConnectedUser, int aOrderId)
        {
            ConnectedUser = aConnectedUser;
            using (STORDERTableAdapter lAdap = TableAdapters.OrderTableAdapter)
            {
                STORDERDataTable lTab = lAdap.GetDataBy1(aOrderId);
                if (lTab.Rows.Count == 0)
                {
                    throw new BLException(ReturnCodes.OrderNotFound);
                }
                mData = (STORDERRow)lTab.Rows[0];
            }
        }
        
        /// <summary>
        /// Wraps a row that is already loaded without querying; the factory lookups use this.
        /// </summary>
        public Order(ConnectedUser aConnectedUser, STORDERRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mData = aRow;
        }

        /// <summary>
        /// Reads the pre_function_order parameter for the owner and, when it is set, runs it as a
        /// scalar database function on this order's id. Any non-empty result counts as a rejection
        /// message: the order is set to ERROR, persisted, and the message is returned with
        /// CustomCheckError. An empty parameter, an empty result or any exception all return a
        /// default ReturnModel. Exceptions are logged rather than thrown, so a failing function
        /// does not block the order.
        /// </summary>
        public ReturnModel ExecuteCustomFunction()
        {
            string returnFromFunction = string.Empty;

            string lCustomFunction = GetParameterValue("pre_function_order", OwnerId);
            if (string.IsNullOrEmpty(lCustomFunction))
            {
                return new ReturnModel();
            }

            // For order 42 with the parameter set to fn_check, this builds "SELECT fn_check(42)",
            // with the function name taken verbatim from the parameter.
            string lCommand = string.Format("SELECT {0}({1})", lCustomFunction, Id);
            try
            {
                using (var lCon = ConnectedUser.GetConnection())
                {
                    using (var lCmd = lCon.CreateCommand())
                    {
                        lCmd.CommandText = lCommand;
                        // If the scalar is null, ToString throws, and the catch below turns that
                        // into a default ReturnModel.
                        returnFromFunction = lCmd.ExecuteScalar().ToString();
                        if (returnFromFunction.Length > 0)
                        {
                            Status = OrderStatus.ERROR.ToString();
                            Update();
                            return new ReturnModel(returnFromFunction, ReturnCodes.CustomCheckError);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, true, lCommand, "");
            }
            return new ReturnModel();
        }

        /// <summary>
        /// A parameter value that contains "@" is used as the address itself. The value "1" means
        /// the owner club's own email, when that club is found. Any other value yields an empty
        /// string.
        /// </summary>
        public string GetCCEMail
        {
            get
            {
                string lCCEMail = GetParameterValue("webshop_send_cc_mail", OwnerId);
                if (lCCEMail.Contains("@"))
                {
                    return lCCEMail;
                }
                else if (lCCEMail == "1" && ConnectedUser.Clubs.FindByClubId(OwnerId) != null)
                {
                    return ConnectedUser.Clubs.FindByClubId(OwnerId).Email;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Follows the same rules as GetCCEMail, but reads the webshop_send_bcc_mail parameter.
        /// </summary>
        public string GetBCCEMail
        {
            get
            {
                string lBCCEMail = GetParameterValue("webshop_send_bcc_mail", OwnerId);
                if (lBCCEMail.Contains("@"))
                {
                    return lBCCEMail;
                }
                else if (lBCCEMail == "1" && ConnectedUser.Clubs.FindByClubId(OwnerId) != null)
                {
                    return ConnectedUser.Clubs.FindByClubId(OwnerId).Email;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// A NULL column reads as an empty string; the setter stores any text unchecked until
        /// Update runs.
        /// </summary>
        public string Status
        {
            get
            {
                if (!mData.Isorder_statusNull())
                {
                    return mData.order_status;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                mData.order_status = value;
            }
        }

        public string Memo
        {
            get
            {
                if (!mData.IsmemoNull())
                {
                    return mData.memo;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                mData.memo = value;
            }
        }

        public string Source
        {
            get
            {
                if (!mData.IssourceNull())
                {
                    return mData.source;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                mData.source = value;
            }
        }

        public string PaymentId
        {
            get
            {
                if (!mData.Ispayment_idNull())
                {
                    return mData.payment_id;
                }
                else
                {
                    return string.Empty;
                }
            }
            // Values longer than 250 characters are cut, so a 300-character id is stored as its
            // first 250 characters.
            set
            {
                mData.payment_id = Truncate(value, 250);
            }
        }


        public string PaymentMethod
        {
            get
            {
                if (!mData.Ispayment_methodNull())
                {
                    return mData.payment_method;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                mData.payment_method = Truncate(value, 250);
            }
        }

        public DateTime CreatedOn
        {
            get
            {
                return mData.created_on;
            }
            set
            {
                mData.created_on = value;
            }
        }

        public int OwnerId
        {
            get
            {
                return mData.owner_id;
            }
            set
            {
                mData.owner_id = value;
            }
        }

        /// <summary>
        /// Maps a NULL column to null and back; assigning null calls Settable_idNull instead of
        /// writing a value.
        /// </summary>
        public int? TableId
        {
            get
            {
                if (mData.Istable_idNull())
                {
                    return null;
                }
                else
                {
                    return mData.table_id;
                }
            }
            set
            {
                if (value.HasValue)
                {
                    mData.table_id = value.Value;
                }
                else
                {
                    mData.Settable_idNull();
                }
            }
        }

        public bool Printed
        {
            get
            {
                return mData.printed;
            }
            set
            {
                mData.printed = value;
            }
        }
        /// <summary>
        /// Unlike the Printed setter, this persists at once through Update.
        /// </summary>
        public void SetPrinted()
        {
            mData.printed = true;
            Update();
        }
        public DateTime? PaidOn
        {
            get
            {
                if (mData.Ispaid_onNull())
                {
                    return null;
                }
                else
                {
                    return mData.paid_on;
                }
            }
            // The value must be non-null, because .Value on a null DateTime? throws
            // InvalidOperationException, so this setter cannot clear paid_on.
            set
            {
                mData.paid_on = value.Value;
            }
        }

        /// <summary>
        /// Caches the Member, loaded on first access to the Member property.
        /// </summary>
        private Member lMember;
        public Member Member
        {
            get
            {
                if (lMember == null)
                {
                    lMember = new Member(ConnectedUser, MemberId, true, 0);
                }
                return lMember;
            }
        }

        public decimal Amount
        {
            get
            {
                return mData.total_amount;
            }
            set
            {
                mData.total_amount = value;
            }
        }

        /// <summary>
        /// Does nothing when the owner's transaction cost is zero. Otherwise it adds a
        /// TRANSACTIONCOST item, using the configured cost item's id and description, or id 0 with
        /// a translated label when no cost item exists. It then raises Amount and persists the
        /// order. There is no check for an earlier cost item, so each call adds another item and
        /// another cost: an order of 20.00 with a cost of 0.35 becomes 20.35 after one call and
        /// 20.70 after two.
        /// </summary>
        public void AddTransactionCost()
        {
            decimal transactionCost = ConnectedUser.TransactionCost(OwnerId);
            if (transactionCost != 0.0m)
            {
                if (ConnectedUser.TransactionCostItem(OwnerId) == null)
                {
                    AddOrderItem(OrderItemType.TRANSACTIONCOST, 0, 1, transactionCost, Translate("lbltransactioncost"));
                }
                else
                {
                    AddOrderItem(OrderItemType.TRANSACTIONCOST, ConnectedUser.TransactionCostItem(OwnerId).Id, 1, transactionCost, ConnectedUser.TransactionCostItem(OwnerId).Description);
                }
                Amount = Amount + transactionCost;
                Update();
            }
        }

        /// <summary>
        /// Fills mItems on first access only; RefreshItems does not clear it, so it is refreshed
        /// only when Items reloads.
        /// </summary>
        public STORDERITEMDataTable GetData
        {
            get
            {
                using (STORDERITEMTableAdapter lAdap = TableAdapters.OrderItemTableAdapter)
                {
                    if (mItems == null)
                    {
                        mItems = lAdap.GetDataByOrderId(Id);
                    }
                    return mItems;
                }
            }
        }

        /// <summary>
        /// Builds OrderItem wrappers on first access. Because AddOrderItem calls RefreshItems, an
        /// item inserted through this class appears on the next read.
        /// </summary>
        public List<OrderItem> Items
        {
            get
            {
                if (mOrderItems == null)
                {
                    using (STORDERITEMTableAdapter lAdap = TableAdapters.OrderItemTableAdapter)
                    {
                        mItems = lAdap.GetDataByOrderId(Id);
                        mOrderItems = new List<OrderItem>();
                        foreach (STORDERITEMRow lRow in mItems.Rows)
                        {
                            OrderItem lOrderItem = new OrderItem(ConnectedUser, lRow);
                            mOrderItems.Add(lOrderItem);
                        }
                    }
                }
                return mOrderItems;
            }
        }

        /// <summary>
        /// The order items without the informational INVOICEREQUEST marker.
        /// </summary>
        public List<OrderItem> SoldItems
        {
            get
            {
                // Returns a new filtered list on each call, so changes to it do not affect the
                // cached Items list.
                return Items.Where(i => !i.IsInvoiceRequest).ToList();
            }
        }

        /// <summary>
        /// The VAT-invoice data the shopper filled in at checkout, if any (null when no invoice was requested).
        /// </summary>
        public OrderInvoiceRequest InvoiceRequest
        {
            get
            {
                // Only the first INVOICEREQUEST item is read; AddInvoiceRequest keeps the order at
                // one such item.
                OrderItem lRequestItem = Items.FirstOrDefault(i => i.IsInvoiceRequest);
                return lRequestItem == null ? null : OrderInvoiceRequest.FromExtraData(lRequestItem.ExtraData);
            }
        }

        /// <summary>
        /// Adds the informational INVOICEREQUEST item.
        /// No-op when there is no request or when one was already added.
        /// </summary>
        public void AddInvoiceRequest(OrderInvoiceRequest aRequest)
        {
            // Reading Items here may load the items first; the Any check is what prevents a second
            // request item.
            if (aRequest == null || Items.Any(i => i.IsInvoiceRequest))
            {
                return;
            }
            // With CompanyName "Foo" and VatNumber "NL1", this gives "<translated label>: Foo
            // (NL1)"; an empty VAT number leaves off the part in brackets.
            string lDescription = Translate("lblInvoiceRequested") + ": " + aRequest.CompanyName +
                                  (aRequest.VatNumber.Length > 0 ? " (" + aRequest.VatNumber + ")" : string.Empty);
            // The item has quantity 1, amount 0 and item id 0, so totals stay the same. The
            // serialized request goes into ExtraData, which AddOrderItem cuts to 500 characters,
            // so the payload must fit within that limit for FromExtraData to read it back.
            AddOrderItem(OrderItemType.INVOICEREQUEST, 0, 1, 0, lDescription, null, null, aRequest.ToExtraData());
        }



        /// <summary>
        /// Clears the wrapper and POS caches so the next reads go to the database; mItems is left
        /// in place.
        /// </summary>
        public void RefreshItems()
        {
            mOrderItems = null;
            mPosItems = null;
            mPosData = null;
        }

        /// <summary>
        /// Writes every pending column change of the row. It also clears the POS caches, so
        /// Payments queries again afterwards, while the item caches are kept.
        /// </summary>
        public void Update()
        {
            using (var lAdap = TableAdapters.OrderTableAdapter)
            {
                lAdap.Update(mData);
                mPosItems = null;
                mPosData = null;
            }
        }
        public void SetCancelled()
        {
            Status = OrderStatus.CANCELLED.ToString();
            Update();
        }

        /// <summary>
        /// Sets status, paid time (Now) and payment method (cut to 250 characters), then persists
        /// all of them in one Update.
        /// </summary>
        public void SetPaid(string aPaymentMethod)
        {
            Status = OrderStatus.PAID.ToString();
            PaidOn = Now;
            PaymentMethod = aPaymentMethod;
            Update();
        }

        /// <summary>
        /// For bank-transfer payments: moves the removal marker of the new or unpaid subscriptions referenced
        /// by the order items to today plus the configured number of bank-transfer days, when it lies earlier.
        /// </summary>
        public int PostponeSubscriptionRemoval()
        {
            // A value of zero or less, including an unset parameter that reads as 0, falls back to
            // 7 days, giving a target of today plus 7.
            int lDays = GetParameterValueNumeric("webshop_banktransfer_days", OwnerId);
            if (lDays <= 0)
            {
                lDays = 7;
            }
            DateTime lTodayPlus = ConnectedUser.Today.AddDays(lDays);

            int lCounter = 0;
            foreach (OrderItem lItem in Items)
            {
                // Only subscription items are handled, compared by stored type name; their ItemId
                // is used as the MemberSubscription id.
                if (lItem.ItemType != OrderItemType.NEWSUBSCRIPTION.ToString() && lItem.ItemType != OrderItemType.UNPAIDSUBSCRIPTION.ToString())
                {
                    continue;
                }

                try
                {
                    MemberSubscription lMemberSubscription = new MemberSubscription(ConnectedUser, lItem.ItemId, null);
                    // Only removal dates that lie before the target move. If the target is the
                    // 10th, a marker on the 3rd moves to the 10th, while a marker on the 12th, or
                    // no marker at all, is left alone.
                    if (!lMemberSubscription.Deleted.HasValue || lMemberSubscription.Deleted.Value >= lTodayPlus)
                    {
                        continue;
                    }
                    lMemberSubscription.MarkForRemoval(true, lTodayPlus);
                    lCounter++;

                    InsertLoggingInformation(string.Format("Order {0} | removal marker of MemberSubscription {1} moved to {2} (bank transfer)", Id,
                                                                                                                                        lMemberSubscription.Id,
                                                                                                                                        ConnectedUser.ParseDateToString(lTodayPlus, true)),
                                                  "PostponeSubscriptionRemoval");
                }
                catch (BLException)
                {
                    // Not found - skip
                }
            }
            return lCounter;
        }

        /// <summary>
        /// Deletes the stored order by Id on a fresh connection; this instance and its cached data
        /// stay in memory.
        /// </summary>
        public void Delete(Employee employee)
        {
            using (var lCon = this.ConnectedUser.GetConnection())
            {
                DLOrders.DeleteOrder(lCon, this.Id);
            }
        }


        /// <summary>
        /// Inserts the item at once, without needing Update. The type is stored by name, the
        /// description is cut to 250 characters and the extra data to 500. The order's Amount does
        /// not change, so callers that add a charged item must adjust the total themselves, as
        /// AddTransactionCost does.
        /// </summary>
        public void AddOrderItem(OrderItemType aItemType, int aItemId, int aQuantity, decimal aAmount, string aDescription, decimal? aProRata = null, DateTime? aStartDate = null, string aExtraData = "", int? childMemberId = null)
        {
            using (STORDERITEMTableAdapter lAdap = TableAdapters.OrderItemTableAdapter)
            {
                lAdap.Insert(Id, aItemType.ToString(), ClubUtilities.Truncate(aDescription, 250), aItemId, aQuantity, aAmount, aProRata, aStartDate, ClubUtilities.Truncate(aExtraData, 500), childMemberId);
                RefreshItems();
            }
        }


        /// <summary>
        /// Queries the POS rows for this order on first access; Update and RefreshItems clear the
        /// cache.
        /// </summary>
        public STMEMBERPOSDataTable PosData
        {
            get
            {
                using (STMEMBERPOSTableAdapter lAdap = TableAdapters.MemberPosTableAdapter)
                {
                    if (mPosData == null)
                    {
                        mPosData = lAdap.GetDataByOrderId(Id);
                    }
                    return mPosData;
                }
            }
        }

        /// <summary>
        /// Wraps each PosData row in a MemberPayment and caches the list until Update or
        /// RefreshItems clears it.
        /// </summary>
        public List<MemberPayment> Payments
        {
            get
            {
                if (mPosItems == null)
                {
                    mPosItems = new List<MemberPayment>();
                    foreach (STMEMBERPOSRow lRow in PosData)
                    {
                        MemberPayment lMemberPos = new MemberPayment(ConnectedUser, lRow);
                        mPosItems.Add(lMemberPos);
                    }
                }
                return mPosItems;
            }
        }

        /// <summary>
        /// Returns an Error ReturnModel when the owner lacks webshop setup or a core base URL.
        /// Otherwise it posts the order id and terminal to the PayViaTerminal endpoint and logs the
        /// whole response as JSON. HTTP 200 with a Success data code gives Success with the data
        /// message; HTTP 200 with any other data code gives Error with that message; any other HTTP
        /// status gives Error with the outer message. Exceptions are returned as Error rather than
        /// thrown.
        /// </summary>
        public ReturnModel SendToTerminal(string terminal)
        {
            try
            {
                if (!ConnectedUser.HasWebshopInstalled(OwnerId))
                {
                    return new ReturnModel("Mollie APIKEY or PROFILE not configured", ReturnCodes.Error);
                }

                if (ConnectedUser.GetBaseUrlCore(OwnerId, true).Length == 0)
                {
                    return new ReturnModel("web_baseurl_core not configured", ReturnCodes.Error);
                }


                var terminalPaymentReqestDTO = new TerminalPaymentReqestDTO();
                terminalPaymentReqestDTO.Id = Id;
                terminalPaymentReqestDTO.Terminal = terminal;

                var createurl = "/api/v1/purchase/PayViaTerminal";
                var client = new HttpClientHelper(new HttpClient(), ConnectedUser.GetBaseUrlCore(OwnerId, true));

                client.AddApplicationJsonHeader();

                // The caller's thread blocks on .Result until the post finishes; a failure arrives
                // wrapped in an AggregateException, and the catch below returns that wrapper's
                // message.
                var response = Task.Run(async () =>
                {
                    return await client.Post(terminalPaymentReqestDTO, createurl);
                }).Result;

                var apiResponse = client.GetAPIResponse<MollieResponseModelDT>(response);
                InsertLoggingInformation(JsonConvert.SerializeObject(apiResponse), nameof(SendToTerminal));
                if (apiResponse.StatusCode == HttpStatusCode.OK)
                {
                    if (apiResponse.Data.StatusCode == MollieResponseCodeEnum.Success)
                    {
                        return new ReturnModel(apiResponse.Data.Message, ReturnCodes.Success);
                    }
                    else
                    {
                        return new ReturnModel(apiResponse.Data.Message, ReturnCodes.Error);

                    }
                }
                return new ReturnModel(apiResponse.Message, ReturnCodes.Error);
            }
            catch (Exception ex)
            {
                return new ReturnModel(ex.Message, ReturnCodes.Error);
            }
        }

        /// <summary>
        /// Sends a GET request with a 5000 timeout argument to the bartender signal endpoint on the
        /// owner's base URL. It does nothing when the global bartender_signal parameter is "0" or
        /// the base URL is empty. Failures are logged, never thrown. For order 42 of owner 3, the
        /// query ends with "data=ORDER42&amp;owner=3".
        /// </summary>
        public void SignalBartender()
        {
            try
            {
                if (GetParameterValue("bartender_signal", 0) == "0")
                {
                    return;
                }

                string Url = ConnectedUser.GetBaseUrlCore(OwnerId, true);
                if (Url.Length == 0)
                {
                    return;
                }

                string SignalWebshopUrl = Url + "/Messaging/SignalBarTender?token=" + GetParameterValue("web_interface_token", 0) + $"&from=TERMINAL&data=ORDER{Id}&owner={OwnerId}";
                ConnectedUser.ExecuteGetAPI(SignalWebshopUrl, 5000);
            }
            catch (Exception ex)
            {
                InsertLoggingInformation(ex.Message, nameof(SignalBartender));
            }
        }


        /// <summary>
        /// ERROR, FAILED, EXPIRED and CANCELLED share one background, while CREATED and PAID each
        /// have their own. WAITINGFORPAYMENT, WAITINGFORWEBSHOP, PAYATRECEPTION and OPEN use the
        /// default colour.
        /// </summary>
        public static System.Drawing.Color GetColor(OrderStatus aStatus)
        {
            switch (aStatus)
            {
                case OrderStatus.CREATED:
                    return System.Drawing.ColorTranslator.FromHtml("#ECFAFF");
                case OrderStatus.ERROR:
                    return System.Drawing.ColorTranslator.FromHtml("#FDE8E8");
                case OrderStatus.PAID:
                    return System.Drawing.ColorTranslator.FromHtml("#DEF7EC");
                case OrderStatus.FAILED:
                    return System.Drawing.ColorTranslator.FromHtml("#FDE8E8");
                case OrderStatus.EXPIRED:
                    return System.Drawing.ColorTranslator.FromHtml("#FDE8E8");
                case OrderStatus.CANCELLED:
                    return System.Drawing.ColorTranslator.FromHtml("#FDE8E8");
                default:
                    return System.Drawing.ColorTranslator.FromHtml("#FEECDC");
            }
        }


        /// <summary>
        /// Uses the same status grouping as GetColor, so each background has a matching text
        /// colour.
        /// </summary>
        public static System.Drawing.Color GetForeColor(OrderStatus aStatus)
        {
            switch (aStatus)
            {
                case OrderStatus.CREATED:
                    return System.Drawing.ColorTranslator.FromHtml("#005FB8");
                case OrderStatus.ERROR:
                    return System.Drawing.ColorTranslator.FromHtml("#D34A4A");
                case OrderStatus.PAID:
                    return System.Drawing.ColorTranslator.FromHtml("#046C4E");
                case OrderStatus.FAILED:
                    return System.Drawing.ColorTranslator.FromHtml("#D34A4A");
                case OrderStatus.EXPIRED:
                    return System.Drawing.ColorTranslator.FromHtml("#D34A4A");
                case OrderStatus.CANCELLED:
                    return System.Drawing.ColorTranslator.FromHtml("#D34A4A");
                default:
                    return System.Drawing.ColorTranslator.FromHtml("#B07214");
            }
        }
    }
}
