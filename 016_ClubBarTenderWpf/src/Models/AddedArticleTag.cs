/*
 * Holds a description together with a count and an observable list of added sub-item strings.
 */
using System.Collections.ObjectModel;

namespace Club_BarTender_Wpf.Models
{
    public class AddedArticleTag
    {
        public string Discription { get; set; }
        public int AddedSubItems { get; set; }
        public ObservableCollection<string> AddedSubItemslist { get; set; }
    }
}
