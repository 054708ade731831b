/*
 * Opens a serial port by name and returns it open. On any exception it shows the error in a
 * message box and returns null, so callers must check for null; a returned port stays open for the
 * caller to close.
 */
using System;
using Microsoft.VisualBasic;

namespace ClubBarTender
{
    public class ComPort
    {
        public ComPort()
        {
        }

        public System.IO.Ports.SerialPort OpenComPort(string aComPort)
        {
            System.IO.Ports.SerialPort sPort;

            try
            {
                sPort = new System.IO.Ports.SerialPort(aComPort);
                sPort.Open();
                return sPort;
            }
            catch (Exception ex)
            {
                // The calls to SetProjectError and ClearProjectError keep the Visual Basic Err
                // state in step with the caught exception.
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message, ClubBarTender.My.MyProject.Application.Translate("lblComPort") + " <" + aComPort + ">");
                Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
            }

            return null;
        }
    }
}
