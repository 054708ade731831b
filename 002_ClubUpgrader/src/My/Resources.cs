namespace ClubUpgrader.My.Resources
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
                    resourceMan = new global::System.Resources.ResourceManager("ClubUpgrader.My.Resources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Icon Up_arrow_orange
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("Up_arrow_orange"); }
        }

        internal static global::System.Drawing.Icon iconupgrader
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("iconupgrader"); }
        }

        internal static global::System.Drawing.Bitmap ajax_loader__1_
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("ajax_loader__1_"); }
        }

        internal static global::System.Drawing.Bitmap cp_app_2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("cp_app_2"); }
        }
    }
}
