/*
 * Shows a payment dialog for a bar sale. The user can split the total over up to five configured
 * payment methods plus member credit, and the sale is booked once the entered amounts match the
 * total. The constructor prefills member credit and puts the rest in the first box, and the Load
 * handler binds the first five bar-enabled club payment methods to the numbered rows. Focus and
 * text-change handlers keep a remainder prefilled and enable OK only when the amounts match, and
 * every keypad button writes into the box held in mTextbox. On OK, amounts are charged by terminal
 * where needed, a bill is created, and each sale row is paid in slices.
 */
#pragma warning disable 1591

namespace ClubBarTender;

using Drabezo.TorveNo.BusinessLayer;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


public partial class PayForm : BasePopForm
{

    /// <summary>
    /// Total to be paid, fixed at construction; every balance check and prefill compares against
    /// it.
    /// </summary>
    private readonly decimal mAmount;

    /// <summary>
    /// Box that the keypad, clear, minus and separator buttons write into. It starts as txtPaid1
    /// after Load and is replaced whenever a bound box gets focus.
    /// </summary>
    private TextBox mTextbox;

    /// <summary>
    /// Number of payment rows bound in Load, from 0 to 5. It decides how many txtPaid boxes are
    /// shown and where the credit row is moved to.
    /// </summary>
    private int mPaymethodCount = 0;

    /// <summary>
    /// Payment method bound to row 1. Rows 2 to 5 follow the same pattern, and a row past
    /// mPaymethodCount keeps a null method.
    /// </summary>
    private PayMethod mPaymethode1;

    private PayMethod mPaymethode2;

    private PayMethod mPaymethode3;

    private PayMethod mPaymethode4;

    private PayMethod mPaymethode5;
    /// <summary>
    /// Coupons handed to SellItem for every slice paid from the coupon amount; may be null.
    /// </summary>
    private List<Coupon> mCoupons;
    /// <summary>
    /// Amount covered by coupons. It is consumed last, after all payment rows and credit, when sale
    /// rows are sliced in btnOK_Click.
    /// </summary>
    private decimal mCouponTotal = 0.0m;

    /// <summary>
    /// Pay lines of the last OK attempt, rebuilt from empty each time btnOK_Click runs; one entry
    /// per numeric box, with credit using method id 0.
    /// </summary>
    internal List<PayMethodLine> mPayMethodLines = new();

    /// <summary>
    /// Takes the sale total, an optional coupon amount and the coupon list, and prefills the boxes
    /// before the form is shown.
    /// </summary>
    public PayForm(decimal aAmount, decimal aCouponAmountToBeUsed = 0.0m, List<Coupon> aCoupons = null)
    {
        // Subscribed before InitializeComponent, but Load only fires when the form is shown, so
        // PayForm_Load always runs after this constructor has prefilled the boxes.
        Load += PayForm_Load;
        InitializeComponent();
        mAmount = aAmount;
        mCoupons = aCoupons;
        mCouponTotal = aCouponAmountToBeUsed;
        // Temporary header text; PayForm_Load replaces it with the translated total label.
        ToolStripLabel1.Text = mAmount.ToString();
        var toPay = Conversions.ToDecimal(ConnectedUser.RoundMoneyNoRule(aAmount).ToString());
        // When member credit is enabled and the current member has a positive balance, the credit
        // box takes as much of the total as the balance covers. For example, a total of 30 with
        // credit 12 gives credit 12 and 18 in txtPaid1; a total of 8 with credit 12 gives credit 8
        // and 0 in txtPaid1.
        if (Club.EnableMemberCredit)
        {
            if ((My.MyProject.Forms.Main.mMember.MemberId > 0) && decimal.Compare(My.MyProject.Forms.Main.mMember.Credit, decimal.Zero) > 0)
            {
                if (decimal.Compare(aAmount, My.MyProject.Forms.Main.mMember.Credit) > 0)
                {
                    txtcredit.Text = ConnectedUser.RoundMoneyNoRule(My.MyProject.Forms.Main.mMember.Credit).ToString();
                    toPay = decimal.Subtract(toPay, My.MyProject.Forms.Main.mMember.Credit);
                }
                else
                {
                    txtcredit.Text = ConnectedUser.RoundMoneyNoRule(aAmount).ToString();
                    toPay = decimal.Zero;
                }
            }
        }

        // The rest always goes into the first payment row, since that is the row mTextbox starts
        // on after Load.
        txtPaid1.Text = ConnectedUser.RoundMoneyNoRule(toPay).ToString();

        btnOK.Enabled = true;
        NumKeyboard.Visible = true;
    }

