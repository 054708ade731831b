using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TorveNo.Helpers;

namespace ClubAssist
{
  /// <summary>
  /// ClubAssist's window: what the agent is and does, line by line as it logs. Every line also goes to
  /// ClubAssist.log in the agent's log folder.
  /// </summary>
  internal sealed class SupportForm : Form
  {
    private static readonly object mLogLock = new object();
    private static SupportForm mOpen;
    private readonly TextBox mLogBox;

    public SupportForm()
    {
      Text = "ClubAssist";
      ClientSize = new Size(640, 360);
      StartPosition = FormStartPosition.CenterScreen;
      mLogBox = new TextBox
      {
        Multiline = true,
        ReadOnly = true,
        ScrollBars = ScrollBars.Vertical,
        Dock = DockStyle.Fill,
        Font = new Font(FontFamily.GenericMonospace, 9F)
      };
      Controls.Add(mLogBox);
      Load += SupportForm_Load;
      FormClosed += delegate { mOpen = null; };
    }

    private void SupportForm_Load(object sender, EventArgs e)
    {
      mOpen = this;
      Log("ClubAssist " + (AgentHome.IsVersioned ? AgentHome.RunningVersion : "(launcher)") + " on " + Environment.MachineName + ", machine " + MachineIdentity.Get());
      Log("Folder " + AgentHome.BaseFolder);
      SupportSettings lSettings = SupportSettings.Read(AgentHome.BaseFolder);
      Log(lSettings == null ? "No settings from TorveNo here (ClubAssist.dat)" : "Settings from TorveNo found");
      Log("Service " + (ServiceSetup.IsInstalled() ? (ServiceSetup.IsRunning() ? "installed and running" : "installed, not running") : "not installed"));
      Log("Autostart " + (Autostart.IsRegistered(AgentHome.LauncherExe) ? "registered" : "not registered"));
      if (lSettings != null)
        Log(AgentUpdate.CheckSoon(AgentUpdate.ModeUser, false, Log));
      AgentRelay.Start();
    }

    public static void Log(string aText)
    {
      string lLine = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "  " + aText;
      lock (mLogLock)
      {
        try
        {
          File.AppendAllText(Path.Combine(AgentHome.LogFolder, "ClubAssist.log"), lLine + Environment.NewLine);
        }
        catch { }
      }
      SupportForm lForm = mOpen;
      if (lForm == null || lForm.IsDisposed || !lForm.IsHandleCreated)
        return;
      try
      {
        lForm.BeginInvoke((Action)delegate { lForm.mLogBox.AppendText(lLine + Environment.NewLine); });
      }
      catch { }
    }
  }
}
