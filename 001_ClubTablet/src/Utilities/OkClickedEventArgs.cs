/*
 * Event data for a dialog's OK click: the result to check, the message returned, whether to
 * prompt, and the input type.
 */
using ClubTablet.Helpers;
using System;
using System.Net.Http.Headers;
using ClubTablet.Utilities;

namespace ClubTablet.Utilities
{
    public class OkClickedEventArgs : EventArgs
    {
        public string DialogResultToCheck { get; set; }
        public string MessageToReturn { get; set; }
        public bool PromptMessage { get; set; }
        public InputType Input_Type;
    }
}
