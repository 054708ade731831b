/*
 * Shows a small borderless, topmost, 60% opaque form in the middle of the screen with a stretched
 * background image, and closes it again on its own. When the form loads, it puts the connected
 * user's database server in the caption, starts the 1500 ms timer and passes itself to RoundMe.
 * The timer's first tick closes the form. The Timer1 property moves the Tick handler whenever a
 * timer is assigned, so the designer's assignment in InitializeComponent is what connects
 * Timer1_Tick.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubCheckIn
{
    [DesignerGenerated()]
    public class ConnectionLostForm : Form
    {

        // Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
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
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionLostForm));
            Timer1 = new Timer(components);
            SuspendLayout();
            // 
            // Timer1
            // 
            Timer1.Interval = 1500;
            // 
            // ConnectionLostForm
            // 
            AutoScaleDimensions = new SizeF(6.0f, 13.0f);
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = (Image)resources.GetObject("$this.BackgroundImage");
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new Size(272, 266);
            ControlBox = false;
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Name = "ConnectionLostForm";
            Opacity = 0.6d;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Connection Lost";
            TopMost = true;
            ResumeLayout(false);
        }

        public ConnectionLostForm()
        {
            // This is subscribed before InitializeComponent, which is fine because Load is raised
            // only when the form is first shown.
            Load += ConnectionLostForm_Load;
            InitializeComponent();
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Timer1")]
        private Timer _Timer1;

        internal virtual Timer Timer1
        {
            get
            {
                return _Timer1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The handler is removed from the old timer before the new one is stored, so
                // replacing Timer1 never leaves two timers that can close the form.
                EventHandler tickEventHandler = Timer1_Tick;
                if (_Timer1 is object)
                {
                    _Timer1.Tick -= tickEventHandler;
                }

                _Timer1 = value;
                if (_Timer1 is object)
                {
                    _Timer1.Tick += tickEventHandler;
                }
            }
        }

        private void ConnectionLostForm_Load(object sender, EventArgs e)
        {
            // This replaces the designer caption "Connection Lost" with one that names the server.
            Text = "Connection lost to " + My.MyProject.Application.ConnectedUser.DatabaseServer;
            Timer1.Start();
            My.MyProject.Application.RoundMe(this);
        }

        private void Timer1_Tick(object sender, EventArgs e)
        {
            // The first tick comes 1500 ms after Load starts the timer, so the form stays up about
            // 1.5 seconds.
            Close();
        }
    }
}
