/*
 * A button that shows a light bulb image, switching between lit and unlit pictures through the
 * Light property. On every repaint it draws its member name, device name and gate number over that
 * image in white text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ClubServer
{
    public partial class LightButton
    {
        #region PropertiesAndClassVariables
        public string DeviceName = string.Empty;
        public string MemberName = string.Empty;
        private bool mLight = false;
        public int GateNumber = 0;

        /// <summary>
        /// Setting the value stores it and swaps the image at once, so a true value shows the lit
        /// bulb.
        /// </summary>
        public bool Light
        {
            get { return mLight; }
            set
            {
                mLight = value;
                if (value)
                { this.Image = ClubServer.Properties.Resources.lightbulb_on1; }
                else
                { this.Image = ClubServer.Properties.Resources.lightbulb; }
            }
        }
        #endregion

        #region Constructors
        public LightButton()
        {
            InitializeComponent();
            this.Image = ClubServer.Properties.Resources.lightbulb;
        }
        #endregion

        #region Methods
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            var lFont = new Font("Tahoma", 7f);
            pe.Graphics.DrawString(MemberName, lFont, Brushes.White, 1f, 2f);
            // The device name sits 11 pixels above the bottom edge, so on a 60-pixel button it is
            // drawn at y = 49, and the gate number at 60 / 2 - 7 = 23.
            pe.Graphics.DrawString(DeviceName, lFont, Brushes.White, 1f, this.Height - 11);
            lFont.Dispose();
            lFont = new Font("Tahoma", 10f);
            pe.Graphics.DrawString(GateNumber.ToString(), lFont, Brushes.White, 10f, (float)(this.Height / 2d - 7d));
            lFont.Dispose();
        }
        #endregion
    }
}
