namespace Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters {

    public partial class STEMPTASKTableAdapter {

        // A single task with its creation, start and due dates (p9 is not stored).
        public virtual int InsertTask(int emp_id, global::System.DateTime created_on, string created_by, global::System.DateTime? start_date, global::System.DateTime? due_date, string subject, string task, int task_type, int task_status, string p9, int? owner_id) {
            return this.RunNonQuery(this.NewQueryCommand("INSERT INTO Employee.STEMPTASK ([emp_id], [created_on], [created_by], [start_date], [due_date], [subject], [task], [task_type], [task_status], [owner_id]) VALUES (@emp_id, @created_on, @created_by, @start_date, @due_date, @subject, @task, @task_type, @task_status, @owner_id)", "@emp_id", emp_id, "@created_on", created_on, "@created_by", created_by, "@start_date", start_date, "@due_date", due_date, "@subject", subject, "@task", task, "@task_type", task_type, "@task_status", task_status, "@owner_id", owner_id));
        }

        // The tasks an employee gave (by name, or by id in creator): all open ones and those finished since the date.
        public virtual int FillGivenByCreator(DLEmployee.STEMPTASKDataTable dataTable, string created_by, int creator_id, global::System.DateTime finished_since) {
            return this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Employee.STEMPTASK WHERE ([created_by] = @created_by OR [creator] = CONVERT(nvarchar(20), @creator_id)) AND ([finished_on] IS NULL OR [finished_on] >= @finished_since)", "@created_by", created_by, "@creator_id", creator_id, "@finished_since", finished_since));
        }
    }
}
