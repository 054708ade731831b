/*
 * Opens a UDP socket bound to the given local port for the caller, who then owns it. If binding
 * fails, for example because the port is already in use, the user is shown the message, the error
 * is logged, and null is returned.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;
using ClubBarTender.My;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
    public class UDPListener
    {
    
        public UDPListener()
        {
        }

        public UdpClient StartListening(int aSocketNo)
        {
            UdpClient result;
            try
            {
                int port = aSocketNo;
                UdpClient listener = new UdpClient(port);
                result = listener;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                MessageBox.Show(ex.Message, "Error *");
                MyProject.Application.ConnectedUser.InsertLoggingError(ex.Message, "StartListening");
                ProjectData.ClearProjectError();
                result = null;
            }

            return result;
        }
    }
}
