

/*
 * Holds one info entry for a web view, with layout, label, position, access type and an untyped
 * Data object, plus a string key and value pair used for choice lists.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class WebViewInfoModel
    {
        public MemberFieldLayout LayoutType { get; set; }
        public string LabelText { get; set; }
        public int Position { get; set; }
        public WebView.WebPageFieldAccessType FieldAccessType { get; set; }
        public object Data { get; set; }
    }
    public class KeyValuePairModel
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
