/*
 * Records a bar sale for the current member and reverses the latest bar transaction of the
 * selected point of sale. SellItemAsync runs two separate decision chains on the same arguments.
 * The first writes member POS rows for item lines, spending any coupons before the rest is booked
 * with the chosen pay method. The second applies stock deduction and loyalty points, issues a new
 * coupon, or pays a subscription or reservation with coupons first. Undo either hands off to the
 * open table order screen, or loads the latest transaction's rows, asks for confirmation in a
 * modal popup and reverses each row. Both methods return at once when the SQL connection test
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Club_BarTender_Wpf.Customs;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Properties;
using Drabezo.TorveNo.BusinessLayer;
using System.Windows.Threading;
using Club_BarTender_Wpf.ViewsModel;
using Drabezo.TorveNo.DataLayer;
using Club_BarTender_Wpf.ViewsModel.Tables;
using Club_BarTender_Wpf.Views;
using Club_BarTender_Wpf.Views.Tables;
using Microsoft.AspNetCore.SignalR.Client;
using System.Linq.Expressions;
using System.Windows.Media;
namespace Club_BarTender_Wpf.ViewsModel
{
    public partial class MainViewModel : BaseViewModel
    {
       /// <summary>
       /// Books one sale. The paths taken depend on aItemId, aPaySequenceNo and aSetSequenceNo: a
       /// positive aPaySequenceNo marks a subscription payment, a positive aSetSequenceNo a
       /// reservation, -1 a coupon sale, and any other non-negative id an item line. aBillId must
       /// have a value on every path that books money, because its Value is read without a check.
       /// Subscription and reservation payments reach their branch in the second chain only with an
       /// aItemId that is neither positive nor -1.
       /// </summary>
       public void SellItemAsync(decimal aAmount, DateTime aTime, int? aCreditSequence, int? aPayId, int aItemId, string aName, int aQuantity, int aRevenueId, decimal aVat1, int aPaySequenceNo,bool aRevenue, string aExtraInfo,bool aSubstractStock,string aNote = "",int? aTransactionId = null, List<Coupon> aCoupons = null, int aSetSequenceNo=0,int? aBillId=null)
       {
    
              // Without a database connection nothing is booked, and the caller gets no signal
              // because the method returns void.
              if (!TestConnection.TestSqlConnection())
              {
                     return;
              }
              AddDebugLog("SellItem " + aName, default(System.Drawing.Color), "SellItemAsync");
              string lNote = string.Empty;
              decimal lAmount = aAmount;
              decimal lCouponAmount = 0;
              // The member comes from the shared main view model, so its current member must be
              // set before calling. Every POS row in the item path uses this id.
              int lMemberId = CurrentMainViewModel.mMember.MemberId;
              // lPayId stays null except for subscription payments, where it carries the pay
              // sequence into the POS rows.
              int? lPayId = null;
              // This first chain only decides what to write to the member POS table. The chain
              // further down handles stock, points, coupons, subscriptions and reservations. For
              // subscriptions and reservations, only the note is prepared here: the point-of-sale
              // id followed by the caller's note.
              if (aPaySequenceNo > 0)//Abonnementstransactie
              {
                     lPayId = aPaySequenceNo;
                     lNote = string.Format("Bar {0} {1}", ClubLogon.ClientSettings.PosPointId, aNote);
              }
              else if (aSetSequenceNo > 0) // Reservation
              {
                     lNote = string.Format("Bar {0} {1}", ClubLogon.ClientSettings.PosPointId, aNote);
              }else if (aItemId >= 0)
              {
                     decimal cost1 = aAmount;
                     decimal? cost2 = null;
                     decimal? vat2 = null;
                     // Items priced in two cost parts get the amount split pro rata. Example:
                     // aAmount 10, Cost1 6, Cost2 4 and TotalCost 10 give cost1 6.00 and cost2
                     // 4.00. Otherwise cost1 is the full amount and cost2 and vat2 stay null.
                     // These values are recalculated after the coupons are applied.
                     PosItem item = ConnectedUser.PosItems.FindById(aItemId);
                     if (item != null)
                     {
                           if (item.Cost1 != 0 && item.Cost2 != 0)
                           {
                                 cost1 = Math.Round(aAmount * item.Cost1 / item.TotalCost,2);
                                 cost2 = Math.Round(aAmount * item.Cost2 / item.TotalCost,2);
                                 vat2 = item.Vat2;
                           }
                     }

                     // Coupons are drawn in list order until the amount is covered. Each coupon
                     // that pays something gets its own POS row, with the coupon pay method and
                     // that coupon's id. Example: amount 10 with remainders 4 and 8. The first
                     // coupon pays 4 and is emptied, the second pays 6 and keeps 2, lAmount ends
                     // at 0 and lCouponAmount at 10. Coupons with no remainder, and any coupon
                     // after the amount reaches zero, are skipped.
                     if (aCoupons != null)
                     {
                           if (aCoupons.Count > 0)
                           {
                                 foreach (Coupon lCoupon in aCoupons)
                                 {
                                        if (lAmount > 0 && lCoupon.Remainder > 0)
                                        {
                                               decimal lPaidCouponAmount = 0;
                                               if (lCoupon.Remainder >= lAmount)
                                               {
                                                      lCoupon.SubstractAmount(lAmount);
                                                      lPaidCouponAmount = lAmount;
                                                      lAmount = 0;
                                               }
                                               else
                                               {
                                                      // Remainder is read for both the amount and the paid
                                                      // share before SubstractAmount is called, so both
                                                      // use the coupon's balance as it was before this
                                                      // payment.
                                                      lAmount -= lCoupon.Remainder;
                                                      lPaidCouponAmount = lCoupon.Remainder;
                                                      lCoupon.SubstractAmount(lCoupon.Remainder);
                                               }
                                               lCouponAmount += lPaidCouponAmount;
                                               // The coupon share gets the same pro rata cost split
                                               // as the item, computed on the share alone. Without
                                               // a two-part cost, the whole share goes to cost1.
                                               decimal lPaidCouponCost1 = 0;
                                               decimal? lPaidCouponCost2 = null;
                                               if (item != null && item.Cost1 != 0 && item.Cost2 != 0)
                                               {
                                                      lPaidCouponCost1 = Math.Round(lPaidCouponAmount * item.Cost1 / item.TotalCost, 2);
                                                      lPaidCouponCost2 = Math.Round(lPaidCouponAmount * item.Cost2 / item.TotalCost, 2);
                                                      vat2 = item.Vat2;
                                               }
                                               else
                                               {
                                                      lPaidCouponCost1 = lPaidCouponAmount;
                                               }
                                               // lCouponAmount already includes this coupon's
                                               // positive share here, so a row is written for each
                                               // paying coupon.
                                               if (lCouponAmount > 0)
                                                      /* Betaling met coupon */
                                                      ConnectedUser.TableAdapters.MemberPosTableAdapter.InsertItem(lMemberId, lPaidCouponAmount, aTime, aCreditSequence, GetPayMethodCoupon().Id, ClubLogon.ClientSettings.PosPointId, aItemId, aName, aQuantity, aNote, CurrentEmployee.FullName, aRevenue, lPayId, aRevenueId, aVat1, aExtraInfo, ConnectedUser.CurrentClub.Id, null, null, null, null, lPaidCouponCost1, lPaidCouponCost2, vat2, null, null, null, lCoupon.Id, null, aTransactionId, aBillId.Value,
                            null, null, null, null, null, null, null, null, null);

                                        }
                                 }
                           }
                     }

                     // Recalculates the split on what is left after coupons. Example: aAmount 10
                     // with 4 paid by coupon leaves 6, which gives cost1 3.60 and cost2 2.40 for
                     // Cost1 6, Cost2 4 and TotalCost 10.
                     cost1 = aAmount - lCouponAmount;
                     if (item != null)
                     {
                           if (item.Cost1 != 0 && item.Cost2 != 0)
                           {
                                 cost1 = Math.Round((aAmount - lCouponAmount) * item.Cost1 / item.TotalCost,2);
                                 cost2 = Math.Round((aAmount - lCouponAmount) * item.Cost2 / item.TotalCost,2);
                                 vat2 = item.Vat2;
                           }
                     }
                     // A zero-priced item still gets a row, so the sale is recorded. A priced item
                     // fully covered by coupons gets no further row, because its coupon rows
                     // already hold the full amount.
                     if (aAmount == 0 || aAmount - lCouponAmount != 0)
                     {
                           ConnectedUser.TableAdapters.MemberPosTableAdapter.InsertItem(lMemberId, aAmount - lCouponAmount, aTime, aCreditSequence, aPayId, ClubLogon.ClientSettings.PosPointId, aItemId, aName, aQuantity, aNote, CurrentEmployee.FullName, aRevenue, lPayId, aRevenueId, aVat1, aExtraInfo, ConnectedUser.CurrentClub.Id, null, null, null, null, cost1, cost2, vat2, null, null, null, null, null, aTransactionId, aBillId.Value,
                            null, null, null, null, null, null, null, null, null);
                     }
              }

              // Any credit sequence counts as a reduction when loyalty points are awarded.
              bool lHasReduction = aCreditSequence.HasValue;
              // Second chain. Its checks run in this order, so a positive item id always lands
              // here, even when a subscription or reservation sequence number is also given.
              if (aItemId > 0)
              {
                     if (aSubstractStock && aQuantity != 0)
                     {
                           // The item is looked up again by id, and the result is used directly,
                           // so the item must exist.
                           ConnectedUser.PosItems.FindById(aItemId).SubstractStock(aQuantity, ConnectedUser.CurrentClub.Id);
                     }
                     if (ConnectedUser.EnableMemberPoints())
                     {
                           CurrentMainViewModel.mMember.AddPointsForPosItemPayment(aAmount, aName, CurrentEmployee.FullName, lHasReduction);
                     }
              }
              else if (aPaySequenceNo == 0 && aSetSequenceNo == 0 && aItemId != -1)
              {
                     // Open item
                     if (aItemId > 0 && aSubstractStock && aQuantity != 0)
                     {
                           ConnectedUser.PosItems.FindById(aItemId).SubstractStock(aQuantity, ConnectedUser.CurrentClub.Id);
                     }
                     // Open-item sales such as item id 0 earn points here. They move no stock,
                     // because the stock check passes only for positive ids.
                     if (ConnectedUser.EnableMemberPoints())
                     {
                           CurrentMainViewModel.mMember.AddPointsForPosItemPayment(aAmount, aName, CurrentEmployee.FullName, lHasReduction);
                     }
              }
              else if (aItemId == -1)
              {//Coupon
                     // Coupon sale: a new coupon worth the paid amount is created and kept in
                     // mCoupon. Its id appears in the payment description and in the popup.
                     mCoupon= ConnectedUser.CouponFactory.Add(aAmount, CurrentEmployee.FullName, aName, null, ConnectedUser.CurrentClub.Id,null,null,null,null);

                     

                     // When the parameter parses as a number, the sale is booked against that POS
                     // item, using its description, revenue and VAT. That item must exist, and
                     // aPayId must have a value. Otherwise the caller's name and revenue are used
                     // with VAT 0, and a missing pay id becomes 0.
                     if (Int32.TryParse(GetParameterValue("webshop_coupon_item_id"), out int lCouponItemId))
                     {
                           PosItem lCouponPosItem = ConnectedUser.PosItems.FindById(lCouponItemId);
                           ConnectedUser.PaymentFactory.PayPosItem(0, $"{lCouponPosItem.Description} {mCoupon.Id}", 1, aAmount, lCouponPosItem.RevenueId, lCouponPosItem.Vat1, ConnectedUser.CurrentClub.Id, aPayId.Value, CurrentEmployee.FullName, ClubLogon.ClientSettings.PosPointId, null, null, null, mCoupon.Id, lCouponPosItem.Revenue, aCreditSequence, aTransactionId,$"{Translate("lblcoupon")} {mCoupon.Id}",aBillId.Value);
                     }
                     else
                     {
                           int lCouponPayId = 0;
                           if (aPayId != null)
                                  lCouponPayId = aPayId.Value;

                           ConnectedUser.PaymentFactory.PayPosItem(0, aName, 1, aAmount, aRevenueId, 0,ConnectedUser.CurrentClub.Id, lCouponPayId, CurrentEmployee.FullName, ClubLogon.ClientSettings.PosPointId, null, null, null, mCoupon.Id, aRevenue, aCreditSequence, aTransactionId, $"{Translate("lblcoupon")} {mCoupon.Id}", aBillId.Value);
                     }
                     // The popup shows the coupon id and key and blocks until it is closed. The
                     // ticket prints only afterwards, and only if the configured bar ticket
                     // printer exists.
                     MessageFormUserControl lMessageFormUserControl = new MessageFormUserControl($"{Translate("lblcoupon")} {mCoupon.Id}: " + mCoupon.Key, true);
                     Window lPopupWindow = CustomPopupWindow.Create(lMessageFormUserControl, true);
                     lMessageFormUserControl.Tag = lPopupWindow;
                     lPopupWindow.ShowDialog();

                     if(ExistsPrinter(ClubLogon.ClientSettings.BarTicketPrinter))
                     {
                           this.PrintTicketCoupon.PrinterSettings.PrinterName = ClubLogon.ClientSettings.BarTicketPrinter;
                           this.PrintTicketCoupon.Print();
                     }
              }
              else if (aPaySequenceNo > 0)
              {
                     // Subscription payment. The pay method is looked up only for a positive id.
                     // For 0 or null, lPayMethodStandard stays null when passed to AddPayment. For
                     // null, the member pay record is also updated with pay id 0.
                     PayMethod lPayMethodStandard = null;
                     if (aPayId != null)
                     {
                           if (aPayId != null && aPayId > 0)
                           {
                                  lPayMethodStandard = ConnectedUser.PayMethods.FindById(aPayId.Value);
                           }
                           ConnectedUser.TableAdapters.MemberPayTableAdapter.UpdatePayId(aPayId.Value, aPaySequenceNo);
                     }
                     else
                     {
                           ConnectedUser.TableAdapters.MemberPayTableAdapter.UpdatePayId(0, aPaySequenceNo);
                     }

                     // Coupons are spent in the same order and amounts as in the item path. Each
                     // share becomes a subscription payment dated now rather than aTime, and
                     // carries the note built earlier.
                     MemberSubscription lAddSubscription = new MemberSubscription(ConnectedUser, aPaySequenceNo, mMember);
                     if (aCoupons != null)
                     {
                           if (aCoupons.Count > 0)
                           {
                                  foreach (Coupon lCoupon in aCoupons)
                                  {
                                         if (lAmount > 0 && lCoupon.Remainder > 0)
                                         {
                                                decimal lPaidCouponAmount = 0;
                                                if (lCoupon.Remainder >= lAmount)
                                                {
                                                       lCoupon.SubstractAmount(lAmount);
                                                       lPaidCouponAmount = lAmount;
                                                       lAmount = 0;
                                                }
                                                else
                                                {
                                                       lAmount -= lCoupon.Remainder;
                                                       lPaidCouponAmount = lCoupon.Remainder;
                                                       lCoupon.SubstractAmount(lCoupon.Remainder);
                                                }
                                                lCouponAmount += lPaidCouponAmount;
                                                lAddSubscription.AddPayment(GetPayMethodCoupon(), ConnectedUser.CurrentClub.Id, CurrentEmployee.FullName, lPaidCouponAmount, DateTime.Now, lNote, null, null, null, false, lCoupon.Id, null, ClubLogon.ClientSettings.PosPointId, aTransactionId, aBillId.Value);

                                         }
                                  }
                           }


                     }
                     // The rest is paid with the standard method only when it is nonzero, so a
                     // subscription fully covered by coupons gets no second payment.
                     if (aAmount - lCouponAmount != 0)
                     {
                           lAddSubscription.AddPayment(lPayMethodStandard, ConnectedUser.CurrentClub.Id, CurrentEmployee.FullName, aAmount - lCouponAmount, DateTime.Now, lNote, null, null, null, false, null, null, ClubLogon.ClientSettings.PosPointId, aTransactionId, aBillId.Value);
                     }


                     // Tells connected TorveNo clients to reload this member's subscriptions.
                     SendMessageToTorveNo($"MEMBERSUBSCRIPTION REFRESH {lAddSubscription.MemberId}");


                     // If the subscription screen is the selected page, its data is reloaded so
                     // the new payments show.
                     if (SelectedPage != null)
                     {
                           if (SelectedPage.Content != null)
                           {
                                  SubscriptionUserControl lSubscriptionUserControl = SelectedPage.Content as SubscriptionUserControl;

                                  if (lSubscriptionUserControl != null)
                                  {
                                         SubscriptionViewModel lSubscriptionViewModel = lSubscriptionUserControl.DataContext as SubscriptionViewModel;
                                         if (lSubscriptionViewModel != null)
                                         {
                                                lSubscriptionViewModel.SetSubscriptionData();

                                         }
                                  }
                           }
                     }

              }
              else if(aSetSequenceNo > 0)
              {
                     // Reservation payment follows the same coupon-first split. aPayId must have a
                     // value even for coupon shares, because its Value is passed with each Pay
                     // call. A RESERVATION PAID message goes out after every single payment, so
                     // one sale can send several.
                     Reservation lSetSequence = new Reservation(ConnectedUser, aSetSequenceNo);
                     if (aCoupons != null)
                     {
                           if (aCoupons.Count > 0)
                           {
                                  foreach (Coupon lCoupon in aCoupons)
                                  {
                                         if (lAmount > 0 && lCoupon.Remainder > 0)
                                         {
                                                decimal lPaidCouponAmount = 0;
                                                if (lCoupon.Remainder >= lAmount)
                                                {
                                                       lCoupon.SubstractAmount(lAmount);
                                                       lPaidCouponAmount = lAmount;
                                                       lAmount = 0;
                                                }
                                                else
                                                {
                                                       lAmount -= lCoupon.Remainder;
                                                       lPaidCouponAmount = lCoupon.Remainder;
                                                       lCoupon.SubstractAmount(lCoupon.Remainder);
                                                }
                                                lCouponAmount += lPaidCouponAmount;
                                                lSetSequence.Pay(lPaidCouponAmount,aPayId.Value, CurrentEmployee.FullName, lNote, null, lCoupon.Id, SelectedPosPoint.Id, aBillId.Value);
                                                SendMessageToTorveNo($"RESERVATION PAID {aSetSequenceNo}");

                                         }
                                  }
                           }


                     }
                     if (aAmount - lCouponAmount != 0)
                     {
                           lSetSequence.Pay(aAmount - lCouponAmount, aPayId.Value, CurrentEmployee.FullName, lNote, null, null, SelectedPosPoint.Id, aBillId.Value);
                           SendMessageToTorveNo($"RESERVATION PAID {aSetSequenceNo}");

                     }

              }

       }

       /// <summary>
       /// When the selected page is a table order, only that page's selected items are undone.
       /// Otherwise the method works on the member POS rows of the latest transaction for the
       /// selected point of sale and club.
       /// </summary>
       private void Undo()
       {
              try
              {
                     if (!TestConnection.TestSqlConnection())
                     {
                           return;
                     }
                     if (SelectedPage != null)
                     {
                           if (SelectedPage.Content != null)
                           {
                                  TableOrderUserControl lTableOrderUserControl = SelectedPage.Content as TableOrderUserControl;
                                  if (lTableOrderUserControl != null)
                                  {
                                         TableOrderViewmodel lTableOrderViewModel = lTableOrderUserControl.DataContext as TableOrderViewmodel;
                                         if (lTableOrderViewModel != null)
                                         {
                                                lTableOrderViewModel.UndoSelectedItems();
                                                return;
                                         }
                                  }
                           }
                     }
                     mLastActionTimeStamp = DateTime.Now;
                     DLMember.STMEMBERPOSDataTable lData = new MemberPaymentFactory(ConnectedUser).GetDataByLatestTransaction(SelectedPosPoint.Id,Club.Id);
                     // With no transaction left, the undo button is disabled. The finally block
                     // still clears Loading.
                     if (lData.Rows.Count == 0)
                     {
                           IsUnoButtonEnabled = false;
                           return;
                     }
                     // The member shown in the question and used for the history log comes from
                     // the first row.
                     DLMember.STMEMBERPOSRow lMemberRow = (DLMember.STMEMBERPOSRow)lData.Rows[0]; 
                     string lTransactionCaption = "";

                     Member lMember = new Member(ConnectedUser,lMemberRow.member_id);
                     decimal lCreditAmount = 0;
                     // Builds a caption such as "2 Tea,1 Water,". It also sums the amounts of rows
                     // that carry a credit sequence, and that sum picks the wording of the
                     // question.
                     foreach (DLMember.STMEMBERPOSRow lMemberPosRow in lData)
                     {
                           lTransactionCaption += lMemberPosRow.quantity.ToString() + " " + lMemberPosRow.item_name + ",";
                           if (!lMemberPosRow.Iscredit_sequence_noNull())
                           {
                                  lCreditAmount += lMemberPosRow.amount;

                           }
                     }

                     // The trailing comma is cut off. At least one row exists here, so the caption
                     // is never empty.
                     lTransactionCaption = lTransactionCaption.Substring(0, lTransactionCaption.Length - 1);
                     MessageFormUserControl lMessageFormUserControl = null;
                     // A positive credit sum selects the message variant that includes the rounded
                     // credit amount.
                     if (lCreditAmount > 0)
                     {
                           lMessageFormUserControl = new MessageFormUserControl(string.Format(Translate("msgBarRemoveAndAddCredit"), lTransactionCaption, ConnectedUser.RoundMoneyNoRuleCurrency(lCreditAmount), lMember.FullName), false);
                     }
                     else
                     {
                           lMessageFormUserControl = new MessageFormUserControl(string.Format(Translate("msgBarRemove"), lTransactionCaption, lMember.FullName), false);
                     }
                     // The timer is stopped while the modal question is open, and it is restarted
                     // only after a confirmed undo.
                     dispatcherTimer.Stop();
                     Window lPopupWindow = CustomPopupWindow.Create(lMessageFormUserControl, true);
                     lMessageFormUserControl.Tag = lPopupWindow;
                     lPopupWindow.ShowDialog();
                     // The choice is read from the popup's view model after ShowDialog returns.
                     // Nothing is reversed unless its OK button was clicked.
                     if (lPopupWindow.Content != null)
                     {
                           MessageFormUserControl lMessageForm = lPopupWindow.Content as MessageFormUserControl;
                           if (lMessageForm != null)
                           {
                                  MessageFormUserControlViewModel vm = lMessageForm.DataContext as MessageFormUserControlViewModel;
                                  if (vm != null)
                                  {
                                         if (vm.IsOkayButtonClicked)
                                         {
                                                foreach (DLMember.STMEMBERPOSRow lMemberPosRow in lData)
                                                {
                                                       // Rows with a positive subscription pay sequence go
                                                       // through the subscription undo. All other rows get
                                                       // a history log line and an item undo. A null credit
                                                       // sequence is passed as 0, otherwise its number is
                                                       // passed.
                                                       if (!lMemberPosRow.Issub_pay_sequenceNull() && lMemberPosRow.sub_pay_sequence > 0)
                                                       {
                                                             if (lMemberPosRow.Iscredit_sequence_noNull())
                                                                    UndoSubscriptionItem(lMemberPosRow.pos_sequence_id, lMemberPosRow.sub_pay_sequence, 0);
                                                             else
                                                                    UndoSubscriptionItem(lMemberPosRow.pos_sequence_id, lMemberPosRow.sub_pay_sequence, lMemberPosRow.credit_sequence_no);
                                                       }
                                                       else
                                                       {

                                                             ConnectedUser.TableAdapters.MemberHistoryTableAdapter.InsertLog(lMemberRow.member_id, CurrentEmployee.FullName, Translate("lblUndoBar"), string.Format("{0} x {1}", lMemberPosRow.quantity, lMemberPosRow.item_name), "", Club.Id, DateTime.Now);
                                                             if (lMemberPosRow.Iscredit_sequence_noNull())
                                                                    UndoItem(lMemberPosRow.pos_sequence_id, 0);
                                                             else
                                                                    UndoItem(lMemberPosRow.pos_sequence_id, lMemberPosRow.credit_sequence_no);
                                                       }
                                                }
                                                SetInformation(Translate("lblUndoBar"), MessageType.Information, true);
                                                dispatcherTimer.Start();
                                         }
                                         else
                                         {
                                                // Cancel returns without changing any data or moving
                                                // focus. The finally block still clears Loading.
                                                return;
                                         }



                                  }

                           }
                     }
                     // Focus returns to the member id box, also when the popup's content or view
                     // model could not be read.
                     IsMemberIdTextBoxFocused = true;
                     Loading = false;
              }
              catch (Exception lException)
              {
                     // Any exception during the lookup or the undo goes to the shared error
                     // handler. Rows already undone before the exception are not restored.
                     HandleGeneralError(lException, nameof(Undo));
              }
              finally
              {
                     // Runs on every exit, including the early returns, so the loading state is
                     // always cleared.
                     Loading = false;
              }
       }
    }


}
