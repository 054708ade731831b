using System.Drawing;
using System.Windows.Forms;

namespace ClubBarTender
{
	/// <summary>
	/// The look of the till's top and bottom tool strips: a dark background with a vertical
	/// gradient and a light-blue highlight for the button under the finger or checked.
	/// </summary>
	public class MyFancyToolStripRenderer : ToolStripProfessionalRenderer
	{
		protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
		{
			if (e.AffectedBounds.Width <= 0 || e.AffectedBounds.Height <= 0)
				return;
			using (var lBrush = new System.Drawing.Drawing2D.LinearGradientBrush(e.AffectedBounds, Color.FromArgb(90, 90, 90), Color.FromArgb(40, 40, 40), System.Drawing.Drawing2D.LinearGradientMode.Vertical))
				e.Graphics.FillRectangle(lBrush, e.AffectedBounds);
		}

		protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
		{
			var lButton = e.Item as ToolStripButton;
			if (e.Item.Selected || e.Item.Pressed || (lButton != null && lButton.Checked))
			{
				var lBounds = new Rectangle(Point.Empty, e.Item.Size);
				using (var lBrush = new SolidBrush(e.Item.Pressed ? Color.SteelBlue : Color.LightSkyBlue))
					e.Graphics.FillRectangle(lBrush, lBounds);
				return;
			}
			if (e.Item.BackColor != Color.Transparent && e.Item.BackColor != e.ToolStrip.BackColor)
			{
				using (var lBrush = new SolidBrush(e.Item.BackColor))
					e.Graphics.FillRectangle(lBrush, new Rectangle(Point.Empty, e.Item.Size));
			}
		}

		protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
		{
			OnRenderButtonBackground(e);
		}

		protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
		{
			if (e.ToolStrip is ToolStripDropDown)
			{
				base.OnRenderItemText(e);
				return;
			}
			e.TextColor = e.Item.Enabled ? Color.White : Color.Gray;
			base.OnRenderItemText(e);
		}

		protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
		{
		}
	}
}
