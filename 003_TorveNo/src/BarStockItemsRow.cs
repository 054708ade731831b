using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Globalization;
using Drabezo.TorveNo.DataLayer;
using DLPos = Drabezo.TorveNo.DataLayer.DLPos;
 
namespace TorveNo
{
    /*=======================================================================
     *	BarStockItemsRow
     *
     *	Wraps the selected STSTOCKITEMRow and exposes the three nullable
     *	columns (room_id, emp_id, member_id) for data-binding.
     *
     *	Rooms is a list of (room_id, room_name) pairs supplied by the
     *	caller and used by the read-only RoomName display.
     *=======================================================================*/
    internal sealed class BarStockItemsRow : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
 
        public DLPos.STSTOCKITEMRow Row { get; }

        // Keeps the row and the room list supplied by the caller, or an empty list if none was supplied.
        public BarStockItemsRow(DLPos.STSTOCKITEMRow aRow, IList<KeyValuePair<int?, string>> aRooms = null)
        {
            Row = aRow;
            Rooms = aRooms ?? new List<KeyValuePair<int?, string>>();
        }

        // Room list used by the RoomName lookup.
        public IList<KeyValuePair<int?, string>> Rooms { get; }
 
        /*------------------------------------------------------------------
         *	SequenceNo
         *	Item row's stock-sequence number.
         *------------------------------------------------------------------*/
        public int SequenceNo { get { return Row.stock_seq_no; } }
 
        // Owner identifier of the row, or 0 when the column is absent or not an int.
        public int OwnerId
        {
            get
            {
                // The owner_id column is looked up by name and checked first, so tables without it
                // return 0 instead of throwing.
                if (Row.Table.Columns.Contains("owner_id"))
                {
                    object ownerObject = Row["owner_id"];
                    // A DBNull or non-int value also falls through to 0.
                    if (ownerObject is int)
                        return (int)ownerObject;
                }
                return 0;
            }
        }
 
        /*------------------------------------------------------------------
         *	RoomId (Room column)
         *	Nullable room_id. Null = no room assigned.
         *	Setting null calls STSTOCKITEMRow.Setroom_idNull(); setting a
         *	value writes the int.
         *------------------------------------------------------------------*/
        public int? RoomId
        {
            get
            {
                return Row.Isroom_idNull() ? (int?)null : Row.room_id;
            }

            set
            {
                // Skips the write and both notifications when the value is unchanged, so
                // re-selecting the same room does not mark the row modified or refresh RoomName.
                if (value == RoomId)
                    return;

                if (value.HasValue)
                    Row.room_id = value.Value;
                else
                    Row.Setroom_idNull();

                Changed("RoomId");
                // RoomName is derived from RoomId, so it has to be re-announced whenever the room
                // changes.
                Changed("RoomName");
            }
        }
 
        /*------------------------------------------------------------------
         *	RoomName (read-only)
         *	Resolves the name of the current RoomId against the Rooms
         *	lookup; blank when the bar item has no room assigned.
         *------------------------------------------------------------------*/
        public string RoomName
        {
            get
            {
                if (!RoomId.HasValue)
                    return string.Empty;

                // A key missing from Rooms yields the default pair, whose Value is null, so an
                // unknown room id shows as blank rather than failing.
                KeyValuePair<int?, string> match = Rooms.FirstOrDefault(r => r.Key == RoomId);
                return match.Value ?? string.Empty;
            }
        }
 
        /*------------------------------------------------------------------
         *	EmployeeId (Responsible)
         *	Nullable emp_id. Null = responsible not assigned.
         *	Setting null calls STSTOCKITEMRow.Setemp_idNull(); setting a
         *	value writes the int.
         *------------------------------------------------------------------*/
        public int? EmployeeId
        {
            get
            {
                return Row.Isemp_idNull() ? (int?)null : Row.emp_id;
            }

            set
            {
                // Unlike RoomId there is no equality check here, so assigning the same value still
                // writes the column and raises EmployeeId.
                if (value.HasValue)
                    Row.emp_id = value.Value;
                else
                    Row.Setemp_idNull();
 
                Changed("EmployeeId");
            }
        }
 
        /*------------------------------------------------------------------
         *	MemberId (Member)
         *	Nullable member_id exposed to the UI as a digit string (empty
         *	when null). An empty string clears the column; a non-numeric
         *	string leaves it unchanged.
         *------------------------------------------------------------------*/
        public string MemberId
        {
            get
            {
                return Row.Ismember_idNull()
                    ? string.Empty
                    : Row.member_id.ToString(CultureInfo.CurrentCulture);
            }

            set
            {
                // Blank or whitespace-only input clears member_id; this check must come before
                // parsing because TryParse rejects an empty string.
                if (string.IsNullOrWhiteSpace(value))
                    Row.Setmember_idNull();
                else
                {
                    int parsed;
                    // Input that does not parse, including values beyond the int range, leaves
                    // member_id as it was, yet the notifications below still fire so the bound
                    // text box reloads the stored value.
                    if (int.TryParse(value, NumberStyles.Integer, CultureInfo.CurrentCulture, out parsed))
                        Row.member_id = parsed;
                }
 
                Changed("MemberId");
                // HasMember depends only on whether member_id is null, so it is raised with every
                // MemberId edit.
                Changed("HasMember");
            }
        }
 
        public bool HasMember { get { return !Row.Ismember_idNull(); } }
 
        /*------------------------------------------------------------------
         *	ModifiedOn / ModifiedBy (Modified by)
         *	Read-only audit columns; null/empty when not set.
         *	ModifiedText joins both for UI display
         *	("dd/MM/yyyy HH:mm · username").
         *------------------------------------------------------------------*/
        public DateTime? ModifiedOn
        {
            get
            {
                object raw = Row["last_modified_on"];
                // A DBNull or any non-DateTime value reads as null.
                if (raw is DateTime)
                    return (DateTime)raw;
                return null;
            }
        }

        public string ModifiedBy
        {
            // The as-cast turns DBNull into null, which then becomes an empty string.
            get { return Row["last_modified_by"] as string ?? string.Empty; }
        }

        public string ModifiedText
        {
            get
            {
                // The date uses the invariant culture so the fixed dd/MM/yyyy HH:mm pattern always
                // shows '/' and ':' whatever the user's locale; 09:05 on 3 March 2024 by "anna"
                // gives "03/03/2024 09:05 · anna".
                string datePart = ModifiedOn.HasValue ? ModifiedOn.Value.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture) : string.Empty;
                if (datePart.Length == 0)
                    return ModifiedBy;
                // Either part alone is shown without the separator; with neither set the result is
                // an empty string.
                return ModifiedBy.Length == 0 ? datePart : datePart + " · " + ModifiedBy;
            }
        }

        /*------------------------------------------------------------------
         *	Changed
         *	Raises PropertyChanged for the bound property.
         *------------------------------------------------------------------*/
        private void Changed(string aName)
        {
            // Copying the handler first keeps a subscriber that detaches between the null check
            // and the call from causing a null dereference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(aName));
        }
    }
}
