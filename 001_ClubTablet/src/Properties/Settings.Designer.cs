// The tablet's settings: connection, colours, pricing and session options read through Settings.Default.
// Defaults point at this machine's database; a site changes them in ClubTablet.exe.config (App.config).
namespace ClubTablet.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=127.0.0.1,14330;Initial Catalog=TorveNo;User ID=sa;Password=x;Encrypt=False")]
        public string ConnectionString
        {
            get { return ((string)(this["ConnectionString"])); }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Club Tablet")]
        public string CreatedBy
        {
            get { return ((string)(this["CreatedBy"])); }
            set { this["CreatedBy"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AddInstap
        {
            get { return ((bool)(this["AddInstap"])); }
            set { this["AddInstap"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Add_Member_Note
        {
            get { return ((bool)(this["Add_Member_Note"])); }
            set { this["Add_Member_Note"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public decimal Abo_Notice_Period
        {
            get { return ((decimal)(this["Abo_Notice_Period"])); }
            set { this["Abo_Notice_Period"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public string PayNowOptionID
        {
            get { return ((string)(this["PayNowOptionID"])); }
            set { this["PayNowOptionID"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public decimal Extra_Discount
        {
            get { return ((decimal)(this["Extra_Discount"])); }
            set { this["Extra_Discount"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public decimal Extra_Instap_Discount
        {
            get { return ((decimal)(this["Extra_Instap_Discount"])); }
            set { this["Extra_Instap_Discount"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CurrentPromo_Name
        {
            get { return ((string)(this["CurrentPromo_Name"])); }
            set { this["CurrentPromo_Name"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowEmployeeCMB
        {
            get { return ((bool)(this["ShowEmployeeCMB"])); }
            set { this["ShowEmployeeCMB"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Black")]
        public global::System.Drawing.Color ForeGroundColor
        {
            get { return ((global::System.Drawing.Color)(this["ForeGroundColor"])); }
            set { this["ForeGroundColor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DimGray")]
        public global::System.Drawing.Color ForeGround2Color
        {
            get { return ((global::System.Drawing.Color)(this["ForeGround2Color"])); }
            set { this["ForeGround2Color"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DarkOrange")]
        public global::System.Drawing.Color HighLightColor
        {
            get { return ((global::System.Drawing.Color)(this["HighLightColor"])); }
            set { this["HighLightColor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("White")]
        public global::System.Drawing.Color BackGroundColor
        {
            get { return ((global::System.Drawing.Color)(this["BackGroundColor"])); }
            set { this["BackGroundColor"] = value; }
        }
    }
}
