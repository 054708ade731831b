namespace Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters {

    public partial class STCALENDARTableAdapter {

        // The items of a series (by set id) that start between two moments, earliest first.
        public virtual int FillBySetIdStartDate(DLPlanner.STCALENDARDataTable dataTable, global::System.DateTime start_from, global::System.DateTime start_to, string plan_set_id) {
            return this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Planner.STCALENDAR WHERE ([plan_set_id] = @plan_set_id) AND ([start_date] >= @start_from) AND ([start_date] < @start_to) ORDER BY [start_date]", "@plan_set_id", plan_set_id, "@start_from", start_from, "@start_to", start_to));
        }
    }
}
