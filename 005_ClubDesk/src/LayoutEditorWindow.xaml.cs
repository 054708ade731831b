/*
 * Hosts the layout editor over a LayoutEditorViewModel and turns mouse drags into tile positions.
 * A press on a tile records it and the grab offset, moves snap the tile's top-left corner to the
 * grid inside the selected group's canvas, and release ends the drag. The view model's Saved event
 * closes the window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    public partial class LayoutEditorWindow : Window
    {
        readonly LayoutEditorViewModel _vm;
        LayoutTileVm _drag;
        Point _dragOffset;

        public LayoutEditorWindow(ConnectedUser cu, int posPointId)
        {
            InitializeComponent();
            _vm = new LayoutEditorViewModel(cu, posPointId);
            _vm.Saved += OnSaved;
            DataContext = _vm;
        }

        /// <summary>Na opslaan sluit het scherm terug naar de (nu bijgewerkte) tegel-editor.</summary>
        void OnSaved()
        {
            DebugLog.Method();
            // Setting DialogResult throws when the window was not opened with ShowDialog, so Close
            // is the fallback then.
            try { DialogResult = true; } catch { Close(); }
        }

        void Close_Click(object sender, RoutedEventArgs e) => Close();

        // Klik op de donkere rand (scrim) sluit het scherm; klik in de kaart niet.
        void Scrim_MouseDown(object sender, MouseButtonEventArgs e) => Close();
        /// <summary>
        /// Marking the press handled keeps it from bubbling on to the scrim handler.
        /// </summary>
        void Card_MouseDown(object sender, MouseButtonEventArgs e) => e.Handled = true;

        // --- Drag: vrij plaatsen op het gridpatroon (110 px raster) ---
        void Tile_Down(object sender, MouseButtonEventArgs e)
        {
            _drag = (sender as FrameworkElement)?.DataContext as LayoutTileVm;
            if (_drag == null) return;
            DebugLog.Method($"tile {_drag.Name}");
            var p = e.GetPosition(cellRoot);
            // Offset between pointer and tile corner, so the tile keeps its grab point instead of
            // jumping its corner under the pointer.
            _dragOffset = new Point(p.X - _drag.X, p.Y - _drag.Y);
            (sender as FrameworkElement)?.CaptureMouse();
            // Capturing the mouse keeps move and up events coming to this tile when the pointer
            // leaves it; handling the press keeps it from reaching the card or scrim.
            e.Handled = true;
        }

        void Tile_Move(object sender, MouseEventArgs e)
        {
            if (_drag == null) return;
            // Begrens op het raster van de geselecteerde groep.
            var g = _vm.Selected;
            var p = e.GetPosition(cellRoot);
            double nx = Snap(p.X - _dragOffset.X);
            double ny = Snap(p.Y - _dragOffset.Y);
            // With 4 columns the largest X is 440 − 110 = 330; with no selected group the maximum
            // is negative and Clamp returns 0.
            _drag.X = Clamp(nx, 0, (g?.CanvasW ?? 0) - _drag.W);
            _drag.Y = Clamp(ny, 0, (g?.CanvasH ?? 0) - _drag.H);
        }

        void Tile_Up(object sender, MouseButtonEventArgs e)
        {
            if (_drag == null) return;
            DebugLog.Method($"tile {_drag.Name}");
            (sender as FrameworkElement)?.ReleaseMouseCapture();
            _drag = null;
            e.Handled = true;
        }

        /// <summary>
        /// Rounds to the nearest cell multiple: 170 / 110 = 1.55 rounds to 2, giving 220;
        /// Math.Round sends halves to even, so 55 snaps to 0.
        /// </summary>
        static double Snap(double v) => Math.Round(v / LayoutTileVm.Cell) * LayoutTileVm.Cell;
        static double Clamp(double v, double min, double max) => max < min ? min : (v < min ? min : (v > max ? max : v));
    }
}
