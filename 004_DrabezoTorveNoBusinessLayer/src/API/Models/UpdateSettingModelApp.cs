/*
 * Member settings posted from an app. They cover contact and address fields, password, optional
 * birth date, picture bytes, language, notification and calendar flags, length, gender and
 * teaching languages.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class UpdateSettingModelApp
    {
        public string Token { get; set; }
        public string Email { get; set; }
        public string City { get; set; }
        public string Zip { get; set; }
        public string Street { get; set; }
        public string Cellphone { get; set; }
        public string Telephone { get; set; }
        /// <summary>
        /// Password starts empty rather than null, unlike the other strings here.
        /// </summary>
        public string Password { get; set; } = "";
        /// <summary>
        /// DOB is nullable, so an omitted date stays null.
        /// </summary>
        public DateTime? DOB { get; set; }
        public byte[] Picture { get; set; }
        public string Language { get; set; }
        public bool Newsletter { get; set; }
        public bool SaveInCalendar { get; set; }
        public bool NoEmailWaitingList { get; set; }
        public int Length { get; set; }
        public bool PushNotifications { get; set; }
        public int Gender { get; set; }
        public List<string> TeachingLanguages { get; set; }
    }
}
