namespace Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters {

    public partial class STCALENDARTableAdapter {

        // The items of a series on one day in one room, found by their set id.
        public virtual int GetCalIdBySetIdAndDate(DLPlanner.STCALENDARDataTable dataTable, string plan_set_id, global::System.DateTime start_date, int? room_id) {
            return this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Planner.STCALENDAR WHERE ([plan_set_id] = @plan_set_id) AND (CONVERT(date, [start_date]) = CONVERT(date, @start_date)) AND ([room_id] = @room_id OR (@room_id IS NULL AND [room_id] IS NULL))", "@plan_set_id", plan_set_id, "@start_date", start_date, "@room_id", room_id));
        }

        // The items with this description that start at this moment in this room.
        public virtual int GetCalIdByDescription(DLPlanner.STCALENDARDataTable dataTable, string description, global::System.DateTime start, int? room_id) {
            return this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Planner.STCALENDAR WHERE ([description] = @description) AND (CONVERT(date, [start_date]) = CONVERT(date, @start)) AND ([start_hour] = DATEPART(hour, @start)) AND ([start_minute] = DATEPART(minute, @start)) AND ([room_id] = @room_id OR (@room_id IS NULL AND [room_id] IS NULL))", "@description", description, "@start", start, "@room_id", room_id));
        }
    }
}
