using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.Logging;
using Microsoft.VisualBasic.ApplicationServices;
using System.Drawing.Printing;


namespace ClubBarTender
{
    /// <summary>
    /// ClubBarTender Main Form
    /// </summary>

    public partial class Main : BaseForm, CTEPDotNetLib.IServiceListener
    {


        internal virtual System.Windows.Forms.DataGridViewTextBoxColumn paintedname
        {
            get
            {
                return this._paintedname;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._paintedname = value;
            }

        }

        internal virtual System.Windows.Forms.DataGridViewTextBoxColumn pos_name
        {
            get
            {
                return this._pos_name;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._pos_name = value;
            }

        }

        internal virtual System.Windows.Forms.DataGridViewTextBoxColumn price
        {
            get
            {
                return this._price;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._price = value;
            }

        }

        internal virtual System.Windows.Forms.DataGridViewTextBoxColumn item_id
        {
            get
            {
                return this._item_id;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._item_id = value;
            }

        }

        internal virtual System.Windows.Forms.DataGridViewTextBoxColumn pay_sequence_no
        {
            get
            {
                return this._pay_sequence_no;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._pay_sequence_no = value;
            }

        }

        internal virtual System.Windows.Forms.DataGridViewTextBoxColumn revenueid
        {
            get
            {
                return this._revenueid;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._revenueid = value;
            }

        }

        internal virtual System.Windows.Forms.DataGridViewTextBoxColumn vat
        {
            get
            {
                return this._vat;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._vat = value;
            }

        }

        internal virtual System.Windows.Forms.DataGridViewTextBoxColumn timer_item_id
        {
            get
            {
                return this._timer_item_id;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._timer_item_id = value;
            }

        }

        internal virtual System.Windows.Forms.DataGridViewCheckBoxColumn revenue
        {
            get
            {
                return this._revenue;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._revenue = value;
            }

        }

        internal virtual System.Windows.Forms.DataGridViewCheckBoxColumn popup
        {
            get
            {
                return this._popup;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._popup = value;
            }

        }

        internal virtual System.Windows.Forms.DataGridViewTextBoxColumn popup_default
        {
            get
            {
                return this._popup_default;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._popup_default = value;
            }

        }

        internal virtual System.Windows.Forms.DataGridViewTextBoxColumn discount
        {
            get
            {
                return this._discount;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._discount = value;
            }

        }

        internal virtual System.Windows.Forms.DataGridViewCheckBoxColumn substract_stock
        {
            get
            {
                return this._substract_stock;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._substract_stock = value;
            }

        }

        internal virtual System.Windows.Forms.DataGridViewCheckBoxColumn is_coupon
        {
            get
            {
                return this._is_coupon;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._is_coupon = value;
            }

        }

        internal virtual System.Windows.Forms.DataGridViewTextBoxColumn set_sequence_no
        {
            get
            {
                return this._set_sequence_no;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._set_sequence_no = value;
            }

        }

        internal virtual System.Drawing.Printing.PrintDocument PrintTicketCoupon
        {
            get
            {
                return this._PrintTicketCoupon;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                PrintPageEventHandler value_PrintPage = new PrintPageEventHandler(PrintTicketCoupon_PrintPage);
                PrintDocument EventInstance = _PrintTicketCoupon;
                if (EventInstance is not null)
                    EventInstance.PrintPage -= value_PrintPage;
                
                this._PrintTicketCoupon = value;
                EventInstance = _PrintTicketCoupon;

                if (EventInstance is not null)
                    EventInstance.PrintPage += value_PrintPage;
                
            }

        }

        internal virtual System.Windows.Forms.Timer TimerOrders
        {
            get
            {
                return this._TimerOrders;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Tick = new EventHandler(TimerOrders_Tick);
                System.Windows.Forms.Timer EventInstance = _TimerOrders;
                if (EventInstance is not null)
                    EventInstance.Tick -= value_Tick;
                
                this._TimerOrders = value;
                EventInstance = _TimerOrders;
                if (EventInstance is not null)
                    EventInstance.Tick += value_Tick;
                
            }

        }


        internal virtual System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem1
        {
            get
            {
                return this._ToolStripMenuItem1;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._ToolStripMenuItem1 = value;
            }

        }

        internal virtual System.Windows.Forms.Panel PanelMain
        {
            get
            {
                return this._PanelMain;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._PanelMain = value;
            }

        }
    }
}
