using System.Drawing;

namespace ClubCheckIn
{
    public partial class Main
    {
        // Reader threads (COM ports, UDP listener, card readers, log) hand their work to the UI
        // thread through these.
        private delegate void UpdateProgressDelegateCheckIn(string aMessage, string aComport);
        private delegate void UpdateProgressDelegateCheckOut(string aMessage);
        private delegate void UpdateProgressDelegateMessaging(int aGate);
        private delegate void UpdateProgressDelegateMessaging2(string aText);
        private delegate void UpdateProgressDelegateMessagingCheckIn(string aText);
        private delegate void CheckSmartCardDelegate(int aSmartcardReader);
        private delegate void AddLogDelegate(string aText, Color aColor);
    }
}
