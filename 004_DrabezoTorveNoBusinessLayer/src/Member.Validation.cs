using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The desktop's "send confirmation" of a member's e-mail address and mobile number: the member gets the link of
    /// ConfirmEmailUrl / ConfirmMobileNumberUrl through the outbox; opening it sets EMailValidated / MobileNumberValidated.
    /// </summary>
    public partial class Member
    {
        public ReturnModel SendValidationForEmailAddress(string aEmailAddress, string aEmployee)
        {
            string lAddress = (aEmailAddress ?? string.Empty).Trim();
            if (!ClubUtilities.IsValidEmail(lAddress))
                return new ReturnModel(Translate("msgInvalidEmail"), ReturnCodes.InvalidEmailAddress);
            if (EMailValidated.HasValue && string.Equals(lAddress, EmailAddress, StringComparison.OrdinalIgnoreCase))
                return new ReturnModel(Translate("lblsendconfirmationEmail") + ": " + EMailValidated.Value.ToString("g"), ReturnCodes.AlreadyValidated);
            string lSubject = Translate("lblsendconfirmationEmail");
            ConnectedUser.OutboxFactory.Add(lSubject, lSubject + Environment.NewLine + ConfirmEmailUrl(lAddress), lAddress, false, MemberId, OwnerId,
                SentFrom: string.IsNullOrEmpty(aEmployee) ? ComputerName : aEmployee);
            return new ReturnModel(lSubject + ": " + lAddress, ReturnCodes.Success);
        }

        public ReturnModel SendValidationForMobileNUmber(string aMobileNumber, string aEmployee)
        {
            string lNumber = (aMobileNumber ?? string.Empty).Trim();
            if (lNumber.Length <= 8)
                return new ReturnModel(Translate("msgInvalidMobileNumber"), ReturnCodes.InvalidMobileNumber);
            if (MobileNumberValidated.HasValue && lNumber == MobileNumber)
                return new ReturnModel(Translate("lblsendconfirmationMobile") + ": " + MobileNumberValidated.Value.ToString("g"), ReturnCodes.AlreadyValidated);
            string lText = Translate("lblsendconfirmationMobile") + " " + ConfirmMobileNumberUrl(lNumber);
            if (SendSMSQueued(lText, lNumber, false, aEmployee ?? string.Empty) <= 0)
                return new ReturnModel(Translate("msgInvalidMobileNumber"), ReturnCodes.InvalidMobileNumber);
            return new ReturnModel(Translate("lblsendconfirmationMobile") + ": " + lNumber, ReturnCodes.Success);
        }
    }
}