    private void PayForm_Load(object sender, EventArgs e)
    {
        // Header, labels and buttons are set here rather than in the constructor, because the
        // translations are applied when the form loads.
        ToolStripHeader.Text = Translate("lbltocashier");
        ToolStripHeader.Image = My.Resources.Resources.Cashier;
        lblcredit.Text = Translate("lblcredit");
        ToolStripLabel1.Text = Translate("lbltotal") + ": " + mAmount.ToString();
        ToolStripSeparator1.Visible = true;
        ToolStripLabel1.Visible = true;
        // Hidden first and shown again by the loop below only if at least one payment method
        // qualifies, so with no qualifying method no payment row is visible.
        txtPaid1.Visible = false;
        btnClear.Visible = true;
        btnOK.Enabled = true;
        ToolStripButton1.Visible = false;

        if (!Club.EnableMemberCredit)
        {
            txtcredit.Visible = false;
            lblcredit.Visible = false;
        }

        // Walks the payment methods in their stored order and takes those that have access to this
        // club and are used in the bar. Each one claims the next numbered row, and the walk stops
        // after five.
        foreach (PayMethod p in ConnectedUser.PayMethods)
        {
            if (p.HasClubAccess(My.MyProject.Application.Club.Id) && p.UsedInBar)
            {
                mPaymethodCount = checked(mPaymethodCount + 1);
                // Finds the box by its designer Name, so txtPaid1 to txtPaid5 must keep those
                // exact names for this lookup to work.
                var t = (TextBox)Controls["txtPaid" + mPaymethodCount];
                t.Visible = true;
                // Only bound rows get the focus and change handlers; hidden rows never prefill a
                // remainder or re-check the balance.
                t.GotFocus += TextBox_GotFocus;
                t.TextChanged += TextBox_Changed;
                if (mPaymethodCount == 1)
                {
                    mPaymethode1 = p;
                    Label1.Visible = true;
                    Label1.Text = mPaymethode1.Description;
                    // The icon is shown only when the method has an image; clicking it focuses the
                    // matching box through the PictureBox click handlers.
                    if (mPaymethode1.Image is object)
                    {
                        PictureBox1.Visible = true;
                        PictureBox1.Image = mPaymethode1.Image;
                    }
                }
                else if (mPaymethodCount == 2)
                {
                    mPaymethode2 = p;
                    Label2.Visible = true;
                    Label2.Text = mPaymethode2.Description;
                    if (mPaymethode2.Image is object)
                    {
                        PictureBox2.Visible = true;
                        PictureBox2.Image = mPaymethode2.Image;
                    }
                }
                else if (mPaymethodCount == 3)
                {
                    mPaymethode3 = p;
                    Label3.Visible = true;
                    Label3.Text = mPaymethode3.Description;
                    if (mPaymethode3.Image is object)
                    {
                        PictureBox3.Visible = true;
                        PictureBox3.Image = mPaymethode3.Image;
                    }
                }
                else if (mPaymethodCount == 4)
                {
                    mPaymethode4 = p;
                    Label4.Visible = true;
                    Label4.Text = mPaymethode4.Description;
                    if (mPaymethode4.Image is object)
                    {
                        PictureBox4.Visible = true;
                        PictureBox4.Image = mPaymethode4.Image;
                    }
                }
                else if (mPaymethodCount == 5)
                {
                    mPaymethode5 = p;
                    Label5.Visible = true;
                    Label5.Text = mPaymethode5.Description;
                    if (mPaymethode5.Image is object)
                    {
                        PictureBox5.Visible = true;
                        PictureBox5.Image = mPaymethode5.Image;
                    }
                }
                // Caps the loop at five rows, because the form has only five payment boxes;
                // further qualifying methods are ignored.
                if (mPaymethodCount == 5)
                {
                    break;
                }
            }
        }
        // The credit box is wired the same way as the payment boxes, so focusing it also prefills
        // the remainder and editing it re-checks the balance.
        txtcredit.GotFocus += TextBox_GotFocus;
        txtcredit.TextChanged += TextBox_Changed;
        // Moves the credit row up to the slot just below the last bound payment row. For example,
        // with two methods it takes row 3's position. With zero or five methods it keeps its
        // designer position.
        if (mPaymethodCount == 4)
        {
            txtcredit.Top = txtPaid5.Top;
            lblcredit.Top = Label5.Top;
        }
        else if (mPaymethodCount == 3)
        {
            txtcredit.Top = txtPaid4.Top;
            lblcredit.Top = Label4.Top;
        }
        else if (mPaymethodCount == 2)
        {
            txtcredit.Top = txtPaid3.Top;
            lblcredit.Top = Label3.Top;
        }
        else if (mPaymethodCount == 1)
        {
            txtcredit.Top = txtPaid2.Top;
            lblcredit.Top = Label2.Top;
        }

        // Keypad input goes to the first payment row until the user focuses another box.
        mTextbox = txtPaid1;
    }

