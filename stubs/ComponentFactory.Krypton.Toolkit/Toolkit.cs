// Stand-in for ComponentFactory.Krypton.Toolkit: the themed form and button are the framework's own Form and Button.
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    /// <summary>A form with Krypton's chrome; here a plain Form.</summary>
    public class KryptonForm : Form
    {
    }

    /// <summary>A Krypton-drawn button; here a plain Button.</summary>
    public class KryptonButton : Button
    {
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
