using System.Collections;
using System.ComponentModel;
using System.Threading.Tasks;

namespace TorveNo
{
    /// <summary>
    /// What a search screen asks of its view-model, whatever its row type: search, clear the filters, the export
    /// name and the count of the selected rows.
    /// </summary>
    public interface ISearchViewModel : INotifyPropertyChanged
    {
        string ExportName { get; }
        void ClearFilters();
        Task SearchAsync(SearchMode aMode);
        void UpdateCount(IList aSelected);
    }
}
