namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STMEMBERTableAdapter {

        public virtual DLMember.STMEMBERDataTable GetDataByMemberId(int member_id) {
            DLMember.STMEMBERDataTable dataTable = new DLMember.STMEMBERDataTable();
            this.FillByMemberId(dataTable, member_id);
            return dataTable;
        }

        public virtual DLMember.STMEMBERDataTable GetDataByParentMemberId(int parent_member_id) {
            DLMember.STMEMBERDataTable dataTable = new DLMember.STMEMBERDataTable();
            this.FillByParentMemberId(dataTable, parent_member_id);
            return dataTable;
        }

        public virtual int? CountChildsByParentMemberId(int parent_member_id) {
            object returnValue = this.RunQuery(this.NewQueryCommand("SELECT COUNT(*) FROM Member.STMEMBER WHERE ([parent_member_id] = @parent_member_id)", "@parent_member_id", parent_member_id), true);
            return (returnValue == null || returnValue is global::System.DBNull) ? (int?)null : (int)returnValue;
        }

        /// <summary>The member with this e-mail address, primary or customer address; null when there is none.</summary>
        public virtual object GetMemberIdByEmail(string email) {
            object returnValue = this.RunQuery(this.NewQueryCommand("SELECT TOP 1 member_id FROM Member.STMEMBER WHERE ([email_address] = @email OR [customer_email] = @email) ORDER BY member_id", "@email", email), true);
            return (returnValue == null || returnValue is global::System.DBNull) ? null : returnValue;
        }

        public virtual byte[] GetPicture(int member_id) {
            object returnValue = this.RunQuery(this.NewQueryCommand("SELECT picture FROM Member.STMEMBER WHERE ([member_id] = @member_id)", "@member_id", member_id), true);
            return (returnValue == null || returnValue is global::System.DBNull) ? null : (byte[])returnValue;
        }

        public virtual int DeleteMember(int member_id) {
            return this.RunNonQuery(this.NewQueryCommand("DELETE FROM Member.STMEMBER WHERE ([member_id] = @member_id)", "@member_id", member_id));
        }

        public virtual int UpdateInterfacedMemberId(string interfaced_member_id, int member_id) {
            return this.RunNonQuery(this.NewQueryCommand("UPDATE Member.STMEMBER SET [interfaced_member_id] = @interfaced_member_id WHERE ([member_id] = @member_id)", "@interfaced_member_id", interfaced_member_id, "@member_id", member_id));
        }

        public virtual int UpdateCompanyData(string company_name, string fin_vat_nbr, string company_address, string company_city, string company_zip, string company_email, int member_id) {
            return this.RunNonQuery(this.NewQueryCommand("UPDATE Member.STMEMBER SET [company_name] = @company_name, [fin_vat_nbr] = @fin_vat_nbr, [company_address] = @company_address, [company_city] = @company_city, [company_zip] = @company_zip, [company_email] = @company_email WHERE ([member_id] = @member_id)",
                "@company_name", company_name, "@fin_vat_nbr", fin_vat_nbr, "@company_address", company_address, "@company_city", company_city, "@company_zip", company_zip, "@company_email", company_email, "@member_id", member_id));
        }
    }
}
