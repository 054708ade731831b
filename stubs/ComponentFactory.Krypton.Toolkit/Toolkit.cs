// Stand-in for ComponentFactory.Krypton.Toolkit: the themed form and button are the framework's own Form and Button.
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    /// <summary>A form with Krypton's chrome; here a plain Form.</summary>
    public class KryptonForm : Form
    {
    }

    /// <summary>A Krypton-drawn button; here a plain Button that draws its extra text in its lower half.</summary>
    public class KryptonButton : Button
    {
        public KryptonButton()
        {
            Values = new ButtonValues(this);
        }

        /// <summary>The button's text, extra text and image.</summary>
        public ButtonValues Values { get; }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if (Values.ExtraText.Length > 0)
                TextRenderer.DrawText(pevent.Graphics, Values.ExtraText, Font, new Rectangle(0, Height / 2, Width, Height / 2), ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }

    public class ButtonValues
    {
        private readonly KryptonButton mButton;
        private string mExtraText = string.Empty;

        internal ButtonValues(KryptonButton aButton)
        {
            mButton = aButton;
        }

        public string Text
        {
            get => mButton.Text;
            set => mButton.Text = value;
        }

        public string ExtraText
        {
            get => mExtraText;
            set
            {
                mExtraText = value ?? string.Empty;
                mButton.Invalidate();
            }
        }

        public Image Image
        {
            get => mButton.Image;
            set => mButton.Image = value;
        }
    }

    public enum VisualOrientation
    {
        Left
    }

    public enum ButtonStyle
    {
        Standalone,
        ButtonSpec
    }

    public enum PaletteBackStyle
    {
        TabHighProfile
    }
}
