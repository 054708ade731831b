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

        // The activities of one club running in the window (started by start_date, not ended before stop_date), not cancelled.
        public virtual int FillByOngoingOwner(DLPlanner.STCALENDARDataTable dataTable, global::System.DateTime start_date, global::System.DateTime stop_date, int owner_id) {
            return this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Planner.STCALENDAR WHERE ([start_date] <= @start_date) AND ([stop_date] >= @stop_date) AND ([owner_id] = @owner_id) AND ([cancelled] = 0)", "@start_date", start_date, "@stop_date", stop_date, "@owner_id", owner_id));
        }

        // The activities of one calendar group running in the window, booked or not, not cancelled.
        public virtual int FillByBetweenLights(DLPlanner.STCALENDARDataTable dataTable, int cal_group_id, global::System.DateTime start_date, global::System.DateTime stop_date) {
            return this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Planner.STCALENDAR WHERE ([cal_group_id] = @cal_group_id) AND ([start_date] <= @start_date) AND ([stop_date] >= @stop_date) AND ([cancelled] = 0)", "@cal_group_id", cal_group_id, "@start_date", start_date, "@stop_date", stop_date));
        }
    }
}
