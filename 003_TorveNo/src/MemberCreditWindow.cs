/*
 * Shows a modal, read-only window listing one member's credit movements, with a header, the
 * current balance and a Windows print preview. The constructor builds the command bar and content
 * first, and the data is loaded only when the Loaded event fires. Fill reads the member and its
 * credits into the shared _rows list, then hands everything to ShowData, which projects the rows
 * into display-only CreditLine items for the grid. Print gives a copy of _rows to
 * MemberCreditPrint, which keeps its place between PrintPage calls. The window owns the loaded
 * Member and disposes it when it closes. The file also declares a plain data class for sent items.
 */
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Brushes = System.Drawing.Brushes;
using FontStyle = System.Drawing.FontStyle;

namespace TorveNo
{
	// Krediet van een lid — alleen-lezen overzicht van <c>member_credit</c>: wat er ooit bij/af is gebeurd,
	// met wanneer/bedrag/betaalwijze/memo/medewerker; print via Windows-afdrukvoorbeeld. Bewust GEEN bewerken hier — krediet wordt
	// opgeladen via de <c>Clubsaldo</c>-tab, een betaling in de kassa of het Punten-scherm. Sluit met Escape.
	public sealed class MemberCreditWindow : ConfigWindow
	{
		private readonly ConnectedUser _user;
		private readonly int _memberId;
		/// <summary>
		/// Stays null until Fill has constructed the member successfully; Print relies on this and
		/// does nothing while it is null.
		/// </summary>
		private Member _member;
		private readonly DataGrid _grid = new DataGrid();
		private readonly TextBlock _count = new TextBlock();
		private readonly MemberHeader _header = new MemberHeader();
		private readonly TextBlock _balance = new TextBlock();
		/// <summary>
		/// Raw rows from the last Fill; the grid binds to projected copies, while Print uses a copy
		/// of this list.
		/// </summary>
		private readonly List<MemberCreditRowVm> _rows = new List<MemberCreditRowVm>();

		private MemberCreditWindow(Window aOwner, ConnectedUser aUser, int aMemberId)
		{
			_user = aUser;
			_memberId = aMemberId;
			Owner = aOwner;
			Title = T.Or("lblCredit", "Krediet");
			Width = 920;
			Height = 560;
			MinWidth = 720;
			MinHeight = 400;
			WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
			// A missing or unreadable icon must not stop the window from opening, so any failure
			// is swallowed.
			try { Icon = AppIcons.Source("PosConfig/money.png", null); } catch { }
			ContentScrolls = false;
			CommandBar = BuildCommandBar();
			Content = Build();
			// Loading waits for Loaded so that the wait cursor and any warning dialog appear over
			// a window that already exists.
			Loaded += (s, e) => Fill();
			PreviewKeyDown += (s, e) => { if (e.Key == System.Windows.Input.Key.Escape) { e.Handled = true; Close(); } };
			// The window owns the Member it created in Fill and releases it on close; if loading
			// failed, the null-conditional skips disposal.
			Closed += (s, e) => { try { _member?.Dispose(); } catch { } };
		}

		/// <summary>
		/// Silently does nothing for a null user or a negative id (id 0 is accepted), and blocks
		/// the caller until the window closes.
		/// </summary>
		public static void ShowFor(Window aOwner, ConnectedUser aUser, int aMemberId)
		{
			// Guard for a missing user or a negative member id.
			if (aUser == null || aMemberId < 0) { return; }
			new MemberCreditWindow(aOwner, aUser, aMemberId).ShowDialog();
		}

		// ---- balk: Print links, aantal rechts ----
		private UIElement BuildCommandBar()
		{
			DockPanel panel = new DockPanel();
			_count.VerticalAlignment = VerticalAlignment.Center;
			_count.FontSize = 12.5;
			_count.Margin = new Thickness(16, 0, 0, 0);
			_count.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
			// The count is docked and added before the button; DockPanel lets the last child fill
			// the remaining space, so the left-aligned Print button takes what is left on the
			// left.
			DockPanel.SetDock(_count, Dock.Right);
			panel.Children.Add(_count);

			Button print = new Button { HorizontalAlignment = HorizontalAlignment.Left };
			print.SetResourceReference(FrameworkElement.StyleProperty, "ConfigButton");
			StackPanel printContent = new StackPanel { Orientation = Orientation.Horizontal };
			printContent.Children.Add(new PackIconLucide { Kind = PackIconLucideKind.Printer });
			printContent.Children.Add(new TextBlock { Text = T.Or("btnPrint", "Afdrukken") });
			print.Content = printContent;
			AutomationProperties.SetAutomationId(print, "btnPrint");
			print.Click += (s, e) => Print();
			panel.Children.Add(print);
			return panel;          // alleen-lezen — geen bewerkknoppen
		}

