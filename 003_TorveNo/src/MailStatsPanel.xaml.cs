/*
 * Shows mail campaign statistics for one sent message. Init stores the user, and ShowFor starts
 * LoadAsync. LoadAsync clears the view, loads a cheap summary on a background task, and renders it
 * only if no newer request has bumped _requestId in the meantime. The period menu changes
 * _windowDays and reloads. Export and the recipients list first reload the full breakdown off the
 * UI thread, then write a CSV or open a dialog. Escape or the close button raise CloseRequested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Microsoft.Win32;

namespace TorveNo
{
	public partial class MailStatsPanel : UserControl
	{
		/// <summary>
		/// Set by Init; ShowFor does nothing while it is null.
		/// </summary>
		private ConnectedUser _user;
		/// <summary>
		/// The last rendered stats. Export and recipients require it to be non-null and non-empty,
		/// and reuse its MessageOutId.
		/// </summary>
		private MailCampaignStats _stats;
		/// <summary>
		/// Zero means no message is shown; Close resets it so that a later period change does not
		/// reload.
		/// </summary>
		private int _messageOutId;
		/// <summary>
		/// Null is matched against period entries like any other value, so the constructor labels
		/// the null window through WindowText(null).
		/// </summary>
		private int? _windowDays;
		/// <summary>
		/// Incremented by every load and by Close. A load whose captured value no longer matches
		/// discards its result, so only the newest request writes to the view.
		/// </summary>
		private int _requestId;

		public static readonly IValueConverter BoolToVisibility = new BoolToVis();

		public event Action CloseRequested;

		public MailStatsPanel()
		{
			InitializeComponent();
			lblWindow.Text = WindowText(null);
			PreviewKeyDown += (s, e) =>
			{
				if (e.Key == Key.Escape)
				{
					CloseRequested?.Invoke();
					e.Handled = true;
				}
			};
		}

		public void Init(ConnectedUser aUser)
		{
			_user = aUser;
		}

		public void ShowFor(int aMessageOutId)
		{
			if (aMessageOutId <= 0 || _user == null)
			{
				return;
			}
			_messageOutId = aMessageOutId;
			// Fire and forget; load errors are shown in lblStatus by LoadAsync itself.
			_ = LoadAsync();
		}

		private void Close_Click(object sender, RoutedEventArgs e)
		{
			_messageOutId = 0;
			// Bumping the counter invalidates any load in flight, so it will not render into a
			// closed panel.
			_requestId++;
			CloseRequested?.Invoke();
		}

		private static string WindowText(int? aDays)
		{
			foreach (MailCampaignPeriod lPeriod in MailCampaignStats.Periods)
			{
				if (lPeriod.Days == aDays)
				{
					return T.Or(lPeriod.ResourceKey, lPeriod.Fallback);
				}
			}
			// A day count that is not in Periods falls back to the bare number, e.g. 45 gives
			// "45"; null with no matching period gives an empty string.
			return aDays?.ToString() ?? string.Empty;
		}

		private void Window_Click(object sender, RoutedEventArgs e)
		{
			ContextMenu lMenu = new ContextMenu { PlacementTarget = btnWindow, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };

			foreach (MailCampaignPeriod lPeriod in MailCampaignStats.Periods)
			{
				// Copied into a local so that each item's click handler keeps its own period.
				int? lDays = lPeriod.Days;
				MenuItem lItem = new MenuItem { Header = WindowText(lDays), IsCheckable = true, IsChecked = _windowDays == lDays };
				lItem.Click += (s, a) =>
				{
					// Choosing the period that is already checked does nothing.
					if (_windowDays == lDays)
					{
						return;
					}
					_windowDays = lDays;
					lblWindow.Text = WindowText(lDays);
					if (_messageOutId > 0)
					{
						_ = LoadAsync();
					}
				};
				lMenu.Items.Add(lItem);
			}

			lMenu.IsOpen = true;
		}

		private async Task LoadAsync()
		{
			// The id and window are captured before the await, so later changes to the fields
			// cannot alter this request.
			int lRequest = ++_requestId;
			int lId = _messageOutId;
			int? lWindow = _windowDays;

			lblSubject.Text = string.Empty;
			lblMeta.Text = string.Empty;
			gauge.Percent = null;
			lblOpenSub.Text = string.Empty;
			lstMetrics.ItemsSource = null;
			footer.Visibility = Visibility.Collapsed;
			lblStatus.Text = T.Get("lblpleasewait");

			MailCampaignStats lStats = new MailCampaignStats(_user);
			try
			{
				//cheap summary first
				await Task.Run(() => lStats.Load(lId, lWindow, false));
			}
			catch (Exception ex)
			{
				// A stale request swallows its error as well, so an old failure cannot overwrite a
				// newer load's status.
				if (lRequest != _requestId)
				{
					return;
				}
				lblStatus.Text = ex.Message;
				return;
			}

			if (lRequest != _requestId)
			{
				return;
			}

			Render(lStats);
		}

		private void Render(MailCampaignStats aStats)
		{
			_stats = aStats;
			// The footer is shown only for non-empty stats from an upgraded database.
			footer.Visibility = aStats != null && !aStats.IsEmpty && !aStats.DatabaseNotUpgraded ? Visibility.Visible : Visibility.Collapsed;

			// The not-upgraded check comes before IsEmpty, so its message wins even when the stats
			// are also empty.
			if (aStats != null && aStats.DatabaseNotUpgraded)
			{
				lblStatus.Text = T.Or("msgmailstatsnotupgraded", "De databank van deze club is nog niet bijgewerkt voor deze statistieken. Ze worden aangemaakt zodra de Core-website van de club opnieuw gestart is.");
				return;
			}

			if (aStats == null || aStats.IsEmpty)
			{
				lblStatus.Text = T.Or("msgnoresultsfound", "Geen gegevens gevonden.");
				return;
			}

			lblSubject.Text = aStats.Subject;
			string lFirst = aStats.FirstSent?.ToString("dd/MM/yyyy HH:mm") ?? string.Empty;
			// Placeholders are filled with Replace rather than string.Format, so stray braces in a
			// translation cannot raise a format error.
			lblMeta.Text = T.Or("lblmailstatsmeta", "Verzonden op {0} · {1} ontvangers, {2} leden").Replace("{0}", lFirst).Replace("{1}", aStats.SentRows.ToString()).Replace("{2}", aStats.Members.ToString());

			RenderOpens(aStats);
			lstMetrics.ItemsSource = aStats.Metrics.Select(m => MakeRow(aStats, m)).ToList();

			lblStatus.Text = WindowNote(aStats);
		}

		private void RenderOpens(MailCampaignStats aStats)
		{
			// Untracked mail leaves the gauge at null instead of showing 0%.
			if (!aStats.Tracked)
			{
				gauge.Percent = null;
				lblOpenSub.Text = T.Or("msgmailstatsnotracking", "Deze mailing had geen leesbevestiging, dus openingen zijn niet gemeten. Voeg de superlink [EMAILBEACON] toe aan het sjabloon om dit te meten.");
				return;
			}

			gauge.Percent = aStats.OpenRate;

			// The plural form is chosen from the member count before the placeholders are filled,
			// e.g. Opened 12 and Members 40 give "12 van 40 leden".
			string lText = ClubUtilities.ResolvePlural(T.Or("lblmailstatsopenedof", "{0} van {1} leden"), aStats.Members).Replace("{0}", aStats.Opened.ToString()).Replace("{1}", aStats.Members.ToString());
			// Open speed and the average are added only when at least one member opened.
			if (aStats.Opened > 0)
			{
				lText += Environment.NewLine + T.Or("lblmailstatsopenspeed", "{0} binnen 24 u, {1} binnen 7 dagen").Replace("{0}", aStats.Opened24H.ToString()).Replace("{1}", aStats.Opened7D.ToString());
				if (aStats.AverageOpenMinutes.HasValue)
				{
					lText += Environment.NewLine + T.Or("lblmailstatsopenavg", "Gemiddeld na {0}").Replace("{0}", FormatAverageOpen(aStats));
				}
			}
			lblOpenSub.Text = lText;
		}

		private MetricRow MakeRow(MailCampaignStats aStats, MailCampaignMetric aMetric)
		{
			//hidden until 5 completions, so nothing can be attributed to one person
			if (aStats.FormLocked && aMetric.Code.StartsWith("FORM", StringComparison.Ordinal))
			{
				// The value "-" hides both the count and the share of every metric whose code
				// starts with FORM.
				return new MetricRow { Label = MetricLabel(aMetric), Value = "-", Detail = T.Or("msgmailstatsformlocked", "Anoniem formulier: zichtbaar vanaf 5 ingevulde formulieren") };
			}

			string lDetail = MetricAmount(aMetric);
			// The read/unread split is added only when opens were tracked and the metric has
			// members.
			if (aStats.Tracked && aMetric.Members > 0)
			{
				string lSplit = T.Or("lblmailstatssplit", "{0} las de mail, {1} niet").Replace("{0}", aMetric.Opened.ToString()).Replace("{1}", aMetric.NotOpened.ToString());
				// Joins the parts with a middle dot, e.g. an amount part followed by " · 2 las de
				// mail, 1 niet".
				lDetail = lDetail.Length > 0 ? lDetail + " · " + lSplit : lSplit;
			}

			// Share uses "0.#", so 12.34 shows as "12.3" and 50 as "50".
			return new MetricRow { Label = MetricLabel(aMetric), Value = aMetric.Members.ToString() + "  (" + aMetric.Share.ToString("0.#") + "%)", Detail = lDetail };
		}

		private static string MetricLabel(MailCampaignMetric aMetric)
		{
			string lFallback;
			switch (aMetric.Code)
			{
				case "ONLINE": lFallback = "Online geweest (site of app)"; break;
				case "CHECKIN": lFallback = "Ingecheckt in de club"; break;
				case "RESERVATION": lFallback = "Reservatie gemaakt"; break;
				case "SUB": lFallback = "Abonnement gekocht of verlengd"; break;
				case "SUBNEW": lFallback = "Nieuw abonnement (was gestopt)"; break;
				case "PURCHASE": lFallback = "Iets gekocht"; break;
				case "WEBSHOP": lFallback = "Gekocht via de webshop"; break;
				case "FORMOPEN": lFallback = "Formulier geopend"; break;
				case "FORMFILL": lFallback = "Formulier ingevuld"; break;
				default: lFallback = aMetric.Code; break;
			}
			// The resource key takes priority; the Dutch text, or the raw code for unknown
			// metrics, is only the fallback.
			return T.Or(aMetric.LabelResourceKey, lFallback);
		}

		private string MetricAmount(MailCampaignMetric aMetric)
		{
			// A null or zero amount gives no detail text for any code.
			if (!aMetric.Amount.HasValue || aMetric.Amount.Value == 0)
			{
				return string.Empty;
			}
			switch (aMetric.Code)
			{
				case "CHECKIN":
					// The amount is truncated to an int, and that count both prefixes the text and
					// picks the plural form, which is then lowercased.
					return ((int)aMetric.Amount.Value).ToString() + " " + ClubUtilities.ResolvePlural(T.Or("lblVisits", "Bezoeken"), (int)aMetric.Amount.Value).ToLowerInvariant();
				case "RESERVATION":
					return ((int)aMetric.Amount.Value).ToString() + " " + ClubUtilities.ResolvePlural(T.Or("lblReservations", "Reservaties"), (int)aMetric.Amount.Value).ToLowerInvariant();
				case "SUB":
				case "PURCHASE":
				case "WEBSHOP":
					// Money metrics use the user's currency rounding.
					return _user.RoundMoneyCurrency(aMetric.Amount.Value);
				default:
					return string.Empty;
			}
		}

		private static string WindowNote(MailCampaignStats aStats)
		{
			string lText = aStats.WindowTo.HasValue
				? T.Or("lblmailstatswindowto", "Gemeten van {0} tot {1}.").Replace("{0}", aStats.WindowFrom.GetValueOrDefault().ToString("dd/MM/yyyy")).Replace("{1}", aStats.WindowTo.Value.ToString("dd/MM/yyyy"))
				: T.Or("lblmailstatswindowopen", "Gemeten vanaf {0} tot vandaag.").Replace("{0}", aStats.WindowFrom.GetValueOrDefault().ToString("dd/MM/yyyy"));
			lText += " " + T.Or("msgmailstatsdisclaimer", "Dit toont gedrag ná de verzending, niet noodzakelijk gedrag dóór de mail.");
			if (aStats.HasForm)
			{
				// The scanner note is appended only when the campaign has a form.
				lText += " " + T.Or("msgmailstatsformscanner", "Een formulier kan ook als geopend tellen doordat een virusscanner van de mailbox de link controleerde.");
			}
			return lText;
		}

		private static string FormatAverageOpen(MailCampaignStats aStats)
		{
			string lUnit;
			switch (aStats.AverageOpenUnit)
			{
				case MailCampaignDurationUnit.Minutes: lUnit = T.Or(aStats.AverageOpenUnitKey, "minuten"); break;
				case MailCampaignDurationUnit.Hours: lUnit = T.Or(aStats.AverageOpenUnitKey, "uur"); break;
				case MailCampaignDurationUnit.Days: lUnit = T.Or(aStats.AverageOpenUnitKey, "dagen"); break;
				// An unknown unit yields an empty string rather than a number without a unit.
				default: return string.Empty;
			}
			return aStats.AverageOpenValue.ToString() + " " + lUnit;
		}

		/// <summary>
		/// The export and the recipients list are the only ones that carry a
		/// name or an e-mail address, so they always load the full breakdown.
		/// </summary>
		private MailCampaignStats LoadWithRecipients()
		{
			// Returns null when nothing is rendered; both callers treat null as a silent no-op.
			if (_stats == null)
			{
				return null;
			}
			MailCampaignStats lStats = new MailCampaignStats(_user);
			// The true flag requests the full breakdown with names and addresses, loaded for the
			// currently selected window.
			lStats.Load(_stats.MessageOutId, _windowDays, true);
			return lStats;
		}

		private async void Export_Click(object sender, RoutedEventArgs e)
		{
			if (_stats == null || _stats.IsEmpty)
			{
				return;
			}

			// The default file name comes from the stats; AddExtension appends .csv when the user
			// omits it.
			SaveFileDialog lDialog = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv", FileName = _stats.ExportFileName, AddExtension = true };
			if (lDialog.ShowDialog(Window.GetWindow(this)) != true)
			{
				return;
			}

			try
			{
				Mouse.OverrideCursor = Cursors.Wait;
				// The reload runs off the UI thread behind a wait cursor, which the finally block
				// always clears.
				MailCampaignStats lStats = await Task.Run(LoadWithRecipients);
				if (lStats == null)
				{
					return;
				}
				System.IO.File.WriteAllBytes(lDialog.FileName, lStats.BuildCsvBytes());
			}
			catch (Exception ex)
			{
				// The cursor is reset before the warning so the dialog does not appear under a
				// wait cursor.
				Mouse.OverrideCursor = null;
				MessageDialog.Warn(Window.GetWindow(this), T.Or("lblerror", "Fout"), ex.Message);
				return;
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			// Reached only after the file was written; a null reload or an error returns earlier.
			MessageDialog.Info(Window.GetWindow(this), T.Get("lblmailstatstitle"), T.Or("msgmailstatsexported", "De statistieken zijn geëxporteerd.") + Environment.NewLine + lDialog.FileName);
		}

		private async void Recipients_Click(object sender, RoutedEventArgs e)
		{
			if (_stats == null || _stats.IsEmpty)
			{
				return;
			}

			MailCampaignStats lStats;
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;
				// Same background reload as the export, with the same cursor handling.
				lStats = await Task.Run(LoadWithRecipients);
			}
			catch (Exception ex)
			{
				Mouse.OverrideCursor = null;
				MessageDialog.Warn(Window.GetWindow(this), T.Or("lblerror", "Fout"), ex.Message);
				return;
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			if (lStats == null)
			{
				return;
			}

			// Owned by the panel's window, so the modal dialog stays on top of it.
			MailRecipientsWindow lWindow = new MailRecipientsWindow(lStats, _user) { Owner = Window.GetWindow(this) };
			lWindow.ShowDialog();
		}

		/// <summary>
		/// Item type of lstMetrics, one row per metric built by MakeRow; HasDetail is false for a
		/// null or empty Detail.
		/// </summary>
		public sealed class MetricRow
		{
			public string Label { get; set; }
			public string Value { get; set; }
			public string Detail { get; set; }
			public bool HasDetail => !string.IsNullOrEmpty(Detail);
		}
	}
}
