using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.VisualBasic.ApplicationServices;

namespace ClubCheckIn.My
{
    public partial class MyApplication
    {
        [STAThread]
        internal static void Main(string[] Args)
        {
            Application.SetCompatibleTextRenderingDefault(UseCompatibleTextRendering);
            MyProject.Application.Run(Args);
        }

        private Drabezo.TorveNo.Logon.ClientSettings mClientSettings;
        private string mCultureId;

        /// <summary>The start-up arguments; the main form reads its logon credentials from them.</summary>
        public StartupEventArgs AppStartupEvent;

        /// <summary>Set by the main form once the logon window hands its connection over.</summary>
        public ConnectedUser ConnectedUser { get; set; }

        /// <summary>The check-in display of this workstation (client setting CheckinDisplayId).</summary>
        public ClientDisplay ClientDisplay { get; set; }

        /// <summary>Per-workstation ini settings, read on first use.</summary>
        public Drabezo.TorveNo.Logon.ClientSettings ClientSettings
        {
            get
            {
                if (mClientSettings is null)
                    mClientSettings = new Drabezo.TorveNo.Logon.ClientSettings(true);
                return mClientSettings;
            }
        }

        /// <summary>IO-Warrior relay board handles, one per board; the first opens the gates.</summary>
        public readonly int[] iowHandles = new int[17];

        /// <summary>Staff code typed in the id field to close the check-in (with a 9 added: shut down); null
        ///   when the club set none, as 003 takes an empty overrule_code for no code.</summary>
        public string OverruleCode
        {
            get
            {
                string lCode = GetParameterValue("overrule_code");
                return lCode.Length > 0 ? lCode : null;
            }
        }

        /// <summary>Language of the texts on screen; a member who checks in switches it to his own.</summary>
        public string CultureId
        {
            get { return mCultureId ?? ConnectedUser.CultureId; }
            set { mCultureId = value; }
        }

        protected override bool OnStartup(StartupEventArgs eventArgs)
        {
            AppStartupEvent = eventArgs;
            return base.OnStartup(eventArgs);
        }

        public string GetParameterValue(string aParameterName)
        {
            return ConnectedUser.Parameters.GetParameterValue(aParameterName, 0, false);
        }

        public void RefreshParameters()
        {
            ConnectedUser.Parameters.Refresh();
        }

        public string Translate(string aId)
        {
            return ConnectedUser.LanguageResources.Translate(aId, CultureId);
        }

        public string Translate(string aId, string aArg1, string aArg2 = "", string aArg3 = "")
        {
            return ConnectedUser.LanguageResources.Translate(aId, CultureId, aArg1, aArg2, aArg3, "");
        }

        public bool IsNum(object aValue, ref double aNumber)
        {
            if (aValue is null)
                return false;
            return double.TryParse(Convert.ToString(aValue, CultureInfo.CurrentCulture), NumberStyles.Any, CultureInfo.CurrentCulture, out aNumber);
        }

        public void InsertLoggingError(string aText)
        {
            ConnectedUser?.InsertLoggingError(aText, Info.AssemblyName);
        }

        public void ShowStandardError(Exception ex, string aTitle = "")
        {
            InsertLoggingError(ex.Message);
            MessageBox.Show(ex.Message, aTitle.Length > 0 ? aTitle : Info.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>Gives a control rounded corners (radius 10) by clipping its region.</summary>
        public void RoundMe(Control aControl)
        {
            const int d = 20;
            var path = new GraphicsPath();
            path.AddArc(0, 0, d, d, 180, 90);
            path.AddArc(aControl.Width - d, 0, d, d, 270, 90);
            path.AddArc(aControl.Width - d, aControl.Height - d, d, d, 0, 90);
            path.AddArc(0, aControl.Height - d, d, d, 90, 90);
            path.CloseFigure();
            aControl.Region = new Region(path);
        }
    }
}