		// ---- inhoud: resultaatlijst ----
		private UIElement Build()
		{
			DockPanel outer = new DockPanel();

			// kop: lidblok links (foto/naam/id), saldo rechts
			StackPanel right = new StackPanel { HorizontalAlignment = HorizontalAlignment.Right };
			TextBlock balanceLabel = new TextBlock { Text = T.Or("lblBalance", "Saldo"), FontSize = 12, HorizontalAlignment = HorizontalAlignment.Right };
			balanceLabel.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
			right.Children.Add(balanceLabel);
			// het bedrag onder het label
			_balance.FontSize = 20.0;
			_balance.FontWeight = FontWeights.Bold;
			_balance.HorizontalAlignment = HorizontalAlignment.Right;
			AutomationProperties.SetAutomationId(_balance, "txtBalance");
			right.Children.Add(_balance);
			// The balance stack is placed in the header's right slot, beside the member block.
			_header.RightContent = right;
			_header.Margin = new Thickness(0, 0, 0, 14);
			DockPanel.SetDock(_header, Dock.Top);
			outer.Children.Add(_header);

			// korte toelichting onder de lijst
			TextBlock note = new TextBlock
			{
				Text = T.Or("lblCreditReadOnlyHelp", "Alleen-lezen · krediet wordt opgeladen via de Clubsaldo-tab, de kassa of Punten."),
				TextWrapping = TextWrapping.Wrap, FontSize = 12.5, Margin = new Thickness(2, 10, 2, 0)
			};
			note.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
			// The note is docked to the bottom before the table is added, so the table, as the
			// last child, fills the space between header and note.
			DockPanel.SetDock(note, Dock.Bottom);
			outer.Children.Add(note);

			_grid.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardGrid");
			_grid.AutoGenerateColumns = false;
			_grid.IsReadOnly = true;                      // alleen-lezen
			_grid.CanUserAddRows = false; _grid.CanUserDeleteRows = false;
			_grid.CanUserReorderColumns = false; _grid.CanUserResizeRows = false;
			_grid.HeadersVisibility = DataGridHeadersVisibility.Column;
			_grid.BorderThickness = new Thickness(0);
			_grid.RowHeight = 38;                         // vaste rijhoogte
			_grid.SelectionMode = DataGridSelectionMode.Extended;
			AutomationProperties.SetAutomationId(_grid, "gridCredit");

			// De rijen zijn CreditLine-items; elke kolom is een template met een eigen sorteerveld.
			_grid.Columns.Add(Column(T.Or("lbldate", "Datum"), 140, "<TextBlock Text='{Binding DateText}' Style='{StaticResource CardCellText}' />", "CreatedOn", false));
			// The amount column passes no sort path, so Column disables sorting on it; the trigger
			// switches the text from green to red when IsNegative is true.
			_grid.Columns.Add(Column(T.Or("lblamount", "Bedrag"), 110,
				"<TextBlock x:Name='t' Text='{Binding AmountText}' Style='{StaticResource CardCellNumber}' FontWeight='SemiBold' Foreground='{DynamicResource ChipGreenText}' /><DataTemplate.Triggers><DataTrigger Binding='{Binding IsNegative}' Value='True'><Setter TargetName='t' Property='Foreground' Value='{DynamicResource ChipRedText}' /></DataTrigger></DataTemplate.Triggers>", null, true));
			_grid.Columns.Add(Column(T.Or("lblpayway", "Betaalwijze"), 140, "<TextBlock Text='{Binding PayMethod}' Style='{StaticResource CardCellText}' />", "PayMethod", false));
			DataGridTemplateColumn memoCol = Column(T.Or("lblnote", "Memo"), 0, "<TextBlock Text='{Binding Note}' ToolTip='{Binding Note}' Style='{StaticResource CardCellText}' />", "Note", false);
			// A star width lets the memo column absorb the spare width, with 160 as its floor when
			// the window shrinks.
			memoCol.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
			memoCol.MinWidth = 160;
			_grid.Columns.Add(memoCol);
			// The Tag carries NoEmployee, so the CardRefText style can react to rows without an
			// employee.
			_grid.Columns.Add(Column(T.Or("lblEmp", "Medewerker"), 170, "<TextBlock Text='{Binding CreatedBy}' Tag='{Binding NoEmployee}' Style='{StaticResource CardRefText}' />", "CreatedBy", false));

			Border table = new Border { Child = _grid, VerticalAlignment = VerticalAlignment.Top };
			table.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardGridCard");
			outer.Children.Add(table);
			return outer;
		}

