using System.Windows.Forms;

namespace ClubBarTender
{
	/// <summary>A large flat touch button of the till (discounts, amounts); it takes no focus, so typing stays in the form's box.</summary>
	public class PosPayButton : Button
	{
		public PosPayButton()
		{
			SetStyle(ControlStyles.Selectable, false);
			FlatStyle = FlatStyle.Flat;
			FlatAppearance.BorderSize = 0;
		}
	}
}
