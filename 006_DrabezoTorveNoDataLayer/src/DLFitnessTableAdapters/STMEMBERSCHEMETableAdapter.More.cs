namespace Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters {

    public partial class STMEMBERSCHEMETableAdapter {

        // The member schemes made since this moment, the newest first.
        public virtual DLFitness.STMEMBERSCHEMEDataTable GetMemberSchemeRecentActivitiesByDate(global::System.DateTime @from) {
            DLFitness.STMEMBERSCHEMEDataTable dataTable = new DLFitness.STMEMBERSCHEMEDataTable();
            this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Fitness.STMEMBERSCHEME WHERE ([created_on] >= @from) ORDER BY [created_on] DESC", "@from", @from));
            return dataTable;
        }
    }
}
