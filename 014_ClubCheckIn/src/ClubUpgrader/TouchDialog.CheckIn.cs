using System;
using System.Drawing;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubUpgrader
{
    /// <summary>
    /// The check-in's use of the touch dialog (src/TouchDialog*.cs of 002, linked into this
    /// project): a message with OK, a question with OK and Cancel, and the booking question with
    /// the number of places.
    /// </summary>
    public partial class TouchDialog
    {
        private readonly bool mAutoClose;
        private NumericUpDown mQuantityBox;

        internal Button OK_Button;
        internal Button Cancel_Button;

        /// <summary>
        /// A confirmation only informs and has OK alone; otherwise the dialog asks, with OK and
        /// Cancel. A confirmation or an autoclose dialog closes by itself after aTimer ms.
        /// </summary>
        public TouchDialog(string text, bool confirmation, bool autoclose, int xposition, int yposition, int timer)
        {
            mQuantity = 1;
            mText = string.Empty;
            mAutoClose = confirmation | autoclose;
            InitializeComponent();
            txtText.Text = text;
            Timer2.Interval = timer;
            Location = new Point(xposition, yposition);
            AddButtons(!confirmation);
            Load += TouchDialog_Load;
        }

        public TouchDialog(string text, bool confirmation) : this(text, confirmation, false, 800, 0, 2500)
        {
        }

        /// <summary>The booking question: with more than one place per member, the number of places (1 up to aMaxQuantity) is chosen here.</summary>
        public TouchDialog(string text, bool aMultiplePlaces, int aMaxQuantity, CalendarItem aCalendarItem) : this(text, false, false, 800, 0, 2500)
        {
            if (aMultiplePlaces)
            {
                mQuantityBox = new NumericUpDown
                {
                    Minimum = 1,
                    Maximum = Math.Max(1, aMaxQuantity),
                    Value = 1,
                    Font = new Font("Tahoma", 20f, FontStyle.Bold),
                    Location = new Point(12, 100),
                    Size = new Size(90, 40)
                };
                mQuantityBox.ValueChanged += (s, e) => mQuantity = (int)mQuantityBox.Value;
                Controls.Add(mQuantityBox);
                mQuantityBox.BringToFront();
            }
        }

        private void AddButtons(bool aAsk)
        {
            PictureBox1.Visible = false;
            OK_Button = new Button { Text = "OK", DialogResult = DialogResult.OK, BackColor = Color.LightGreen, Font = new Font("Tahoma", 12f, FontStyle.Bold), Size = new Size(120, 45), Location = new Point(ClientSize.Width - 130, ClientSize.Height - 55) };
            Controls.Add(OK_Button);
            OK_Button.BringToFront();
            AcceptButton = OK_Button;
            if (aAsk)
            {
                Cancel_Button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, BackColor = Color.LightGray, Font = new Font("Tahoma", 12f, FontStyle.Bold), Size = new Size(120, 45), Location = new Point(ClientSize.Width - 260, ClientSize.Height - 55) };
                Controls.Add(Cancel_Button);
                Cancel_Button.BringToFront();
                CancelButton = Cancel_Button;
            }
        }

        private void TouchDialog_Load(object sender, EventArgs e)
        {
            RoundMe(this);
            if (mAutoClose)
                Timer2.Start();
        }
    }
}
