namespace Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters {

    /// <summary>Fitness adapter STSCHEMEVERSION: the business layer only creates it with a connection string.</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class STSCHEMEVERSIONTableAdapter : global::System.ComponentModel.Component {

        private readonly global::Microsoft.Data.SqlClient.SqlConnection _connection;

        public STSCHEMEVERSIONTableAdapter(string aConnectionString) {
            this._connection = new global::Microsoft.Data.SqlClient.SqlConnection(aConnectionString);
        }
    }
}
