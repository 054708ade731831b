/*
 * Read-mostly wrapper over one STSTEPRESULTTYPE row: id, description, dashboard flag and reporting
 * order are read-only, while Duration and HelpText can be changed in the row. The class has no
 * Update of its own.
 */
using System;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class StepResultType : BusinessObject
    {
        private readonly STSTEPRESULTTYPERow _row;

        public int Id { get { return _row.result_type; } }

        public string Description { get { return _row.description; } }

        public bool DashBoard { get { return _row.dashboard; } }

        public int ReportingSequenceNo { get { return _row.reporting_seq_no; } }

        public StepResultType(ConnectedUser aConnectedUser, STSTEPRESULTTYPERow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        public int? Goal
        {
            // Goal and GoalUnit map a null column to a null int, where reading the typed column
            // directly would throw.
            get { return _row.IsgoalNull() ? (int?) null : _row.goal; }
        }

        public int? GoalUnit
        {
            get { return _row.Isgoal_unitNull() ? (int?) null : _row.goal_unit; }
        }

        public TimeSpan? Duration
        {
            get { return _row.IsdurationNull() ? (TimeSpan?) null : _row.duration; }
            set
            {
                // Assigning null stores a database null, so Duration reads back as null rather
                // than as a zero TimeSpan.
                if (value == null)
                    _row.SetdurationNull();
                else
                    _row.duration = (TimeSpan) value;
            }
        }

        public string HelpText
        {
            get { return _row.Ishelp_textNull() ? string.Empty : _row.help_text; }
            set { _row.help_text = value; }
        }
    }
}
