namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STMEMBERPAYOPTIONTableAdapter {

        /// <summary>The options of one member subscription.</summary>
        public virtual DLMember.STMEMBERPAYOPTIONDataTable GetData(int pay_sequence_no) {
            DLMember.STMEMBERPAYOPTIONDataTable dataTable = new DLMember.STMEMBERPAYOPTIONDataTable();
            this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Member.STMEMBERPAYOPTION WHERE ([pay_sequence_no] = @pay_sequence_no)", "@pay_sequence_no", pay_sequence_no));
            return dataTable;
        }

        /// <summary>The options of several member subscriptions, given as a comma-separated list of ids; each id is a parameter.</summary>
        public virtual DLMember.STMEMBERPAYOPTIONDataTable GetDataByPaySequences(string pay_sequences) {
            global::System.Collections.Generic.List<object> nameValues = new global::System.Collections.Generic.List<object>();
            global::System.Collections.Generic.List<string> names = new global::System.Collections.Generic.List<string>();
            foreach (string part in (pay_sequences ?? "").Split(',')) {
                if (int.TryParse(part.Trim(), out int id)) {
                    string name = "@p" + names.Count;
                    names.Add(name);
                    nameValues.Add(name);
                    nameValues.Add(id);
                }
            }
            DLMember.STMEMBERPAYOPTIONDataTable dataTable = new DLMember.STMEMBERPAYOPTIONDataTable();
            if (names.Count > 0) {
                this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Member.STMEMBERPAYOPTION WHERE [pay_sequence_no] IN (" + string.Join(", ", names) + ")", nameValues.ToArray()));
            }
            return dataTable;
        }

        /// <summary>One option of a member subscription, with its percentage.</summary>
        public virtual int Insert(int pay_sequence_no, int option_id, decimal perc, decimal amount, global::System.DateTime created_on, string created_by) {
            return this.RunNonQuery(this.NewQueryCommand("INSERT INTO Member.STMEMBERPAYOPTION ([pay_sequence_no], [option_id], [perc], [amount], [created_on], [created_by]) VALUES (@pay_sequence_no, @option_id, @perc, @amount, @created_on, @created_by)", "@pay_sequence_no", pay_sequence_no, "@option_id", option_id, "@perc", perc, "@amount", amount, "@created_on", created_on, "@created_by", created_by));
        }
    }
}
