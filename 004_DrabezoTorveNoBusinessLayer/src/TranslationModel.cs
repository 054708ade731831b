/*
 * Plain data holder carrying one language's translated texts as settable string properties, with
 * no behaviour of its own.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public class TranslationModel
    {
        public string LanguageId { get; set; }
        public string Transaction { get; set; }
        public string Note { get; set; }
        public string NoteLong { get; set; }
        public string OnlineShort { get; set; }
        public string OnlineLong { get; set; }
    }
}
