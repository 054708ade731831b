/*
 * Describes a web page form: header and footer HTML, minimum password length, page type and one
 * access setting per standard field, plus info entries, key and value choice lists, redirect and
 * auto-login settings and grouped custom resources. Unlike WebViewGetViewModel, each standard
 * field's access sits in its own property rather than in step lists.
 */
using System.Collections.Generic;
using System.Linq;


namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class WebViewModel
    {
        public int Id { get; set; }
        public string HtmlHeader { get; set; }
        public string HtmlFooter { get; set; }
        public int MinPasswordLength { get; set; }

        public WebView.WebPageType Type { get; set; }

        public WebView.WebPageFieldAccessType MobileNbr { get; set; }
        public WebView.WebPageFieldAccessType Language { get; set; }
        public WebView.WebPageFieldAccessType Address { get; set; }
        public WebView.WebPageFieldAccessType DoB { get; set; }
        public WebView.WebPageFieldAccessType Gender { get; set; }
        public WebView.WebPageFieldAccessType NationalID { get; set; }
        public WebView.WebPageFieldAccessType Club { get; set; }
        public WebView.WebPageFieldAccessType Password { get; set; }
        public WebView.WebPageFieldAccessType Note { get; set; }
        public WebView.WebPageFieldAccessType Country { get; set; }

        public List<WebViewInfoModel> Infos { get; set; }

        public List<KeyValuePairModel> Countries { get; set; }
        public List<KeyValuePairModel> Clubs { get; set; }
        public List<KeyValuePairModel> Languages { get; set; }

        public WebView.WebPageFieldAccessType Picture { get; set; }

        public WebView.WebPageFieldAccessType CompanyName { get; set; }

        public string RedirectUrl { get; set; }
        public bool AutoLogin { get; set; }

        /// <summary>
        /// Each IGrouping pairs a string key with its ResourcesGetDTO entries; the list stays null
        /// until assigned.
        /// </summary>
        public List<IGrouping<string, ResourcesGetDTO>> CustomResources { get; set; }
    }
}