    /// <summary>
    /// Validates the credit limit, charges terminals, builds the pay lines and bill, then sells
    /// each sale row in slices paid from the entered amounts. Any early return leaves the dialog
    /// open.
    /// </summary>
    internal override void btnOK_Click(object sender, EventArgs e)
    {
        bool openDrawer = false;
        mPayMethodLines = new();

        decimal pay1, pay2, pay3, pay4, pay5, credit;
        pay1 = default;
        pay2 = default;
        pay3 = default;
        pay4 = default;
        pay5 = default;
        credit = default;
        // Counted for each filled source, coupons included, but the count is not read later in
        // this method.
        var amountFilled = 0;
        // Filled by each terminal call; the last value is passed to every SellItem call for this
        // bill.
        int? returnID = null;
        double number = 0d;

        // Working copy of the coupon amount, reduced as coupon slices are taken from sale rows.
        var couponRemaining = mCouponTotal;
        // Sum of the slices paid by a payment method or coupon for rows with a positive item id,
        // later passed to the member points call with false.
        decimal couponRemainingToPay = 0.0m;
        // Sum of the credit-paid slices for rows with a positive item id, later passed to the
        // member points call with true.
        decimal couponPaid = 0.0m;
        if (decimal.Compare(mCouponTotal, 0) > 0)
            amountFilled = checked(amountFilled + 1);

        // Credit may push the member's balance below zero, but only down to minus the configured
        // parameter. For example, with a balance of 10, credit of 25 and a limit of 20, the new
        // balance is -15; that is at least -20, so it is accepted. The limit is checked before any
        // terminal is charged, so a refused credit returns with no payment sent or stored and the
        // dialog stays open so the amounts can be changed.
        if (IsNum(txtcredit.Text, ref number) && decimal.Compare(Conversions.ToDecimal(txtcredit.Text), decimal.Zero) > 0)
        {
            var minCredit = Conversions.ToInteger(GetParameterValue("bartender_min_negative_credit"));
            var dSaldo = decimal.Subtract(My.MyProject.Forms.Main.mMember.Credit, Conversions.ToDecimal(txtcredit.Text));
            if (decimal.Compare(dSaldo, checked(-1 * minCredit)) < 0)
            {
                var f = new MessageForm(Translate("msgMinCreditReached", minCredit.ToString(), "", ""), true);
                f.ShowDialog();
                f.Dispose();
                return;
            }
        }

        // Each of the five rows is handled alike. A numeric entry becomes a pay line, a positive
        // amount is charged by terminal when the method requires it, and a refused terminal
        // payment returns with the dialog still open.
        if (IsNum(txtPaid1.Text, ref number))
        {
            pay1 = Conversions.ToDecimal(txtPaid1.Text);
            amountFilled = checked(amountFilled + 1);
            // The terminal call is made only for amounts above zero, so a 0 entry still yields a
            // pay line without a terminal charge.
            if (mPaymethode1.SendTerminal & decimal.Compare(pay1, 0) > 0)
            {
                if (!My.MyProject.Forms.Main.PayByTerminal(pay1, ref returnID))
                {
                    return;
                }
            }

            // The drawer opens once, at the end, if any used row's method asks for it.
            if (mPaymethode1.OpenDrawer)
                openDrawer = true;
            var pl = new PayMethodLine
            {
                Total = pay1,
                Description = mPaymethode1.Description,
                PayMethodId = mPaymethode1.Id
            };
            mPayMethodLines.Add(pl);
        }

        if (IsNum(txtPaid2.Text, ref number))
        {
            pay2 = Conversions.ToDecimal(txtPaid2.Text);
            amountFilled = checked(amountFilled + 1);
            if (mPaymethode2.SendTerminal & decimal.Compare(pay2, 0) > 0)
            {
                if (!My.MyProject.Forms.Main.PayByTerminal(pay2, ref returnID))
                {
                    return;
                }
            }

            if (mPaymethode2.OpenDrawer)
                openDrawer = true;
            var pl = new PayMethodLine
            {
                Total = pay2,
                Description = mPaymethode2.Description,
                PayMethodId = mPaymethode2.Id
            };
            mPayMethodLines.Add(pl);
        }
        if (IsNum(txtPaid3.Text, ref number))
        {
            pay3 = Conversions.ToDecimal(txtPaid3.Text);
            amountFilled = checked(amountFilled + 1);
            if (mPaymethode3.SendTerminal & decimal.Compare(pay3, 0) > 0)
            {
                if (!My.MyProject.Forms.Main.PayByTerminal(pay3, ref returnID))
                {
                    return;
                }
            }

            if (mPaymethode3.OpenDrawer)
                openDrawer = true;
            var pl = new PayMethodLine
            {
                Total = pay3,
                Description = mPaymethode3.Description,
                PayMethodId = mPaymethode3.Id
            };
            mPayMethodLines.Add(pl);
        }
        if (IsNum(txtPaid4.Text, ref number))
        {
            pay4 = Conversions.ToDecimal(txtPaid4.Text);
            amountFilled = checked(amountFilled + 1);
            if (mPaymethode4.SendTerminal & decimal.Compare(pay4, 0) > 0)
            {
                if (!My.MyProject.Forms.Main.PayByTerminal(pay4, ref returnID))
                {
                    return;
                }
            }

            if (mPaymethode4.OpenDrawer)
                openDrawer = true;
            var pl = new PayMethodLine
            {
                Total = pay4,
                Description = mPaymethode4.Description,
                PayMethodId = mPaymethode4.Id
            };
            mPayMethodLines.Add(pl);
        }
        if (IsNum(txtPaid5.Text, ref number))
        {
            pay5 = Conversions.ToDecimal(txtPaid5.Text);
            amountFilled = checked(amountFilled + 1);
            if (mPaymethode5.SendTerminal & decimal.Compare(pay5, 0) > 0)
            {
                if (!My.MyProject.Forms.Main.PayByTerminal(pay5, ref returnID))
                {
                    return;
                }
            }

            if (mPaymethode5.OpenDrawer)
                openDrawer = true;
            var pl = new PayMethodLine
            {
                Total = pay5,
                Description = mPaymethode5.Description,
                PayMethodId = mPaymethode5.Id
            };
            mPayMethodLines.Add(pl);
        }

        // Any numeric credit entry, including 0, adds a pay line with method id 0 and the
        // translated credit label; credit never goes through a terminal.
        if (IsNum(txtcredit.Text, ref number))
        {
            credit = Conversions.ToDecimal(txtcredit.Text);
            amountFilled = checked(amountFilled + 1);
            var pl = new PayMethodLine
            {
                Total = credit,
                Description = Translate("lblCredit"),
                PayMethodId = 0
            };
            mPayMethodLines.Add(pl);
        }

        // One timestamp shared by every sold slice of this bill.
        var sold_at = DateAndTime.Now;
        // The bill is created for the full total, and each pay line is then inserted into it as an
        // item.
        var b = ConnectedUser.BillFactory.AddNewBill(mAmount, My.MyProject.Forms.Main.mMember.MemberId, My.MyProject.Forms.Main.mPosPoint.Id, Club.Id, CurrentEmployee.FullName);
        foreach (var pl in mPayMethodLines)
            b.InsertItem(pl.Total, CurrentEmployee.FullName, pl.PayMethodId, DateAndTime.Today, null, "", Club.Id, null);
        // Rows of the main form's sale grid are processed in grid order, and each row's price is
        // drawn from whatever is left of the entered amounts after earlier rows.
        foreach (DataGridViewRow r in My.MyProject.Forms.Main.DataGridViewSale.Rows)
        {
            // skip coupons
            if (!Conversions.ToBoolean(r.Cells[My.MyProject.Forms.Main.is_coupon.Name].Value))
            {
                var itemid = Conversions.ToInteger(r.Cells[My.MyProject.Forms.Main.item_id.Name].Value);
                var sortpay = Conversions.ToInteger(r.Cells[My.MyProject.Forms.Main.pay_sequence_no.Name].Value);
                var qty = Conversions.ToInteger(r.Cells[My.MyProject.Forms.Main.quantity.Name].Value);
                var vat = Conversions.ToDecimal(r.Cells[My.MyProject.Forms.Main.vat.Name].Value);
                var revenue = Conversions.ToInteger(r.Cells[My.MyProject.Forms.Main.revenueid.Name].Value);
                var revenueBool = Conversions.ToBoolean(r.Cells[My.MyProject.Forms.Main.revenue.Name].Value);
                var productName = Conversions.ToString(r.Cells[My.MyProject.Forms.Main.pos_name.Name].Value);
                var infotext = string.Empty;
                var itemPrice = Conversions.ToDecimal(r.Cells[My.MyProject.Forms.Main.price.Name].Value);
                var substractStock = Conversions.ToBoolean(r.Cells[My.MyProject.Forms.Main.substract_stock.Name].Value);
                decimal itemPriceToProcess;
                decimal itemPriceProcessed;
                PayMethod paym;
                var clearEmployeeID = true;
                var count = 0;
                itemPriceProcessed = decimal.Zero;
                List<Coupon> coupons = null;
                // A product name holding a line break is split at the first one. For example,
                // "Beer\r\nno ice" becomes the name "Beer" with info text "no ice".
                if (productName.Contains("\r\n"))
                {
                    var ix = productName.IndexOf("\r\n");
                    infotext = productName.Substring(ix).Trim();
                    productName = productName.Substring(0, ix).Trim();
                }

                itemPriceToProcess = decimal.Zero;
                paym = null;
                // Splits one row's price over the sources in fixed order: rows 1 to 5, then
                // credit, then coupons. Each pass takes either the whole remainder from a source
                // that covers it or all of a partly covering source. For example, price 10 with
                // pay1 4 and pay2 20 gives a 4 slice from row 1, then a 6 slice from row 2,
                // leaving pay2 at 14.
                while (decimal.Compare(itemPriceToProcess, itemPrice) != 0)
                {
                    count = checked(count + 1);
                    if (decimal.Compare(pay1, decimal.Subtract(itemPrice, itemPriceToProcess)) >= 0)
                    {
                        itemPriceProcessed = decimal.Subtract(itemPrice, itemPriceToProcess);
                        pay1 = decimal.Subtract(pay1, decimal.Subtract(itemPrice, itemPriceToProcess));
                        itemPriceToProcess = decimal.Add(itemPriceToProcess, decimal.Subtract(itemPrice, itemPriceToProcess));
                        paym = mPaymethode1;
                    }
                    else if (decimal.Compare(pay1, decimal.Zero) > 0)
                    {
                        itemPriceToProcess = decimal.Add(itemPriceToProcess, pay1);
                        itemPriceProcessed = pay1;
                        pay1 = decimal.Zero;
                        paym = mPaymethode1;
                    }
                    else if (decimal.Compare(pay2, decimal.Subtract(itemPrice, itemPriceToProcess)) >= 0)
                    {
                        itemPriceProcessed = decimal.Subtract(itemPrice, itemPriceToProcess);
                        pay2 = decimal.Subtract(pay2, decimal.Subtract(itemPrice, itemPriceToProcess));
                        itemPriceToProcess = decimal.Add(itemPriceToProcess, decimal.Subtract(itemPrice, itemPriceToProcess));
                        paym = mPaymethode2;
                    }
                    else if (decimal.Compare(pay2, decimal.Zero) > 0)
                    {
                        itemPriceToProcess = decimal.Add(itemPriceToProcess, pay2);
                        itemPriceProcessed = pay2;
                        pay2 = decimal.Zero;
                        paym = mPaymethode2;
                    }
                    else if (decimal.Compare(pay3, decimal.Subtract(itemPrice, itemPriceToProcess)) >= 0)
                    {
                        itemPriceProcessed = decimal.Subtract(itemPrice, itemPriceToProcess);
                        pay3 = decimal.Subtract(pay3, decimal.Subtract(itemPrice, itemPriceToProcess));
                        itemPriceToProcess = decimal.Add(itemPriceToProcess, decimal.Subtract(itemPrice, itemPriceToProcess));
                        paym = mPaymethode3;
                    }
                    else if (decimal.Compare(pay3, decimal.Zero) > 0)
                    {
                        itemPriceToProcess = decimal.Add(itemPriceToProcess, pay3);
                        itemPriceProcessed = pay3;
                        pay3 = decimal.Zero;
                        paym = mPaymethode3;
                    }
                    else if (decimal.Compare(pay4, decimal.Subtract(itemPrice, itemPriceToProcess)) >= 0)
                    {
                        itemPriceProcessed = decimal.Subtract(itemPrice, itemPriceToProcess);
                        pay4 = decimal.Subtract(pay4, decimal.Subtract(itemPrice, itemPriceToProcess));
                        itemPriceToProcess = decimal.Add(itemPriceToProcess, decimal.Subtract(itemPrice, itemPriceToProcess));
                        paym = mPaymethode4;
                    }
                    else if (decimal.Compare(pay4, decimal.Zero) > 0)
                    {
                        itemPriceToProcess = decimal.Add(itemPriceToProcess, pay4);
                        itemPriceProcessed = pay4;
                        pay4 = decimal.Zero;
                        paym = mPaymethode4;
                    }
                    else if (decimal.Compare(pay5, decimal.Subtract(itemPrice, itemPriceToProcess)) >= 0)
                    {
                        itemPriceProcessed = decimal.Subtract(itemPrice, itemPriceToProcess);
                        pay5 = decimal.Subtract(pay5, decimal.Subtract(itemPrice, itemPriceToProcess));
                        itemPriceToProcess = decimal.Add(itemPriceToProcess, decimal.Subtract(itemPrice, itemPriceToProcess));
                        paym = mPaymethode5;
                    }
                    else if (decimal.Compare(pay5, decimal.Zero) > 0)
                    {
                        itemPriceToProcess = decimal.Add(itemPriceToProcess, pay5);
                        itemPriceProcessed = pay5;
                        pay5 = decimal.Zero;
                        paym = mPaymethode5;
                    }
                    else if (decimal.Compare(credit, decimal.Subtract(itemPrice, itemPriceToProcess)) >= 0)
                    {
                        itemPriceProcessed = decimal.Subtract(itemPrice, itemPriceToProcess);
                        credit = decimal.Subtract(credit, decimal.Subtract(itemPrice, itemPriceToProcess));
                        itemPriceToProcess = decimal.Add(itemPriceToProcess, decimal.Subtract(itemPrice, itemPriceToProcess));
                        // A null method marks a credit slice, which the selling step below handles
                        // through the member account.
                        paym = null;
                    }
                    else if (decimal.Compare(credit, decimal.Zero) > 0)
                    {
                        itemPriceToProcess = decimal.Add(itemPriceToProcess, credit);
                        itemPriceProcessed = credit;
                        credit = decimal.Zero;
                        paym = null;
                    }
                    else if (decimal.Compare(couponRemaining, 0) > 0)
                    {
                        var couponUsed = Math.Min(couponRemaining, decimal.Subtract(itemPrice, itemPriceToProcess));
                        itemPriceToProcess = decimal.Add(itemPriceToProcess, couponUsed);
                        itemPriceProcessed = couponUsed;
                        paym = My.MyProject.Forms.Main.GetPayMethodCoupon();
                        coupons = mCoupons;
                        couponRemaining = decimal.Subtract(couponRemaining, couponUsed);
                    }
                    else
                    {
                        break;
                    }

                    // Only the first slice of a row carries the quantity; later slices are sold
                    // with quantity 0 so the row's count is not multiplied.
                    if (!clearEmployeeID)
                        qty = 0;
                    object employeeID;
                    // A credit slice first books a negative amount on the member account and
                    // passes the value returned by AddCredit as the first id argument of SellItem.
                    if (paym is null)
                    {
                        var amt = decimal.Multiply(decimal.MinusOne, itemPriceProcessed);
                        employeeID = My.MyProject.Forms.Main.mMember.AddCredit(amt, null, productName, CurrentEmployee.FullName, My.MyProject.Forms.Main.mPosPoint.Id, Club.Id, null, null);
                        My.MyProject.Forms.Main.SellItem(itemPriceProcessed, sold_at, (int?)employeeID, null, itemid, productName, qty, revenue, vat, sortpay, true, infotext, substractStock, "", returnID, null, 0, b.Id);
                        if (itemid > 0)
                            couponPaid = decimal.Add(couponPaid, itemPriceProcessed);
                    }
                    else
                    {
                        // A slice from a method that is not revenue is sold with the revenue flag
                        // off. Because revenueBool is read once per row, it also stays off for
                        // that row's later slices.
                        if (!paym.IsRevenue)
                            revenueBool = false;
                        My.MyProject.Forms.Main.SellItem(itemPriceProcessed, sold_at, null, paym.Id, itemid, productName, qty, revenue, vat, sortpay, revenueBool, infotext, substractStock, "", returnID, coupons, 0, b.Id);
                        if (itemid > 0)
                            couponRemainingToPay = decimal.Add(couponRemainingToPay, itemPriceProcessed);
                    }

                    clearEmployeeID = false;
                    // Ends the row when its price is fully covered, or after more than 100 passes
                    // as a hard stop on the loop.
                    if ((decimal.Compare(itemPriceToProcess, itemPrice) == 0) || (count > 100))
                    {
                        break;
                    }
                }
            }
        }

        // The bill is sent only after all rows have been sold against its id.
        b.Send2Touchsystems(My.MyProject.Forms.Main.mPosPoint.Id);

        // Member points are added separately for the two sums gathered above, and only when member
        // points are enabled and the sum is not zero.
        if (ConnectedUser.EnableMemberPoints(0) && decimal.Compare(couponRemainingToPay, decimal.Zero) != 0)
            My.MyProject.Forms.Main.mMember.AddPointsForPosItemPayment(couponRemainingToPay, Translate("lblArticles"), CurrentEmployee.FullName, false);
        if (ConnectedUser.EnableMemberPoints(0) && decimal.Compare(couponPaid, decimal.Zero) != 0)
            My.MyProject.Forms.Main.mMember.AddPointsForPosItemPayment(couponPaid, Translate("lblArticles"), CurrentEmployee.FullName, true);
        if (openDrawer)
            My.MyProject.Forms.Main.OpenDrawer();

        // Setting OK lets the caller read mPayMethodLines after the dialog closes.
        DialogResult = DialogResult.OK;
        Close();
    }

