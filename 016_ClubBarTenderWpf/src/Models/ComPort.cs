/*
 * Opens a serial port by name with default settings. If opening fails, it shows the error in a
 * message box titled with the translated label and the port name.
 */
using System;
using System.IO.Ports;

namespace Club_BarTender_Wpf.Models
{
    public class ComPort
    {
        public SerialPort OpenComPort(string aComPort)
        {
            try
            {
                SerialPort serialPort = new SerialPort(aComPort);
                serialPort.Open();
                return serialPort;
            }
            catch (Exception  ex)
            {
                System.Windows.MessageBox.Show(ex.Message, $"{((App)System.Windows.Application.Current).Translate("lblComPort")} <{aComPort}>");
            }
            // Null here means the open failed and the user has already been shown the error.
            return null;
        }
    }
}