		/// <summary>
		/// Builds a template column from a XAML fragment; a null header becomes an empty,
		/// upper-cased string, and a width of 0 or less keeps the default width.
		/// </summary>
		private static DataGridTemplateColumn Column(string aHeader, double aWidth, string aCell, string aSort, bool aRight = false)
		{
			DataGridTemplateColumn col = new DataGridTemplateColumn();
			col.Header = (aHeader ?? string.Empty).ToUpper();
			// The fragment is wrapped in a DataTemplate element that declares the WPF and x
			// namespaces, so cell markup can use x:Name and StaticResource without its own
			// declarations.
			col.CellTemplate = (DataTemplate)System.Windows.Markup.XamlReader.Parse("<DataTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>" + aCell + "</DataTemplate>");
			col.SortMemberPath = aSort;
			// A null sort path also disables user sorting for that column.
			col.CanUserSort = aSort != null;
			if (aWidth > 0) { col.Width = aWidth; }
			if (aRight)
			{
				// kop rechts uitgelijnd boven een bedragkolom
				col.HeaderStyle = Application.Current?.TryFindResource("CardHeaderRight") as Style;
			}
			return col;
		}

		// ---- data laden ----
		private void Fill()
		{
			// Clearing first means a failed reload never leaves rows from an earlier load behind.
			_rows.Clear();
			ImageSource photo = null;
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;
				_member = new Member(_user, _memberId, false, 0);
				System.Collections.Generic.Dictionary<int, string> payNames = SearchSources.Names(SearchSources.PayMethods(_user));
				MemberCredits credits = new MemberCredits(_user, _member);
				foreach (MemberCredit c in credits.Items)
				{
					string pay;
					_rows.Add(new MemberCreditRowVm
					{
						CreatedOn = c.CreatedOn, Amount = c.Amount,
						PayMethod = c.PayId > 0 && payNames.TryGetValue(c.PayId, out pay) ? pay : string.Empty,
						Note = c.Note ?? string.Empty, CreatedBy = c.CreatedBy ?? string.Empty
					});
				}
				// A bad image only costs the photo, not the whole load.
				try { if (_member.HasImage) { photo = CheckInIcons.FromBytes(_member.ImageRaw); } } catch { }
			}
			catch (Exception ex) { DebugLog.Warn("krediet: laden: " + ex, "Messages"); MessageDialog.Warn(this, ex.Message, null); }
			finally { Mouse.OverrideCursor = null; }
			// Runs after a failure as well, with whatever was loaded: if Member could not be
			// built, the name is empty and the balance 0, while rows added before the exception
			// still show.
			ShowData(_member?.FullName ?? string.Empty, _memberId, photo, _member?.Credit ?? 0m, _rows);
		}