    /// <summary>
    /// Clears only the active box, which fires TextBox_Changed and so re-checks the balance.
    /// </summary>
    internal override void btnClear_Click(object sender, EventArgs e)
    {
        mTextbox.Clear();
    }

    /// <summary>
    /// Makes the focused box the keypad target and fills it with the unpaid rest when the boxes sum
    /// to less than the total. For example, a total of 25 with 10 in txtPaid1 puts 15 in a newly
    /// focused empty box. The focused box's own value is part of the sum, so a box that already
    /// covers the rest is left unchanged.
    /// </summary>
    private void TextBox_GotFocus(object sender, EventArgs e)
    {
        mTextbox = (TextBox)sender;
        decimal total;
        total = decimal.Zero;
        double number = 0d;
        if (IsNum(txtPaid1.Text, ref number))
        {
            total = decimal.Add(total, Conversions.ToDecimal(txtPaid1.Text));
            var pay1 = Conversions.ToDecimal(txtPaid1.Text);
        }

        if (IsNum(txtPaid2.Text, ref number))
        {
            total = decimal.Add(total, Conversions.ToDecimal(txtPaid2.Text));
            var pay2 = Conversions.ToDecimal(txtPaid2.Text);
        }

        if (IsNum(txtPaid3.Text, ref number))
        {
            total = decimal.Add(total, Conversions.ToDecimal(txtPaid3.Text));
            var pay3 = Conversions.ToDecimal(txtPaid3.Text);
        }

        if (IsNum(txtPaid4.Text, ref number))
        {
            total = decimal.Add(total, Conversions.ToDecimal(txtPaid4.Text));
            var pay4 = Conversions.ToDecimal(txtPaid4.Text);
        }

        if (IsNum(txtPaid5.Text, ref number))
        {
            total = decimal.Add(total, Conversions.ToDecimal(txtPaid5.Text));
            var pay5 = Conversions.ToDecimal(txtPaid5.Text);
        }

        if (IsNum(txtcredit.Text, ref number))
        {
            total = decimal.Add(total, Conversions.ToDecimal(txtcredit.Text));
            var credit = Conversions.ToDecimal(txtcredit.Text);
        }

        // Writing the remainder fires TextBox_Changed, which then re-checks whether OK can be
        // enabled.
        if (decimal.Compare(total, mAmount) < 0)
            mTextbox.Text = ConnectedUser.RoundMoneyNoRule(decimal.Subtract(mAmount, total)).ToString();
    }

