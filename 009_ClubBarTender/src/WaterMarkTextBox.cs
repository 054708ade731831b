using System;
using System.Drawing;
using System.Windows.Forms;

namespace ClubBarTender
{
	/// <summary>A text box that shows a grey hint (WaterMarkText) while it is empty and not focused.</summary>
	public class WaterMarkTextBox : TextBox
	{
		private string mWaterMarkText = string.Empty;
		private Color mWaterMarkColor = Color.Gray;

		public string WaterMarkText
		{
			get { return mWaterMarkText; }
			set { mWaterMarkText = value ?? string.Empty; Invalidate(); }
		}

		public Color WaterMarkColor
		{
			get { return mWaterMarkColor; }
			set { mWaterMarkColor = value; Invalidate(); }
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			// WM_PAINT: the hint is drawn over the empty box after the box painted itself.
			if (m.Msg == 0x000F && Text.Length == 0 && !Focused && mWaterMarkText.Length > 0)
			{
				using (var lGraphics = CreateGraphics())
					TextRenderer.DrawText(lGraphics, mWaterMarkText, Font, ClientRectangle, mWaterMarkColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
			}
		}
	}
}
