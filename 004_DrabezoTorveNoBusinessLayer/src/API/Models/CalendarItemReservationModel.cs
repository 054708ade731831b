/*
 * Builds, in its one constructor, the booking-dialog view of a calendar item for one member. It
 * copies settings from the item, its group, its room and its program, then sets BookingType and a
 * translated BookingQuestion from the first condition that matches in a fixed chain: cancelled,
 * ended, not bookable, full, missing players, missing popup answer. When booking can go ahead, it
 * asks the item for a booking model per player and sums their amounts into TotalAmount. It then
 * uses blocking, cost and the program's subscription, pay-per-use and credit flags to choose which
 * member.Reservations.Add return codes to read and which payment route to report. ConfirmNeeded is
 * decided last, from the resulting type, cost and lists.
 */
using Drabezo.TorveNo.BusinessLayer.API.Models.BookingWizard;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class CalendarItemReservationModel
    {
        /// <summary>
        /// The end of the constructor reassigns this on every path, so the initializer value is
        /// never what callers see.
        /// </summary>
        public bool ConfirmNeeded { get; set; } = true;
        /// <summary>
        /// Starts empty so that, when the group hides the item note, the length check before
        /// appending the program's web note sees zero and the web note replaces the memo.
        /// </summary>
        public string Memo { get; set; } = "";
        /// <summary>
        /// An empty answer counts as no answer in the popup check, which blocks booking for
        /// mandatory free-text popups.
        /// </summary>
        public string PopupAnswer { get; set; } = "";
        public string ImageUrl { get; set; } = "";
        /// <summary>
        /// Each player is read only if the one before it was given, so player3 is ignored without
        /// player2 and player4 without player3. places is passed to every GetBookingModel call.
        /// categoryTotalOverride takes precedence over activityPrice for the booker's amount.
        /// </summary>
        public CalendarItemReservationModel(ConnectedUser connectedUser, CalendarItem i, Member member, int places = 1, int? popupid = null, string popupanswer = "", Member player2 = null, Member player3 = null, Member player4 = null, ActivityPrice activityPrice = null, decimal? categoryTotalOverride = null)
        {
            Id = i.Id;
            // Runs before FreePlaces is copied below, so the copied value is taken after the
            // recount.
            i.RecountBookedItems();
            MaxReservationsMember = i.CalendarGroup.MaxReservationsMember;
            MaxReservationCount = i.MaxReservations;
            // A negative count, for example -2 on an overbooked item, is stored as 0 so the
            // fully-booked branches below match it.
            FreePlaces = i.FreePlaces < 0 ? 0 : i.FreePlaces;
            IsWaitingListMember = i.CalendarGroup.WaitingListMember;
            Description = i.Description;
            StopTime = i.StopTime;
            StartTime = i.StartTime;
            // BookToContinue is the result unless a later branch replaces it. It is assigned again
            // further down before the checks run.
            this.BookingType = BookingType.BookToContinue;
            // b, c and d stand for the program's UseSubscription, PayPerUse and DeductCredit. They
            // stay true for items without a program and are read only in the payment branches.
            bool b = true, c = true, d = true;
            if (i.CalendarGroup.ShowMemoOnline)
            {
                Memo = i.Note;
            }

            if (i.HasProgram)
            {
                b = i.Program.UseSubscription;
                c = i.Program.PayPerUse;
                d = i.Program.DeductCredit;
                var i2 = i.Program.Prices.ActivePrices;
                // Prices is filled only when there are at least two active prices. With one or
                // none it stays null, which the ConfirmNeeded rule treats as no price list.
                if (i2.Count > 1)
                {
                    Prices = i2.Select(x => new BookingWizardPriceDT
                    {
                        Id = x.Id,
                        Description = x.Description,
                        Amount = i.Program.ApplyStatusReduction(x.Cost, member),
                        OriginalAmount = x.Cost
                    }).ToList();
                }
                // Mandatory2ndMember is set only here, so it stays false for items without a
                // program. This is why the later player checks can read i.Program safely.
                Mandatory2ndMember = i.Program.Mandatory2ndMember;
                // Forcing the limit to 1 also keeps it non-zero, so the "cannot book" check on a
                // zero limit does not fire for these programs.
                if (Mandatory2ndMember) MaxReservationsMember = 1;
                PopupType = i.Program.PopupType;
                // The program's web note goes after two line breaks when an item note is already
                // shown; otherwise it is the whole memo.
                if (Memo.Length > 0)
                    Memo = Memo + Environment.NewLine + Environment.NewLine + i.Program.WebNote;
                else
                    Memo = i.Program.WebNote;
            }
            // Only rooms the connected user knows are described. For any other room RoomId stays 0
            // and the description is empty.
            if (connectedUser.Rooms.Contains(i.RoomId))
            {
                RoomDescription = connectedUser.Rooms.FindById(i.RoomId).Description;
                RoomId = i.RoomId;
            }
            else
            {
                RoomDescription = string.Empty;
            }
            ShowClubName = i.CalendarGroup.Owner.GetParameterValue("app_show_club_location", 0) == "1"; //Cant use AppTemplate.GetString because everything should run server side. Will set this property later to string for use when template runs.
            ClubName = i.CalendarGroup.Owner.Description;
            // Activity carries the item's SetId only when the item has a program.
            if (i.HasProgram)
                Activity = i.SetId;
            else
                Activity = string.Empty;
            // An explicit activityPrice wins over the item's own cost, and the status reduction is
            // applied only for items with a program. If neither price source exists, Price stays
            // 0.
            if (activityPrice != null)
            {
                Price = i.HasProgram ? i.Program.ApplyStatusReduction(activityPrice.Cost, member) : activityPrice.Cost;
            }
            else if (i.HasCost)
            {
                Price = i.CostWithReduction(member);
            }
            PopupId = popupid;
            PopupAnswer = popupanswer;
            TotalAmount = decimal.Zero;
            this.BookingType = BookingType.BookToContinue;
            // 0 stands for no employee; Employee is null in that case.
            EmployeeId = (i.HasEmployee) ? i.EmployeeId.Value : 0;
            ShowEmployee = i.HasEmployee && i.CalendarGroup.WebShowEmployee;
            Employee = (i.HasEmployee) ? new EmployeeModel(i.Employee) : null;
            ShowRoom = i.CalendarGroup.WebShowRooms;
            // A failure in the language lookup is logged and swallowed, so DisplayLanguages and
            // LanguageNames stay null and the booking checks still run. Names use the member's
            // language, or the connected user's culture when member is null.
            try
            {
                var langTags = new BusinessLayer.ClassLanguages.ClassLanguageStore(connectedUser).DisplayLanguages(i);
                if (langTags.Count > 0)
                {
                    DisplayLanguages = langTags;
                    LanguageNames = Drabezo.TorveNo.BusinessLayer.ClassLanguages.LanguageCatalog.NamesText(langTags, member?.LanguageId ?? connectedUser.CultureId);
                }
            }
            catch (Exception exLang)
            {
                connectedUser.InsertLoggingError(exLang, false, "CalendarItemReservationModel.Languages", "cal " + i.Id);
            }
            ImageUrl = i.GetImageUrl;
            // Only the first matching condition applies. For example, an item that is cancelled
            // and full reports the cancellation.
            if (i.Cancelled)
            {
                BookingQuestion = member.Translate("msgActivityCanceled");
                this.BookingType = BookingType.CannotBook;
            }
            else if (i.StopTime < i.Now)
            {
                BookingQuestion = member.Translate("msgCalItemEnded");
                this.BookingType = BookingType.CannotBook;
            }
            else if (MaxReservationsMember == 0 || i.MaxReservations == 0)
            {
                BookingQuestion = member.Translate("lblcannotbook");
                this.BookingType = BookingType.CannotBook;
            }
            else if (FreePlaces == 0 && i.CalendarGroup.WaitingListMember)
            {
                BookingQuestion = member.Translate("msgNoPlacesFreeAddWait");
                this.BookingType = BookingType.CannotBookFullyBookedAddWaitingList;
            }
            else if (FreePlaces == 0)
            {
                BookingQuestion = member.Translate("msgFullyBooked");
                this.BookingType = BookingType.CannotBookFullyBooked;
            }
            else if (Mandatory2ndMember && player2 == null)
            {
                BookingQuestion = member.Translate("msg2ndPersonMissing");
                this.BookingType = BookingType.CannotBookMissingPlayer;
            }
            else if (Mandatory2ndMember && i.MaxReservations >= 3 && player3 == null && i.Program.Minimum > 2)
            {
                BookingQuestion = member.Translate("msg3thPersonMissing");
                this.BookingType = BookingType.CannotBookMissingPlayer;
            }
            else if (Mandatory2ndMember && i.MaxReservations == 4 && player4 == null && i.Program.Minimum > 3)
            {
                BookingQuestion = member.Translate("msg4thPersonMissing");
                this.BookingType = BookingType.CannotBookMissingPlayer;
            }
            else if (!i.HasProgram || ((i.Program.PopupType != PopupType.FreeTextMandatory || !(PopupAnswer == string.Empty)) && (i.Program.PopupType != PopupType.ListOfValues || PopupId.HasValue)))
            {
                // The booker's model is requested with true; the other players' models further
                // down use false.
                BookerPlayer = i.GetBookingModel(member, places, true);
                // When the server already resolved the per-person category totals
                // (booking wizard with an available-categories list), use that so
                // the dialog total matches the wizard total.
                if (categoryTotalOverride != null)
                    BookerPlayer.Amount = categoryTotalOverride.Value;
                // When a concrete price is chosen, the total is that category's
                // amount per place instead of the overall calendar-item total.
                else if (activityPrice != null)
                    BookerPlayer.Amount = (i.HasProgram ? i.Program.ApplyStatusReduction(activityPrice.Cost, member) : activityPrice.Cost) * places;
                // A question from the booker's own model takes precedence over the generic
                // continue message.
                if (BookerPlayer.BookingQuestion.Length > 0)
                    BookingQuestion = BookerPlayer.BookingQuestion;
                else
                    BookingQuestion = member.Translate("msgContinueToBook");
                // TotalAmount starts at zero and collects the booker's amount plus each added
                // player's amount.
                TotalAmount += BookerPlayer.Amount;
                // blocking becomes true when any player's model is blocking, not only the
                // booker's.
                var blocking = BookerPlayer.Blocking;
                if (player2 != null)
                {
                    OtherPlayers = new List<BookingModel>();

                    var player2Model = i.GetBookingModel(player2, places, false);
                    if (player2Model.Blocking) blocking = true;
                    OtherPlayers.Add(player2Model);
                    TotalAmount += player2Model.Amount;

                    if (player3 != null)
                    {
                        var player3Model = i.GetBookingModel(player3, places, false);
                        if (player3Model.Blocking) blocking = true;
                        OtherPlayers.Add(player3Model);
                        TotalAmount += player3Model.Amount;

                        if (player4 != null)
                        {
                            var player4Model = i.GetBookingModel(player4, places, false);
                            if (player4Model.Blocking) blocking = true;
                            OtherPlayers.Add(player4Model);
                            TotalAmount += player4Model.Amount;
                        }
                    }
                }

                // if anyone is belongs to a Sub, should be able to book with available sub.
                // price should be displayed same as how used to.
                ReturnModel returnModel;
                // The two inner routes need the booker itself to be blocking. When only another
                // player blocks, or the member is blocked, the last else gives CannotBook, with
                // msgplayersnotusable only when a second player was passed.
                if (blocking)
                {
                    // Sub only + costs nothing -> needs sub or Sub-only entitlement
                    if (BookerPlayer.Blocking && i.Cost == 0)
                    {
                        // The return code decides the route. With b set and a subscription block,
                        // the member is sent to buy a subscription, and an exhausted turncard
                        // picks a different text. Any other code shows the returned message.
                        returnModel = member.Reservations.Add(i.Id, places, LogType.App, member.FullName, false, i, false, "");
                        if (b && returnModel.ReturnCode.IsBlockedBySubscription())
                        {
                            BookingQuestion = returnModel.ReturnCode.IsTurncardExhausted()
                                ? member.Translate("msgNoVisitsLeftBuyInWebshop")
                                : member.Translate("msgBuySubInWebshop");
                            this.BookingType = BookingType.OnlySubNotFound;
                        }
                        else
                        {
                            BookingQuestion = returnModel.Message;
                            this.BookingType = BookingType.CannotBook;
                        }
                    }
                    // PPU -> needs ppu or club balance
                    else if (BookerPlayer.Blocking && i.Cost > 0 && !member.Blocked && !member.IsReservationBlocked)
                    {
                        // Messages on this route show TotalAmount formatted by RoundMoneyCurrency.
                        returnModel = member.Reservations.Add(i.Id, places, LogType.App, member.FullName, false, i);
                        // if c (PPU) & b (Sub) -> needs ppu or clubcredit or Sub
                        if (c && b && returnModel.ReturnCode.IsBlockedBySubscription())
                        {
                            BookingQuestion = returnModel.ReturnCode.IsTurncardExhausted()
                                ? member.Translate("msgNoVisitsLeftUsePPU", connectedUser.RoundMoneyCurrency(TotalAmount), "", "")
                                : member.Translate("msgNoSubFoundUsePPU", connectedUser.RoundMoneyCurrency(TotalAmount), "", "");
                            this.BookingType = BookingType.PPUorBuySub;
                        }
                        // if !c (!PPU) & d (DeductCredit) -> needs clubbalance only
                        else if (returnModel.ReturnCode == ReturnCodes.NotEnoughCreditForReservations && !c && d)
                        {
                            // No question is set here, so the booker's question or
                            // msgContinueToBook from above stays.
                            this.BookingType = BookingType.OnlyClubBalanceNotEnough;
                        }
                        // if c (PPU) & d (DeductCredit) -> needs ppu or clubbalance
                        else if (returnModel.ReturnCode == ReturnCodes.NotEnoughCreditForReservations && c && d)
                        {
                            BookingQuestion = member.Translate("msgPayToBook", connectedUser.RoundMoneyCurrency(TotalAmount), "", "");
                            this.BookingType = BookingType.PPUorCBNotFound;
                        }
                        // If sufficient credit , go to next step and GetBookingStatus will check for credit. If Sub selected, it deducts from Sub.
                        else if (returnModel.ReturnCode == ReturnCodes.Success)
                        {
                            BookingQuestion = member.Translate("msgPayToBook", connectedUser.RoundMoneyCurrency(TotalAmount), "", "");
                            this.BookingType = BookingType.OnlyPPU;
                        }
                        else
                        {
                            BookingQuestion = returnModel.Message;
                            this.BookingType = BookingType.CannotBook;
                        }
                    }
                    else
                    {
                        if (player2 != null)
                            BookingQuestion = member.Translate("msgplayersnotusable");
                        this.BookingType = BookingType.CannotBook;
                    }
                }
                else if (TotalAmount > decimal.Zero && (d || c))
                {
                    // Enough credit and credit deduction allowed: a successful Add keeps
                    // BookToContinue and shows the amount to be deducted.
                    if (member.Credit >= TotalAmount && d)
                    {
                        returnModel = member.Reservations.Add(i.Id, places, LogType.App, member.FullName, false, i);
                        if (returnModel.ReturnCode == ReturnCodes.Success)
                        {
                            BookingQuestion = member.Translate("msgDeductCredit", connectedUser.RoundMoneyCurrency(TotalAmount), "", "");
                            this.BookingType = BookingType.BookToContinue;
                        }
                        else
                        {
                            BookingQuestion = returnModel.Message;
                            this.BookingType = BookingType.CannotBook;
                        }
                    }
                    // Credit transaction not possible - and PPU not allowed -> needs clubbalance , and not ppu
                    else if (member.Credit < TotalAmount && d && !c)
                    {
                        BookingQuestion = member.Translate("msgCreditNeeded");
                        this.BookingType = BookingType.OnlyClubBalanceNotEnough;
                    }
                    // Insufficient credit and sub or ppu -> need sub or ppu or clubbalance
                    else if (c)
                    {
                        // The group owner's transaction cost is added before rounding and before
                        // any message shows the amount. For example, a total of 20 with a cost of
                        // 0.5 is shown as 20.5.
                        TotalAmount = connectedUser.RoundMoney(TotalAmount + connectedUser.TransactionCost(i.CalendarGroup.OwnerId));
                        if (d)
                        {
                            returnModel = member.Reservations.Add(i.Id, places, LogType.App, member.FullName, false, i);
                            // Both outcomes give PPUorCBNotFound; only the message text differs.
                            if (b && returnModel.ReturnCode.IsTurncardExhausted())
                            {
                                BookingQuestion = member.Translate("msgNoVisitsLeftUsePPU", connectedUser.RoundMoneyCurrency(TotalAmount), "", "");
                                this.BookingType = BookingType.PPUorCBNotFound;
                            }
                            else
                            {
                                BookingQuestion = member.Translate("msgInsufficientCBUsePPU", connectedUser.RoundMoneyCurrency(TotalAmount), "", "");
                                this.BookingType = BookingType.PPUorCBNotFound;
                            }
                        }
                        else
                        {
                            // Without credit deduction, the subscription block code decides
                            // between PPUorBuySub and a plain pay-per-use prompt.
                            returnModel = member.Reservations.Add(i.Id, places, LogType.App, member.FullName, false, i);
                            if (b && returnModel.ReturnCode.IsBlockedBySubscription())
                            {
                                BookingQuestion = member.Translate(returnModel.ReturnCode.IsTurncardExhausted()
                                    ? "msgNoVisitsLeftUsePPU" : "msgNoSubFoundUsePPU", connectedUser.RoundMoneyCurrency(TotalAmount), "", "");
                                this.BookingType = BookingType.PPUorBuySub;
                            }
                            else
                            {
                                BookingQuestion = member.Translate("msgPayToBook", connectedUser.RoundMoneyCurrency(TotalAmount), "", "");
                                this.BookingType = BookingType.OnlyPPU;
                            }
                        }
                    }
                    else
                    {
                        BookingQuestion = "Payment per use has been disabled for this activity";
                        this.BookingType = BookingType.CannotBook;
                    }
                }
            }
            else
            {
                BookingQuestion = member.Translate("msgPleaseAnswer");
                this.BookingType = BookingType.CannotBookMissingAnswer;
            }
            //if all the price is to be booked within a sub/class/ticket , no payment message or payment confirmation should be shown to gurantee the booking flow.
            if ((this.BookingType == BookingType.BookToContinue && this.BookerPlayer != null && this.BookerPlayer.CostsNothing)
                && ((this.OtherPlayers == null || this.OtherPlayers.Count == 0) && (this.Prices == null || this.Prices.Count == 0)))
                this.ConfirmNeeded = false;
            else
                this.ConfirmNeeded = true;
        }
        public EmployeeModel Employee { get; set; }
        public bool ShowEmployee { get; set; }
        /// <summary>Optional targeted-language tags for display.</summary>
        public List<string> DisplayLanguages { get; set; }
        public string LanguageNames { get; set; }
        public string Description { get; set; }
        public DateTime StopTime { get; set; }
        public DateTime StartTime { get; set; }
        public ImageInfo Image { get; set; }
        public int Id { get; set; }
        public int EmployeeId { get; set; }
        /// <summary>
        /// Taken from the group, forced to 1 for programs needing a second member. A value of 0
        /// makes the item unbookable.
        /// </summary>
        public int MaxReservationsMember { get; set; }
        public int MaxReservationCount { get; set; }
        /// <summary>
        /// Never negative after the constructor's clamp.
        /// </summary>
        public int FreePlaces { get; set; }
        public bool IsWaitingListMember { get; set; }
        public bool Mandatory2ndMember { get; set; }
        public PopupType PopupType { get; set; }
        public string Activity { get; set; }
        public string RoomDescription { get; set; }

        /// <summary>
        /// Stays 0 when the item's room is not among the connected user's rooms.
        /// </summary>
        public int RoomId { get; set; }
        public bool ShowRoom { get; set; }
        public string ClubName { get; set; }
        public bool ShowClubName { get; set; }
        /// <summary>
        /// 0 when neither an activity price nor an item cost applies.
        /// </summary>
        public decimal Price { get; set; }
        public int? PopupId { get; set; }
        public BookingModel BookerPlayer { get; set; }
        /// <summary>
        /// Null unless player2 was passed; holds at most three models.
        /// </summary>
        public List<BookingModel> OtherPlayers { get; set; }
        public BookingType BookingType { get; set; }
        public string BookingQuestion { get; set; }
        /// <summary>
        /// On the pay-per-use route with credit checks this includes the transaction cost.
        /// </summary>
        public decimal TotalAmount { get; set; }
        /// <summary>
        /// Null unless the program has more than one active price.
        /// </summary>
        public List<BookingWizardPriceDT> Prices { get; set; }
    }
}
