/*
 * Shows a modal window in which the user picks a period and sees a chart of active members per
 * month, with a button to print it. A period change turns the choice into a start date at the
 * first of a month, loads the monthly counts through Trends and passes them to the chart. Printing
 * renders a separate print-mode copy of the chart off screen to a PNG, loads that as a
 * System.Drawing image and draws it with a title through a Windows Forms print dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;
using WpfBrushes = System.Windows.Media.Brushes;

namespace TorveNo
{
	internal sealed class ActiveMembersTrendWindow : System.Windows.Window
	{
		private readonly ConnectedUser _user;
		/// <summary>
		/// Each index in _period's items matches the same index in _months, which holds that
		/// choice's length in months, so both lists must be filled together.
		/// </summary>
		private readonly ComboBox _period = new ComboBox { Width = 180, VerticalAlignment = VerticalAlignment.Center };

		private readonly ActiveMembersTrendChart _chart = new ActiveMembersTrendChart();
		private readonly List<int> _months = new List<int>();
		private TextBlock _title;

		/// <summary>
		/// Shows nothing when there is no user or no current club, so the rest of the window can
		/// count on CurrentClub being set.
		/// </summary>
		public static void Open(Window aOwner, ConnectedUser aUser)
		{
			if (aUser?.CurrentClub == null) return;
			new ActiveMembersTrendWindow(aOwner, aUser).ShowDialog();
		}

		private ActiveMembersTrendWindow(Window aOwner, ConnectedUser aUser)
		{
			_user = aUser;
			// Content is built before the choices are filled, because the selection handler writes
			// to _title.
			MemberExtrasUi.InitWindow(this, aOwner, T.Or("lblActiveMembers", "Actieve leden"), "Reports/line_chart32.png", 1000, 620, 760, 480);
			Content = Build();

			FillChoices();
			// The handler is hooked after the items are added and before SelectedIndex is set, so
			// setting the index runs exactly one initial load. Closing the window unhooks it.
			_period.SelectionChanged += Period_SelectionChanged;
			Closed += (s, e) => _period.SelectionChanged -= Period_SelectionChanged;
			_period.SelectedIndex = 0;   // triggers the first load
		}

		private System.Windows.UIElement Build()
		{
			var lRoot = new DockPanel { Margin = new Thickness(12) };

			_title = MemberExtrasUi.ScreenTitle(Title);
			DockPanel.SetDock(_title, Dock.Top);
			lRoot.Children.Add(_title);

			var lBar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 10) };
			DockPanel.SetDock(lBar, Dock.Top);
			_period.SetResourceReference(System.Windows.FrameworkElement.StyleProperty, "ExeComboBox");
			lBar.Children.Add(_period);
			var lPrint = MemberExtrasUi.BarButton(T.Or("btnPrint", "Afdrukken"), new PackIconLucide { Kind = PackIconLucideKind.Printer, Width = 16, Height = 16 });
			lPrint.Margin = new Thickness(16, 0, 0, 0);
			lPrint.Click += (s, e) => Print();
			lBar.Children.Add(lPrint);
			lRoot.Children.Add(lBar);

			var lCard = new Border
			{
				Child = _chart,
				Padding = new Thickness(8),
			};
			lCard.SetResourceReference(System.Windows.FrameworkElement.StyleProperty, "ExeGridCard");
			lRoot.Children.Add(lCard);

			return lRoot;
		}

		/// <summary>Period choices: months, then years, then "no filter".</summary>
		private void FillChoices()
		{
			string lMonths = T.Or("lblMonths", "maanden");
			string lYears = T.Or("lblYears", "jaren");

			// Each value is stored as a number of months; the year choices become 36, 60 and 120.
			foreach (int lMonth in new[] { 1, 3, 6, 12, 24 })
				AddChoice(lMonth + " " + (lMonth == 1 ? T.Or("lblUnitMonth", "maand") : ClubUtilities.ResolvePlural(lMonths, lMonth)), lMonth);

			foreach (int lYear in new[] { 3, 5, 10 })
				AddChoice(lYear + " " + ClubUtilities.ResolvePlural(lYears, lYear), lYear * 12);

			AddChoice(T.Or("btnNoFilter", "Geen filter"), 240);   // 20 years back
		}

		private void AddChoice(string aText, int aMonths)
		{
			_period.Items.Add(aText);
			_months.Add(aMonths);
		}

		/// <summary>Month/year choice changed - load active members from beginning of that month until today.</summary>
		private void Period_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			int lIdx = _period.SelectedIndex;
			// Ignores a selection change that leaves no valid index.
			if (lIdx < 0 || lIdx >= _months.Count) return;

			DateTime lTo = _user.Today;
			DateTime lFrom = lTo.AddMonths(-_months[lIdx]);
			// Moves back to the 1st: on the 15th, AddDays(-14) gives day 1, so the first month in
			// the range is always a whole month.
			lFrom = lFrom.AddDays(-lFrom.Day + 1);   // begin of month

			LoadChart(lFrom, lTo);

			// "Actieve leden" + space + the selected period text
			Title = T.Or("lblActiveMembers", "Actieve leden") + " " + _period.SelectedItem?.ToString();
			_title.Text = Title;
		}

		private void LoadChart(DateTime aFrom, DateTime aTo)
		{
			var lPoints = new List<KeyValuePair<DateTime, int>>();

			// The wait cursor is reset in finally, whether loading succeeds or fails.
			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				var lTrends = new Trends(_user, aFrom, aTo, _user.CurrentClub?.Id ?? 0, false, true);

				foreach ((DateTime lMonth, int lCount) in lTrends.GetActiveMembersPerMonth(aFrom, aTo))
					lPoints.Add(new KeyValuePair<DateTime, int>(lMonth, lCount));
			}
			catch (Exception ex)
			{
				// After a failure, the points gathered before the exception are still passed to
				// the chart; if there are none, it shows its "no data" placeholder.
				DebugLog.Warn("trends: laden: " + ex, "Trends");
				MessageDialog.Warn(this, ex.Message);
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			_chart.SetPoints(lPoints);
		}

		/// <summary>Renders the chart to a PNG and routes it through the Windows print dialog.</summary>
		private void Print()
		{
			// Stops before any rendering when Windows reports no installed printer.
			if (PrinterSettings.InstalledPrinters.Count == 0)
			{
				MessageDialog.Warn(this, T.Or("msgNoPrinters", "Er is geen printer geïnstalleerd."));
				return;
			}

			System.Drawing.Image lImage = null;
			string lTitle = Title;
			try
			{
				// A separate chart is used so that the on-screen one keeps its theme colours and
				// hover state. ForPrint makes it use black-on-white fallback brushes.
				var lPrintChart = new ActiveMembersTrendChart { ForPrint = true, Width = 1400, Height = 800 };
				// The print chart gets the same list instance as the on-screen chart.
				lPrintChart.SetPoints(_chart.Points);
				// Measure and Arrange give the detached chart an ActualWidth and ActualHeight,
				// which its OnRender needs to draw anything.
				lPrintChart.Measure(new Size(1400, 800));
				lPrintChart.Arrange(new Rect(0, 0, 1400, 800));
				lPrintChart.UpdateLayout();

				// white backdrop + the chart, rendered at 2x resolution for a crisp print
				var lVisual = new DrawingVisual();
				using (DrawingContext lDc = lVisual.RenderOpen())
				{
					lDc.DrawRectangle(WpfBrushes.White, null, new Rect(0, 0, 1400, 800));
					lDc.DrawRectangle(new VisualBrush(lPrintChart), null, new Rect(0, 0, 1400, 800));
				}

				// At 192 DPI, 1400 by 800 device-independent units fill exactly 2800 by 1600
				// pixels, twice the normal 96-DPI size.
				var lBitmap = new RenderTargetBitmap(2800, 1600, 192, 192, System.Windows.Media.PixelFormats.Pbgra32);
				lBitmap.Render(lVisual);

				var lEncoder = new PngBitmapEncoder();
				lEncoder.Frames.Add(BitmapFrame.Create(lBitmap));
				var lStream = new MemoryStream();
				lEncoder.Save(lStream);
				lStream.Position = 0;
				// The PNG round trip turns the WPF bitmap into a System.Drawing image that the
				// Windows Forms print path can draw.
				lImage = System.Drawing.Image.FromStream(lStream);

				var lDoc = new PrintDocument { DocumentName = lTitle };
				using (lDoc)
				using (var lDlg = new System.Windows.Forms.PrintDialog())
				{
					lDlg.Document = lDoc;
					lDlg.UseEXDialog = true;

					lDoc.DefaultPageSettings.Landscape = true;
					// Draws the title, then the image below it on a single page.
					lDoc.PrintPage += (s, ev) =>
					{
						System.Drawing.Rectangle lMargin = ev.MarginBounds;

						// title at the top
						using (var lTitleFont = new System.Drawing.Font("Segoe UI", 16, System.Drawing.FontStyle.Bold))
						{
							ev.Graphics.DrawString(lTitle, lTitleFont, System.Drawing.Brushes.Black, lMargin.Left, lMargin.Top);
							float lTop = lMargin.Top + lTitleFont.GetHeight(ev.Graphics) + 12;

							// chart underneath, scaled to fit the page width
							float lW = lMargin.Width;
							float lH = lMargin.Bottom - lTop;
							// Keeps the aspect ratio and fits the tighter side. With a margin 1000
							// wide and 600 tall, min(1000/2800, 600/1600) = 0.357 draws the image
							// at about 1000 by 571.
							float lScale = Math.Min(lW / lImage.Width, lH / lImage.Height);
							ev.Graphics.DrawImage(lImage, lMargin.Left, lTop, lImage.Width * lScale, lImage.Height * lScale);
						}

						ev.HasMorePages = false;
					};

					// On cancel, returning still runs finally, which resets the cursor and
					// disposes the image.
					if (lDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
					Mouse.OverrideCursor = Cursors.Wait;
					lDoc.Print();
				}
			}
			catch (Exception ex)
			{
				MessageDialog.Warn(this, ex.Message);
			}
			finally
			{
				Mouse.OverrideCursor = null;
				// The image is disposed only here, after Print has finished with it, because
				// PrintPage runs inside lDoc.Print().
				lImage?.Dispose();
			}
		}
	}
}
