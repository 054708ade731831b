using System;
using System.Security.Cryptography;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer.Forms
{
	/// <summary>
	/// The public links to a form ("/f/{public id}") on the club's web address, for a member or
	/// another person (a lead, an employee) the answers are tied to.
	/// </summary>
	public static class FormLinks
	{
		/// <summary>
		/// The link a member fills the form in with; the member token ties the answers to the member.
		/// </summary>
		public static string MemberFormUrl(ConnectedUser aConnectedUser, int aOwnerId, int aMemberId, string aPublicId)
		{
			return BaseFormUrl(aConnectedUser, aOwnerId, aPublicId) + "?m=" + MemberToken(aMemberId, aPublicId);
		}

		/// <summary>
		/// The link for a person of the given kind (a VerificationType value); a member gets the member link.
		/// </summary>
		public static string PersonFormUrl(ConnectedUser aConnectedUser, int aOwnerId, int aType, int aPersonId, string aPublicId)
		{
			if (aType == 1)
				return MemberFormUrl(aConnectedUser, aOwnerId, aPersonId, aPublicId);
			return InviteUrl(aConnectedUser, aOwnerId, aType, aPersonId, aPublicId);
		}

		/// <summary>
		/// The invitation link for a person who is not (yet) a member, such as a lead of a sale.
		/// </summary>
		public static string InviteUrl(ConnectedUser aConnectedUser, int aOwnerId, int aType, int aId, string aPublicId)
		{
			return BaseFormUrl(aConnectedUser, aOwnerId, aPublicId) + "?t=" + aType + "&p=" + Token(aType + ":" + aId, aPublicId);
		}

		/// <summary>
		/// The member id with a check of the member id and the form, so a link is only good for
		/// the form it was made for. For example "42.3f9a1c0b7d2e4f61".
		/// </summary>
		public static string MemberToken(int aMemberId, string aPublicId)
		{
			return Token(aMemberId.ToString(), aPublicId);
		}

		private static string Token(string aValue, string aPublicId)
		{
			using (SHA256 lSha = SHA256.Create())
			{
				byte[] lHash = lSha.ComputeHash(Encoding.UTF8.GetBytes(aValue + "|" + (aPublicId ?? "")));
				return aValue.Replace(":", "-") + "." + BitConverter.ToString(lHash, 0, 8).Replace("-", "").ToLowerInvariant();
			}
		}

		private static string BaseFormUrl(ConnectedUser aConnectedUser, int aOwnerId, string aPublicId)
		{
			return (aConnectedUser.GetBaseUrlCore(aOwnerId, true) ?? "").TrimEnd('/') + "/f/" + aPublicId;
		}
	}

	/// <summary>The kind of person a form link or invite is for (person_type); 1 is a member.</summary>
	public enum VerificationType
	{
		Member = 1
	}
}
