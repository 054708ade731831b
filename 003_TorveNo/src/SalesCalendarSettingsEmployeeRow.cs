/*
 * Holds one employee's id, name, active state and inclusion flag for a settings grid; only
 * Included raises change notification, through ObservableObject.Set.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorveNo
{
    /// <summary>
    /// One row of the sales-calendar settings grid.
    /// </summary>
    internal sealed class SalesCalendarSettingsEmployeeRow : ObservableObject
    {
        private bool _included;

        public int EmpId { get; set; }
        public string Name { get; set; }
        public bool Active { get; set; }

        public bool Included
        {
            get => _included;
            set => Set(ref _included, value, nameof(Included));
        }
    }
}
