namespace Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters {

    public partial class STMULTISETTableAdapter {

        // The multi activities that name the given one as their next.
        public virtual DLPlanner.STMULTISETDataTable GetDataByNextMultiSetId(int next_multi_set_id) {
            DLPlanner.STMULTISETDataTable dataTable = new DLPlanner.STMULTISETDataTable();
            this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Planner.STMULTISET WHERE ([next_multi_set_id] = @next_multi_set_id)", "@next_multi_set_id", next_multi_set_id));
            return dataTable;
        }
    }
}
