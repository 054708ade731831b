namespace ClubBarTender.My.Resources
{
    /// <summary>The images and icons of My/Resources.resx (blank placeholders).</summary>
    internal static class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("ClubBarTender.My.Resources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap Arrowhead_Down
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Arrowhead_Down"); }
        }

        internal static global::System.Drawing.Bitmap Arrowhead_Up
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Arrowhead_Up"); }
        }

        internal static global::System.Drawing.Icon Burn
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("Burn"); }
        }

        internal static global::System.Drawing.Bitmap Cashier
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Cashier"); }
        }

        internal static global::System.Drawing.Bitmap Check
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Check"); }
        }

        internal static global::System.Drawing.Bitmap Clean
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Clean"); }
        }

        internal static global::System.Drawing.Bitmap Credit_Card
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Credit_Card"); }
        }

        internal static global::System.Drawing.Icon Date_And_Time
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("Date_And_Time"); }
        }

        internal static global::System.Drawing.Bitmap Delete
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Delete"); }
        }

        internal static global::System.Drawing.Bitmap Discount
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Discount"); }
        }

        internal static global::System.Drawing.Bitmap Error64
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Error64"); }
        }

        internal static global::System.Drawing.Bitmap Euro
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Euro"); }
        }

        internal static global::System.Drawing.Bitmap FindUser
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("FindUser"); }
        }

        internal static global::System.Drawing.Bitmap Flower
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Flower"); }
        }

        internal static global::System.Drawing.Bitmap Inventory
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Inventory"); }
        }

        internal static global::System.Drawing.Bitmap Message_Information
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Message_Information"); }
        }

        internal static global::System.Drawing.Bitmap Plant
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Plant"); }
        }

        internal static global::System.Drawing.Bitmap Printer
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Printer"); }
        }

        internal static global::System.Drawing.Bitmap Printer_red
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Printer_red"); }
        }

        internal static global::System.Drawing.Bitmap Shopping_Cart_01
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Shopping_Cart_01"); }
        }

        internal static global::System.Drawing.Icon Star
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("Star"); }
        }

        internal static global::System.Drawing.Bitmap TextEdit
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("TextEdit"); }
        }

        internal static global::System.Drawing.Bitmap bankterminal
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("bankterminal"); }
        }

        internal static global::System.Drawing.Icon cancelled
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("cancelled"); }
        }

        internal static global::System.Drawing.Bitmap gift_box
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("gift_box"); }
        }

        internal static global::System.Drawing.Bitmap greenball1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("greenball1"); }
        }

        internal static global::System.Drawing.Bitmap manblack
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("manblack"); }
        }

        internal static global::System.Drawing.Bitmap mollieterminal
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("mollieterminal"); }
        }

        internal static global::System.Drawing.Bitmap puzzle
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("puzzle"); }
        }

        internal static global::System.Drawing.Bitmap table2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("table2"); }
        }

        internal static global::System.Drawing.Bitmap table2R
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("table2R"); }
        }

        internal static global::System.Drawing.Bitmap table2RV
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("table2RV"); }
        }

        internal static global::System.Drawing.Bitmap table2V
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("table2V"); }
        }

        internal static global::System.Drawing.Bitmap table2x2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("table2x2"); }
        }

        internal static global::System.Drawing.Bitmap table2x2V
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("table2x2V"); }
        }

        internal static global::System.Drawing.Bitmap table4
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("table4"); }
        }

        internal static global::System.Drawing.Bitmap table4R
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("table4R"); }
        }

        internal static global::System.Drawing.Bitmap table6
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("table6"); }
        }

        internal static global::System.Drawing.Bitmap table6V
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("table6V"); }
        }

        internal static global::System.Drawing.Bitmap user_female_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("user_female_16"); }
        }

        internal static global::System.Drawing.Bitmap womanblack
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("womanblack"); }
        }
    }
}
