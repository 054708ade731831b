/*
 * Builds, per language, a dictionary that maps the mobile app's resource keys to text taken from
 * the server's own translation resources. Mapping is a fixed table of ConvertPair entries, each
 * naming the app key, the server key to translate and an optional format that wraps the translated
 * text. Constructing an AppLocalizationModel runs LoadResources, which replaces the static
 * Localization property. The table is therefore shared by all instances and reflects whichever
 * user and language list was loaded last. Lookups take the language id first, then the app key.
 */
using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class AppLocalizationModel
    {
        /// <summary>
        /// Pairs one app key with one server key, plus an optional composite format and extra
        /// arguments applied after translation.
        /// </summary>
        private class ConvertPair
        {
            public ConvertPair() { }

            /// <summary>
            /// values arrives through params, so the two-argument overload below passes null and
            /// leaves Params null.
            /// </summary>
            public ConvertPair(string keyNew, string keyOriginal, string format, params object[] values)
            {
                KeyOriginal = keyOriginal;
                KeyNew = keyNew;
                Format = format;
                Params = values;
            }

            public ConvertPair(string keyNew, string keyOriginal) : this(keyNew, keyOriginal, null, null) { }

            public string KeyOriginal { get; set; }
            public string KeyNew { get; set; }
            public string Format { get; set; }
            public object[] Params { get; set; }

            /// <summary>
            /// Without a format, the translation is returned unchanged. With one, the translated
            /// text becomes argument {0} and Params follow as {1} onward, so "{0}:" turns "Note"
            /// into "Note:". For LBLAVAILABLE, the format "{0} {1}" with parameter "{0}/{1}" turns
            /// "Available" into "Available {0}/{1}", because inserted arguments are copied
            /// literally and not formatted again. With no server key or no translated text, only
            /// Params are formatted into the format string.
            /// </summary>
            public string GetResult(string valueOriginal)
            {
                if (Format == null) return valueOriginal;
                if (KeyOriginal == null || valueOriginal == null)
                    return String.Format(Format ?? "", Params);
                var paramList = new List<object>() { valueOriginal };
                if (Params != null) paramList.AddRange(Params);
                return String.Format(Format, paramList.ToArray());
            }
        }

        /// <summary>
        /// App keys must be unique, because LoadResources turns this list into a dictionary with
        /// ToDictionary, which throws on a duplicate key. Several app keys reuse one server key,
        /// and the entries with "{0}:" append a colon to the translated label.
        /// </summary>
        private static readonly List<ConvertPair> Mapping = new List<ConvertPair>{
            new ConvertPair("app_android_dialog_confim_title", "msgwarning"),
			new ConvertPair("app_android_dialog_alert_title", "msgInformation"),
			new ConvertPair("app_android_dialog_confim_title_error", "msgInformation"),
			new ConvertPair("app_android_dialog_alert_title_error", "msgInformation"),
			new ConvertPair("app_android_dialog_btn_ok", "btnOk"),
			new ConvertPair("app_android_dialog_btn_cancel", "BTNCANCEL"),

			new ConvertPair("app_android_menu_lbl_club", "lblclubinfo"),
			new ConvertPair("app_android_menu_lbl_profile", "lblprofile"),
			new ConvertPair("app_android_menu_lbl_reservations", "lblreservations"),
            new ConvertPair("app_android_menu_lbl_virtualfitness", "btnVirtualFitness"),
            new ConvertPair("app_android_menu_btn_gotoReservations", "lblreservations"),
			new ConvertPair("app_android_menu_btn_gotoNewReservation", "BTNBOOK"),
			new ConvertPair("app_android_menu_btn_gotoExercises", "lblexercises"),
			new ConvertPair("app_android_menu_btn_gotoAbout", "ttlAbout"),
			new ConvertPair("app_android_menu_btn_gotoMore", "lblmore"),
			new ConvertPair("app_android_menu_btn_gotoProfile", "lblviewprofile"),
			new ConvertPair("app_android_menu_btn_gotoLogout", "mnuLock"),
			new ConvertPair("app_android_menu_btn_gotoBack", "btnback"),

			new ConvertPair("app_android_page_groups_lbl_noItems", "msgNoAccessToReservations"),
			new ConvertPair("app_android_page_group_lbl_format_noCalendarGroupItems", "msgNotavailableDate"),
			new ConvertPair("app_android_page_group_item_lbl_format_available", "LBLAVAILABLE", "{0} {1}", "{0}/{1}"),
			new ConvertPair("app_android_page_group_item_lbl_booking_value_full", "lblFull"),
			new ConvertPair("app_android_page_group_item_lbl_booking_value_cannotbook", "lblcannotbook"),
			new ConvertPair("app_android_page_group_item_msg_format_ask_booking", "msgAskReservation"),
			new ConvertPair("app_android_page_group_item_msg_ask_booking_waiting", "msgAddWaitlist"),
			new ConvertPair("app_android_page_group_item_lblwaitlist", "lblWaitlist"),

			new ConvertPair("app_android_page_login_lbl_login", "lblloginId"),
			new ConvertPair("app_android_page_login_lbl_password", "LBLPASSWORD"),
			new ConvertPair("app_android_page_login_btn_login", "lblLogon"),
			new ConvertPair("app_android_page_login_btn_loginDemo", "btnLoginNoAccount"),
			new ConvertPair("app_android_page_login_btn_loginFb", "btnLogInWithFacebook"),
			new ConvertPair("app_android_page_login_btn_forgot", "lblWebNoPwd"),
			new ConvertPair("app_android_page_login_btn_selectclub", "lblappselectclub"),

			new ConvertPair("app_android_page_forgot_lbl_login", "lblLogon"),
			new ConvertPair("app_android_page_forgot_btn_reset", "btnsignup"),
			new ConvertPair("app_android_page_forgot_msg_format_member_notFound", "msgMemberNotFound"),

			new ConvertPair("app_android_page_club_lbl_findUs", "ttlAbout"),

			new ConvertPair("app_android_page_exercisesChooser_btn_gotoMySchemes", "lblschemes"),
			new ConvertPair("app_android_page_exercisesChooser_btn_gotoExercisesSearch", "BTNSEARCH"),
			new ConvertPair("app_android_page_exercisesChooser_lbl_searchMsgHelp", "lblAppSearchExHelp"),
			new ConvertPair("app_android_page_exercisesChooser_lbl_searchPhrase", "lblexercise"),
			new ConvertPair("app_android_page_exercisesChooser_lbl_searchFilter", "lblSearchFilter"),
			new ConvertPair("app_android_page_exercisesChooser_lbl_searchPickerTitle", "LBLTYPE"),

			new ConvertPair("app_android_page_mySchemes_lbl_format_noItems", "lblNoschemesfound"),

			new ConvertPair("app_android_page_myScheme_lbl_validUntil", "LBLVALIDUNTIL", "{0}:"),
			new ConvertPair("app_android_page_myScheme_lbl_level", "lbllevel", "{0}:"),

			new ConvertPair("app_android_page_myScheme_level_value_1", "lblbeginnerlevel"),
			new ConvertPair("app_android_page_myScheme_level_value_2", "lblMediumlevel"),
			new ConvertPair("app_android_page_myScheme_level_value_3", "lblHardLevel"),
			new ConvertPair("app_android_page_myScheme_level_value_0", " "),
			new ConvertPair("app_android_page_myScheme_validTo_value_always", "lblAlways"),

			new ConvertPair("app_android_page_myScheme_lbl_note", "LBLNOTE", "{0}:"),
			new ConvertPair("app_android_page_mySchemeExercise_lbl_note", "LBLNOTE", "{0}:"),
			new ConvertPair("app_android_page_mySchemeExercise_lbl_duration", "LBLDURATION", "{0}:"),
			new ConvertPair("app_android_page_mySchemeExercise_lbl_level", "lbllevel", "{0}:"),
			new ConvertPair("app_android_page_mySchemeExercise_lbl_sets", "lblsets", "{0}:"),
			new ConvertPair("app_android_page_mySchemeExercise_lbl_weight", "lblweight", "{0}:"),
			new ConvertPair("app_android_page_mySchemeExercise_lbl_repeats", "lblRepeats", "{0}:"),
			new ConvertPair("app_android_page_mySchemeExercise_lbl_restTime", "lblrest", "{0}:"),
			new ConvertPair("app_android_page_mySchemeExercise_lbl_movement", "lblmovement", "{0}:"),
			new ConvertPair("app_android_page_mySchemeExercise_lbl_startPosition", "lblbeginposition", "{0}:"),
			new ConvertPair("app_android_page_mySchemeExercise_lbl_endPosition", "lblendposition", "{0}:"),

			new ConvertPair("app_android_page_generalSchemes_lbl_noItems", "msgnoresultsfound"),

			new ConvertPair("app_android_page_generalScheme_lbl_startPosition", "lblbeginposition", "{0}:"),
			new ConvertPair("app_android_page_generalScheme_lbl_endPosition", "lblendposition", "{0}:"),
			new ConvertPair("app_android_page_generalScheme_lbl_note", "LBLNOTE", "{0}:"),
			new ConvertPair("app_android_page_generalScheme_lbl_level", "lbllevel", "{0}:"),
			new ConvertPair("app_android_page_generalScheme_lbl_movement", "lblmovement", "{0}:"),

			new ConvertPair("app_android_page_profile_msg_ask_bindFbAccount", "msgbindfacebook"),
			new ConvertPair("app_android_page_profile_lbl_memberId", "lblmemberid"),
			new ConvertPair("app_android_page_profile_lbl_address", "LBLADDRESS"),
			new ConvertPair("app_android_page_profile_lbl_birthdate", "LBLBIRTHDAY"),
			new ConvertPair("app_android_page_profile_lbl_countVisits", "LBLNUMBERVISITS"),
			new ConvertPair("app_android_page_profile_lbl_currentSub", "LBLCURRENTSUBSCRIPTION"),
			new ConvertPair("app_android_page_profile_lbl_checkinMessage", "LBLSTATUS"),
			new ConvertPair("app_android_page_profile_lbl_settings", "chkSettings"),
			new ConvertPair("app_android_page_profile_lbl_email", "LBLEMAIL"),
			new ConvertPair("app_android_page_profile_lbl_cellPhone", "LBLMOBILE"),
			new ConvertPair("app_android_page_profile_lbl_phone", "LBLTELEPHONE"),
			new ConvertPair("app_android_page_profile_lbl_password", "LBLPASSWORD"),
			new ConvertPair("app_android_page_profile_lbl_newsletter", "lblnewsletter"),
			new ConvertPair("app_android_page_profile_btn_saveChanges", "msgSaveChanges"),

			new ConvertPair("app_android_page_reservations_lbl_notAvailable", "msgNoReservationFoundFor"),

			new ConvertPair("app_android_page_reservations_msg_format_ask_cancelReservation", "msgAskCancelReservation"),
			new ConvertPair("app_android_page_reservations_msg_format_ask_cancelWaitingListReservation", "msgAskRemove"),

			new ConvertPair("app_android_page_mySchemeExercise_lbl_day", "LBLDAY"),

        };

        /// <summary>
        /// Static and reassigned as a whole on each load, so a reader holds either the previous
        /// dictionary or the new one.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> Localization { get; private set; }

        /// <summary>
        /// Instances keep no state of their own; the constructor only triggers loading of the
        /// static table.
        /// </summary>
        public AppLocalizationModel(ConnectedUser connectedUser, LanguageEntry[] languages)
        {
            LoadResources(connectedUser, languages);
        }



        /// <summary>
        /// Logs an error but carries on when the user's language list has fewer than three entries.
        /// The message states how many entries the languages argument holds.
        /// </summary>
        static void LoadResources(ConnectedUser connectedUser, LanguageEntry[] languages)
        {
            if(connectedUser.Languages.Count < 3)
            {
                connectedUser.InsertLoggingError($"only {languages.Length} Languages found", "Api.AppLocalizationModel.LoadResources");
            }
            
            // The outer key is each LanguageEntry Id, so a repeated Id makes ToDictionary throw
            // before Localization is assigned. For each language, the whole Mapping is translated
            // into that language with LanguageResources.Translate and passed through GetResult. A
            // pair with no server key maps to null.
            Localization = languages.ToDictionary(
                entry => entry.Id,
                entry => Mapping.ToDictionary(
                    pair => pair.KeyNew,
                    pair => pair.KeyOriginal == null ? null : pair.GetResult(connectedUser.LanguageResources.Translate(pair.KeyOriginal, entry.Id))
                )
            );
        }
    }
}
