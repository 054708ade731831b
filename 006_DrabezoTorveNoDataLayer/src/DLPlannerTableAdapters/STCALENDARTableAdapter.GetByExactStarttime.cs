namespace Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters {

    public partial class STCALENDARTableAdapter {

        // The id of the item of a series (by set id) that starts at this very moment in this room,
        // or null when there is none.
        public virtual object GetByExactStarttime(string plan_set_id, global::System.DateTime start_date, int room_id) {
            object lId = this.RunQuery(this.NewQueryCommand("SELECT TOP 1 [cal_id] FROM Planner.STCALENDAR WHERE ([plan_set_id] = @plan_set_id) AND ([start_date] = @start_date) AND ([room_id] = @room_id)", "@plan_set_id", plan_set_id, "@start_date", start_date, "@room_id", room_id), true);
            return lId == global::System.DBNull.Value ? null : lId;
        }
    }
}
