namespace Drabezo.TorveNo.DataLayer.DLSalesTableAdapters {

    public partial class STSALETableAdapter : global::System.ComponentModel.Component {

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private global::Microsoft.Data.SqlClient.SqlCommand NewQueryCommand(string commandText, params object[] nameValues) {
            global::Microsoft.Data.SqlClient.SqlCommand command = new global::Microsoft.Data.SqlClient.SqlCommand(commandText, this.Connection);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Transaction = this._transaction;
            for (int i = 0; (i < nameValues.Length); i = (i + 2)) {
                command.Parameters.AddWithValue(((string)(nameValues[i])), (nameValues[(i + 1)] ?? global::System.DBNull.Value));
            }
            return command;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private object RunQuery(global::Microsoft.Data.SqlClient.SqlCommand command, bool scalar) {
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            try {
                if (scalar) {
                    return command.ExecuteScalar();
                }
                return command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private int RunNonQuery(global::Microsoft.Data.SqlClient.SqlCommand command) {
            return ((int)(this.RunQuery(command, false)));
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private int FillWith(global::System.Data.DataTable dataTable, global::Microsoft.Data.SqlClient.SqlCommand command) {
            this.Adapter.SelectCommand = command;
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            return this.Adapter.Fill(dataTable);
        }

    }
}
