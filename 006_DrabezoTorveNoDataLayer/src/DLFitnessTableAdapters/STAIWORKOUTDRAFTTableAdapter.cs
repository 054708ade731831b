namespace Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters {

    /// <summary>Fitness adapter STAIWORKOUTDRAFT: the business layer only creates it with a connection string.</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class STAIWORKOUTDRAFTTableAdapter : global::System.ComponentModel.Component {

        private readonly global::Microsoft.Data.SqlClient.SqlConnection _connection;

        public STAIWORKOUTDRAFTTableAdapter(string aConnectionString) {
            this._connection = new global::Microsoft.Data.SqlClient.SqlConnection(aConnectionString);
        }
    }
}
