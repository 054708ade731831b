/*
 * Dialog showing the active sub-items of a POS item as tiles. Each click hands the sub-item to the
 * caller's onPick callback and raises the tile's counter when that returns true, so several picks
 * can be made before Done closes with DialogResult true. Tiles carry a name, the effective price,
 * a flag for own sub-items or infos, and an optional photo, and they all share one height chosen
 * by whether any photo exists. Reading the business objects is guarded, so a failing item ends up
 * with no photo, a fallback price or fewer tiles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    public partial class SubItemPickerWindow : Window
    {
        /// <summary>
        /// Null when built with the parameterless constructor; clicks then do nothing.
        /// </summary>
        private readonly Func<PosItem, bool> _onPick;

        public SubItemPickerWindow()
        {
            InitializeComponent();
        }

        internal void SeedPreview()
        {
            lblArticle.Text = "Cocktail";
            icItems.ItemsSource = new List<SubItemVm>
            {
                new SubItemVm { Name = "Gin Tonic",       Price = 9.00m,  Count = 2 },
                new SubItemVm { Name = "Mojito",          Price = 10.00m, HasNested = true },
                new SubItemVm { Name = "Cuba Libre",      Price = 9.50m,  Count = 1 },
                new SubItemVm { Name = "Aperol Spritz",   Price = 9.00m },
                new SubItemVm { Name = "Negroni",         Price = 11.00m },
                new SubItemVm { Name = "Espresso Martini",Price = 11.50m }
            };
            // Reads the list back from ItemsSource to attach drawn images to three sample rows.
            var rows = (System.Collections.Generic.List<SubItemVm>)icItems.ItemsSource;
            rows[0].Image = PreviewPhoto(Color.FromRgb(0xC6, 0x28, 0x28));
            rows[2].Image = PreviewPhoto(Color.FromRgb(0x21, 0x21, 0x21));
            rows[3].Image = PreviewPhoto(Color.FromRgb(0xF5, 0x7C, 0x00));
            ApplyTileHeight(rows);
        }

        private static System.Windows.Media.ImageSource PreviewPhoto(Color c)
        {
            // A 160×120 white canvas with two rounded rectangles in the given colour, a tall one
            // and a small one above it.
            var dg = new DrawingGroup();
            dg.Children.Add(new GeometryDrawing(Brushes.White, null,
                new RectangleGeometry(new Rect(0, 0, 160, 120))));
            dg.Children.Add(new GeometryDrawing(new SolidColorBrush(c), null,
                new RectangleGeometry(new Rect(62, 30, 36, 82), 8, 8)));
            dg.Children.Add(new GeometryDrawing(new SolidColorBrush(c), null,
                new RectangleGeometry(new Rect(72, 8, 16, 26), 3, 3)));
            var img = new DrawingImage(dg);
            // Frozen so the image is immutable and can be shared across threads.
            img.Freeze();
            return img;
        }

        public SubItemPickerWindow(PosItem parent, string articleName, Func<PosItem, bool> onPick)
        {
            InitializeComponent();
            lblArticle.Text = articleName ?? string.Empty;
            _onPick = onPick;

            var rows = new List<SubItemVm>();
            try
            {
                foreach (PosItem s in parent.SubItems.SubItems)
                {
                    // Null and inactive sub-items get no tile.
                    if (s == null || !s.Active) continue;
                    bool nested = false;
                    // HasNested is true when the sub-item has sub-items or infos of its own; a
                    // failure reading either leaves it false.
                    try { nested = s.SubItems.SubItems.Count > 0 || s.Infos.Infos.Count > 0; } catch { }
                    rows.Add(new SubItemVm
                    {
                        Item = s,
                        Name = s.ShortDescription,
                        Price = EffectivePrice(s),
                        HasNested = nested,
                        Image = LoadPhoto(s)
                    });
                }
            }
            catch { }
            // Heights are set before ItemsSource is assigned, since TileHeight raises no change
            // notification.
            ApplyTileHeight(rows);
            icItems.ItemsSource = rows;
        }

        private static void ApplyTileHeight(List<SubItemVm> rows)
        {
            // One photo anywhere makes every tile tall to keep the grid even: three tiles with one
            // photo all get 138.
            bool anyImage = rows.Exists(r => r.HasImage);
            foreach (SubItemVm r in rows) r.TileHeight = anyImage ? 138 : 92;
        }

        private static ImageSource LoadPhoto(PosItem s)
        {
            try
            {
                // Photos are decoded by BitmapUtil with the argument 240; an item without an
                // image, or any decoding failure, gives no photo.
                return s.HasImage ? BitmapUtil.FromBytes(s.ImageRaw, 240) : null;
            }
            catch
            {
                return null;
            }
        }

        internal static decimal EffectivePrice(PosItem s)
        {
            try
            {
                // An alternative cost, when set, takes precedence; if reading it throws, TotalCost
                // is used instead.
                return s.HasAltCost ? s.AltCost : s.TotalCost;
            }
            catch
            {
                return s.TotalCost;
            }
        }

        private void Item_Click(object sender, RoutedEventArgs e)
        {
            var v = (sender as FrameworkElement)?.Tag as SubItemVm;
            if (v?.Item == null || _onPick == null) return;
            // The caller decides whether a pick counts: only a true result bumps the tile counter,
            // and the dialog stays open for more picks.
            if (_onPick(v.Item)) v.Count++;
        }

        private void Done_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private class SubItemVm : INotifyPropertyChanged
        {
            public PosItem Item;
            public string Name { get; set; }
            public decimal Price { get; set; }
            public bool HasNested { get; set; }

            public string PriceFmt
            {
                get { return Currency.Fmt(Price); }
            }

            public ImageSource Image { get; set; }
            public bool HasImage
            {
                get { return Image != null; }
            }

            private int _count;
            public int Count
            {
                get { return _count; }
                // Count, CountFmt and HasCount are raised together because the latter two are
                // computed from _count; the other properties send no notifications.
                set
                {
                    _count = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Count"));
                        PropertyChanged(this, new PropertyChangedEventArgs("CountFmt"));
                        PropertyChanged(this, new PropertyChangedEventArgs("HasCount"));
                    }
                }
            }

            public string CountFmt
            {
                // A count of 2 shows "2×".
                get { return _count + "×"; }
            }

            public bool HasCount
            {
                // False until the first accepted pick.
                get { return _count > 0; }
            }

            /// <summary>Hoogte van de tegels: 138 met foto, 92 zonder.</summary>
            public double TileHeight { get; set; } = 92;

            public event PropertyChangedEventHandler PropertyChanged;
        }
    }
}
