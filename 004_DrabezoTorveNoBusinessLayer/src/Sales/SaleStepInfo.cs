using Drabezo.TorveNo.DataLayer.DLCfgTableAdapters;
using Drabezo.TorveNo.DataLayer.DLMembersTableAdapters;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;
using Drabezo.TorveNo.DataLayer.DLOrganizationTableAdapters;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Drabezo.TorveNo.DataLayer;
using DLCfg = Drabezo.TorveNo.DataLayer.DLCfg;
using DLMembers = Drabezo.TorveNo.DataLayer.DLMembers;
using DLOrganization = Drabezo.TorveNo.DataLayer.DLOrganization;
using DLSales = Drabezo.TorveNo.DataLayer.DLSales;


namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    /// <summary>
    /// Config item (choice such as MailTemplate, MailNotification, WasNr, Examination, etc)
    /// </summary>
    public class SaleStepInfo : BusinessObject

    {

        /// <summary>
        /// Holds one config item of a sale, such as a mail template or was-nr choice, with its
        /// stored text value.
        /// </summary>
        private readonly DLSales.STSALESTEPINFORow mRow;

        public int SaleId => mRow.sale_id;

        /// <summary>
        /// Casts the stored number straight to the enum; an unknown number gives an undefined enum
        /// value without an error.
        /// </summary>
        public ConfigItemType ConfigType => (ConfigItemType)(mRow.config_type);

        public SaleStepInfo(ConnectedUser aConnectedUser, DLSales.STSALESTEPINFORow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }



        public string Value { get => mRow.value; set => mRow.value = value; }

    }
}
