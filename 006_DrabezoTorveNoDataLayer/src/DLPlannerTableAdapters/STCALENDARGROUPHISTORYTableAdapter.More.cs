namespace Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters {

    public partial class STCALENDARGROUPHISTORYTableAdapter {

        // The history of one calendar group.
        public virtual DLPlanner.STCALENDARGROUPHISTORYDataTable GetData(int cal_group_id) {
            DLPlanner.STCALENDARGROUPHISTORYDataTable dataTable = new DLPlanner.STCALENDARGROUPHISTORYDataTable();
            this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Planner.STCALENDARGROUPHISTORY WHERE ([cal_group_id] = @cal_group_id)", "@cal_group_id", cal_group_id));
            return dataTable;
        }
    }
}