		private void ShowData(string aName, int aMemberId, ImageSource aPhoto, decimal aCredit, List<MemberCreditRowVm> aRows)
		{
			// naam in de titelbalk en in de kop
			Title = MemberHeader.WindowTitle(T.Or("lblCredit", "Krediet"), aName);
			_header.FullName = aName;
			_header.MemberId = aMemberId;
			_header.Photo = aPhoto;
			_balance.Text = Currency(aCredit);
			_balance.SetResourceReference(TextBlock.ForegroundProperty, aCredit < 0 ? "ChipRedText" : "ChipGreenText");
			// Each raw row becomes a formatted line; for example, -12.5 gives "− " plus
			// Currency(12.5), shown red, and 0 counts as positive and gets "+ ".
			_grid.ItemsSource = aRows.Select(r => new CreditLine
			{
				CreatedOn = r.CreatedOn,
				DateText = r.CreatedOn.ToString("dd/MM/yyyy HH:mm"),
				AmountText = (r.Amount < 0 ? "− " : "+ ") + Currency(Math.Abs(r.Amount)),
				IsNegative = r.Amount < 0,
				PayMethod = r.PayMethod,
				Note = r.Note,
				CreatedBy = string.IsNullOrWhiteSpace(r.CreatedBy) ? "-" : r.CreatedBy,
				NoEmployee = string.IsNullOrWhiteSpace(r.CreatedBy)
			}).ToList();
			_count.Text = ClubUtilities.ResolvePlural(T.Get("msgRecordsFound", aRows.Count, "", ""), aRows.Count);
		}

		// bedrag via de afronding van de gebruiker; terugval op euro met twee decimalen
		private string Currency(decimal d)
		{
			// If the user's rounding throws, the amount falls back to a euro sign and two decimals
			// in the current culture's format, such as 12.5 giving 12.50 with that culture's
			// separator.
			try { return _user.RoundMoneyCurrency(d); } catch { return "€ " + d.ToString("N2"); }
		}

		private sealed class CreditLine
		{
			public DateTime CreatedOn { get; set; }
			public string DateText { get; set; }
			public string AmountText { get; set; }
			public bool IsNegative { get; set; }
			public string PayMethod { get; set; }
			public string Note { get; set; }
			public string CreatedBy { get; set; }
			public bool NoEmployee { get; set; }
		}

		// ---------------- afdrukken (Windows-afdrukvoorbeeld) ----------------

		private void Print()
		{
			// Printing needs a loaded member for the header and total.
			if (_member == null) { return; }
			if (PrinterSettings.InstalledPrinters.Count == 0) { MessageDialog.Warn(this, T.Or("msgNoPrinters", "Er is geen printer geïnstalleerd."), null); return; }
			try
			{
				// The printer works from its own copy of the rows, so a reload while the preview
				// is open cannot change the list it is paging through.
				MemberCreditPrint pd = new MemberCreditPrint(_user, _member, _rows.ToList());
				using (PrintDocument doc = new PrintDocument { DocumentName = Title })
				using (System.Windows.Forms.PrintPreviewDialog previewDialog = new System.Windows.Forms.PrintPreviewDialog { ShowIcon = false, Document = doc, Width = 1000, Height = 800 })
				{
					doc.PrintPage += new PrintPageEventHandler(pd.PrintPage);
					// The preview can render the document more than once (preview, then a real
					// print), so each run must start again at row 0 and page 1.
					doc.EndPrint += (s, e) => pd.Reset();
					previewDialog.ShowDialog();
				}
			}
			catch (Exception ex) { DebugLog.Warn("krediet: afdrukken: " + ex, "Messages"); MessageDialog.Warn(this, ex.Message, null); }
		}

		/// <summary>
		/// Paginates the rows across successive PrintPage calls; _row is the index of the next row
		/// to draw and persists between pages.
		/// </summary>
		private sealed class MemberCreditPrint
		{
			private static readonly Font F9 = new Font("Segoe UI", 9f, System.Drawing.FontStyle.Regular, GraphicsUnit.Point);
			private static readonly Font F9Bold = new Font("Segoe UI", 9f, System.Drawing.FontStyle.Bold, GraphicsUnit.Point);
			private readonly ConnectedUser _user;
			private readonly Member _member;
			private readonly List<MemberCreditRowVm> _rows;
			private int _row;
			private int _page = 1;

			public MemberCreditPrint(ConnectedUser aUser, Member aMember, List<MemberCreditRowVm> aRows)
			{
				_user = aUser;
				_member = aMember;
				_rows = aRows;
			}

			public void Reset() { _row = 0; _page = 1; }