    /// <summary>
    /// Replaces both comma and dot in every box with the separator returned by DecimalSeparator, so
    /// entries typed with either mark convert alike.
    /// </summary>
    private void SetDecimalSeparators()
    {
        txtPaid1.Text = txtPaid1.Text.Replace(",", DecimalSeparator()).Replace(".", DecimalSeparator());
        txtPaid2.Text = txtPaid2.Text.Replace(",", DecimalSeparator()).Replace(".", DecimalSeparator());
        txtPaid3.Text = txtPaid3.Text.Replace(",", DecimalSeparator()).Replace(".", DecimalSeparator());
        txtPaid4.Text = txtPaid4.Text.Replace(",", DecimalSeparator()).Replace(".", DecimalSeparator());
        txtPaid5.Text = txtPaid5.Text.Replace(",", DecimalSeparator()).Replace(".", DecimalSeparator());
        txtcredit.Text = txtcredit.Text.Replace(",", DecimalSeparator()).Replace(".", DecimalSeparator());
    }

    /// <summary>
    /// Runs on every edit of a bound box. It normalizes separators, clears the other payment rows
    /// when the active box alone holds the full total, and enables OK only when the rounded sum
    /// equals the rounded total.
    /// </summary>
    private void TextBox_Changed(object sender, EventArgs e)
    {
        decimal pay1, pay2, pay3, pay4, pay5, credit, total;
        double number = 0d;
        // With every box empty the sum cannot match, so OK is simply disabled.
        if ((Operators.CompareString(txtPaid1.Text, "", TextCompare: false) != 0) | (Operators.CompareString(txtPaid2.Text, "", TextCompare: false) != 0) | (Operators.CompareString(txtPaid3.Text, "", TextCompare: false) != 0) | (Operators.CompareString(txtPaid4.Text, "", TextCompare: false) != 0) | (Operators.CompareString(txtPaid5.Text, "", TextCompare: false) != 0) || (Operators.CompareString(txtcredit.Text, "", TextCompare: false) != 0))
        {
            SetDecimalSeparators();
            if (IsNum(txtcredit.Text, ref number))
                credit = Conversions.ToDecimal(txtcredit.Text);
            if (IsNum(mTextbox.Text, ref number))
            {
                // als het bedrag totale bedrag ingevuld is dan het veld leegmaken

                if (decimal.Compare(ConnectedUser.RoundMoneyNoRule(Conversions.ToDecimal(mTextbox.Text)), ConnectedUser.RoundMoneyNoRule(mAmount)) == 0)
                {
                    // Credit is not cleared here, so entering the full total in a payment row can
                    // still leave a credit amount next to it.
                    if (mTextbox != txtPaid1)
                        txtPaid1.Clear();
                    if (mTextbox != txtPaid2)
                        txtPaid2.Clear();
                    if (mTextbox != txtPaid3)
                        txtPaid3.Clear();
                    if (mTextbox != txtPaid4)
                        txtPaid4.Clear();
                    if (mTextbox != txtPaid5)
                        txtPaid5.Clear();
                }
            }

            total = decimal.Zero;
            if (IsNum(txtPaid1.Text, ref number))
            {
                total = decimal.Add(total, Conversions.ToDecimal(txtPaid1.Text));
                pay1 = Conversions.ToDecimal(txtPaid1.Text);
            }

            if (IsNum(txtPaid2.Text, ref number))
            {
                total = decimal.Add(total, Conversions.ToDecimal(txtPaid2.Text));
                pay2 = Conversions.ToDecimal(txtPaid2.Text);
            }

            if (IsNum(txtPaid3.Text, ref number))
            {
                total = decimal.Add(total, Conversions.ToDecimal(txtPaid3.Text));
                pay3 = Conversions.ToDecimal(txtPaid3.Text);
            }

            if (IsNum(txtPaid4.Text, ref number))
            {
                total = decimal.Add(total, Conversions.ToDecimal(txtPaid4.Text));
                pay4 = Conversions.ToDecimal(txtPaid4.Text);
            }

            if (IsNum(txtPaid5.Text, ref number))
            {
                total = decimal.Add(total, Conversions.ToDecimal(txtPaid5.Text));
                pay5 = Conversions.ToDecimal(txtPaid5.Text);
            }

            if (IsNum(txtcredit.Text, ref number))
            {
                total = decimal.Add(total, Conversions.ToDecimal(txtcredit.Text));
                credit = Conversions.ToDecimal(txtcredit.Text);
            }

            // Both sides are rounded before comparing. For example, for a total of 12.50, entries
            // of 10 and 2.50 enable OK, while 10 and 2 leave it disabled.
            btnOK.Enabled = (decimal.Compare(ConnectedUser.RoundMoneyNoRule(total), ConnectedUser.RoundMoneyNoRule(mAmount)) == 0);
        }
        else
        {
            btnOK.Enabled = false;
        }
    }

