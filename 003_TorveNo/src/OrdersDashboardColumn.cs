/*
 * Holds one status column of the order board as two lists: the full set of cards from the last
 * load, and a filtered, observable subset that the view binds to. SetAll replaces the full list,
 * stamps each card with this column so the drag rules can find where it came from, and then
 * reapplies the search text. ApplyFilter rebuilds Cards from All and raises change notices for
 * Count and IsEmpty, because both are computed from Cards and would not refresh on their own.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>Kolom van een verkooporderstatus op het standaarddashboard.</summary>
    public sealed class OrdersDashboardColumn : ObservableObject, IKanbanColumn
    {
        public SalesOrderStatus Status { get; set; }
        /// <summary>
        /// With no status set the id is 0, and CanMove in the view model refuses any move to or
        /// from a column with id 0.
        /// </summary>
        public int StatusId => Status?.Id ?? 0;
        public string Title { get; set; }

        /// <summary>Afgesloten status: enkel orders van de laatste X dagen (instelling), header
        /// met een dagen-pil.</summary>
        public bool IsClosed { get; set; }
        public string ClosedDaysText { get; set; }

        /// <summary>Accent: kopraand, accentbol, totaalbedrag.</summary>
        public Brush Accent { get; set; }
        /// <summary>Einde van de verloopstreep onder de titel.</summary>
        public Brush AccentFade { get; set; }
        /// <summary>Lichte tint onder de titel (gradient naar transparant) en de drop-zone.</summary>
        public Brush AccentTint { get; set; }

        public string EmptyTitle { get; set; }
        public string EmptySubtitle { get; set; }

        public int Count => Cards.Count;
        public bool IsEmpty => Cards.Count == 0;

        private bool _dropTarget;
        /// <summary>
        /// Set raises a change notice, so the view can highlight the column while a card is dragged
        /// over it.
        /// </summary>
        public bool IsDropTarget { get => _dropTarget; set => Set(ref _dropTarget, value); }

        public List<OrdersDashboardCard> All { get; private set; } = new List<OrdersDashboardCard>();
        public ObservableCollection<OrdersDashboardCard> Cards { get; } = new ObservableCollection<OrdersDashboardCard>();

        public void SetAll(List<OrdersDashboardCard> aCards, string aFilter)
        {
            // A null list becomes an empty one, so ApplyFilter and OrderIds never see null.
            All = aCards ?? new List<OrdersDashboardCard>();
            foreach (OrdersDashboardCard lCard in All)
                lCard.Column = this;
            ApplyFilter(aFilter);
        }

        public void ApplyFilter(string aFilter)
        {
            string lFilter = (aFilter ?? string.Empty).Trim();
            Cards.Clear();
            foreach (OrdersDashboardCard lCard in All)
            {
                // Matching is a case-insensitive substring test on name or subtitle, so filter
                // "12" keeps a card with subtitle "#1234 · 50.00"; an empty or whitespace-only
                // filter keeps every card.
                if (lFilter.Length == 0
                    || (lCard.Name ?? string.Empty).IndexOf(lFilter, System.StringComparison.OrdinalIgnoreCase) >= 0
                    || (lCard.Subtitle ?? string.Empty).IndexOf(lFilter, System.StringComparison.OrdinalIgnoreCase) >= 0)
                    Cards.Add(lCard);
            }
            OnPropertyChanged(nameof(Count));
            OnPropertyChanged(nameof(IsEmpty));
        }

        /// <summary>
        /// Built from All rather than Cards, so the search filter has no effect on it.
        /// </summary>
        public List<int> OrderIds => All.Select(c => c.OrderId).ToList();
    }
}
