/*
 * Draws a restaurant table as a WPF button whose background comes from the table's layout type or
 * stored colour, and which shows the table's open total. Either constructor sets PosTable, builds
 * the background in SetLayout, and sums the table's item amounts into mTotal in RefreshItems.
 * RefreshItems then calls InvalidateVisual, so OnRender draws the description and a selection
 * outline over the background. Exceptions in layout, refresh, resize and render are swallowed,
 * which leaves the button with whatever state was reached before the failure.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using System.Windows.Controls;
using System;
using System.Windows.Media;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;

namespace Club_BarTender_Wpf.Customs
{
    public class PosTableButton : Button
    {
        /// <summary>
        /// Sum of the amount column over item rows whose table_id equals PosTable.Id; OnRender
        /// draws the description only when this is non-zero.
        /// </summary>
        decimal mTotal;

        public PosTable PosTable { get; private set; }

        /// <summary>
        /// A plain auto-property: setting it raises no event and does not invalidate the visual, so
        /// the outline changes only on the next render.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Takes an already loaded item table, so no reload is needed. Screens narrower than 1280
        /// pixels get an 8-point Tahoma font, which is also the size OnRender uses.
        /// </summary>
        public PosTableButton(PosTable posTable, DLPos.STPOSTABLEITEMDataTable items)
        {
            PosTable = posTable;
            this.SizeChanged += PosTableButton_SizeChanged;
            if (SystemParameters.PrimaryScreenWidth < 1280)
            {
                this.FontSize = 8;
                this.FontFamily = new System.Windows.Media.FontFamily("Tahoma");
            }
            this.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            this.VerticalContentAlignment = System.Windows.VerticalAlignment.Bottom;
            SetLayout();
            RefreshItems(items);
        }


        /// <summary>
        /// Builds a style with a transparent background and border, zero thickness and no triggers,
        /// then assigns it to this button, replacing any style it had.
        /// </summary>
        void SetButtonStyle()
        {
            Style buttonStyle = new Style(typeof(Button));
            buttonStyle.Setters.Add(new Setter(Button.BackgroundProperty, Brushes.Transparent));
            buttonStyle.Setters.Add(new Setter(Button.BorderBrushProperty, Brushes.Transparent));
            buttonStyle.Setters.Add(new Setter(Button.BorderThicknessProperty, new Thickness(0)));
            buttonStyle.Triggers.Clear();
            this.Style = buttonStyle;
        }

        private void PosTableButton_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Image layouts (type above zero) get clipping and high-quality scaling so the
                // stretched picture stays inside the button. Any error here, such as a missing
                // PosTable, is swallowed.
                if (PosTable.LayoutType > 0)
                {
                    this.ClipToBounds = true;
                    RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Finds the table by id in the connected user's table list. A null App or a failed lookup
        /// leaves PosTable null, and SetLayout and RefreshItems then fail silently inside their
        /// catch blocks.
        /// </summary>
        public PosTableButton(int posTableId)
        {
            PosTable = (Application.Current as App)?.ConnectedUser.PosTables.FindById(posTableId);
            SetLayout();
            RefreshItems();
        }

        public void RefreshItems(DLPos.STPOSTABLEITEMDataTable items = null)
        {
            try
            {
                // The total is reset before summing, so repeated refreshes do not add up.
                mTotal = 0;

                // Without a supplied table, the table's own items are reloaded and used. A passed
                // table may hold rows for other tables, which is why the loop below filters by
                // table_id.
                if (items == null)
                {
                    PosTable.RefreshItems();
                    items = PosTable.Items;
                }
                foreach (DLPos.STPOSTABLEITEMRow row in items)
                {
                    if (row.table_id == PosTable.Id)
                        mTotal += row.amount;
                }
                // Forces OnRender to run again, because mTotal is not a dependency property and a
                // change to it would otherwise not redraw.
                this.InvalidateVisual();
            }
            catch (Exception ex)
            {
            }
        }

        void SetLayout()
        {
            try
            {
                // Starts from a transparent background; layout types outside 1 to 12 keep it.
                this.Background = Brushes.Transparent;
                this.BorderThickness = new Thickness(0);

                //default values from db
                switch (PosTable.LayoutType)
                {
                    // Each layout type maps to a packed resource image; a failed load yields a
                    // null brush from CreateImageBrush.
                    case 1:
                        this.Background = CreateImageBrush("pack://application:,,,/Resources/table2.png");
                        break;
                    case 2:
                        this.Background = CreateImageBrush("pack://application:,,,/Resources/table2V.png");
                        break;
                    case 3:
                        this.Background = CreateImageBrush("pack://application:,,,/Resources/table4.png");
                        break;
                    case 4:
                        this.Background = CreateImageBrush("pack://application:,,,/Resources/table2x2.png");
                        break;
                    case 5:
                        this.Background = CreateImageBrush("pack://application:,,,/Resources/table2x2V.png");
                        break;
                    case 6:
                        this.Background = CreateImageBrush("pack://application:,,,/Resources/table6.png");
                        break;
                    case 7:
                        this.Background = CreateImageBrush("pack://application:,,,/Resources/table6V.png");
                        break;
                    case 8:
                        this.Background = CreateImageBrush("pack://application:,,,/Resources/table4R.png");
                        break;
                    case 9:
                        this.Background = CreateImageBrush("pack://application:,,,/Resources/table2R.png");
                        break;
                    case 10:
                        this.Background = CreateImageBrush("pack://application:,,,/Resources/Flower.png");
                        break;
                    case 11:
                        this.Background = CreateImageBrush("pack://application:,,,/Resources/Plant.png");
                        break;
                    case 12:
                        this.Background = CreateImageBrush("pack://application:,,,/Resources/table2RV.png");
                        break;
                }

                // A stored colour overrides any image chosen above.
                if (PosTable.HasColor)
                {
                    // The int is unpacked as ARGB bytes from high to low: 0xFF00FF00 gives alpha
                    // 255, red 0, green 255, blue 0.
                    this.Background = new SolidColorBrush(Color.FromArgb((byte)((PosTable.Color >> 24) & 0xFF), (byte)((PosTable.Color >> 16) & 0xFF), (byte)((PosTable.Color >> 8) & 0xFF), (byte)(PosTable.Color & 0xFF)));
                }

                // Background can be null here when the image brush could not be created.
                if (Background != null)
                {
                    this.BorderThickness = new Thickness(0);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Writes the image to a memory stream as PNG and rewinds it so the decoder reads from the
        /// start.
        /// </summary>
        public ImageBrush ConvertSystemDrawingImageToImageBrush(System.Drawing.Image sysImage)
        {
            MemoryStream ms = new MemoryStream();
            sysImage.Save(ms, ImageFormat.Png);
            ms.Position = 0;

            // Convert MemoryStream to BitmapSource  
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = ms;
            // OnLoad decodes the whole stream during EndInit, instead of reading it later when the
            // image is first used.
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.EndInit();

            // Create ImageBrush from BitmapSource  
            return new ImageBrush(bitmapImage);
        }

        /// <summary>
        /// Converts a System.Drawing image to a WPF image source, or returns null for a null input.
        /// </summary>
        public ImageSource ConvertToImageSource(System.Drawing.Image drawingImage)
        {
            if (drawingImage == null)
            {
                return null;
            }

            using (MemoryStream memory = new MemoryStream())
            {
                // Save the System.Drawing.Image to the memory stream as PNG format
                drawingImage.Save(memory, ImageFormat.Png);
                memory.Seek(0, SeekOrigin.Begin); // Reset the stream position

                // Create a BitmapImage from the memory stream
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                // OnLoad is needed because the stream is disposed before return; with lazy loading
                // the bitmap would have no data left to read.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                // A frozen bitmap cannot be changed and can be used from threads other than the
                // one that created it.
                bitmapImage.Freeze(); // Make it immutable for cross-thread use (optional)
                memory.Dispose();
                return bitmapImage;
            }
        }

        /// <summary>
        /// Loads a pack-URI resource into a uniformly stretched brush, keeping its aspect ratio.
        /// Returns null if the URI or the image fails to load.
        /// </summary>
        private ImageBrush CreateImageBrush(string uri)
        {
            try
            {
                return new ImageBrush
                {
                    ImageSource = new BitmapImage(new Uri(uri)),
                    Stretch = Stretch.Uniform
                };
            }
            catch
            {
                return null;
            }
        }



        /// <summary>
        /// Draws over the base button. The description appears at (5,2) when there is a non-zero
        /// total, and also at (3,3) when the table is active, so both copies can appear. A rounded
        /// outline with corner radius 5 is added when the button is selected.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            try
            {
                // Zero-sized layouts are skipped so that no text or outline is drawn into an empty
                // area.
                if (RenderSize.Width <= 0 || RenderSize.Height <= 0)
                    return; // Skip drawing for invalid sizes

                if (mTotal != 0)
                {
                    var text = new FormattedText(PosTable.Description,
                      System.Globalization.CultureInfo.CurrentCulture,
                      System.Windows.FlowDirection.LeftToRight,
                      new Typeface("Tahoma"),
                      FontSize,
                      System.Windows.Media.Brushes.Black,
                      VisualTreeHelper.GetDpi(this).PixelsPerDip)
                    {
                    };

                    drawingContext.DrawText(text, new Point(5, 2));

                }
                if (PosTable.Active)
                {
                    var text = new FormattedText(PosTable.Description,
                      System.Globalization.CultureInfo.CurrentCulture,
                      System.Windows.FlowDirection.LeftToRight,
                      new Typeface("Tahoma"),
                      FontSize,
                      System.Windows.Media.Brushes.Black,
                      VisualTreeHelper.GetDpi(this).PixelsPerDip);

                    // The X and Y terms evaluate to 3, so the text origin is (3,3). The width and
                    // height inset by 6 are clamped at zero, and only TopLeft is used.
                    var textBounds = new Rect(
                        RenderSize.Width * 0 + 3,
                        RenderSize.Height * 0 + 3,
                        Math.Max(0, RenderSize.Width - 6),
                        Math.Max(0, RenderSize.Height - 6));

                    drawingContext.DrawText(text, textBounds.TopLeft);
                }
                // The outline covers the full render size with a 1-pixel black pen and no fill, so
                // the background stays visible.
                if (IsSelected)
                {
                    var pen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 1);

                    var rect = new Rect(0, 0,
                        Math.Max(0, RenderSize.Width),
                        Math.Max(0, RenderSize.Height));

                    drawingContext.DrawRoundedRectangle(null, pen, rect, 5, 5);

                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
