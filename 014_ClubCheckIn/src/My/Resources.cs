namespace ClubCheckIn.My.Resources
{
    /// <summary>The images of My/Resources.resx.</summary>
    internal static class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("ClubCheckIn.My.Resources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap Cancel_Button_BackgroundImage
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Cancel_Button_BackgroundImage"); }
        }

        internal static global::System.Drawing.Bitmap arrow_down_blue
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("arrow_down_blue"); }
        }

        internal static global::System.Drawing.Bitmap arrow_left_green
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("arrow_left_green"); }
        }

        internal static global::System.Drawing.Bitmap check2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("check2"); }
        }

        internal static global::System.Drawing.Bitmap Info1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Info1"); }
        }

        internal static global::System.Drawing.Icon NotAvailable
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("NotAvailable"); }
        }

        internal static global::System.Drawing.Icon clock
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("clock"); }
        }
    }
}
