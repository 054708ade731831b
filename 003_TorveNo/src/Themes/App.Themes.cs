using System;
using System.Windows;

namespace TorveNo
{
    public partial class App
    {
        /// <summary>The translation ids the screens' XAML shows as DynamicResource; ApplyTexts puts their text in the resources.</summary>
        private static readonly string[] XamlTextIds =
        {
            "NODESEARCHCAL", "NODESEARCHRESERVATION", "NodeSearchCheckIn", "btnAdd", "btnCancel", "btnCheckIn",
            "btnCustomize", "btnMail", "btnNewMember", "btnOpen", "btnPrint", "btnRemove", "btnRetry", "btnSave",
            "btnSearch", "btnWelcomeOk", "hdrmemberid", "hdrname", "hdrsequenceno", "hdrstartime", "htxtWelcome",
            "htxtWhatsGoingOn", "lblCashRegister", "lblCheckIn", "lblCreateInvoice", "lblCredit", "lblInvoicerelation", "lblNothingToShow", "lblOptions", "lblOurServices", "lblPayMethod", "lblPrint",
            "lblRestoreDefaults", "lblRevenueGroup", "lblSaleId", "lblSearchSaleSteps", "lblTodayForYou", "lblWelcome",
            "lblamountcharged", "lblarticles", "lblbookedon", "lblbulkupdate", "lblcalendars", "lblcancelled",
            "lblcancelledon", "lblclub", "lblcost", "lblcreatedon", "lblcustomer", "lbldate", "lblday",
            "lbldescription", "lblemail", "lblemployee", "lblend", "lblfinishedby", "lblfinisheddate", "lblinvoice",
            "lblmemberid", "lblmessage", "lblnote", "lblorder", "lblorderid", "lblorigin", "lblperiod",
            "lblplanneddate", "lblplannedfor", "lblpresent", "lblprice", "lblquantity", "lblreference",
            "lblremainder", "lblreservations", "lblresult", "lblrevenue", "lblroom", "lblshortcode", "lblsportlocation", "lblstatus", "lblstep",
            "lblsubscription", "lbltime", "lbltotal", "lbltype", "lblunachiever", "lblvisitdate", "msgLoadFailed"
        };

        private ResourceDictionary _themeBrushes;

        /// <summary>
        /// Puts the brushes of the current theme (Themes/Light.xaml, Dark.xaml or Blue.xaml) in the application resources, in
        /// place of the other theme's; the styles of Themes/Styles.xaml use them as DynamicResource and follow.
        /// </summary>
        private void ApplyTheme()
        {
            var lBrushes = new ResourceDictionary
            {
                Source = new Uri("/TorveNo;component/src/Themes/" + _theme + ".xaml", UriKind.Relative)
            };
            var lMerged = Resources.MergedDictionaries;
            int lAt = _themeBrushes == null ? -1 : lMerged.IndexOf(_themeBrushes);
            if (lAt < 0)
            {
                // App.xaml merges the dark brushes first; that entry is the one to replace.
                for (int i = 0; i < lMerged.Count && lAt < 0; i++)
                    if (lMerged[i].Source != null && lMerged[i].Source.OriginalString.IndexOf("Themes/Dark.xaml", StringComparison.OrdinalIgnoreCase) >= 0)
                        lAt = i;
            }
            if (lAt >= 0) lMerged[lAt] = lBrushes; else lMerged.Add(lBrushes);
            _themeBrushes = lBrushes;
        }

        /// <summary>Puts the text of each translation id the XAML shows in the application resources, in the UI language.</summary>
        private void ApplyTexts()
        {
            foreach (string lId in XamlTextIds)
                Resources[lId] = T.Get(lId);
        }
    }
}
