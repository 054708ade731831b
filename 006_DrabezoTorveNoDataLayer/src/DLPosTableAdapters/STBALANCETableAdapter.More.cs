namespace Drabezo.TorveNo.DataLayer.DLPosTableAdapters {

    public partial class STBALANCETableAdapter {

        /// <summary>
        /// Set by the balance ticket before its query; the date range passed to GetDataByStartDate decides the rows.
        /// </summary>
        public bool UseDatum { get; set; }
    }
}
