/*
 * A row in the floor-item template picker. LayoutType, Caption, Image and IsDecoration are plain
 * properties. Only IsCurrent is stored through the base Set helper, so a binding sees the
 * highlight move between rows.
 */
using System.Windows.Media;


namespace Club_Desk
{
    /// <summary>
    /// One row of the floor-item template picker.
    /// </summary>
    public sealed class FloorLayoutOption : ObservableObject
    {
        public int LayoutType { get; set; }
        public string Caption { get; set; }
        public ImageSource Image { get; set; }
        public bool IsDecoration { get; set; }

        private bool _isCurrent;

        public bool IsCurrent
        {
            get => _isCurrent;
            set => Set(ref _isCurrent, value);
        }
    }
}
