namespace Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters {

    /// <summary>Fitness adapter STSCHEMETEMPLATE: the business layer only creates it with a connection string.</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class STSCHEMETEMPLATETableAdapter : global::System.ComponentModel.Component {

        private readonly global::Microsoft.Data.SqlClient.SqlConnection _connection;

        public STSCHEMETEMPLATETableAdapter(string aConnectionString) {
            this._connection = new global::Microsoft.Data.SqlClient.SqlConnection(aConnectionString);
        }
    }
}
