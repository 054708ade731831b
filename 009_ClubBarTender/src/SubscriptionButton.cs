using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubBarTender
{
	/// <summary>
	/// A member's subscription with an amount still due, on the subscription panel of the bar
	/// layout; a tap adds that amount to the sale (BarLayoutCtrl.ItemClicked).
	/// </summary>
	public class SubscriptionButton : Button
	{
		public MemberSubscription MemberSubscription { get; }

		public SubscriptionButton(int aPaySequence)
		{
			var lConnectedUser = My.MyProject.Application.ConnectedUser;
			MemberSubscription = new MemberSubscription(lConnectedUser, aPaySequence);
			Name = "SUBSCRIPTION" + aPaySequence.ToString();
			Text = MemberSubscription.Subscription.Description + "\r\n" + lConnectedUser.RoundMoneyCurrency(MemberSubscription.Remainder);
		}
	}
}
