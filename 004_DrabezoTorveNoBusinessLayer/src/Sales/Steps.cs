/*
 * Loads the steps of one StepType once and exposes them as Step wrappers ordered by description.
 * Lookups such as FindById and GetBegin search that in-memory list under the collection lock.
 */
using System;
using Drabezo.TorveNo.DataLayer;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class Steps : BaseEnumerable<Step>
    {
        public int mStepIdCreated;

        public Exception StepException;

        private readonly DataLayer.DLSales.STSTEPDataTable _data;

        /// <summary>
        /// Override the base collection's title and subtitle keys.
        /// </summary>
        protected override string TitleKey { get { return "lblProcessSteps"; } }
        protected override string SubtitleKey { get { return "lblAddEditSalesSteps"; } }

        public Steps(ConnectedUser aConnectedUser, StepType aType) : base(aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            using (STSTEPTableAdapter tableAdapter = TableAdapters.StepTableAdapter)
            {
                // Only steps of the requested type are loaded, so FindById returns null for a step
                // of another type.
                _data = tableAdapter.GetDataByType((int) aType);
                Refresh();
            }
        }

        public DataLayer.DLSales.STSTEPDataTable GetData()
        {
            return _data;
        }

        public void Refresh()
        {
            lock (Lock)
            {
                Items.Clear();
                // Sorting by description decides which step GetBegin returns when more than one is
                // marked is_begin.
                foreach (STSTEPRow row in _data.Select(string.Empty, "description"))
                {
                    if (row.RowState != System.Data.DataRowState.Deleted)
                        Items.Add(new Step(ConnectedUser, row));
                }
            }
        }

        public Step FindById(int id)
        {
            lock (Lock)
            {
                return Items.FirstOrDefault(x => x.Id == id);
            }
        }

        public Step GetBegin()
        {
            lock (Lock)
            {
                return Items.FirstOrDefault(x => x.IsBegin);
            }
        }
    }
}
