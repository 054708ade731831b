/*
 * Reads fingerprints from Griaule sensors through the GrFinger control and from SecuGen FDU05,
 * FDU06 and FDU07 readers, and turns each scan into an employee sign-in, a member check-in or
 * check-out, a gate opening or a member opened at the till. Connect runs once with a WPF window:
 * it creates the control, loads the club's templates and hooks the window procedure so SecuGen
 * finger and USB messages arrive. Griaule's ImageAcquired event and ReadSecugen both feed
 * ImageAcquired, which hands the scan to CaptureTarget or matches it against employee templates,
 * then member templates. ReloadTemplates swaps templates after a club change; Close shuts the
 * SecuGen device and hooks down.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using SecuGen.FDxSDKPro.Windows;

namespace TorveNo.Helpers
{
  /// <summary>
  /// Vingerafdruklezers: Griaule (GrFinger ActiveX control) en SecuGen.
  /// </summary>
  internal sealed class FingerPrintReader
  {
    /////////////////
    //// STATIC /////
    /////////////////
    public static FingerPrintReader Instance { get; } = new FingerPrintReader();
    
    /////////////////
    //// EVENTEN ////
    /////////////////
    public Action<int> SignInEmployee;

    /// <summary>
    /// Returns whether the check-in succeeded; aCheckedOut tells the caller's handler turned the
    /// scan into a check-out instead, which opens the exit gate.
    /// </summary>
    public delegate bool MemberCheckIn(int aMemberId, out bool aCheckedOut);
    /// <summary>
    /// Set by the host screen; when null, a member on the check-in sensor is treated as refused and
    /// the negative gate is opened.
    /// </summary>
    public MemberCheckIn CheckInMember;
    public Action<int> CheckOutMember;
    public Action<int> OpenMember;

    //// USB-apparaten (SecuGen) ////
    private const int WM_DEVICECHANGE = 0x0219;
    /// <summary>
    /// wParam values of WM_DEVICECHANGE that trigger a SecuGen re-scan; other device events are
    /// ignored.
    /// </summary>
    private const int DBT_DEVICEARRIVAL = 0x8000;
    private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
    /// <summary>
    /// Marks the broadcast as a device interface, both in the registration filter and when
    /// DeviceName checks incoming messages.
    /// </summary>
    private const int DBT_DEVTYP_DEVICEINTERFACE = 5;
    /// <summary>
    /// Window message SecuGen posts to the hooked window when auto-on is enabled; wParam carries
    /// FINGER_ON or FINGER_OFF.
    /// </summary>
    private const int SGFPM_AUTO_ON_EVENT = 0x8100;

    /// <summary>
    /// Managed copy of the device-interface broadcast header; only size and device type are filled
    /// for registration, the name is read by offset in DeviceName.
    /// </summary>
    private struct DEV_BROADCAST_DEVICEINTERFACE
    {
      public int dbcc_size;
      public int dbcc_devicetype;
      public int dbcc_reserved;
      public Guid dbcc_classguid;
      public short dbcc_name;
    }

    [DllImport("user32.dll", SetLastError = true)]
    private static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr notificationFilter, int flags);

    [DllImport("user32.dll")]
    private static extern bool UnregisterDeviceNotification(IntPtr handle);

    /// <summary>
    /// Unused by itself; registration passes only DEVICE_NOTIFY_ALL_INTERFACE_CLASSES, which as a
    /// value also selects a window-handle recipient.
    /// </summary>
    private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
    // Alle klassen van apparaatinterfaces
    private const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 0x00000004;

    [DllImport("user32.dll")]
    private static extern IntPtr GetDC(IntPtr hwnd);

    [DllImport("user32.dll")]
    private static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

    /// <summary>
    /// Waar een gelezen vinger naartoe gaat; niet gezet = herkennen en inchecken.
    /// </summary>
    public IFingerCapture CaptureTarget { get; set; }

    /// <summary>
    /// True only after Connect created the control and loaded templates; ImageAcquired and
    /// EnumerateSecugen do nothing while false.
    /// </summary>
    public bool Connected
    {
      get
      {
        return _griaule != null && _prints != null;
      }
    }

    /// <summary>
    /// De geladen vingerafdrukken
    /// </summary>
    public FingerPrintManager Prints
    {
      get
      {
        return _prints;
      }
    }
    
    /// <summary>
    /// Set only when Initialize and CapInitialize both succeeded, and reset to null if the rest of
    /// Connect throws.
    /// </summary>
    private AxGrFingerXLib.AxGrFingerXCtrl _griaule;
    private FingerPrintManager _prints;
    /// <summary>
    /// Null when no SecuGen device is enumerated or enumeration failed; ReadSecugen and Close check
    /// it before use.
    /// </summary>
    private SGFingerPrintManager _secugen;
    /// <summary>
    /// Image size reported by the last matching SecuGen device; ReadSecugen sizes its buffer from
    /// these.
    /// </summary>
    private int _secugenWidth;
    private int _secugenHeight;
    /// <summary>
    /// Set after a FINGER_ON read so repeated FINGER_ON messages are ignored until FINGER_OFF or a
    /// match resets it.
    /// </summary>
    private bool _fingerOnDevice;

    /// <summary>
    /// Set on the first Connect call, so a failed or disabled start is never retried for this
    /// instance.
    /// </summary>
    private bool _tried;

    private IntPtr _hwnd;
    private IntPtr _deviceNotify;

    private System.Windows.Interop.HwndSource _source;
    /// <summary>
    /// Cooldown in seconds before the same member can open the entry gate again; 0 lets every
    /// successful check-in open it.
    /// </summary>
    private int _minSecondsBetween;
    /// <summary>
    /// Together with _lastCheckIn, the member who last opened the entry gate; an employee check-in
    /// clears it.
    /// </summary>
    private int _lastMemberId;
    private DateTime _lastCheckIn = DateTime.MinValue;

    //////////////////
    //// PROPERTIES //
    //////////////////
    private static App App
    {
      get
      {
        return System.Windows.Application.Current as App;
      }
    }

    private static ConnectedUser User
    {
      get
      {
        return App?.ConnectedUser;
      }
    }

    private static ClientSettings Settings
    {
      get
      {
        return App?.ClientSettings;
      }
    }

    /// <summary>
    /// Any missing user or exception yields an empty string, so checks against "1" read a missing
    /// parameter as off.
    /// </summary>
    private static string Param(string aName)
    {
      try
      {
        var lUser = User;
        // Parameters are looked up for the current club, falling back to club id 0 when no club is
        // set.
        return lUser?.GetParameterValue(aName, lUser.CurrentClub?.Id ?? 0) ?? string.Empty;
      }
      catch
      {
        return string.Empty;
      }
    }

    public static bool Enabled
    {
      get
      {
        // Both the club parameter and the local client setting must be on; either alone keeps the
        // reader disabled.
        if (Param("finger_print") != "1")
        {
          return false;
        }
        try
        {
          return Settings?.FingerPrintTorveNo ?? false;
        }
        catch
        {
          return false;
        }
      }
    }

    /// <summary>
    /// Verbindt de Griaule-lezer en laadt de sjablonen.
    /// </summary>
    public void Connect(System.Windows.Window aWindow)
    {
      // Guard comes before reading settings, so a second call cannot reload the cooldown or create
      // a second control.
      if (_tried)
      {
        return;
      }
      _tried = true;
      try
      {
        // Cooldown comes from the check-in display when one is found, otherwise from a club
        // parameter; an unparsable value or any exception gives 0.
        var lPoint = CheckInPoint();
        _minSecondsBetween = lPoint != null
          ? lPoint.MinimumSecondsBetween
          : (int.TryParse(Param("checkin_gate_min_seconds_between"), out var lSeconds) ? lSeconds : 0);
      }
      catch
      {
        _minSecondsBetween = 0;
      }
      if (!Enabled)
      {
        return;
      }
      try
      {
        // Een lezer wordt door slechts één proces gedeeld
        if (System.Diagnostics.Process.GetProcessesByName("TorveNo").Length > 1)
        {
          DebugLog.Info("vingerafdruk: een andere TorveNo gebruikt de lezers", "Finger");
          return;
        }

        var lAx = new AxGrFingerXLib.AxGrFingerXCtrl();
        lAx.CreateControl();
        // Negative return codes are failures; InitError maps -1 to -8 to text and shows any other
        // code as a number.
        int lRet = lAx.Initialize();
        if (lRet < 0)
        {
          MessageDialog.Warn(aWindow, 
                             T.Or("ttlMemberFingerPrint", "Vingerafdruk"), 
                             InitError(lRet));
          return;
        }
        lRet = lAx.CapInitialize();
        if (lRet < 0)
        {
          MessageDialog.Warn(aWindow, 
                             T.Or("ttlMemberFingerPrint", "Vingerafdruk"), 
                             lRet.ToString());
          return;
        }
        // Griaule sensors start capturing when plugged in and stop when unplugged; each capture
        // raises ImageAcquired below.
        lAx.SensorPlug += (s, e) =>
        {
          lAx.CapStartCapture(e.idSensor);
          Status("Connected " + e.idSensor);
        };
        lAx.SensorUnplug += (s, e) =>
        {
          lAx.CapStopCapture(e.idSensor);
          Status(e.idSensor + " disconnected");
        };
        lAx.ImageAcquired += (s, e) =>
        {
          ImageAcquired(e.idSensor, e.width, e.height, e.res, e.rawImage);
        };

        // Assigned before templates load, so Connected only turns true once _prints below succeeds
        // too.
        _griaule = lAx;

        var lUser = User;
        // Templates are tied to the current club; a club change needs ReloadTemplates.
        _prints = new FingerPrintManager(lUser, lUser.CurrentClub?.Id ?? 0);
        DebugLog.Info($"vingerafdruk: {_prints.mFingerEmpPrints.Rows.Count} medewerkers, "
                    + $"{_prints.mFingerPrints.Rows.Count} leden", "Finger");

        // The window handle serves both the WndProc hook and SecuGen's auto-on messages, so it
        // must exist before EnumerateSecugen.
        _hwnd = new System.Windows.Interop.WindowInteropHelper(aWindow).Handle;
        _source = System.Windows.Interop.HwndSource.FromHwnd(_hwnd);
        _source?.AddHook(WndProc);
        RegisterUsbNotifications();
        EnumerateSecugen();
      }
      catch (Exception exc)
      {
        DebugLog.Warn("vingerafdruk: verbinden mislukt: " + exc.Message, "Finger");
        _griaule = null;
      }
    }

    /// <summary>
    /// Herlaadt de sjablonen na de aanmelding of het wisselen van club:
    /// de parameters - en dus de lijst vingerafdrukken - zijn enkel geldig
    /// voor een club  
    /// </summary>
    public void ReloadTemplates()
    {
      // Does nothing before a successful Connect; if loading throws, the previous templates stay
      // in use.
      if (_griaule == null || !Enabled)
      {
        return;
      }
      try
      {
        var lUser = User;
        _prints = new FingerPrintManager(lUser, lUser.CurrentClub?.Id ?? 0);
        DebugLog.Info($"vingerafdruk: club {lUser.CurrentClub?.Id}: "
                    + $"{_prints.mFingerEmpPrints.Rows.Count} medewerkers, "
                    + $"{_prints.mFingerPrints.Rows.Count} leden", "Finger");
      }
      catch (Exception exc)
      {
        DebugLog.Warn("vingerafdruk: sjablonen herladen: " + exc.Message, "Finger");
      }
    }

    /// <summary>
    /// Prefers the display set in the client settings, then display 3, else null; without a
    /// connected user the lookup throws and Connect's catch leaves the cooldown at 0.
    /// </summary>
    private static ClientDisplay CheckInPoint()
    {
      var lUser = User;
      int lId = Settings?.TorveNoDisplayId ?? 0;
      if (lUser.ClientDisplays.Contains(lId))
      {
        return lUser.ClientDisplays.FindById(lId);
      }
      if (!lUser.ClientDisplays.Contains(3))
      {
        return null;
      }
      return lUser.ClientDisplays.FindById(3);
    }

    private static string InitError(int aError)
    {
      switch (aError)
      {
      case -1:
        return "Finger Print Recognition engine: Initialization failed.";
      case -2:
        return "Finger Print Recognition engine isn't initialized.";
      case -3:
        return "Finger Print Recognition engine couldn't read the license file";
      case -4:
        return "Finger Print Recognition engine: No valid license found.";
      case -5:
        return "Finger Print Recognition engine: A null parameter was supplied.";
      case -6:
        return "Finger Print Recognition engine: Unexpected failure.";
      case -7:
        return "Finger Print Recognition engine: Memory allocation failure.";
      case -8:
        return "Finger Print Recognition engine: An incorrect parameter was supplied.";
      default:
        return "Unable to inititialise Finger Print Recognition engine: " + aError;
      }
    }

    /// <summary>
    /// Bij sluiten: het toestel UIT zetten, de uitsturing sluiten voordat het proces eindigt
    /// </summary>
    public void Close()
    {
      try
      {
        // Auto-on is switched off before closing so no more finger messages arrive; each step is
        // in its own try so one failure does not skip the rest.
        if (_secugen != null)
        {
          _secugen.EnableAutoOnEvent(false, (int)_hwnd);
          _secugen.SetLedOn(false);
          _secugen.CloseDevice();
        }
      }
      catch (Exception exc)
      {
        DebugLog.Warn("vingerafdruk: SecuGen sluiten: " + exc.Message, "Finger");
      }
      _secugen = null;
      try
      {
        if (_deviceNotify != IntPtr.Zero)
        {
          UnregisterDeviceNotification(_deviceNotify);
        }
      }
      catch
      {
      }
      _deviceNotify = IntPtr.Zero;
      try
      {
        _source?.RemoveHook(WndProc);
      }
      catch
      {
      }
    }

    #region SecuGen
    // GrFinger gebruikt enkel Griaule-apparaten, daarom de SecuGen-lezers zelf verkennen
    public void EnumerateSecugen()
    {
      // Needs a connected Griaule control because all identification runs through it, even for
      // SecuGen scans.
      if (!Connected)
      {
        return;
      }
      try
      {
        // Any previously opened device is closed before a new manager replaces it, so a USB
        // re-scan starts from scratch.
        if (_secugen != null)
        {
          _secugen.EnableAutoOnEvent(false, (int)_hwnd);
          _secugen.CloseDevice();
        }
        _secugen = new SGFingerPrintManager();
        _secugen.EnumerateDevice();
        // Only FDU05, FDU06 and FDU07 are opened; with several matches the same manager is opened
        // for each in turn and keeps the last one's image size.
        for (int lCounter = 0; lCounter < _secugen.NumberOfDevice; lCounter++)
        {
          var lInfo = new SGFPMDeviceList();
          _secugen.GetEnumDeviceInfo(lCounter, lInfo);
          if (lInfo.DevName == SGFPMDeviceName.DEV_FDU05
              || lInfo.DevName == SGFPMDeviceName.DEV_FDU06
              || lInfo.DevName == SGFPMDeviceName.DEV_FDU07)
          {
            _secugen.Init(lInfo.DevName);
            _secugen.OpenDevice(lInfo.DevID);
            _secugen.EnableAutoOnEvent(true, (int)_hwnd);
            var lParam = new SGFPMDeviceInfoParam();
            int lErr = _secugen.GetDeviceInfo(lParam);
            _secugenWidth  = lParam.ImageWidth;
            _secugenHeight = lParam.ImageHeight;
            if (lErr == (int)SGFPMError.ERROR_NONE)
            {
              Status("Connected " + lInfo.DevName);
            }
          }
        }
        // Cleared only when nothing was enumerated; if devices exist but none match, the manager
        // stays set without an opened device.
        if (_secugen.NumberOfDevice == 0)
        {
          _secugen = null;
        }
      }
      catch (Exception exc)
      {
        DebugLog.Warn("vingerafdruk: SecuGen zoeken mislukt: " + exc.Message, "Finger");
        _secugen = null;
      }
    }

    /// <summary>
    /// Retries only on a timeout, up to five reads in all (aTries 0 to 4); any other error gives up
    /// silently.
    /// </summary>
    private void ReadSecugen(int aTries = 0)
    {
      if (aTries > 4 || _secugen == null)
      {
        return;
      }
      // One byte per pixel plus one; e.g. 260 by 300 gives 78001 bytes, enough for ToImage to draw
      // it as grayscale.
      byte[] lImage = new byte[ _secugenWidth * _secugenHeight + 1];
      Status("Scanning...");
      int lErr = _secugen.GetImageEx(lImage, 1200, 0, 80);
      Status("Scanning Finished, return " + lErr);
      if (lErr == (int)SGFPMError.ERROR_NONE)
      {
        // The sensor id "secu" becomes "SECU" in ImageAcquired, the value the device parameters
        // and ReceptionScanner are compared with.
        ImageAcquired("secu", _secugenWidth, _secugenHeight, 500, lImage);
      }
      else if (lErr == (int)SGFPMError.ERROR_TIME_OUT)
      {
        ReadSecugen(aTries + 1);
      }
    }
    #endregion

    /// <summary>
    /// Always returns zero without setting handled, so the window still processes every message
    /// normally.
    /// </summary>
    private IntPtr WndProc (IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
      try
      {
        if (msg == SGFPM_AUTO_ON_EVENT)
        {
          if (wParam.ToInt32() == (int)SGFPMAutoOnEvent.FINGER_ON)
          {
            Status("SGFPMAutoOnEvent.FINGER_ON");
            if (!_fingerOnDevice)
            {
              // ReadSecugen runs synchronously; the flag is set afterwards, so even a match that
              // cleared it leaves it true until FINGER_OFF.
              ReadSecugen();
              _fingerOnDevice = true;
            }
          }
          else if (wParam.ToInt32() == (int)SGFPMAutoOnEvent.FINGER_OFF)
          {
            _fingerOnDevice = false;
          }
        }
        else if (msg == WM_DEVICECHANGE)
        {
          // Only arrival and removal trigger a re-scan, and only for device paths naming the
          // SecuGen vendor id.
          if (wParam.ToInt32() == DBT_DEVICEARRIVAL || wParam.ToInt32() == DBT_DEVICEREMOVECOMPLETE)
          {
            // Enkel bij een SecuGen-apparaat (VID_1162) opnieuw zoeken
            if (DeviceName(lParam).IndexOf("VID_1162", StringComparison.OrdinalIgnoreCase) >= 0)
            {
              EnumerateSecugen();
            }
          }
        }
      }
      catch (Exception exc)
      {
        DebugLog.Warn("vingerafdruk: " + exc.Message, "Finger");
      }
      return IntPtr.Zero;
    }

    /// <summary>
    /// A set CaptureTarget takes the scan for enrolment and skips identification; otherwise the
    /// order is employees, members, then a refresh for an unknown print.
    /// </summary>
    private void ImageAcquired(string aSensor, int aWidth, int aHeight, int aRes, object aImage)
    {
      if (!Connected)
      {
        return;
      }
      var lScan = new FingerScan(aImage, aWidth, aHeight, aRes);
      var lTarget = CaptureTarget;
      if (lTarget != null)
      {
        lTarget.ShowScan(lScan);
        if (CustomerDisplay.Enabled)
        {
          CustomerDisplay.ShowFingerPrint(ToImage(lScan));
        }
        return; 
      }

      int lQuality;
      var lPrint = Extract(lScan, out lQuality);
      if (lPrint == null)
      {
        return;
      }
      Array lTemplate = lPrint;
      // The prepared template is loaded into the control; each Identify call below compares one
      // stored template against it.
      if (_griaule.IdentifyPrepare(ref lTemplate, 0) < 0)
      {
        return;
      }
      if (CustomerDisplay.Enabled)
      {
        CustomerDisplay.ShowFingerPrint(ToImage(lScan));
      }
      // Sensor names and device parameters are upper-cased so the comparisons ignore case; a
      // missing parameter becomes an empty string.
      string lSensor     = (aSensor ?? string.Empty).ToUpperInvariant();
      string lCheckInDev = Param("finger_print_device_checkin").ToUpperInvariant();
      string lCheckOut   = Param("finger_print_device_checkout").ToUpperInvariant();

      int lPos = 0;

      /// Te controleren welke vingerafdruk wordt gelezen
      //// 1) medewerker
      foreach (DLEmployee.STEMPFINGERPRINTRow lRec in _prints.mFingerEmpPrints.Rows)
      {
        Array lArray = lRec.template;
        if (_griaule.Identify(ref lArray, ref lPos, 0) == 1)
        {
          _fingerOnDevice = false;
          DebugLog.Info("vingerafdruk: medewerker " + lRec.emp_id + " op " + lSensor, "Finger");
          // Employee on the check-out sensor opens the exit; on the check-in sensor the entry; on
          // any other sensor signs them in to the application.
          if (lSensor == lCheckOut)
          {
            GateController.OpenOut();
            CustomerDisplay.ShowEmployee(lRec.emp_id);
          }
          else if (lSensor == lCheckInDev)
          {
            GateController.OpenIn();
            // Clears the cooldown so the next member scan opens the entry gate even if it is the
            // member who entered last.
            _lastMemberId = 0;
            CustomerDisplay.ShowEmployee(lRec.emp_id);
          }
          else
          {
            SignInEmployee?.Invoke(lRec.emp_id);
          }
          return;
        }
      }
      /// 2) lid

      // Een lid inchecken mag uit
      if (Param("finger_print_check_in") != "1")
      {
        return;
      }
      foreach (DLMember.STMEMBERFINGERPRINTRow lRec in _prints.mFingerPrints.Rows)
      {
        Array lArray = lRec.template;
        if (_griaule.Identify(ref lArray, ref lPos, 0) == 1)
        {
          _fingerOnDevice = false;
          int lMemberId      = lRec.member_id;
          int lFingerSeq     = lRec.IsNull("finger_sequence_no") ? 0 : lRec.finger_sequence_no;
          DebugLog.Info("vingerafdruk: lid " + lMemberId + " op " + lSensor, "Finger");

          /// lid openen aan de kassa
          string lScanner = string.Empty;
          try
          {
            lScanner = Settings?.ReceptionScanner ?? string.Empty;
          }
          catch
          {
          }
          // When the reception scanner setting is SECU, every matched member is opened at the till
          // regardless of sensor; if that throws, only the last-used update below runs.
          if (lScanner.ToUpperInvariant() == "SECU")
          {
            try
            {
              if (lFingerSeq > 0)
              {
                _prints.UpdateLastUsed(lFingerSeq);
              }
              var lMember = new Drabezo.TorveNo.BusinessLayer.Member(User, lMemberId, false, 0);
              CashDrawer.SendToBartender("SELECT " + lMember.Barcode);
              OpenMember?.Invoke(lMemberId);
              // Returns early, so the last-used date is updated inside this branch instead of
              // below.
              return;
            }
            catch (Exception exc)
            {
              DebugLog.Warn("vingerafdruk: lid openen: " + exc.Message, "Finger");
            }
          }
          /// afmelden
          else if (lSensor == lCheckOut)
          {
            CheckOutMember?.Invoke(lMemberId);
            GateController.OpenOut();
          }
          /// inchecken
          else if (lSensor == lCheckInDev || lCheckInDev == "*")
          {
            bool lCheckedOut = false;
            if (CheckInMember != null && CheckInMember(lMemberId, out lCheckedOut))
            {
              if (lCheckedOut)
              {
                GateController.OpenOut();
              }
              else if (_lastMemberId != lMemberId
                    || _lastCheckIn.AddSeconds(_minSecondsBetween) <= DateTime.Now)
              {
                GateController.OpenIn();
                _lastMemberId = lMemberId;
                _lastCheckIn  = DateTime.Now;
              }
            }
            else
            {
              OpenGateNegative();
            }
          }
          else
          {
            // On a sensor that is neither check-in nor check-out, the member is checked in without
            // any gate; the result is ignored.
            CheckInMember?.Invoke(lMemberId, out var lDone);
          }
          // Laatste gebruik van de vingerafdruk bijwerken
          if (lFingerSeq > 0)
          {
            try
            {
              _prints.UpdateLastUsed(lFingerSeq);
            }
            catch
            {
            }
          }
          return;
        }
      }

      /// 3) onbekende vingerafdruk: nieuwe afdrukken ophalen
      try
      {
        // An unmatched print may be newly enrolled elsewhere, so new templates are fetched for the
        // next scan and a busy sound plays.
        _prints.CheckAddNewPrints();
      }
      catch (Exception exc)
      {
        DebugLog.Warn("vingerafdruk: nieuwe afdrukken: " + exc.Message, "Finger");
      }
      PlaySound("fingerscanbusy.wav");
    }

    /// <summary>
    /// Opent de ingestelde poort bij een geweigerde check-in
    /// </summary>
    private static void OpenGateNegative()
    {
      // Only a positive gate number from the club parameter opens a gate; missing or invalid
      // values do nothing.
      if (int.TryParse(Param("checkin_negative_gate_nbr"), out var lNbr) && lNbr > 0)
      {
        GateController.OpenGate(lNbr);
      }
    }

    #region Vingerafdruk / afbeelding
    /// <summary>
    /// Extraheert het vingersjabloon uit een scan
    /// </summary>
    public byte[] Extract(FingerScan aScan, out int aQuality)
    {
      // Quality stays -1 when nothing can be extracted; otherwise it is the control's extraction
      // result.
      aQuality = -1;
      if (_griaule == null || aScan == null)
      {
        return null;
      }
      Array tBuf  = Array.CreateInstance(typeof(byte), 10000);
      Array tArr  = tBuf;
      int   tSize = tArr.Length;
      object lImg = aScan.Image;
      aQuality = _griaule.Extract(ref lImg, aScan.Width, aScan.Height, aScan.Res, ref tArr, ref tSize, 0);
      // Only templates of 1 to 1000 bytes are accepted; the result is trimmed to exactly tSize
      // bytes.
      if (tSize <= 0 || tSize > 1000)
      {
        return null;
      }
      byte[] lPrint = new byte[tSize];
      Array.Copy(tArr, lPrint, tSize);
      return lPrint;
    }

    /// <summary>
    /// Sjabloon van een scan, voorbereid voor identificatie
    /// </summary>
    public byte[] PrepareTemplate(FingerScan aScan)
    {
      int lQuality;
      byte[] lPrint = Extract(aScan, out lQuality);
      if (lPrint == null)
      {
        return null;
      }
      Array lTemplate = lPrint;
      if (_griaule.IdentifyPrepare(ref lTemplate, 0) < 0)
      {
        return null;
      }
      return (byte[])lTemplate;
    }

    public System.Windows.Media.ImageSource ToImage(FingerScan aScan)
    {
      if (aScan == null)
      {
        return null;
      }
      // Ruwe 8-bits grijswaarden rechtstreeks, anders via de Griaule-control
      try
      {
        // A byte array holding at least Width times Height bytes is drawn directly as 8-bit
        // grayscale with stride Width; anything else goes through the Griaule control.
        if (aScan.Image is byte[] lPixels && aScan.Width > 0 && aScan.Height > 0
          && lPixels.Length >= aScan.Width * aScan.Height)
        {
          var lSource = System.Windows.Media.Imaging.BitmapSource.Create(
            aScan.Width, aScan.Height, 96, 96,
            System.Windows.Media.PixelFormats.Gray8, null,
            lPixels, aScan.Width);
          // Frozen so the image can be used from other threads, such as the customer display.
          lSource.Freeze();
          return lSource;
        }
        if (_griaule == null)
        {
          return null;
        }
        System.Drawing.Image lImage = null;
        object lRaw = aScan.Image;
        // The screen device context is always released, even if rendering throws.
        var lHdc = GetDC(IntPtr.Zero);
        try
        {
          _griaule.CapRawImageToHandle(
            ref lRaw, aScan.Width, aScan.Height,
            lHdc.ToInt32(), ref lImage);
        }
        finally
        {
          ReleaseDC(IntPtr.Zero, lHdc);
        }
        if (lImage == null)
        {
          return null;
        }
        using (var lStream = new MemoryStream())
        {
          lImage.Save(lStream, System.Drawing.Imaging.ImageFormat.Png);
          lStream.Position = 0;
          var lBitmap = new System.Windows.Media.Imaging.BitmapImage();
          lBitmap.BeginInit();
          // OnLoad reads the whole stream during EndInit, so disposing the stream afterwards keeps
          // the bitmap valid.
          lBitmap.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
          lBitmap.StreamSource = lStream;
          lBitmap.EndInit();
          lBitmap.Freeze();
          return lBitmap;
        }
      }
      catch (Exception exc)
      {
        DebugLog.Warn("vingerafdruk: beeld: " + exc.Message, "Finger");
        return null;
      }
    }
    #endregion

    /// <summary>
    /// Errors from the capture target are swallowed so a failing status display never breaks
    /// reading.
    /// </summary>
    private void Status(string aText)
    {
      DebugLog.Info(aText, "Finger");
      try
      {
        CaptureTarget?.ShowStatus(aText);
      }
      catch
      {
      }
    }

    private static void PlaySound(string aFile)
    {
      try
      {
        // A missing sound file is silently skipped; the player does not block the caller.
        string lPath = ClientFolders.Content("sounds", aFile);
        if (File.Exists(lPath))
        {
          new System.Media.SoundPlayer(lPath).Play();
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Meldingen over het inpluggen en wegnemen van apparaten
    /// </summary>
    private void RegisterUsbNotifications()
    {
      // Needs the window handle set by Connect, which receives the WM_DEVICECHANGE messages.
      if (_hwnd == IntPtr.Zero)
      {
        return;
      }
      var lFilter = new DEV_BROADCAST_DEVICEINTERFACE();
      lFilter.dbcc_size       = Marshal.SizeOf(lFilter);
      lFilter.dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE;

      // The filter is marshalled to unmanaged memory for the call and freed in finally even if
      // registration throws.
      IntPtr lBuffer = Marshal.AllocHGlobal(lFilter.dbcc_size);
      try
      {
        Marshal.StructureToPtr(lFilter, lBuffer, false);
        _deviceNotify = RegisterDeviceNotification(_hwnd, lBuffer, DEVICE_NOTIFY_ALL_INTERFACE_CLASSES);
      }
      finally
      {
        Marshal.FreeHGlobal(lBuffer);
      }
    }

    /// <summary>
    /// Het pad van het apparaat uit een WM_DEVICECHANGE-bericht,
    /// lege string als het geen interface is
    /// </summary>
    private static string DeviceName(IntPtr aParam)
    {
      if (aParam == IntPtr.Zero)
      {
        return string.Empty;
      }
      // Offset 4 is dbcc_devicetype, right after the 4-byte size field.
      int lDeviceType = Marshal.ReadInt32(aParam, 4);
      if (lDeviceType != DBT_DEVTYP_DEVICEINTERFACE)
      {
        return string.Empty;
      }
      // na dbcc_size, dbcc_devicetype, dbcc_reserved en dbcc_classguid
      return Marshal.PtrToStringUni(IntPtr.Add(aParam, 4 + 4 + 4 + 16)) ?? string.Empty;
    }
  }
}
