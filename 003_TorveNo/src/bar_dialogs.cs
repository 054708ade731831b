// Shared dialogs for the neo bar cockpit: enter a voucher code, show the payment success screen and
// pick a member.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
	// Asks for a voucher (cadeaubon) code and validates it against the club:
	// known, still valid and with a remaining balance. Returns the coupon or null when cancelled.
	internal static class BarCouponWindow
	{
		public static Coupon Ask(Window aOwner, ConnectedUser aUser)
		{
			var w = new BarCardWindow(aOwner, T.Or("lblcoupon", "Cadeaubon"),
				MahApps.Metro.IconPacks.PackIconLucideKind.Gift,
				T.Or("lblcouponcode", "Code van de cadeaubon"));
			var box = new TextBox()
			{
				Style = (Style)Application.Current.FindResource("ExeTextBox"),
				Width = 380, Height = 52, FontSize = 18,
				VerticalContentAlignment = VerticalAlignment.Center
			};
			var error = BarDialogParts.Text(string.Empty, 12.5, null, BarDialogParts.Res("Bad"));
			error.Margin = new Thickness(0, 8, 0, 0);

			var panel = new StackPanel();
			panel.Children.Add(box);
			panel.Children.Add(error);
			w.Body = panel;

			Coupon result = null;

			w.AddButton(T.Or("btnNeoCancel", "Annuleren"), false, () => { w.DialogResult = false; });
			var ok = w.AddButton(T.Or("btnNeoApply", "Toepassen"), true, () =>
			{
				string code = box.Text.Trim();
				if (code.Length == 0) return;
				try
				{
					Coupon c = new Coupon(aUser, code);
					// ValidTo is compared by date, so a coupon stays usable through its last day.
					// A zero or negative remainder is reported as expired too.
					if (c.ValidTo.Date >= DateTime.Today && c.Remainder > 0)
					{
						result = c;
						w.DialogResult = true;
					}
					else
						error.Text = T.Or("lblexpired", "Vervallen");
				}
				catch
				{
					error.Text = T.Or("lblInvalidCoupon", "Ongeldige cadeaubon");
				}
			});
			ok.IsEnabled = false;
			// Editing the code clears the old error and enables Apply only for non-blank input, so
			// the Trim check in the handler is a second guard.
			box.TextChanged += (s, e) => { ok.IsEnabled = box.Text.Trim().Length > 0; error.Text = string.Empty; };
			w.Loaded += (s, e) => box.Focus();

			// Cancelling and closing the window both leave DialogResult not true, so null is
			// returned and a coupon found earlier is discarded.
			return w.ShowDialog() == true ? result : null;
		}
	}

	// The success screen shown once a bar payment went through. It summarises what was paid and
	// what is left to return to the client, then closes by itself a few seconds later (or on Close).
	internal static class BarPaymentDoneWindow
	{
		public static bool Show(Window aOwner, string aAmount, string aMember, string aPay, string aTotal, string aReceived, string aChange)
		{
			var w = new BarCardWindow(aOwner, T.Or("lblPaymentDone", "Betaling voltooid"),
				MahApps.Metro.IconPacks.PackIconLucideKind.CheckCircle2,
				T.Or("lblPaymentSuccess", "De betaling is geslaagd"));
			w.SetIconColors(BarDialogParts.Res("GoodSoft"), BarDialogParts.Res("Good"));

			var body = new StackPanel() { Width = 400 };

			string summary = T.Or("msgPaidByWith", "{0} betaald door {1} met {2}")
				.Replace("{0}", aAmount).Replace("{1}", aMember).Replace("{2}", aPay);
			body.Children.Add(BarDialogParts.Text(summary, 14, null));

			// The money breakdown, shown like a small receipt card. A line without a value is left out.
			var card = new Border()
			{
				CornerRadius = new CornerRadius(10),
				Background = BarDialogParts.Res("Surface"),
				BorderBrush = BarDialogParts.Res("Border"),
				BorderThickness = new Thickness(1),
				Padding = new Thickness(14, 8, 14, 8),
				Margin = new Thickness(0, 12, 0, 0)
			};
			var rows = new StackPanel();
			row(T.Or("lblTotal", "Totaal"), aTotal, true);
			row(T.Or("lblreceived", "Ontvangen"), aReceived, false);
			row(T.Or("lblreturnmoney", "Wisselgeld"), aChange, true, BarDialogParts.Res("Good"));
			card.Child = rows;
			body.Children.Add(card);

			var countdown = BarDialogParts.Text(string.Empty, 11.5, null, BarDialogParts.Res("Text3"));
			countdown.Margin = new Thickness(0, 10, 0, 0);
			body.Children.Add(countdown);

			w.Body = body;

			bool print = false;
			w.AddButton(T.Or("lblautomaticprint", "Ticket afdrukken"), false, () => { print = true; w.DialogResult = true; });
			w.AddButton(T.Or("btnNeoClose", "Sluiten"), true, () => { w.DialogResult = true; });

			// With a 1 s interval and a start of 5, the text reads 5 down to 1 and the window
			// closes on the fifth tick, about 5 s after load.
			int left = 5;
			countdown.Text = CountdownText(left);

			// Auto-close after a few seconds when the user walked away.
			var timer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(1) };
			timer.Tick += (s, e) =>
			{
				left--;
				if (left <= 0)
				{
					timer.Stop();
					// The user may already have closed the window in the same tick. Setting
					// DialogResult then would throw, so the exception is swallowed.
					try { w.DialogResult = true; } catch { }
				}
				else
					countdown.Text = CountdownText(left);
			};
			// Starts the timer only once the window is shown. The full five seconds count from
			// display, not from construction.
			w.Loaded += (s, e) => timer.Start();
			// Stops the timer when the window closes by a button, so later ticks do not touch a
			// closed window.
			w.Closed += (s, e) => timer.Stop();

			w.ShowDialog();
			// This is true only when Print was pressed. Close and the auto-close both return
			// false.
			return print;

			// Adds one label/amount line to the breakdown.
			void row(string aLabel, string aValue, bool aBold, Brush aFore = null)
			{
				if (string.IsNullOrEmpty(aValue)) return;
				var line = new DockPanel() { Margin = new Thickness(0, 3, 0, 3) };
				var amount = BarDialogParts.Text(aValue, aBold ? 18 : 14,
					aBold ? FontWeights.Bold : FontWeights.SemiBold, aFore);
				DockPanel.SetDock(amount, Dock.Right);
				line.Children.Add(amount);
				line.Children.Add(BarDialogParts.Text(aLabel, 14, null, BarDialogParts.Res("Text2")));
				rows.Children.Add(line);
			}
		}

		private static string CountdownText(int aLeft)
		{
			// The plural form is chosen from the count first, then {0} is replaced with the
			// number, e.g. 1 gives the singular text with "1".
			return ClubUtilities.ResolvePlural(
				T.Or("msgAutoCloseInSeconds", "Sluit automatisch over {0} s"), aLeft).Replace("{0}", aLeft.ToString());
		}
	}

	// The club member picker used by the bar: the member search in a card.
	// Returns the client id or null on cancel.
	internal static class BarMemberPickWindow
	{
		public static int? Ask(Window aOwner, ConnectedUser aUser)
		{
			var w = new BarCardWindow(aOwner, T.Or("lblChooseCustomer", "Klant kiezen"),
				MahApps.Metro.IconPacks.PackIconLucideKind.UserSearch);

			int? picked = null;
			var search = new MemberSearchView(aUser) { Width = 1100, Height = 640 };
			search.Pick = (id) => { picked = id; w.DialogResult = true; };

			w.Body = search;

			// The result is null unless Pick fired, because only Pick sets DialogResult to true.
			return w.ShowDialog() == true ? picked : null;
		}
	}
}
