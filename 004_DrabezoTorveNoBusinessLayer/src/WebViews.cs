/*
 * Loads every row of the STWEBPAGE table into a private DataTable at construction and wraps each
 * row not marked Deleted as a WebView item, which FindById and FindByName then scan in order.
 * GetWebViewSplitData turns one web view into a WebViewGetViewModel in one of two ways. If the
 * view carries JSON, that JSON is deserialized. Otherwise (or with no view) step 1 is built from
 * the view's per-field access values and up to 30 parameter-configured info fields.
 * GetWebViewSplitSignupData builds on that result: it fills dropdown options, resolves the header
 * and footer HTML for a language, forces field layouts and prepends name and email fields.
 * GetWebViewSplitData and HasChildRegistrationActive both find the child-registration view by
 * looking up a description equal to the ChildRegistration enum name in ConnectedUser.WebViews.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Drabezo.TorveNo.BusinessLayer.API.Models;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Holds the loaded table in mPages next to the base class's Items list; each item is
    /// constructed from one of that table's rows.
    /// </summary>
    public class WebViews: BaseEnumerable<WebView>
    {
        // Properties
        protected override string TitleKey { get { return "lblOnlineRegistrationForms"; } }

        protected override string SubtitleKey { get { return "lblAddEditWebViews"; } }

        /// <summary>
        /// Filled only when the constructor runs with hasReset true; otherwise it stays null and
        /// the constructor adds no items.
        /// </summary>
        private readonly DLGeneral.STWEBPAGEDataTable mPages;

        /// <summary>
        /// Passing hasReset false skips the database read entirely, so this constructor leaves the
        /// collection empty.
        /// </summary>
        public WebViews(ConnectedUser aConnectedUser, bool hasReset = true): base(aConnectedUser)
        {
            if (hasReset)
            {
                mPages = new DLGeneral.STWEBPAGEDataTable();
                // A fresh adapter is created and disposed per construction; Fill must finish
                // before ResetList, which builds the items from mPages.
                using (var lTableAdapter = TableAdapters.Create<DLGeneralTableAdapters.STWEBPAGETableAdapter>()) 
                {
                    lTableAdapter.Fill(mPages);
                    ResetList();
                }
            }
        }

        private void ResetList()
        {
            // Clearing and refilling happen under the base class's Lock, so other code holding
            // that lock never sees a half-built list.
            lock (Lock)
            {
                Items.Clear();

                foreach (DLGeneral.STWEBPAGERow lRow in mPages.Rows)
                {
                    // Rows marked Deleted still sit in the DataTable until changes are accepted,
                    // so they are filtered out here.
                    if (lRow.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new WebView(ConnectedUser, lRow));
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan over the enumerated items; returns the first item whose Id matches, or null
        /// when none does or the list is empty.
        /// </summary>
        public WebView FindById(int aId)
        {
            foreach (var webView in this)
            {
                if (webView.Id == aId)
                {
                    return webView;
                }
            }
            return null;
        }

        /// <summary>
        /// Case-insensitive through ToUpper on both sides, so "registration" matches a description
        /// "Registration". An empty list returns null, but a null aName throws
        /// NullReferenceException once there is at least one item.
        /// </summary>
        public WebView FindByName(string aName)
        {
            foreach (var webView in this)
            {
                if (webView.Description.ToUpper() == aName.ToUpper())
                {
                    return webView;
                }
            }
            return null;
        }

        /// <summary>
        /// Get a WebViewModel that holds all data about a webview, and the input forms to fill it.
        /// </summary>
        /// <param name="webView">If a webView is null, the registration webview will be taken as default.</param>
        /// <returns>A ViewModel that contains all input forms to do a registration.</returns>
        public WebViewGetViewModel GetWebViewSplitData(WebView webView, int ownerId)
        {
            // Collects the step 1 fields in display order for the column-based build.
            List<WebViewSplitFormField> s1;
            // No view, or a view whose JsonConfiguration is blank, takes the column-based build;
            // any other view is rebuilt from its stored JSON.
            if (webView == null || String.IsNullOrWhiteSpace(webView.JsonConfiguration))
            {
                #region Create step 1 from webview object
            // Each access value is the matching WebView property converted to Int16 and cast to
            // WebPageFieldAccessType. The (object) cast gives both branches of the conditional one
            // type, so Convert.ToInt16(object) accepts whatever type the property has. Without a
            // view every field gets 1 except Company, which gets 3. The fixed fields take orders 1
            // to 11.
            s1 = new List<WebViewSplitFormField>()
            {
                new WebViewSplitFormField (nameof(WebViewSplitFormFieldEnum.MobileNbr), (WebView.WebPageFieldAccessType)Convert.ToInt16(webView == null ? 1 : (object)webView.MobileNbr), MemberFieldLayout.Text, 1, false, "LBLMOBILE"),
                new WebViewSplitFormField (nameof(WebViewSplitFormFieldEnum.DoB), (WebView.WebPageFieldAccessType)Convert.ToInt16(webView == null ? 1 : (object)webView.DoB), MemberFieldLayout.Datebox, 2, false, "LBLDAYOFBIRTH"),
                new WebViewSplitFormField (nameof(WebViewSplitFormFieldEnum.Address), (WebView.WebPageFieldAccessType)Convert.ToInt16(webView == null ? 1 : (object)webView.Address), MemberFieldLayout.Text, 3, false, "LBLADDRESS"),
                new WebViewSplitFormField (nameof(WebViewSplitFormFieldEnum.Country), (WebView.WebPageFieldAccessType)Convert.ToInt16(webView == null ? 1 : (object)webView.Country), MemberFieldLayout.List, 4, false, "LBLCOUNTRY"),
                new WebViewSplitFormField (nameof(WebViewSplitFormFieldEnum.Gender), (WebView.WebPageFieldAccessType)Convert.ToInt16(webView == null ? 1 : (object)webView.Gender), MemberFieldLayout.List, 5, false, "BTNSEX"),
                new WebViewSplitFormField (nameof(WebViewSplitFormFieldEnum.Language), (WebView.WebPageFieldAccessType)Convert.ToInt16(webView == null ? 1 : (object)webView.Language), MemberFieldLayout.List, 6, false, "LBLLANGUAGE"),
                new WebViewSplitFormField (nameof(WebViewSplitFormFieldEnum.NationalID), (WebView.WebPageFieldAccessType)Convert.ToInt16(webView == null ? 1 : (object)webView.NationalID), MemberFieldLayout.Number, 7, false, "lblNationalId"),
                new WebViewSplitFormField (nameof(WebViewSplitFormFieldEnum.Club), (WebView.WebPageFieldAccessType)Convert.ToInt16(webView == null ? 1 : (object)webView.Club), MemberFieldLayout.List, 8, false, "lblclub"),
                new WebViewSplitFormField (nameof(WebViewSplitFormFieldEnum.Password), (WebView.WebPageFieldAccessType)Convert.ToInt16(webView == null ? 1 : (object)webView.Password), MemberFieldLayout.Text, 9, false, "LBLPASSWORD"),
                new WebViewSplitFormField (nameof(WebViewSplitFormFieldEnum.Note), (WebView.WebPageFieldAccessType)Convert.ToInt16(webView == null ? 1 : (object)webView.Note), MemberFieldLayout.Text, 10, false, "LBLMEMO"),
                new WebViewSplitFormField (nameof(WebViewSplitFormFieldEnum.Company), (WebView.WebPageFieldAccessType)Convert.ToInt16(webView == null ? 3 : (object)webView.Company), MemberFieldLayout.Text, 11, false, "lblcompanyname"),
            };

                // Picture is already typed as an access value, so it is passed without conversion;
                // with no view it is added hidden at order 12.
                if (webView != null)
                {
                    s1.Add(new WebViewSplitFormField(nameof(WebViewSplitFormFieldEnum.Picture), webView.Picture, MemberFieldLayout.FileUpload, 12, false, "lblUploadPicture"));
                }
                else
                {
                    s1.Add(new WebViewSplitFormField(nameof(WebViewSplitFormFieldEnum.Picture), WebView.WebPageFieldAccessType.NotVisible, MemberFieldLayout.FileUpload, 12, false, "lblUploadPicture"));
                }

                Int32 lOrder = 12;
                // Info fields 1 to 30 default to NotVisible without a view; with one, get_Info
                // supplies the access value for ownerId.
                for (Int32 i = 1; i <= 30; i++)
                {
                    WebView.WebPageFieldAccessType lInfoField = WebView.WebPageFieldAccessType.NotVisible;
                    if (webView != null)
                    {
                        lInfoField = webView.get_Info(i, ownerId);
                    }

                    // Only fields whose member_fields_{i}_text parameter is non-empty and which
                    // the connected user reports as active for ownerId are added, and that text
                    // becomes the label key. A numeric member_fields_{i}_dddw value is cast
                    // straight to MemberFieldLayout; anything else gives Text. These pass true
                    // where the fixed fields pass false.
                    if ((GetParameterValue("member_fields_" + i + "_text").Length > 0) && (!ConnectedUser.MemberFieldInactive(i, ownerId)))
                    {
                        s1.Add(new WebViewSplitFormField($"INFO_{i}", lInfoField,
                                ConnectedUser.Parameters.IsParameterNumeric("member_fields_" + i + "_dddw", ownerId) ? (MemberFieldLayout)Convert.ToInt32(ConnectedUser.GetParameterValue("member_fields_" + i + "_dddw", ownerId)) : MemberFieldLayout.Text,
                                lOrder + 1, true, GetParameterValue("member_fields_" + i + "_text")));
                    }
                }
                #endregion

                // This branch checks only that a view with the ChildRegistration description
                // exists. Any exception is logged and leaves the flag false.
                bool ChildRegistrationEnabled = false;
                try
                {
                    ChildRegistrationEnabled = ConnectedUser.WebViews.FindByName(WebView.WebPageType.ChildRegistration.ToString()) != null;
                }
                catch (Exception e)
                {
                    this.InsertLoggingError(e, "WebViews=> ChildRegistration", "Error throwing when access Child registration json values.");
                }
                // Without a view the model falls back to Id 0, no logon after or menu, Action
                // MakeMember, Type Registration and empty strings. EMailId is 0 without a view, -1
                // when NoEMail is set, and otherwise the view's EMailId. Only Step1 is filled, and
                // HasSplitForm is false.
                var WebViewModel = new WebViewGetViewModel()
                {
                    Id = webView?.Id ?? 0,
                    LogonAfter = webView?.LogonAfter ?? false,
                    ShowMenu = webView?.ShowMenu ?? false,
                    Name = webView?.Description ?? "",
                    RedirectUrl = webView?.RedirectUrl ?? "",
                    Action = webView?.Action ?? WebView.WebPageAction.MakeMember,
                    PostFunction = webView?.PostFunction ?? "",
                    Type = webView?.Type ?? WebView.WebPageType.Registration,
                    EMailId = webView == null ? 0 : webView.NoEMail ? -1 : webView.EMailId,
                    HtmlHeader = webView?.HtmlHeader ?? "",
                    HtmlFooter = webView?.HtmlFooter ?? "",
                    HtmlAfterSend = webView?.HtmlAfterSend ?? "",
                    ChildRegistrationEnabled = ChildRegistrationEnabled,
                    HasSplitForm = false,
                    Step1 = new WebViewSplitFormStep { Fields = s1 }
                };
                // The numeric type picks the page: 3, 4, 5, 6 and 1 map to fixed routes. Any other
                // value, for example 2, gives "Registration/Inscription/" followed by the
                // description, so a view described "Summer" yields
                // "Registration/Inscription/Summer".
                if (webView != null)
                {
                    if (Convert.ToInt32(webView.Type) == 3)
                    {
                        WebViewModel.PageUrl = "Registration/WebShopWizard";
                    }
                    else if (Convert.ToInt32(webView.Type) == 4)
                    {
                        WebViewModel.PageUrl = "Registration/BookingWizard";
                    }
                    else if (Convert.ToInt32(webView.Type) == 5)
                    {
                        WebViewModel.PageUrl = "Registration/Coupon";
                    }
                    else if (Convert.ToInt32(webView.Type) == 6)
                    {
                        WebViewModel.PageUrl = "Registration/App";
                    }
                    else if (Convert.ToInt32(webView.Type) == 1)
                    {
                        WebViewModel.PageUrl = "Registration";
                    }
                    else
                    {
                        WebViewModel.PageUrl = "Registration/Inscription/" + webView.Description;
                    }
                }
                else
                {
                    WebViewModel.PageUrl = "Registration";
                }

                return WebViewModel;
            }
            else
            {
                #region Create step 1 from JSON
                // The JSON holds the whole model, steps included; deserialization sits outside the
                // try, so malformed JSON throws out of this method. Afterwards only Id, EMailId
                // and the child-registration flags are overwritten.
                var webViewModel = JsonConvert.DeserializeObject<WebViewGetViewModel>(webView.JsonConfiguration);
                try
                {
                    var child = ConnectedUser.WebViews.FindByName(WebView.WebPageType.ChildRegistration.ToString());
                    // Unlike the column-based branch, the found view must also have Type
                    // ChildRegistration, not merely the matching description.
                    webViewModel.ChildRegistrationEnabled = (child != null) && (child.Type == WebView.WebPageType.ChildRegistration);
                }
                catch(Exception e)
                {
                    webViewModel.ChildRegistrationEnabled = false;
                    this.InsertLoggingError(e, "WebViews=> ChildRegistration", "Error throwing when access Child registration json values.");
                }
                // The CanMakeChildRegistration stored in the JSON survives only while child
                // registration is enabled; otherwise it is forced to false.
                if(!webViewModel.ChildRegistrationEnabled)
                {
                    webViewModel.CanMakeChildRegistration = false;
                }
                webViewModel.Id = webView.Id;
                // Same EMailId rule as the column-based build: NoEMail gives -1, overriding
                // whatever the JSON held.
                webViewModel.EMailId = webView.NoEMail ? -1 : webView.EMailId;
                return webViewModel;
                #endregion
            }
        }

        /// <summary>
        /// This method returns all Registration Fields as WebViewSplitFormFields.
        /// </summary>
        public WebViewGetViewModel GetWebViewSplitSignupData (WebView webView, int ownerId, LanguageEntry[] languages, String languageId, WebView.WebPageType webViewType = WebView.WebPageType.Registration)
        {
            // Unlike GetWebViewSplitData, webView must not be null here; its properties are read
            // directly.
            // GetWebViewSplitData reads the JSON configuration itself when one is set.
            WebViewGetViewModel webViewFields = this.GetWebViewSplitData(webView, ownerId);
            webViewFields.Id = webView.Id;
            
            // CUST_CUSTOMER + INFO Fields
            #region INFO_FIELDS
            for (int i = 1; i <= 30; i++)
            {
                // For each info field labelled for ownerId, the layout is recomputed and the
                // existing INFO_i field's label, layout and options are replaced. Info fields
                // absent from the model are not added here.
                if (!String.IsNullOrWhiteSpace(this.GetParameterValue($"member_fields_{i}_text", ownerId)))
                {
                    var type = MemberFieldLayout.Text;
                    if (this.ConnectedUser.Parameters.IsParameterNumeric($"member_fields_{i}_dddw", ownerId))
                    {
                        type = (MemberFieldLayout)Convert.ToInt32(this.ConnectedUser.GetParameterValue($"member_fields_{i}_dddw", ownerId));
                    }
                    #region Get Dropdowns
                    var data = new List<KeyValuePairModel>();
                    // Only list, multi-select and combobox layouts get options, taken from active
                    // InfoFields(0) entries whose Id equals i. The key is the raw description and
                    // the value is trimmed and then HTML-encoded, so " A&B " gives the value
                    // "A&amp;B". Other layouts get an empty list.
                    if (type == MemberFieldLayout.List || type == MemberFieldLayout.MultiSelect || type == MemberFieldLayout.Combobox)
                    {
                        foreach (var infoField in this.ConnectedUser.InfoFields(0))
                        {
                            if(infoField.Id == i && infoField.Active){
                                data.Add(new KeyValuePairModel
                                {
                                    Key = infoField.Description,
                                    Value = HttpUtility.HtmlEncode(infoField.Description.Trim())
                                });
                            }
                        }
                    }
                    #endregion
                    var field = webViewFields.GetFieldByFieldName($"INFO_{i}");
                    if (field != null) {
                        field.TranslationKey = this.ConnectedUser.GetParameterValue($"member_fields_{i}_text", ownerId);
                        field.FieldType = type;
                        field.Data = data;
                    }
                }
            }
            #endregion

            #region INFO_DDWD
            // Country is forced to a list whose keys are country codes and whose values are the
            // names translated for languageId.
            var countryField = webViewFields.GetFieldByFieldName(WebViewSplitFormFieldEnum.Country.ToString());
            if (countryField != null)
            {
                countryField.FieldType = MemberFieldLayout.List;
                countryField.Data = new List<KeyValuePairModel>();
                foreach (var country in Countries.GetAll())
                {
                    countryField.Data.Add(new KeyValuePairModel
                    {
                        Key = country.CountryCode,
                        Value = country.GetTranslationOfCountry(languageId)
                    });
                }
            }
            // With at most one club, the Club field is stripped from all five steps. Steps or
            // their field lists that are null are skipped by the check below.
            if (this.ConnectedUser.Clubs.Count <= 1)
            {
                List<WebViewSplitFormStep> steps = new List<WebViewSplitFormStep>()
                {
                    webViewFields.Step1, webViewFields.Step2, webViewFields.Step3, webViewFields.Step4, webViewFields.Step5
                };
                foreach (WebViewSplitFormStep step in steps)
                {
                    if (step?.Fields != null)
                    {
                        step.Fields.RemoveAll(x => x.Field == WebViewSplitFormFieldEnum.Club.ToString());
                    }
                }
            }
            // Club options use the club id as a string key and its description as the value.
            var clubField = webViewFields.GetFieldByFieldName(WebViewSplitFormFieldEnum.Club.ToString());
            if (clubField != null)
            {
                clubField.FieldType = MemberFieldLayout.List;
                clubField.Data = new List<KeyValuePairModel>();
                foreach (var c in this.ConnectedUser.Clubs)
                {
                    clubField.Data.Add(new KeyValuePairModel
                    {
                        Key = Convert.ToString(c.Id),
                        Value = c.Description
                    });
                }
            }
            // Gender options are added in the order Male, Female, Others with keys "1", "0" and
            // "2", and the enum names as values.
            var genderField = webViewFields.GetFieldByFieldName(WebViewSplitFormFieldEnum.Gender.ToString());
            if (genderField != null)
            {
                genderField.FieldType = MemberFieldLayout.List;
                genderField.Data = new List<KeyValuePairModel>();
                genderField.Data.Add(new KeyValuePairModel
                {
                    Key = Convert.ToString(1),
                    Value = GenderType.Male.ToString()
                });
                genderField.Data.Add(new KeyValuePairModel
                {
                    Key = Convert.ToString(0),
                    Value = GenderType.Female.ToString()
                });
                genderField.Data.Add(new KeyValuePairModel
                {
                    Key = Convert.ToString(2),
                    Value = GenderType.Others.ToString()
                });
            }
            // Language options come from the languages argument, keyed by id; a null array throws
            // here if a Language field exists.
            var langField = webViewFields.GetFieldByFieldName(WebViewSplitFormFieldEnum.Language.ToString());
            if (langField != null)
            {
                langField.FieldType = MemberFieldLayout.List;
                langField.Data = new List<KeyValuePairModel>();
                foreach (var l in languages)
                {
                    langField.Data.Add(new KeyValuePairModel
                    {
                        Key = Convert.ToString(l.Id),
                        Value = l.Description
                    });
                }
            }
            #endregion

            #region WVP_TEXT
            // Each HTML reference is read from webView, not from the model, so values held in the
            // JSON are replaced. A blank reference, or a lookup that returns null for languageId,
            // gives an empty string.
            var footerTxt = string.IsNullOrWhiteSpace(webView.HtmlFooter) ? null : this.ConnectedUser.Htmls.GetHtml(webView.HtmlFooter, languageId);
            webViewFields.HtmlFooter = footerTxt == null ? string.Empty : footerTxt.HTML;
            var headerTxt = string.IsNullOrWhiteSpace(webView.HtmlHeader) ? null : this.ConnectedUser.Htmls.GetHtml(webView.HtmlHeader, languageId);
            webViewFields.HtmlHeader = headerTxt == null ? string.Empty : headerTxt.HTML;
            var afterTxt = string.IsNullOrWhiteSpace(webView.HtmlAfterSend) ? null : this.ConnectedUser.Htmls.GetHtml(webView.HtmlAfterSend, languageId);
            webViewFields.HtmlAfterSend = afterTxt == null ? string.Empty : afterTxt.HTML;
            #endregion

            // Field Changes
            #region FIELD_CHANGES
            // Address
            var addressField = webViewFields.GetFieldByFieldName(WebViewSplitFormFieldEnum.Address.ToString());
            // AddZIPAndCityAfterAddress is called only when an Address field exists.
            if (addressField != null)
            {
                addressField.FieldType = MemberFieldLayout.Text;
                webViewFields.AddZIPAndCityAfterAddress();
            }
            // DoB
            var dobField = webViewFields.GetFieldByFieldName(WebViewSplitFormFieldEnum.DoB.ToString());
            // These fixed fields get their layout forced regardless of what the JSON or the column
            // build gave them; for example MobileNbr, built as Text, becomes Mobile.
            if (dobField != null)
            {
                dobField.FieldType = MemberFieldLayout.Datebox;
            }
            // Mobile
            var mobField = webViewFields.GetFieldByFieldName(WebViewSplitFormFieldEnum.MobileNbr.ToString());
            if (mobField != null)
            {
                mobField.FieldType = MemberFieldLayout.Mobile;
            }
            // National ID
            var nationalIDField = webViewFields.GetFieldByFieldName(WebViewSplitFormFieldEnum.NationalID.ToString());
            if (nationalIDField != null)
            {
                nationalIDField.FieldType = MemberFieldLayout.Number;
            }
            // Password
            var passwordField = webViewFields.GetFieldByFieldName(WebViewSplitFormFieldEnum.Password.ToString());
            if (passwordField != null)
            {
                passwordField.FieldType = MemberFieldLayout.Text;
            }
            // Memo
            var memoField = webViewFields.GetFieldByFieldName(WebViewSplitFormFieldEnum.Note.ToString());
            if(memoField != null)
            {
                memoField.FieldType = MemberFieldLayout.Text;
            }
            // Company
            var companyField = webViewFields.GetFieldByFieldName(WebViewSplitFormFieldEnum.Company.ToString());
            if (companyField !=null)
            {
                companyField.FieldType = MemberFieldLayout.Text;
            }
            // Picture
            var pictureField = webViewFields.GetFieldByFieldName(WebViewSplitFormFieldEnum.Picture.ToString());
            if (pictureField != null)
            {
                pictureField.FieldType = MemberFieldLayout.FileUpload;
            }

            // For app registration without a visible Picture field, one is appended to Step1 with
            // order Count + 1; a Step1 of 14 fields gives order 15. It is mandatory only when
            // app_signup_picture_mandatory is exactly "1".
            if (webViewType == WebView.WebPageType.AppRegistration)
            {
                // Mandatory Photo upload if configured
                if (pictureField == null || pictureField.Value == WebView.WebPageFieldAccessType.NotVisible)
                {
                    if (this.ConnectedUser.GetParameterValue("app_signup_picture_mandatory", ownerId) == "1")
                    {
                        webViewFields.Step1.Fields.Add(new WebViewSplitFormField("Picture", WebView.WebPageFieldAccessType.VisibleMandatory, MemberFieldLayout.FileUpload, webViewFields.Step1.Fields.Count + 1, false, "lblUploadPicture"));
                    }
                    else
                    {
                        webViewFields.Step1.Fields.Add(new WebViewSplitFormField("Picture", WebView.WebPageFieldAccessType.VisibleNotMandatory, MemberFieldLayout.FileUpload, webViewFields.Step1.Fields.Count + 1, false, "lblUploadPicture"));
                    }
                }
            }

            // First name, last name and email are prepended as mandatory fields; their orders -3
            // to -1 sit below the 1-based orders of the other fields.
            webViewFields.Step1.Fields.InsertRange(0, new List<WebViewSplitFormField>()
            {
                new WebViewSplitFormField("FirstName", WebView.WebPageFieldAccessType.VisibleMandatory, MemberFieldLayout.Text, -3, false, "LBLFIRSTNAME"),
                new WebViewSplitFormField("LastName", WebView.WebPageFieldAccessType.VisibleMandatory, MemberFieldLayout.Text, -2, false, "lblLastName"),
                new WebViewSplitFormField("Email", WebView.WebPageFieldAccessType.VisibleMandatory, MemberFieldLayout.Email, -1, false, "Email")
            });

            // Move Picture to the top so it is the first field.
            webViewFields.MoveFieldToTop(WebViewSplitFormFieldEnum.Picture.ToString());

            // Runs last so it sees every field added or moved above, including the prepended ones.
            webViewFields.MakeOnlyVisibleData();
            #endregion
            return webViewFields;
        }

        /// <summary>
        /// Looks up the view whose description equals lPageType's name, Registration by default. It
        /// returns false when there is no such view or it has no JSON.
        /// </summary>
        public bool HasChildRegistrationActive(WebView.WebPageType lPageType = WebView.WebPageType.Registration, Int32 ownerId = 0)
        {
            WebView webview = ConnectedUser.WebViews.FindByName(lPageType.ToString());
            if(webview == null || String.IsNullOrWhiteSpace(webview.JsonConfiguration))
            {
                return false;
            }

            // Malformed JSON throws from here, as only the child lookup below is guarded.
            WebViewGetViewModel webViewFields = JsonConvert.DeserializeObject<WebViewGetViewModel>(webview.JsonConfiguration);
            try
            {
                var child = ConnectedUser.WebViews.FindByName(WebView.WebPageType.ChildRegistration.ToString());
                // Applies the same rule as GetWebViewSplitData's JSON branch, but any exception is
                // swallowed without logging and counts as disabled.
                webViewFields.ChildRegistrationEnabled = (child != null) && (child.Type == WebView.WebPageType.ChildRegistration);
            }
            catch
            {
                webViewFields.ChildRegistrationEnabled = false;
            }
            if (!webViewFields.ChildRegistrationEnabled)
            {
                webViewFields.CanMakeChildRegistration = false;
            }

            // The result is the stored CanMakeChildRegistration, which can be true only when the
            // child-registration view exists with the ChildRegistration type.
            return webViewFields.CanMakeChildRegistration;
        }
    }
}
