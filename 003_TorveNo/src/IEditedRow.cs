using System.ComponentModel;

namespace TorveNo
{
    /// <summary>A search row whose cells can be edited; Changed tells the search screen it has edits to save.</summary>
    public interface IEditedRow : INotifyPropertyChanged
    {
        bool Changed { get; }
    }
}
