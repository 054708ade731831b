/*
 * Shapes the data a check-in screen shows: the member just checked in, a check-in point's display
 * settings, and the club with its logo, culture and one nested check-in point. A CheckInPoint can
 * be built from a ClientDisplay by copying its fields across under new names.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.CheckInApp
{
    public class CheckedInMember
    {
        public ImageInfo AvatarImage { get; set; }

        public String FullName { get; set; }

        public String CheckInMessage { get; set; }
    }


    public class CheckInPoint
    {
        public CheckInPoint()
        {
        }

        /// <summary>
        /// Throws ArgumentNullException on null. Otherwise it maps source names to local ones:
        /// Description becomes Name, Screensavertimer becomes ScreensaverDelay and OpenGate becomes
        /// IsGateOpen.
        /// </summary>
        public CheckInPoint(ClientDisplay checkInPoint)
        {
            if (checkInPoint == null)
                throw new ArgumentNullException("checkInPoint");

            Id = checkInPoint.Id;
            Name = checkInPoint.Description;
            StandbyText = checkInPoint.StandbyText;
            ScreensaverDelay = checkInPoint.Screensavertimer;
            ShowStatus = checkInPoint.ShowStatus;
            ShowPicture = checkInPoint.ShowPicture;
            IsGateOpen = checkInPoint.OpenGate;
            WelcomeText = checkInPoint.WelcomeText;
            MessageText = checkInPoint.MessageText;
            ShowCoach = checkInPoint.ShowCoach;
        }

        public Int32 Id { get; set; }

        /// <summary>
        /// Used to specify the name of the gate (and also the ID)
        /// </summary>
        public String Name { get; set; }

        public String StandbyText { get; set; }
        public Int32 ScreensaverDelay { get; set; }

        public bool ShowStatus { get; set; }

        public bool ShowPicture { get; set; }

        public bool IsGateOpen { get; set; }

        public String WelcomeText { get; set; }

        public string MessageText { get; set; }

        public bool ShowCoach { get; set; }
    }

    /// <summary>
    /// Club is a struct, so assigning or passing it copies its fields. The CheckInPoint inside is a
    /// class, so every copy still points to that same object.
    /// </summary>
    public struct Club
    {
        public ImageInfo Logo { get; set; }

        public String Culture { get; set; }

        public String Name { get; set; }

        public CheckInPoint CheckInPoint { get; set; }

        public String UnknownCardMessage { get; set; }

        public Int32 Screensavertimer { get; set; }
    }
}
