/*
 * A small, semi-transparent, topmost notice that the database connection has been lost. It puts
 * the server name in its title when loaded and closes itself on the first timer tick, four seconds
 * after loading.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
    [DesignerGenerated()]
    public class ConnectionLostForm : BaseForm
    {
        private System.ComponentModel.IContainer components;
        private Timer _Timer1;

        // Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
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
            Timer1.Interval = 4000;
            AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = (System.Drawing.Image)resources.GetObject("$this.BackgroundImage");
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new System.Drawing.Size(272, 266);
            ControlBox = false;
            DoubleBuffered = true;
            Name = "ConnectionLostForm";
            Opacity = 0.6d;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Connection Lost";
            TopMost = true;
            ResumeLayout(false);
        }

        /// <summary>
        /// The Tick handler is attached through this setter: it is removed from the old timer and
        /// added to the new one.
        /// </summary>
        internal virtual Timer Timer1
        {
            get
            {
                return _Timer1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = Timer1_Tick;
                if (_Timer1 is object)
                {
                    _Timer1.Tick -= eventHandler;
                }

                _Timer1 = value;
                if (_Timer1 is object)
                {
                    _Timer1.Tick += eventHandler;
                }
            }
        }

        public ConnectionLostForm()
        {
            Load += ConnectionLostForm_Load;
            InitializeComponent();
        }

        private void ConnectionLostForm_Load(object sender, EventArgs e)
        {
            // The server name comes from ConnectedUser.DatabaseServer when the form loads,
            // replacing the designer title.
            Text = "Connection lost to " + ConnectedUser.DatabaseServer;
            // Starting the timer on Load makes the 4000 ms countdown begin when the form is shown,
            // not when it is constructed.
            Timer1.Start();
        }

        private void Timer1_Tick(object sender, EventArgs e)
        {
            // The first tick closes the form, so the timer never fires a second time.
            Close();
        }
    }
}
