/*
 * A point-of-sale button that draws one item's state on top of the normal button. It shows a
 * crossed-out face when the item is inactive, a corner icon, the price, a stock count, a running
 * timer or the next planned start, and a shaded caption. The constructor resolves the item,
 * decides whether it is an activity (auto-plan mode), and then calls SetLayout. SetLayout wires
 * the extra painting and starts Timer1. Each tick reloads planner data where needed and forces a
 * repaint, so OnPaint always reflects the current time.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using ClubBarTender.My;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
	[DesignerGenerated]
	public class PosItemButton : Button
	{
		/// <summary>
		/// Owns Timer1, so disposing the button also disposes the timer.
		/// </summary>
		private IContainer components;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[AccessedThroughProperty("Timer1")]
		private Timer _Timer1;

		public Drabezo.TorveNo.BusinessLayer.PosItem PosItem;

		private readonly bool mShowText;
		private bool mShow;
		internal bool mAutoPlanMode;
		private CalendarItem mCalendarItem;

		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			components = new Container();
			Timer1 = new Timer(components);
			SuspendLayout();
			Timer1.Interval = 1000;
			ResumeLayout(false);
		}

		/// <summary>
		/// Replacing the timer moves the Tick subscription from the old instance to the new one, so
		/// only the current timer drives Timer1_Tick.
		/// </summary>
		internal virtual Timer Timer1
		{
			get
			{
				return _Timer1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_Timer1 != null)
				{
					_Timer1.Tick -= Timer1_Tick;
				}
				_Timer1 = value;
				if (_Timer1 != null)
				{
					_Timer1.Tick += Timer1_Tick;
				}
			}
		}

		/// <summary>
		/// Everything below dereferences PosItem, so a button built from an id that was not found
		/// paints only the plain button.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
			if (PosItem == null)
			{
				return;
			}
			pe.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			pe.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

			// An inactive item gets a grey X from corner to corner and nothing else, so no price,
			// timer or caption is drawn over it.
			if (!PosItem.Active)
			{
				pe.Graphics.DrawLine(Pens.DarkGray, 0, 0, Width, Height);
				pe.Graphics.DrawLine(Pens.DarkGray, 0, Height, Width, 0);
				return;
			}

			// Only one corner badge is drawn: the sub-items badge wins over the info badge, and
			// the info badge wins over the coupon badge.
			if (PosItem.SubItems.SubItems.Count > 0)
			{
				pe.Graphics.DrawIcon(My.Resources.Resources.Star, Width - My.Resources.Resources.Star.Width - 2, Height - My.Resources.Resources.Star.Height - 2);
			}
			else if (PosItem.Infos.Infos.Count > 0)
			{
				pe.Graphics.DrawIcon(My.Resources.Resources.Burn, Width - My.Resources.Resources.Burn.Width - 2, Height - My.Resources.Resources.Burn.Height - 2);
			}
			else if (PosItem.IsCoupon)
			{
				pe.Graphics.DrawImage(My.Resources.Resources.gift_box, Width - My.Resources.Resources.Burn.Width - 2, Height - My.Resources.Resources.Burn.Height - 2);
			}

			if (PosItem.ShowPrice)
			{
				StringFormat priceFormat = new StringFormat { Alignment = StringAlignment.Far };
				if (PosItem.HasAltCost)
				{
					// The price is right-aligned 5 px from the right edge and rounded to the
					// user's decimals, so 2.345 with 2 decimals shows as 2.35 or 2.34 depending on
					// the rounding mode. AltCost replaces TotalCost when it is present.
					pe.Graphics.DrawString(Math.Round(PosItem.AltCost, MyProject.Application.ConnectedUser.NumberOfDecimals).ToString(), MyProject.Application.FontTahoma10Bold, Brushes.Red, Width - 5, 5f, priceFormat);
				}
				else
				{
					pe.Graphics.DrawString(Math.Round(PosItem.TotalCost, MyProject.Application.ConnectedUser.NumberOfDecimals).ToString(), MyProject.Application.FontTahoma10Bold, Brushes.Red, Width - 5, 5f, priceFormat);
				}
			}

			if (PosItem.Timer)
			{
				if (PosItem.TimerRunning())
				{
					TimeSpan elapsed = DateTime.Now.Subtract(PosItem.TimerStarted);
					// TimeSpan.Minutes is only the 0–59 component, so hours are not shown. For
					// example, 3 min 7 s becomes "3:07" after padding the seconds.
					string elapsedText = elapsed.Minutes.ToString() + ":";
					if (elapsed.Seconds < 10)
					{
						elapsedText = elapsedText + "0" + elapsed.Seconds.ToString();
					}
					else
					{
						elapsedText += elapsed.Seconds.ToString();
					}
					pe.Graphics.DrawString(elapsedText, MyProject.Application.FontTahoma12Regular, Brushes.Red, 35f, 12f);
					// mShow flips on every paint, so the clock icon appears on every other
					// repaint. With the 1-second timer this makes it blink.
					if (mShow)
					{
						pe.Graphics.DrawIcon(My.Resources.Resources.Date_And_Time, 2, 2);
						mShow = false;
					}
					else
					{
						mShow = true;
					}
				}
				else
				{
					pe.Graphics.DrawIcon(My.Resources.Resources.Date_And_Time, 2, 2);
				}
			}
			else if (mAutoPlanMode)
			{
				pe.Graphics.DrawIcon(My.Resources.Resources.Date_And_Time, 2, 2);
				if (mCalendarItem != null)
				{
					string startText = mCalendarItem.StartTime.ToString("HH:mm");
					pe.Graphics.DrawString(startText, MyProject.Application.FontTahoma12Regular, Brushes.Red, 35f, 12f);
				}
			}

			// A half-transparent black strip 22 px tall always sits at the bottom. If the caption
			// is wider than the button, a taller strip (30, 36 or 40 px) is painted over it and
			// the text wraps inside the offset rectangle.
			if (mShowText)
			{
				StringFormat singleLineFormat = new StringFormat { Alignment = StringAlignment.Center };
				SolidBrush shadeBrush = new SolidBrush(Color.FromArgb(128, 0, 0, 0));
				Rectangle shadeRect = new Rectangle(0, Height - 22, Width, 22);
				pe.Graphics.FillRectangle(shadeBrush, shadeRect);
				StringFormat multiLineFormat = new StringFormat { Alignment = StringAlignment.Center };
				Rectangle textRect = pe.ClipRectangle;

				// The font size steps with the button width: under 150 px uses 8 pt, under 250 px
				// uses 10 pt, and wider buttons use 12 pt. A 120-px button therefore measures and
				// draws with Tahoma 8 bold.
				if (Width < 150)
				{
					if (pe.Graphics.MeasureString(PosItem.Description, MyProject.Application.FontTahoma8Bold).Width > Width)
					{
						shadeRect = new Rectangle(0, Height - 30, Width, 30);
						pe.Graphics.FillRectangle(shadeBrush, shadeRect);
						textRect.Offset(0, Height - 30);
						pe.Graphics.DrawString(PosItem.Description, MyProject.Application.FontTahoma8Bold, Brushes.White, textRect, multiLineFormat);
					}
					else
					{
						pe.Graphics.DrawString(PosItem.Description, MyProject.Application.FontTahoma8Bold, Brushes.White, (float)(Width / 2d), Height - 22, singleLineFormat);
					}
				}
				else if (Width < 250)
				{
					if (pe.Graphics.MeasureString(PosItem.Description, MyProject.Application.FontTahoma10Bold).Width > Width)
					{
						shadeRect = new Rectangle(0, Height - 36, Width, 36);
						pe.Graphics.FillRectangle(shadeBrush, shadeRect);
						textRect.Offset(0, Height - 36);
						pe.Graphics.DrawString(PosItem.Description, MyProject.Application.FontTahoma10Bold, Brushes.White, textRect, multiLineFormat);
					}
					else
					{
						pe.Graphics.DrawString(PosItem.Description, MyProject.Application.FontTahoma10Bold, Brushes.White, (float)(Width / 2d), Height - 22, singleLineFormat);
					}
				}
				else
				{
					if (pe.Graphics.MeasureString(PosItem.Description, MyProject.Application.FontTahoma12Bold).Width > Width)
					{
						shadeRect = new Rectangle(0, Height - 40, Width, 40);
						pe.Graphics.FillRectangle(shadeBrush, shadeRect);
						textRect.Offset(0, Height - 40);
						pe.Graphics.DrawString(PosItem.Description, MyProject.Application.FontTahoma12Bold, Brushes.White, textRect, multiLineFormat);
					}
					else
					{
						pe.Graphics.DrawString(PosItem.Description, MyProject.Application.FontTahoma12Bold, Brushes.White, (float)(Width / 2d), Height - 22, singleLineFormat);
					}
				}
				shadeBrush.Dispose();
			}
		}

		/// <summary>
		/// mAutoPlanMode is set before SetLayout runs here, so its 15-minute timer branch is
		/// taken for activity items.
		/// </summary>
		public PosItemButton(Drabezo.TorveNo.BusinessLayer.PosItem aPosItem, bool aShowText)
		{
			// These defaults are set before InitializeComponent, and mShowText is then overwritten
			// with the argument.
			mShowText = true;
			mShow = true;
			mAutoPlanMode = false;
			InitializeComponent();
			mShowText = aShowText;
			PosItem = aPosItem;
			// An item counts as an activity when its Description matches an activity id. In that
			// case the calendar entry is loaded before SetLayout picks the timer interval.
			if (MyProject.Application.ConnectedUser.Activities.FindById(PosItem.Description) != null)
			{
				mAutoPlanMode = true;
				RefreshAutoPlanItem();
			}
			SetLayout();
		}

		public PosItemButton(int aPosItemId, bool aShowText)
		{
			mShowText = true;
			mShow = true;
			mAutoPlanMode = false;
			InitializeComponent();
			mShowText = aShowText;
			// If the id is not found, PosItem stays null and SetLayout is skipped. The button then
			// has no timer, no stock painting and no background image.
			PosItem = MyProject.Application.ConnectedUser.PosItems.FindById(aPosItemId);
			if (PosItem != null)
			{
				if (MyProject.Application.ConnectedUser.Activities.FindById(PosItem.Description) != null)
				{
					mAutoPlanMode = true;
					RefreshAutoPlanItem();
				}
				SetLayout();
			}
		}

		private void SetLayout()
		{
			try
			{
				FlatStyle = FlatStyle.Flat;
				TextAlign = ContentAlignment.BottomCenter;
				// Size modes that are not listed here keep the button's default background layout.
				switch (PosItem.PictureSizeMode)
				{
					case Drabezo.TorveNo.BusinessLayer.PosItem.SizeMode.Center:
						BackgroundImageLayout = ImageLayout.Center;
						break;
					case Drabezo.TorveNo.BusinessLayer.PosItem.SizeMode.Stretch:
						BackgroundImageLayout = ImageLayout.Stretch;
						break;
					case Drabezo.TorveNo.BusinessLayer.PosItem.SizeMode.Zoom:
						BackgroundImageLayout = ImageLayout.Zoom;
						break;
				}
				Enabled = PosItem.Active;
				if (PosItem.StockMode == Drabezo.TorveNo.BusinessLayer.PosItem.StockModeType.StockEnabled)
				{
					// The stock overlay is a separate Paint handler, so it is attached only for
					// stock-tracked items.
					Paint += button_Paint;
				}
				if (PosItem.Timer)
				{
					Timer1.Start();
				}
				else if (mAutoPlanMode)
				{
					// 900000 ms is 15 minutes, so an activity's next calendar entry is re-queried
					// every quarter hour. Timer items keep the 1000 ms interval for the running
					// clock.
					Timer1.Interval = 900000;
					Timer1.Start();
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				// Failures are logged with the item description first, so the faulty item can be
				// identified. Construction of the button still succeeds.
				MyProject.Application.AddDebugLog(PosItem.Description, Color.Empty);
				MyProject.Application.AddDebugLog(ex);
				ProjectData.ClearProjectError();
			}
		}

		public void RefreshStockFromDatabase()
		{
			// Reloads stock for the current club and the stopped state, then repaints
			// synchronously so the new figures show at once.
			PosItem.RefreshStock(MyProject.Application.Club.Id);
			PosItem.RefreshStopped();
			Refresh();
		}

		public override Image BackgroundImage
		{
			get
			{
				// The image always comes from the item, and the empty setter ignores any
				// assignment from the designer or from callers.
				return PosItem == null ? null : ((BaseImageEntity)PosItem).Image;
			}
			set
			{
			}
		}

		private void Timer1_Tick(object sender, EventArgs e)
		{
			if (mAutoPlanMode)
			{
				RefreshAutoPlanItem();
			}
			// Refresh repaints immediately, which advances the elapsed-time text and the blink
			// state each tick.
			Refresh();
		}

		private void RefreshAutoPlanItem()
		{
			DLPlanner.STCALENDARDataTable calendarTable = new DLPlanner.STCALENDARDataTable();
			// The query bounds run from 15 minutes ago up to midnight tonight, filtered by the
			// activity id. At 14:10 the window starts at 13:55.
			MyProject.Application.ConnectedUser.TableAdapters.CalendarTableAdapter.FillBySetIdStartDate(calendarTable, DateTime.Now.AddMinutes(-15d), DateTime.Today.AddDays(1d), PosItem.Description);
			mCalendarItem = null;
			// Only the first returned row is kept; with no rows mCalendarItem stays null, and
			// OnPaint then shows the icon without a time.
			foreach (DLPlanner.STCALENDARRow row in calendarTable)
			{
				mCalendarItem = new CalendarItem(MyProject.Application.ConnectedUser, row);
				break;
			}
		}

		private void button_Paint(object sender, PaintEventArgs e)
		{
			PosItemButton button = (PosItemButton)sender;
			Brush stockBrush = Brushes.Green;
			// Red marks stock below a positive minimum; a minimum of 0 keeps the count green. For
			// example, a minimum of 5 with a stock of 3 is drawn red.
			if (button.PosItem.MinimumStock > 0 && button.PosItem.Stock < button.PosItem.MinimumStock)
			{
				stockBrush = Brushes.Red;
			}
			e.Graphics.DrawString(button.PosItem.Stock.ToString(), MyProject.Application.FontTahoma10Bold, stockBrush, 5f, 5f);
		}
	}
}
