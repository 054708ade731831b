namespace Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters {

    /// <summary>Employee-owner adapter: the business layer only creates it with a connection string.</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class STEMPOWNERTableAdapter : global::System.ComponentModel.Component {

        private readonly global::Microsoft.Data.SqlClient.SqlConnection _connection;

        public STEMPOWNERTableAdapter(string aConnectionString) {
            this._connection = new global::Microsoft.Data.SqlClient.SqlConnection(aConnectionString);
        }
    }
}
