using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubCheckIn
{
    [DesignerGenerated()]
    public class CalendarGroupButton : KryptonButton
    {
        // The button overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes sure base disposal still runs if disposing the component
            // container throws.
            try
            {
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        public CalendarGroupButton()
        {

            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        /// <summary>
        /// While this is null only the base button is drawn.
        /// </summary>
        public Bitmap mImage;

        protected override void OnPaint(PaintEventArgs pe)
        {
            // The base paints first so the image lands on top of the Krypton drawing.
            base.OnPaint(pe);

            if (mImage is object)
            {
                // Square of side Height - 10 whose right edge sits 20 px inside the button and
                // which keeps a 5 px margin top and bottom. For a 100 x 30 button this gives (60,
                // 5, 20, 20).
                var dRect = new Rectangle(Width - Height - 10, 5, Height - 10, Height - 10);
                var imageAttrib = new ImageAttributes();
                // Pure white pixels in the image are skipped, so the button face shows through
                // them.
                imageAttrib.SetColorKey(Color.White, Color.White);
                pe.Graphics.DrawImage(mImage, dRect, 0, 0, mImage.Width, mImage.Height, GraphicsUnit.Pixel, imageAttrib);

            }
        }
    }
}
