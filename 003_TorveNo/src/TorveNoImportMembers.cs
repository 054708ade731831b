/*
 * Row models for a member-import window: one pairs a source column with its editable mapping,
 * passing edits through the base class's Set, and the other holds a log line with its kind.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace TorveNo
{
    /// <summary>One row in the column-mapping <see cref="DataGrid"/>.</summary>
    internal sealed class ImportMembersColumnRow : ObservableObject
    {
        public string Column { get; set; } = string.Empty;
        public string Mapping
        {
            get => _mapping;
            // A null value is stored as an empty string, so Mapping never returns null.
            set => this.Set(ref _mapping, value ?? string.Empty, nameof(Mapping));
        }
        private string _mapping = string.Empty;
    }

    /// <summary>One entry in the scrollable log.</summary>
    internal sealed class ImportMembersLogRow
    {
        public string Text { get; set; } = string.Empty;
        public MemberImportLogKind Kind { get; set; }
    }
}
