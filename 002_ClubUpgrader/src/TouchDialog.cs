/*
 * Shows the given text in a borderless, topmost notification at the bottom-right of the primary
 * screen, clipped to a rounded shape. The Load handler places the form, sets the region and starts
 * the timer. The timer's first tick closes the form with a Cancel result.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ClubUpgrader
{
    public partial class TouchDialog: System.Windows.Forms.Form
    {
        public int mQuantity;
        string mText;

        public TouchDialog(string aText, int aTimer = 2000)
        {
            Load += YesNoDialog_Load;
            mQuantity = 1;
            mText = string.Empty;
            
            InitializeComponent();

            this.txtText.Text = aText;
            // This must follow InitializeComponent, which creates Timer2 and hooks its Tick
            // handler; it replaces the designer's 1 ms interval, so the dialog closes after about
            // three seconds.
            this.Timer2.Interval = 3000;
        }

        private void YesNoDialog_Load(object sender, EventArgs e)
        {
            // The form sits 20 px in from the bottom-right of the working area: with a 1920x1040
            // area and a 556x161 form, it lands at (1344, 859).
            Location = new Point(Screen.PrimaryScreen.WorkingArea.Width - this.Width - 20, Screen.PrimaryScreen.WorkingArea.Height - this.Height - 20);
            RoundMe(this);
            Timer2.Start();
        }

        private void Timer2_Tick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        internal GraphicsPath RoundedRec(int X, int Y, int Width, int Height)
        {
            var GraphPath = new GraphicsPath();

            GraphPath.AddLine(X + 10, Y, X + Width, Y);
            // round
            Point[] topRight = {
            new Point(X + Width, Y),
            new Point(X + Width + 4, Y + 2),
            new Point(X + Width + 8, Y + 6),
            new Point(X + Width + 10, Y + 10)
        };
            GraphPath.AddCurve(topRight);

            // round
            Point[] bottomRight = {
            new Point(X + Width + 10, Y + Height),
            new Point(X + Width + 8, Y + Height + 4),
            new Point(X + Width + 4, Y + Height + 8),
            new Point(X + Width, Y + Height + 10)
        };
            GraphPath.AddCurve(bottomRight);

            // round
            Point[] bottomLeft = {
            new Point(X + 10, Y + Height + 10),
            new Point(X + 6, Y + Height + 8),
            new Point(X + 2, Y + Height + 4),
            new Point(X , Y + Height)
        };
            GraphPath.AddCurve(bottomLeft);

            // round
            Point[] topLeft = {
            new Point(X, Y + 10),
            new Point(X + 2, Y + 6),
            new Point(X + 6, Y + 2),
            new Point(X + 10, Y)
        };
            GraphPath.AddCurve(topLeft);

            return GraphPath;
        }

        internal void RoundMe(System.Windows.Forms.Control aControl)
        {
            // The path reaches 10 px past the width and height it is given, so subtracting 10
            // makes the region span the whole control: 556 becomes 546, plus 10 for the corner.
            aControl.Region = new Region(RoundedRec(0, 0, aControl.Width - 10, aControl.Height - 10));
        }
    }
}
