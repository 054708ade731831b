using System;

namespace Drabezo.TorveNo.Logon
{
    /// <summary>
    /// Tells the program that opened <see cref="ClubLogon"/> that the logon is complete: the view
    /// models raise it once <see cref="ClubLogon.ConnectedUser"/> is set, the program's handler
    /// takes the user over and closes the window.
    /// </summary>
    public class CompleteEventHost
    {
        public event EventHandler CompletedEventTriggered;

        public void RaiseEvent()
        {
            CompletedEventTriggered?.Invoke(this, EventArgs.Empty);
        }
    }
}
