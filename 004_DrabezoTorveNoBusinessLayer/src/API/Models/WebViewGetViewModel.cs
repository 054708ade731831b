/*
 * Describes a web page view and, for a split form, its fields spread over up to five steps, with
 * methods that find, reorder and filter those fields. Lookups read Step1 whenever its list exists,
 * but read Steps 2 to 5 only when HasSplitForm is set and that step has at least one field. The
 * editing methods walk all five steps through Steps regardless of that flag. Lookups and
 * MoveFieldToTop match names exactly, while Address is located ignoring case.
 * AddZIPAndCityAfterAddress and MakeOnlyVisibleData renumber SeqNo from 0; MoveFieldToTop instead
 * gives its field -4.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class WebViewGetViewModel
    {
        public int Id { get; set; }
        public bool LogonAfter { get; set; }
        public bool ShowMenu { get; set; }
        public string PageUrl { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string RedirectUrl { get; set; }
        public WebView.WebPageAction Action { get; set; }
        public string PostFunction { get; set; }
        public WebView.WebPageType Type { get; set; }

        public int? EMailId { get; set; }
        public string HtmlHeader { get; set; }
        public string HtmlFooter { get; set; }
        public string HtmlAfterSend { get; set; }
        public string RequiredFormPublicId { get; set; }

        public bool ItsmeEnabled { get; set; }
        public bool HasItsMeVisible { get; set; }

        public bool ChildRegistrationEnabled { get; set; }
        public bool CanMakeChildRegistration { get; set; }
        /// <summary>
        /// Same type nested, so a child view carries its own steps and field methods.
        /// </summary>
        public WebViewGetViewModel ChildWebView { get; set; }

        public bool HasSplitForm { get; set; }
        public WebViewSplitFormStep Step1 { get; set; }
        public WebViewSplitFormStep Step2 { get; set; }
        public WebViewSplitFormStep Step3 { get; set; }
        public WebViewSplitFormStep Step4 { get; set; }
        public WebViewSplitFormStep Step5 { get; set; }

        /// <summary>
        /// There is no HasVisibleStep1, because lookups search Step1 even when HasSplitForm is
        /// false.
        /// </summary>
        public bool HasVisibleStep2 => HasSplitForm && Step2 != null && Step2.Fields != null && Step2.Fields.Count > 0;
        public bool HasVisibleStep3 => HasSplitForm && Step3 != null && Step3.Fields != null && Step3.Fields.Count > 0;
        public bool HasVisibleStep4 => HasSplitForm && Step4 != null && Step4.Fields != null && Step4.Fields.Count > 0;
        public bool HasVisibleStep5 => HasSplitForm && Step5 != null && Step5.Fields != null && Step5.Fields.Count > 0;
        /// <summary>
        /// True only when at least one of Steps 2 to 5 passes its visibility check; fields in Step1
        /// do not count.
        /// </summary>
        public bool HasShowStepAddButton => HasVisibleStep2 || HasVisibleStep3 || HasVisibleStep4 || HasVisibleStep5;
        /// <summary>
        /// Checks only the first match from GetFieldByFieldName, so a NotVisible copy in an earlier
        /// step hides a visible copy in a later one.
        /// </summary>
        public bool HasVisibleField(string fieldName)
        {
            var field = GetFieldByFieldName(fieldName);

            return field != null && field.Value != WebView.WebPageFieldAccessType.NotVisible;
        }
        /// <summary>
        /// A missing field reads as NotVisible, so callers cannot tell an absent field from a
        /// hidden one.
        /// </summary>
        public WebView.WebPageFieldAccessType GetFieldValue(string fieldName) 
        {
            var field = GetFieldByFieldName(fieldName);

            if (field != null)
                return field.Value;

            return WebView.WebPageFieldAccessType.NotVisible;
        }
        /// <summary>
        /// Returns the first exact, case-sensitive match in step order. For example, with
        /// HasSplitForm false, a field that exists only in Step2 gives null.
        /// </summary>
        public WebViewSplitFormField GetFieldByFieldName(string fieldName)
        {
            var field = Step1?.Fields?.Where(x => x.Field == fieldName).FirstOrDefault();
            if (field != null)
                return field;

            if (HasVisibleStep2)
            {
                field = Step2.Fields.Where(x => x.Field == fieldName).FirstOrDefault();
                if (field != null)
                    return field;
            }
            if (HasVisibleStep3)
            {
                field = Step3.Fields.Where(x => x.Field == fieldName).FirstOrDefault();
                if (field != null)
                    return field;
            }
            if (HasVisibleStep4)
            {
                field = Step4.Fields.Where(x => x.Field == fieldName).FirstOrDefault();
                if (field != null)
                    return field;
            }
            if (HasVisibleStep5)
            {
                field = Step5.Fields.Where(x => x.Field == fieldName).FirstOrDefault();
                if (field != null)
                    return field;
            }
            return null;
        }

        /// <summary>
        /// For each step with an Address field, inserts Zip and then City right after the first
        /// Address, copying its access value. Example: [Name, Address, Phone] becomes [Name,
        /// Address, Zip, City, Phone] with SeqNo 0 to 4. Nothing checks for existing Zip or City
        /// fields, so a second call adds another pair.
        /// </summary>
        public void AddZIPAndCityAfterAddress()
        {

            foreach (var step in Steps)
            {
                if (step?.Fields != null)
                {
                    var addressIndex = step.Fields.FindIndex(f => f.Field.Equals(WebViewSplitFormFieldEnum.Address.ToString(), StringComparison.OrdinalIgnoreCase));
                    var addressField = step.Fields.FirstOrDefault(f => f.Field.Equals(WebViewSplitFormFieldEnum.Address.ToString(), StringComparison.OrdinalIgnoreCase));
                    if (addressIndex != -1)
                    {
                        step.Fields.InsertRange(addressIndex + 1, new List<WebViewSplitFormField>
                        {
                            new WebViewSplitFormField(WebViewSplitFormFieldEnum.Zip.ToString(), addressField.Value, MemberFieldLayout.Text, addressIndex + 1, false, "LBLZIP" ),
                            new WebViewSplitFormField(WebViewSplitFormFieldEnum.City.ToString(), addressField.Value, MemberFieldLayout.Text, addressIndex + 2, false, "LBLCITY" ),
                        });
                        ReArrangeStepFieldsSeqNo(step.Fields);
                    }
                }
            }
        }

        /// <summary>
        /// Sets each SeqNo to the field's list position starting at 0, discarding earlier values,
        /// including a -4 from MoveFieldToTop.
        /// </summary>
        public void ReArrangeStepFieldsSeqNo(List<WebViewSplitFormField> fields)
        {
            var i = 0;
            foreach (var field in fields)
            {
                field.SeqNo = i;
                i++;
            }
        }

        /// <summary>
        /// Builds a new list on each access and may hold null steps, which is why the loops use
        /// null checks.
        /// </summary>
        private List<WebViewSplitFormStep> Steps => new List<WebViewSplitFormStep>() { Step1, Step2, Step3, Step4, Step5 };

        /// <summary>
        /// Takes the first visible match in step order, removes every field with that name from all
        /// steps, hidden copies included, and puts the match first in Step1. Example: a visible
        /// Email in Step3 leaves Step3 and becomes Step1[0] with SeqNo -4, while the other Step1
        /// fields keep their numbers.
        /// </summary>
        public void MoveFieldToTop(string fieldName)
        {
            WebViewSplitFormField foundedField = null;
            foreach (var step in Steps)
            {
                if (step?.Fields != null && foundedField == null)
                {
                    foundedField = step.Fields.Where(x => x.Field == fieldName && x.Value != WebView.WebPageFieldAccessType.NotVisible).FirstOrDefault();
                }
            }

            // Returns before anything is removed, so the field is not lost when Step1 has no list
            // to receive it.
            if (foundedField == null || Step1?.Fields == null)
                return;

            // Rmove the field from other steps
            foreach (var step in Steps)
            {
                step?.Fields?.RemoveAll(x => x.Field == fieldName);
            }

            // Set to -4 without renumbering, so this SeqNo is below any value
            // ReArrangeStepFieldsSeqNo assigns.
            foundedField.SeqNo = -4;
            Step1.Fields.Insert(0, foundedField);
        }
        public void MakeOnlyVisibleData()
        {
            foreach (var step in Steps)
            {
                if (step?.Fields != null)
                {
                    // Assigns a new filtered list instead of filtering in place, so any reference
                    // held to the old list still sees the hidden fields.
                    step.Fields = step?.Fields.Where(x => x.Value != WebView.WebPageFieldAccessType.NotVisible).ToList();
                    ReArrangeStepFieldsSeqNo(step.Fields);
                }
            }
        }
    }

    /// <summary>
    /// Fields is not initialised, so a new step has a null list, and the methods that walk the
    /// steps check for that.
    /// </summary>
    public class WebViewSplitFormStep
    {
        public List<WebViewSplitFormField> Fields { get; set; }
    }

    public class WebViewSplitFormField
    {
        public WebViewSplitFormField(string field, WebView.WebPageFieldAccessType value, MemberFieldLayout fieldType, int seqNo, bool isExtraInfo = false, string translationKey = "", List<KeyValuePairModel> data = null)
        {
            Field = field;
            Value = value;
            FieldType = fieldType;
            SeqNo = seqNo;
            IsExtraInfo = isExtraInfo;
            TranslationKey = translationKey;
            Data = data;
        }
        public string Field { get; set; }
        public string TranslationKey { get; set; }
        public WebView.WebPageFieldAccessType Value { get; set; }
        public MemberFieldLayout FieldType { get; set; }
        public bool IsExtraInfo { get; set; }
        public int SeqNo { get; set; }
        public List<KeyValuePairModel> Data { get; set; }
    }
}
