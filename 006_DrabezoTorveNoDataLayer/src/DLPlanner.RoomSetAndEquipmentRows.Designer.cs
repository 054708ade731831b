using System;
using System.Data;
using System.Diagnostics;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Xml.Schema;
using System.ComponentModel.Design;

namespace Drabezo.TorveNo.DataLayer {
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class DLPlanner : DataSet {

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STCALENDARGROUPACCESSRow : DataRow {

            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int days_upfront {
                get {
                    try {
                        return ((int)(this[this.tableSTCALENDARGROUPACCESS.days_upfrontColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'days_upfront\' in table \'STCALENDARGROUPACCESS\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTCALENDARGROUPACCESS.days_upfrontColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int max_reservations {
                get {
                    try {
                        return ((int)(this[this.tableSTCALENDARGROUPACCESS.max_reservationsColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'max_reservations\' in table \'STCALENDARGROUPACCESS\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTCALENDARGROUPACCESS.max_reservationsColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int max_places_time_quantity {
                get {
                    try {
                        return ((int)(this[this.tableSTCALENDARGROUPACCESS.max_places_time_quantityColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'max_places_time_quantity\' in table \'STCALENDARGROUPACCESS\' " +
                                "is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTCALENDARGROUPACCESS.max_places_time_quantityColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int max_places_time_unit {
                get {
                    try {
                        return ((int)(this[this.tableSTCALENDARGROUPACCESS.max_places_time_unitColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'max_places_time_unit\' in table \'STCALENDARGROUPACCESS\' is DBN" +
                                "ull.", e);
                    }
                }
                set {
                    this[this.tableSTCALENDARGROUPACCESS.max_places_time_unitColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int cancel_until_min {
                get {
                    try {
                        return ((int)(this[this.tableSTCALENDARGROUPACCESS.cancel_until_minColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'cancel_until_min\' in table \'STCALENDARGROUPACCESS\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTCALENDARGROUPACCESS.cancel_until_minColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STCALENDARGROUPRow STCALENDARGROUPRow {
                get {
                    return ((STCALENDARGROUPRow)(this.GetParentRow(this.Table.ParentRelations["FK_STCALENDARGROUPACCESS_STCALENDARGROUP"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["FK_STCALENDARGROUPACCESS_STCALENDARGROUP"]);
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isdays_upfrontNull() {
                return this.IsNull(this.tableSTCALENDARGROUPACCESS.days_upfrontColumn);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setdays_upfrontNull() {
                this[this.tableSTCALENDARGROUPACCESS.days_upfrontColumn] = System.Convert.DBNull;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Ismax_reservationsNull() {
                return this.IsNull(this.tableSTCALENDARGROUPACCESS.max_reservationsColumn);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setmax_reservationsNull() {
                this[this.tableSTCALENDARGROUPACCESS.max_reservationsColumn] = System.Convert.DBNull;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Ismax_places_time_quantityNull() {
                return this.IsNull(this.tableSTCALENDARGROUPACCESS.max_places_time_quantityColumn);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setmax_places_time_quantityNull() {
                this[this.tableSTCALENDARGROUPACCESS.max_places_time_quantityColumn] = System.Convert.DBNull;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Ismax_places_time_unitNull() {
                return this.IsNull(this.tableSTCALENDARGROUPACCESS.max_places_time_unitColumn);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setmax_places_time_unitNull() {
                this[this.tableSTCALENDARGROUPACCESS.max_places_time_unitColumn] = System.Convert.DBNull;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Iscancel_until_minNull() {
                return this.IsNull(this.tableSTCALENDARGROUPACCESS.cancel_until_minColumn);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setcancel_until_minNull() {
                this[this.tableSTCALENDARGROUPACCESS.cancel_until_minColumn] = System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STROOMRow : DataRow {
            
            private STROOMDataTable tableSTROOM;
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STROOMRow(DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTROOM = ((STROOMDataTable)(this.Table));
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int room_id {
                get {
                    return ((int)(this[this.tableSTROOM.room_idColumn]));
                }
                set {
                    this[this.tableSTROOM.room_idColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string room_name {
                get {
                    return ((string)(this[this.tableSTROOM.room_nameColumn]));
                }
                set {
                    this[this.tableSTROOM.room_nameColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int contact_nbr {
                get {
                    try {
                        return ((int)(this[this.tableSTROOM.contact_nbrColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'contact_nbr\' in table \'STROOM\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTROOM.contact_nbrColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int order_seq_no {
                get {
                    try {
                        return ((int)(this[this.tableSTROOM.order_seq_noColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'order_seq_no\' in table \'STROOM\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTROOM.order_seq_noColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int owner_id {
                get {
                    return ((int)(this[this.tableSTROOM.owner_idColumn]));
                }
                set {
                    this[this.tableSTROOM.owner_idColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int max_capacity {
                get {
                    try {
                        return ((int)(this[this.tableSTROOM.max_capacityColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'max_capacity\' in table \'STROOM\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTROOM.max_capacityColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string long_description {
                get {
                    try {
                        return ((string)(this[this.tableSTROOM.long_descriptionColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'long_description\' in table \'STROOM\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTROOM.long_descriptionColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public byte[] picture {
                get {
                    try {
                        return ((byte[])(this[this.tableSTROOM.pictureColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'picture\' in table \'STROOM\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTROOM.pictureColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string picture_hash {
                get {
                    try {
                        return ((string)(this[this.tableSTROOM.picture_hashColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'picture_hash\' in table \'STROOM\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTROOM.picture_hashColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Iscontact_nbrNull() {
                return this.IsNull(this.tableSTROOM.contact_nbrColumn);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setcontact_nbrNull() {
                this[this.tableSTROOM.contact_nbrColumn] = System.Convert.DBNull;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isorder_seq_noNull() {
                return this.IsNull(this.tableSTROOM.order_seq_noColumn);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setorder_seq_noNull() {
                this[this.tableSTROOM.order_seq_noColumn] = System.Convert.DBNull;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Ismax_capacityNull() {
                return this.IsNull(this.tableSTROOM.max_capacityColumn);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setmax_capacityNull() {
                this[this.tableSTROOM.max_capacityColumn] = System.Convert.DBNull;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Islong_descriptionNull() {
                return this.IsNull(this.tableSTROOM.long_descriptionColumn);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setlong_descriptionNull() {
                this[this.tableSTROOM.long_descriptionColumn] = System.Convert.DBNull;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IspictureNull() {
                return this.IsNull(this.tableSTROOM.pictureColumn);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetpictureNull() {
                this[this.tableSTROOM.pictureColumn] = System.Convert.DBNull;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Ispicture_hashNull() {
                return this.IsNull(this.tableSTROOM.picture_hashColumn);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setpicture_hashNull() {
                this[this.tableSTROOM.picture_hashColumn] = System.Convert.DBNull;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STCALENDARGROUPROOMRow[] GetSTCALENDARGROUPROOMRows() {
                if ((this.Table.ChildRelations["FK_STCALENDARGROUPROOM_STROOM"] == null)) {
                    return new STCALENDARGROUPROOMRow[0];
                }
                else {
                    return ((STCALENDARGROUPROOMRow[])(base.GetChildRows(this.Table.ChildRelations["FK_STCALENDARGROUPROOM_STROOM"])));
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STCALENDARRow[] GetSTCALENDARRows() {
                if ((this.Table.ChildRelations["FK_STCALENDAR_STROOM"] == null)) {
                    return new STCALENDARRow[0];
                }
                else {
                    return ((STCALENDARRow[])(base.GetChildRows(this.Table.ChildRelations["FK_STCALENDAR_STROOM"])));
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSETROOMRow[] GetSTSETROOMRows() {
                if ((this.Table.ChildRelations["FK_STSETROOM_STROOM"] == null)) {
                    return new STSETROOMRow[0];
                }
                else {
                    return ((STSETROOMRow[])(base.GetChildRows(this.Table.ChildRelations["FK_STSETROOM_STROOM"])));
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STCALENDARITEMSRow[] GetSTCALENDARITEMSRows() {
                if ((this.Table.ChildRelations["FK_STCALENDAR_STROOM1"] == null)) {
                    return new STCALENDARITEMSRow[0];
                }
                else {
                    return ((STCALENDARITEMSRow[])(base.GetChildRows(this.Table.ChildRelations["FK_STCALENDAR_STROOM1"])));
                }
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STCALENDARGROUPROOMRow : DataRow {
            
            private STCALENDARGROUPROOMDataTable tableSTCALENDARGROUPROOM;
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STCALENDARGROUPROOMRow(DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTCALENDARGROUPROOM = ((STCALENDARGROUPROOMDataTable)(this.Table));
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int room_id {
                get {
                    return ((int)(this[this.tableSTCALENDARGROUPROOM.room_idColumn]));
                }
                set {
                    this[this.tableSTCALENDARGROUPROOM.room_idColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int cal_group_id {
                get {
                    return ((int)(this[this.tableSTCALENDARGROUPROOM.cal_group_idColumn]));
                }
                set {
                    this[this.tableSTCALENDARGROUPROOM.cal_group_idColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool visible {
                get {
                    return ((bool)(this[this.tableSTCALENDARGROUPROOM.visibleColumn]));
                }
                set {
                    this[this.tableSTCALENDARGROUPROOM.visibleColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STCALENDARGROUPRow STCALENDARGROUPRow {
                get {
                    return ((STCALENDARGROUPRow)(this.GetParentRow(this.Table.ParentRelations["FK_STCALENDARGROUPROOM_STCALENDARGROUP"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["FK_STCALENDARGROUPROOM_STCALENDARGROUP"]);
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STROOMRow STROOMRow {
                get {
                    return ((STROOMRow)(this.GetParentRow(this.Table.ParentRelations["FK_STCALENDARGROUPROOM_STROOM"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["FK_STCALENDARGROUPROOM_STROOM"]);
                }
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STSETROOMRow : DataRow {
            
            private STSETROOMDataTable tableSTSETROOM;
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STSETROOMRow(DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTSETROOM = ((STSETROOMDataTable)(this.Table));
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string set_id {
                get {
                    return ((string)(this[this.tableSTSETROOM.set_idColumn]));
                }
                set {
                    this[this.tableSTSETROOM.set_idColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int room_id {
                get {
                    return ((int)(this[this.tableSTSETROOM.room_idColumn]));
                }
                set {
                    this[this.tableSTSETROOM.room_idColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STROOMRow STROOMRow {
                get {
                    return ((STROOMRow)(this.GetParentRow(this.Table.ParentRelations["FK_STSETROOM_STROOM"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["FK_STSETROOM_STROOM"]);
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSETRow STSETRow {
                get {
                    return ((STSETRow)(this.GetParentRow(this.Table.ParentRelations["FK_STSETROOM_STSET"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["FK_STSETROOM_STSET"]);
                }
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STSETEMPRow : DataRow {
            
            private STSETEMPDataTable tableSTSETEMP;
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STSETEMPRow(DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTSETEMP = ((STSETEMPDataTable)(this.Table));
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string set_id {
                get {
                    return ((string)(this[this.tableSTSETEMP.set_idColumn]));
                }
                set {
                    this[this.tableSTSETEMP.set_idColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int emp_id {
                get {
                    return ((int)(this[this.tableSTSETEMP.emp_idColumn]));
                }
                set {
                    this[this.tableSTSETEMP.emp_idColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSETRow STSETRow {
                get {
                    return ((STSETRow)(this.GetParentRow(this.Table.ParentRelations["FK_STSETEMP_STSET"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["FK_STSETEMP_STSET"]);
                }
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEQUIPMENTRow : DataRow {
            
            private STEQUIPMENTDataTable tableSTEQUIPMENT;
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEQUIPMENTRow(DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEQUIPMENT = ((STEQUIPMENTDataTable)(this.Table));
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int equipment_id {
                get {
                    return ((int)(this[this.tableSTEQUIPMENT.equipment_idColumn]));
                }
                set {
                    this[this.tableSTEQUIPMENT.equipment_idColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string equipment_name {
                get {
                    return ((string)(this[this.tableSTEQUIPMENT.equipment_nameColumn]));
                }
                set {
                    this[this.tableSTEQUIPMENT.equipment_nameColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSETEQUIPMENTRow[] GetSTSETEQUIPMENTRows() {
                if ((this.Table.ChildRelations["FK_STSETEQUIPMENT_STEQUIPMENT"] == null)) {
                    return new STSETEQUIPMENTRow[0];
                }
                else {
                    return ((STSETEQUIPMENTRow[])(base.GetChildRows(this.Table.ChildRelations["FK_STSETEQUIPMENT_STEQUIPMENT"])));
                }
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STSETGROUPRow : DataRow {
            
            private STSETGROUPDataTable tableSTSETGROUP;
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STSETGROUPRow(DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTSETGROUP = ((STSETGROUPDataTable)(this.Table));
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int group_id {
                get {
                    return ((int)(this[this.tableSTSETGROUP.group_idColumn]));
                }
                set {
                    this[this.tableSTSETGROUP.group_idColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string group_name {
                get {
                    return ((string)(this[this.tableSTSETGROUP.group_nameColumn]));
                }
                set {
                    this[this.tableSTSETGROUP.group_nameColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool group_visible {
                get {
                    try {
                        return ((bool)(this[this.tableSTSETGROUP.group_visibleColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'group_visible\' in table \'STSETGROUP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSETGROUP.group_visibleColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sequence_no {
                get {
                    return ((int)(this[this.tableSTSETGROUP.sequence_noColumn]));
                }
                set {
                    this[this.tableSTSETGROUP.sequence_noColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime last_modified_on {
                get {
                    return ((global::System.DateTime)(this[this.tableSTSETGROUP.last_modified_onColumn]));
                }
                set {
                    this[this.tableSTSETGROUP.last_modified_onColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isgroup_visibleNull() {
                return this.IsNull(this.tableSTSETGROUP.group_visibleColumn);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setgroup_visibleNull() {
                this[this.tableSTSETGROUP.group_visibleColumn] = System.Convert.DBNull;
            }
        }
    }
}

#pragma warning restore 1591