    /// <summary>
    /// Clicking a method's icon focuses its box, which prefills the remainder through
    /// TextBox_GotFocus.
    /// </summary>
    private void PictureBox1_Click(object sender, EventArgs e)
    {
        txtPaid1.Focus();
    }

    private void PictureBox2_Click(object sender, EventArgs e)
    {
        txtPaid2.Focus();
    }

    private void PictureBox3_Click(object sender, EventArgs e)
    {
        txtPaid3.Focus();
    }

    private void PictureBox4_Click(object sender, EventArgs e)
    {
        txtPaid4.Focus();
    }

    private void PictureBox5_Click(object sender, EventArgs e)
    {
        txtPaid5.Focus();
    }


    /// <summary>
    /// Each digit button appends its digit to the active box, which fires TextBox_Changed after
    /// every key.
    /// </summary>
    internal override void Button3_Click(object sender, EventArgs e)
    {
        mTextbox.Text = mTextbox.Text + "1";
    }

    internal override void Button4_Click(object sender, EventArgs e)
    {
        mTextbox.Text = mTextbox.Text + "2";
    }

    internal override void Button5_Click(object sender, EventArgs e)
    {
        mTextbox.Text = mTextbox.Text + "3";
    }

    internal override void Button6_Click(object sender, EventArgs e)
    {
        mTextbox.Text = mTextbox.Text + "4";
    }

