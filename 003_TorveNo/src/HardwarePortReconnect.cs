/*
 * Reconnects a hardware port after its setting changes, chosen by a kind key. Both card-reader
 * keys reconnect the serial card readers, and the Tanita key closes the scale and reopens it on
 * the configured port. Unknown keys do nothing, and a failure is logged, not thrown.
 */
using System;
using System.Windows;
using TorveNo.Helpers;

namespace TorveNo
{
  // Poort opnieuw verbinden na wijzigen in instellingen (niet bij elke start openen).
  internal static class HardwarePortReconnect
  {
    public static void Port( string aKind, Window aOwner )
    {
      try
      {
        switch ( aKind )
        {
          case "serial.checkin":
          case "serial.checkout":
            CardReaders.Instance.ReconnectSerialPorts( aOwner );
            break;
          case "serial.tanita":
            TanitaScale lScale = TanitaScale.Instance;
            lScale.Close();
            string lPort = string.Empty;
            try { lPort = ( System.Windows.Application.Current as App )?.ClientSettings?.ComPortTanita ?? string.Empty; } catch { }
            // A blank or unreadable port setting leaves the scale closed.
            if ( lPort.Trim().Length > 0 )
            {
              lScale.Connect( aOwner, lPort );
            }
            break;
        }
      }
      catch ( Exception lEx )
      {
        DebugLog.Warn( "hardware " + aKind + ": opnieuw verbinden: " + lEx.Message, "Hardware" );
      }
    }
  }
}
