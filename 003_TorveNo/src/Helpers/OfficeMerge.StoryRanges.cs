using System;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo.Helpers
{
    internal static partial class OfficeMerge
    {
        /// <summary>
        /// Fills the tokens of one story range of a Word document (body, header, footer or text
        /// box): the member, the club, the date, month and reminder, then the subscription and cost
        /// tokens.
        /// </summary>
        private static void ReplaceInStoryRange(dynamic aRange, Member aMember, ConnectedUser aUser, Club aClub,
            Window aOwner, ChooseState aChoose, string aMonth, string aReminder)
        {
            Replace(aRange, "[MEMBERID]", aMember.MemberId);
            Replace(aRange, "[MEMBERFIRSTNAME]", aMember.Firstname);
            Replace(aRange, "[MEMBERNAME]", aMember.Name);
            Replace(aRange, "[MEMBERADDRESS]", aMember.AddressLine);
            Replace(aRange, "[MEMBERCOUNTRY]", aMember.Country);
            Replace(aRange, "[MEMBERZIP]", aMember.Zip);
            Replace(aRange, "[MEMBERCITY]", aMember.City);
            Replace(aRange, "[MEMBERBIRTHDATE]", aMember.BirthDate.ToString(DateFormat));
            Replace(aRange, "[MEMBERTELEPHONE]", aMember.TelephoneNumber);
            Replace(aRange, "[MEMBEREMAIL]", aMember.EmailAddress);
            Replace(aRange, "[MEMBERMOBILE]", aMember.MobileNumber);
            Replace(aRange, "[MEMBERAGE]", aMember.Age);
            Replace(aRange, "[MEMBERSEX]", aMember.Male ? T.Get("CHKMALE") : T.Get("CHKFEMALE"));
            if (aClub != null)
            {
                Replace(aRange, "[CLUBNAME]", aClub.Description);
                Replace(aRange, "[CLUBADDRESS]", aClub.Address);
                Replace(aRange, "[CLUBZIP]", aClub.Zip);
                Replace(aRange, "[CLUBCITY]", aClub.City);
                Replace(aRange, "[CLUBTELEPHONE]", aClub.TelephoneNumber);
                Replace(aRange, "[CLUBEMAIL]", aClub.Email);
                Replace(aRange, "[CLUBWEBSITE]", aClub.Website);
                Replace(aRange, "[CLUBIBAN]", aClub.IBAN);
            }
            Replace(aRange, "[EMPLOYEENAME]", aUser.CurrentEmployee?.FullName);
            Replace(aRange, "[DATE]", DateTime.Today.ToString(DateFormat));
            Replace(aRange, "[MONTH]", aMonth);
            Replace(aRange, "[REMINDER]", aReminder);
            ChosenSubscription(aRange, aMember, aUser, aOwner, aChoose);
            CurrentSubscriptionTokens(aRange, aMember);
            CostTokens(aRange, aMember, aUser);
        }
    }
}