    internal override void Button7_Click(object sender, EventArgs e)
    {
        mTextbox.Text = mTextbox.Text + "5";
    }

    internal override void Button8_Click(object sender, EventArgs e)
    {
        mTextbox.Text = mTextbox.Text + "6";
    }

    internal override void Button11_Click(object sender, EventArgs e)
    {
        mTextbox.Text = mTextbox.Text + "7";
    }

    internal override void Button10_Click(object sender, EventArgs e)
    {
        mTextbox.Text = mTextbox.Text + "8";
    }

    internal override void Button9_Click(object sender, EventArgs e)
    {
        mTextbox.Text = mTextbox.Text + "9";
    }

    /// <summary>
    /// Zero is not accepted as the first character, so an empty box cannot get a leading zero from
    /// the keypad.
    /// </summary>
    internal override void Button12_Click(object sender, EventArgs e)
    {
        if (Operators.CompareString(mTextbox.Text, string.Empty, TextCompare: false) != 0)
        {
            mTextbox.Text = mTextbox.Text + "0";
        }
    }

    /// <summary>
    /// Inserts a decimal mark at most once per box.
    /// </summary>
    internal override void btnSeparator_Click(object sender, EventArgs e)
    {
        // Takes the current culture's decimal mark from how 0.5 is formatted, the character after
        // the leading 0.
        var decSep = 0.5.ToString().Substring(1, 1);
        if (mTextbox.Text.Contains(decSep))
            return;
        // An empty box gets "0" before the mark so the text stays numeric.
        if (Operators.CompareString(mTextbox.Text, string.Empty, TextCompare: false) == 0)
            mTextbox.Text = "0" + decSep;
        else
            mTextbox.Text = mTextbox.Text + decSep;
    }

    /// <summary>
    /// Toggles a leading minus sign on the active box.
    /// </summary>
    internal override void btnMinus_Click(object sender, EventArgs e)
    {
        if (mTextbox.Text.StartsWith("-"))
            mTextbox.Text = mTextbox.Text.Substring(1);
        else
        {
            mTextbox.Text = "-" + mTextbox.Text;
        }
    }
}

#pragma warning restore 1591
