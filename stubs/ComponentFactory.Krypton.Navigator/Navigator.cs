// Stand-in for ComponentFactory.Krypton.Navigator: the navigator is the framework's TabControl, its pages TabPages; the look settings are kept and not drawn.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace ComponentFactory.Krypton.Navigator
{
    public class KryptonNavigator : TabControl, ISupportInitialize
    {
        public NavigatorBar Bar { get; } = new NavigatorBar();
        public NavigatorButton Button { get; } = new NavigatorButton();
        public NavigatorHeader Header { get; } = new NavigatorHeader();
        public NavigatorOutlook Outlook { get; } = new NavigatorOutlook();
        public NavigatorPopupPages PopupPages { get; } = new NavigatorPopupPages();
        public NavigatorMode NavigatorMode { get; set; }
        public PaletteBackStyle PageBackStyle { get; set; }
        public AutoSizeMode AutoSizeMode { get; set; }

        /// <summary>The pages, shown as tabs.</summary>
        public TabPageCollection Pages => TabPages;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class KryptonPage : TabPage, ISupportInitialize
    {
        public Size AutoHiddenSlideSize { get; set; }
        public int Flags { get; set; }
        public Image ImageSmall { get; set; }
        public bool LastVisibleSet { get; set; }
        public string ToolTipTitle { get; set; }
        public string UniqueName { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class NavigatorBar
    {
        public int BarMinimumHeight { get; set; }
        public VisualOrientation BarOrientation { get; set; }
        public ButtonStyle CheckButtonStyle { get; set; }
        public Size ItemMinimumSize { get; set; }
    }

    public class NavigatorButton
    {
        public ButtonDisplayLogic ButtonDisplayLogic { get; set; }
        public ButtonDisplay CloseButtonDisplay { get; set; }
    }

    public class NavigatorHeader
    {
        public VisualOrientation HeaderPositionBar { get; set; }
        public HeaderValues HeaderValuesPrimary { get; } = new HeaderValues();
    }

    public class HeaderValues
    {
        public string Heading { get; set; }
        public string Description { get; set; }
        public MapKryptonPageText MapHeading { get; set; }
        public MapKryptonPageText MapDescription { get; set; }
    }

    public class NavigatorOutlook
    {
        public ButtonStyle CheckButtonStyle { get; set; }
        public Orientation Orientation { get; set; }
    }

    public class NavigatorPopupPages
    {
        public PopupPageAllow AllowPopupPages { get; set; }
        public PopupPageElement Element { get; set; }
        public PopupPagePosition Position { get; set; }
    }

    public enum NavigatorMode
    {
        BarRibbonTabGroup
    }

    public enum ButtonDisplayLogic
    {
        None
    }

    public enum ButtonDisplay
    {
        Hide
    }

    public enum MapKryptonPageText
    {
        Text
    }

    public enum PopupPageAllow
    {
        OnlyCompatibleModes
    }

    public enum PopupPageElement
    {
        Navigator
    }

    public enum PopupPagePosition
    {
        FarMiddle
    }
}
