using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Forms
{
	//Forms a member is required to fill in. Everything here is advisory, so ANY problem just
	//means nothing is required.
	public static class RequiredForms
	{
		//Marks the form with this public id as required for the member.
		public static void Require(ConnectedUser aConnectedUser, string aPublicId, int aMemberId)
		{
			// Nothing is required for a blank public id, an invalid member id or when the forms
			// module is off.
			if (string.IsNullOrWhiteSpace(aPublicId) || aMemberId <= 0 || !FormsModule.IsEnabled(aConnectedUser)) return;
			try
			{
				FormStore lStore = new FormStore(aConnectedUser);
				// The public id is trimmed so stray spaces still match the form.
				lStore.RequireInvite(aPublicId.Trim(), (int)VerificationType.Member, aMemberId);
			}
			catch (Exception lException)
			{
				aConnectedUser.InsertLoggingError(lException);
			}
		}

		//Required forms the member still has to fill in right now: open to members and not
		//closed.
		public static List<PendingFormModel> Pending(ConnectedUser aConnectedUser, int aMemberId)
		{
			List<PendingFormModel> lPending = new List<PendingFormModel>();
			// Returns an empty list rather than null, also after an error.
			if (aMemberId <= 0 || !FormsModule.IsEnabled(aConnectedUser)) return lPending;
			try
			{
				FormStore lStore = new FormStore(aConnectedUser);
				foreach (FormRecord lForm in lStore.RequiredOpenForms(aMemberId))
				{
					FormSettings lSettings = FormSettings.Parse(lForm.SettingsJson);
					if (!lSettings.Allows("member")) continue;
					// The submission count is passed as a delegate, so it is only queried when the
					// settings need it.
					if (lSettings.ClosedReason(lForm.Status, aConnectedUser.Now, () => lStore.CountSubmissions(lForm.FormId)) != null) continue;
					lPending.Add(new PendingFormModel()
					{
						PublicId = lForm.PublicId,
						Name = lForm.Name,
						Url = FormLinks.PersonFormUrl(aConnectedUser, lForm.OwnerId, (int)VerificationType.Member, aMemberId, lForm.PublicId)
					});
				}
			}
			catch (Exception lException)
			{
				aConnectedUser.InsertLoggingError(lException);
			}
			return lPending;
		}
	}
}