			public void PrintPage(object sender, PrintPageEventArgs ev)
			{
				Graphics g = ev.Graphics;
				float x = ev.MarginBounds.Left;
				float oy = ev.MarginBounds.Top;
				// Every line is placed at oy + lno * lh, so lno counts line heights below the top
				// margin, starting at 1.
				float lh = F9.GetHeight(g);
				int lno = 1;
				float yp = oy + lno * lh;

				// _row is 0 only at the start of a run, so the title, total and rule appear on the
				// first page only, and the page counter restarts there.
				if (_row == 0)                        // kop alleen op de eerste pagina
				{
					g.DrawString(T.Or("lblcredit", "Krediet") + " " + _member.FullName, F9Bold, Brushes.Black, x, yp);
					lno++;
					string currency;
					try { currency = _user.GetParameterValue("currency", 0) ?? string.Empty; } catch { currency = string.Empty; }
					yp = oy + lno * lh;
					// The total uses the decimal's default text plus the currency parameter, not
					// RoundMoneyCurrency as the rows do.
					g.DrawString(T.Or("lbltotal", "Totaal") + ": " + _member.Credit + " " + currency, F9Bold, Brushes.Black, x, yp);
					lno++;
					yp = oy + lno * lh;
					g.DrawLine(Pens.Black, x, yp, ev.MarginBounds.Right, yp);
					lno++;
					_page = 1;
				}

				PaperSize size = ev.PageSettings.PaperSize;
				float pageHeight = ev.PageSettings.Bounds.Height;
				DateTime now;
				try { now = _user.Now; } catch { now = DateTime.Now; }
				// The footer sits 60 units above the bottom edge of the paper size: the employee
				// on the left, the page number starting at mid-width, and the time near the right.
				g.DrawString(_user.CurrentEmployee?.FullName ?? string.Empty, F9, Brushes.Black, x + 15, size.Height - 60);
				g.DrawString(now.ToString(), F9, Brushes.Black, size.Width - 150, size.Height - 60);
				g.DrawString(_page.ToString(), F9, Brushes.Black, size.Width / 2f, size.Height - 60);
				_page++;

				// Right-to-left direction makes the row number end at x + 10, and Far alignment
				// right-aligns each amount at x + 180.
				using (StringFormat sfRight = new StringFormat(StringFormatFlags.DirectionRightToLeft))
				using (StringFormat sfFar = new StringFormat { Alignment = StringAlignment.Far })
				{
					for (int row = _row; row < _rows.Count; row++)
					{
						MemberCreditRowVm r = _rows[row];
						// _row advances before the page-break test, so the row just drawn is not
						// repeated on the next page.
						_row++;
						yp = oy + lno * lh;
						g.DrawString((row + 1).ToString(), F9, Brushes.DarkGray, x + 10, yp, sfRight);
						g.DrawString(r.CreatedOn.ToString("dd-MM-yyyy HH:mm"), F9, Brushes.Black, x + 25, yp);
						string amount;
						try { amount = _user.RoundMoneyCurrency(r.Amount); } catch { amount = r.Amount.ToString("N2"); }
						g.DrawString(amount, F9, Brushes.Black, x + 180, yp, sfFar);
						g.DrawString(r.PayMethod ?? string.Empty, F9, Brushes.Black, x + 250, yp);
						g.DrawString(r.Note ?? string.Empty, F9, Brushes.Black, x + 400, yp);
						lno++;
						// A page breaks after a row lands more than 100 units above the page
						// bottom and rows remain; with a Bounds height of 1100, that happens at
						// the first yp above 1000.
						if (yp > pageHeight - 100f && _row < _rows.Count)
						{
							ev.HasMorePages = true;
							return;
						}
					}
				}

				ev.HasMorePages = false;
				// Resetting after the last row lets a later render start again with the header.
				_row = 0;
			}
		}
	}

	/// <summary>
	/// Plain holder for one sent message: id, optional send time, address, subject and text.
	/// </summary>
	public sealed class MemberSentItemRow
	{
		public int Id { get; set; }
		public DateTime? SentOn { get; set; }
		public string Address { get; set; }
		public string Subject { get; set; }
		public string Message { get; set; }
	}
}
