/*
 * Wraps one equipment row, either loaded by id through the table adapter, which throws
 * EquipmentNotFound unless exactly one row comes back, or passed in directly. Description maps to
 * the row's name, Update sends the row through the adapter, Delete only marks the row deleted so
 * the change reaches the database on a later Update, and IsInUse counts references through
 * DLEquipment.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Equipment : BaseEntity, IEntity
    {
        #region Fields

        private readonly STEQUIPMENTRow _row;

        #endregion

        #region Constructor

        public Equipment(ConnectedUser connectedUser, int equipmentId)
        {
            ConnectedUser = connectedUser;
            var table = new STEQUIPMENTDataTable();
            using (var ta = TableAdapters.EquipmentTableAdapter)
            {
                ta.FillById(table, equipmentId);
                if (table.Rows.Count != 1)
                {
                    throw new BLException(ReturnCodes.EquipmentNotFound);
                }
                _row = (STEQUIPMENTRow)table.Rows[0];
            }
        }

        public Equipment(ConnectedUser connectedUser, STEQUIPMENTRow row)
        {
            ConnectedUser = connectedUser;
            _row = row;
        }

        #endregion

        #region Properties

        public int Id { get { return _row.equipment_id; } }

        public override string Description
        {
            // The getter trims for display; the setter stores null as an empty string and does not
            // trim.
            get { return _row.equipment_name?.Trim() ?? string.Empty; }
            set { _row.equipment_name = value ?? string.Empty; }
        }

        #endregion

        #region Methodes

        public override ReturnModel Update(string aEmployee = "")
        {
            using (var ta = TableAdapters.EquipmentTableAdapter)
            {
                ta.Update(_row);
                return new ReturnModel();
            }
        }

        public override bool Delete(string aEmployee = "")
        {
            // A second Delete on the same row returns false instead of touching it again.
            if (_row.RowState == DataRowState.Deleted)
            {
                return false;
            }

            _row.Delete();
            return true;
        }

        public override bool IsInUse()
        {
            using (SqlConnection conn = ConnectedUser.GetConnection())
            {
                // A null count is treated as zero, meaning not in use.
                int? usage = DLEquipment.CountUsage(conn, Id);
                return (usage ?? 0) > 0;
            }
        }
        #endregion
    }
}
