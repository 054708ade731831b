namespace Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters {

    public partial class STEMPTASKTableAdapter {

        // The tasks an employee gave (by name, or by id in creator): all open ones and those finished since the date.
        public virtual int FillGivenByCreator(DLEmployee.STEMPTASKDataTable dataTable, string created_by, int creator_id, global::System.DateTime finished_since) {
            return this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Employee.STEMPTASK WHERE ([created_by] = @created_by OR [creator] = CONVERT(nvarchar(20), @creator_id)) AND ([finished_on] IS NULL OR [finished_on] >= @finished_since)", "@created_by", created_by, "@creator_id", creator_id, "@finished_since", finished_since));
        }
    }
}
