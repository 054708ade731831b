// Null tests and setters of the columns that the business layer tests for null.
namespace Drabezo.TorveNo.DataLayer {

    public partial class DLEmployee {

        public partial class STEMPRow {

            public bool IsGuidNull() {
                return this.IsNull(this.tableSTEMP.GuidColumn);
            }

            public bool IsactiveNull() {
                return this.IsNull(this.tableSTEMP.activeColumn);
            }

            public bool Isapp_os_infoNull() {
                return this.IsNull(this.tableSTEMP.app_os_infoColumn);
            }

            public bool IsbarcodeNull() {
                return this.IsNull(this.tableSTEMP.barcodeColumn);
            }

            public bool IsbirthdayNull() {
                return this.IsNull(this.tableSTEMP.birthdayColumn);
            }

            public bool Ischeckin_typeNull() {
                return this.IsNull(this.tableSTEMP.checkin_typeColumn);
            }

            public bool IscityNull() {
                return this.IsNull(this.tableSTEMP.cityColumn);
            }

            public bool IscolorNull() {
                return this.IsNull(this.tableSTEMP.colorColumn);
            }

            public bool Iscompany_addressNull() {
                return this.IsNull(this.tableSTEMP.company_addressColumn);
            }

            public bool Iscompany_cityNull() {
                return this.IsNull(this.tableSTEMP.company_cityColumn);
            }

            public bool Iscompany_emailNull() {
                return this.IsNull(this.tableSTEMP.company_emailColumn);
            }

            public bool Iscompany_nameNull() {
                return this.IsNull(this.tableSTEMP.company_nameColumn);
            }

            public bool Iscompany_peppol_idNull() {
                return this.IsNull(this.tableSTEMP.company_peppol_idColumn);
            }

            public bool Iscompany_zipNull() {
                return this.IsNull(this.tableSTEMP.company_zipColumn);
            }

            public bool Iscontract_hoursNull() {
                return this.IsNull(this.tableSTEMP.contract_hoursColumn);
            }

            public bool Iscountry_codeNull() {
                return this.IsNull(this.tableSTEMP.country_codeColumn);
            }

            public bool Iscreated_byNull() {
                return this.IsNull(this.tableSTEMP.created_byColumn);
            }

            public bool Iscreated_onNull() {
                return this.IsNull(this.tableSTEMP.created_onColumn);
            }

            public bool Isemail_displayNull() {
                return this.IsNull(this.tableSTEMP.email_displayColumn);
            }

            public bool Isemployed_sinceNull() {
                return this.IsNull(this.tableSTEMP.employed_sinceColumn);
            }

            public bool Isfin_account_nbrNull() {
                return this.IsNull(this.tableSTEMP.fin_account_nbrColumn);
            }

            public bool Isfin_vat_nbrNull() {
                return this.IsNull(this.tableSTEMP.fin_vat_nbrColumn);
            }

            public bool Isgroup_idNull() {
                return this.IsNull(this.tableSTEMP.group_idColumn);
            }

            public bool Ishome_owner_idNull() {
                return this.IsNull(this.tableSTEMP.home_owner_idColumn);
            }

            public bool Ishourly_wageNull() {
                return this.IsNull(this.tableSTEMP.hourly_wageColumn);
            }

            public bool IsinitialsNull() {
                return this.IsNull(this.tableSTEMP.initialsColumn);
            }

            public bool Islang_idNull() {
                return this.IsNull(this.tableSTEMP.lang_idColumn);
            }

            public bool Islast_visitNull() {
                return this.IsNull(this.tableSTEMP.last_visitColumn);
            }

            public bool Islogin_codeNull() {
                return this.IsNull(this.tableSTEMP.login_codeColumn);
            }

            public bool IsmaleNull() {
                return this.IsNull(this.tableSTEMP.maleColumn);
            }

            public bool Ismobile_nbrNull() {
                return this.IsNull(this.tableSTEMP.mobile_nbrColumn);
            }

            public bool IsnoteNull() {
                return this.IsNull(this.tableSTEMP.noteColumn);
            }

            public bool Isonline_activatedNull() {
                return this.IsNull(this.tableSTEMP.online_activatedColumn);
            }

            public bool Isonline_statusNull() {
                return this.IsNull(this.tableSTEMP.online_statusColumn);
            }

            public bool Isopen_gateNull() {
                return this.IsNull(this.tableSTEMP.open_gateColumn);
            }

            public bool IsownerNull() {
                return this.IsNull(this.tableSTEMP.ownerColumn);
            }

            public bool IspasswordNull() {
                return this.IsNull(this.tableSTEMP.passwordColumn);
            }

            public bool Ispicture_hashNull() {
                return this.IsNull(this.tableSTEMP.picture_hashColumn);
            }

            public bool IssaltNull() {
                return this.IsNull(this.tableSTEMP.saltColumn);
            }

            public bool IsscheduleNull() {
                return this.IsNull(this.tableSTEMP.scheduleColumn);
            }

            public bool IsstreetNull() {
                return this.IsNull(this.tableSTEMP.streetColumn);
            }

            public bool Istelephone_nbrNull() {
                return this.IsNull(this.tableSTEMP.telephone_nbrColumn);
            }

            public bool IszipNull() {
                return this.IsNull(this.tableSTEMP.zipColumn);
            }

            public void SetbirthdayNull() {
                this[this.tableSTEMP.birthdayColumn] = global::System.Convert.DBNull;
            }

            public void Setemployed_sinceNull() {
                this[this.tableSTEMP.employed_sinceColumn] = global::System.Convert.DBNull;
            }

            public void Setlogin_codeNull() {
                this[this.tableSTEMP.login_codeColumn] = global::System.Convert.DBNull;
            }

            public void Setpicture_hashNull() {
                this[this.tableSTEMP.picture_hashColumn] = global::System.Convert.DBNull;
            }
        }
    }
}
