/*
 * Shows a record photo in a dialog and lets the user rotate, zoom, pan and crop it, either to a
 * fixed aspect ratio or with free drag handles. The static entry points decode the input into a
 * frozen, size-capped bitmap, open the window modally with a callback, and after it closes read
 * _applied to tell an applied result from a cancel. In the editor, _crop is a rectangle in canvas
 * units and the photo is drawn through PhotoTransform from _rotation, _scale and _centre. Every
 * change to these goes through Place, which clamps _centre and redraws the overlay. Apply renders
 * that same transform, offset to the crop, into a bitmap, encodes it as PNG or JPEG and passes
 * both the GDI+ image and the bytes to the callback.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Drawing = System.Drawing;
using Imaging = System.Drawing.Imaging;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
	public sealed class RecordPhotoWindow : CardWindow
	{
		/// <summary>
		/// Aspect value that makes the editor's crop square, since ShowEditor gives width and
		/// height both lArea when the aspect is 1.
		/// </summary>
		public const double Square = 1;

		/// <summary>
		/// Longest side, in pixels, that Decode keeps; larger images are decoded downscaled to this
		/// size.
		/// </summary>
		const int MaxDecode = 2400;

		/// <summary>
		/// Margin in canvas units kept around the initial crop on each side; the 72 used in
		/// WholeImage and Bounds equals twice this.
		/// </summary>
		const double Edge = 36;

		/// <summary>
		/// Size of a crop handle and the reach of its hit square in HandleAt; also reused as the
		/// frame corner radius and separator margin.
		/// </summary>
		const double Handle = 10;

		/// <summary>
		/// Smallest crop width and height, in canvas units, that a handle drag can leave.
		/// </summary>
		const double MinCrop = 24;

		readonly IRecordPhoto _host;

		readonly BitmapSource _source;

		readonly bool _newPhoto;

		/// <summary>
		/// Width divided by height of the crop; null selects free mode with eight drag handles.
		/// </summary>
		readonly double? _aspect;

		/// <summary>
		/// Receives the rendered image and its encoded bytes when Apply succeeds.
		/// </summary>
		readonly Action<Drawing.Image, byte[]> _apply;

		readonly bool _alpha;

		/// <summary>
		/// Working area of the owner's screen in device-independent units, used to size the viewer
		/// and editor.
		/// </summary>
		readonly Size _work;

		/// <summary>
		/// Side of the square editing canvas.
		/// </summary>
		double _view;

		/// <summary>
		/// Crop rectangle in canvas coordinates.
		/// </summary>
		Rect _crop;

		/// <summary>
		/// Rotation in degrees, kept at 0, 90, 180 or 270 by Rotate.
		/// </summary>
		int _rotation;

		/// <summary>
		/// Canvas units per source pixel.
		/// </summary>
		double _scale;

		double _minScale;

		double _maxScale;

		/// <summary>
		/// Canvas position of the photo's centre point.
		/// </summary>
		Point _centre;

		System.Windows.Controls.Image _editImage;

		Rectangle _paper;

		Rectangle _edge;

		System.Windows.Shapes.Path _shade;

		/// <summary>
		/// Rule-of-thirds guides: entries 0 and 1 are vertical, 2 and 3 horizontal.
		/// </summary>
		readonly Line[] _thirds = new Line[4];

		/// <summary>
		/// Order used throughout: 0 top-left, 1 top-right, 2 bottom-right, 3 bottom-left, then
		/// midpoints 4 top, 5 right, 6 bottom, 7 left.
		/// </summary>
		readonly Rectangle[] _handles = new Rectangle[8];

		/// <summary>
		/// Index of the handle being dragged, or -1 when the drag pans the photo.
		/// </summary>
		int _dragHandle = -1;

		Canvas _canvas;

		/// <summary>
		/// Pointer position at the last drag step; null while no button is held.
		/// </summary>
		Point? _dragFrom;

		/// <summary>
		/// Set only after the callback has run, so callers can tell an applied result from a
		/// cancel.
		/// </summary>
		bool _applied;

		RecordPhotoWindow(Window aOwner, string aTitle, IRecordPhoto aHost, BitmapSource aSource,
			bool aNewPhoto, double? aAspect, Action<Drawing.Image, byte[]> aApply) :
			base(aOwner, string.IsNullOrEmpty(aTitle) ? T.Or("lblPhoto", "Foto") : aTitle, null, null, 64, 64, 620)
		{
			_host = aHost;
			_source = aSource;
			_newPhoto = aNewPhoto;
			_aspect = aAspect;
			_apply = aApply;
			// Alpha decides both the backdrop behind the crop and whether Apply writes PNG or
			// JPEG.
			_alpha = HasAlpha(aSource);
			_work = WorkArea(aOwner);
			UseCardDialogStyle();
			// New photos open straight in the editor; existing ones open in the viewer first.
			if (aNewPhoto)
			{
				ShowEditor();
			}
			else
			{
				ShowViewer();
			}
		}

		public static void View(Window aOwner, IRecordPhoto aHost)
		{
			// Nothing opens when there are no photo bytes or they cannot be decoded.
			if (aHost?.PhotoBytes == null)
			{
				return;
			}
			BitmapSource lPhoto = Decode(aHost.PhotoBytes);
			if (lPhoto == null)
			{
				return;
			}
			// Viewing and then editing an existing photo uses a square crop.
			new RecordPhotoWindow(Owned(aOwner), aHost.PhotoTitle, aHost, lPhoto, false, 1.0, aHost.SetPicture).ShowDialog();
		}

		public static void EditNew(Window aOwner, IRecordPhoto aHost, Drawing.Image aImage, byte[] aBytes)
		{
			// When the bytes do not decode, the picture is stored unchanged without showing the
			// dialog.
			BitmapSource lPhoto = Decode(aBytes);
			if (lPhoto == null)
			{
				aHost.SetPicture(aImage, aBytes);
				return;
			}
			RecordPhotoWindow lWin = new RecordPhotoWindow(Owned(aOwner), aHost.PhotoTitle, aHost, lPhoto, true, 1.0, aHost.SetPicture);
			lWin.ShowDialog();
			// After an applied crop the host holds the new image from Apply, so the original
			// passed in is disposed; on cancel it is left to the caller.
			if (lWin._applied)
			{
				aImage?.Dispose();
			}
		}

		/// <summary>
		/// Returns the original path when the file is missing, unreadable or undecodable, a new
		/// temporary file path when the crop is applied, and null when the dialog is cancelled.
		/// </summary>
		public static string CropFile(Window aOwner, string aFile, double? aAspect = null)
		{
			if (string.IsNullOrEmpty(aFile))
			{
				return aFile;
			}
			BitmapSource lPhoto;
			try
			{
				lPhoto = Decode(File.ReadAllBytes(aFile));
			}
			catch
			{
				return aFile;
			}
			if (lPhoto == null)
			{
				return aFile;
			}
			string lResult = null;
			RecordPhotoWindow lWin = new RecordPhotoWindow(Owned(aOwner), T.Or("lblAdjustImage", "Afbeelding aanpassen"),
				null, lPhoto, true, aAspect,
				(i, b) =>
				{
					i?.Dispose();
					// Each result gets its own folder under the temp directory, so the original
					// file name can be reused without clashes.
					string lDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "TorveNoCrop", Guid.NewGuid().ToString("N"));
					Directory.CreateDirectory(lDir);
					// The extension follows the encoded output: a PNG signature gives .png,
					// anything else .jpg.
					lResult = System.IO.Path.Combine(lDir, System.IO.Path.GetFileNameWithoutExtension(aFile) + (IsPng(b) ? ".png" : ".jpg"));
					File.WriteAllBytes(lResult, b);
				});
			lWin.ShowDialog();
			return lWin._applied ? lResult : null;
		}

		/// <summary>
		/// The input goes through JPEG, so any transparency is not carried into the editor. Once
		/// decoding succeeds, the input is disposed after the dialog closes, and cancel returns
		/// null; when decoding fails the input is returned untouched.
		/// </summary>
		public static Drawing.Image CropPicture(Window aOwner, Drawing.Image aPicture, double? aAspect)
		{
			if (aPicture == null)
			{
				return null;
			}
			byte[] lBytes;
			using (MemoryStream lStream = new MemoryStream())
			{
				aPicture.Save(lStream, Imaging.ImageFormat.Jpeg);
				lBytes = lStream.ToArray();
			}
			BitmapSource lPhoto = Decode(lBytes);
			if (lPhoto == null)
			{
				return aPicture;
			}
			Drawing.Image lResult = null;
			RecordPhotoWindow lWin = new RecordPhotoWindow(Owned(aOwner), T.Or("lblAdjustImage", "Afbeelding aanpassen"),
				null, lPhoto, true, aAspect, (i, b) => lResult = i);
			lWin.ShowDialog();
			aPicture.Dispose();
			return lWin._applied ? lResult : null;
		}

		/// <summary>
		/// Flattens the image onto a new bitmap, white-backed unless it has alpha, and saves it as
		/// PNG so transparency survives decoding. Unlike CropPicture it does not dispose aCurrent;
		/// errors are logged and give null, as does cancel.
		/// </summary>
		public static Drawing.Image CropImage(Window aOwner, Drawing.Image aCurrent, double? aAspect = null)
		{
			if (aCurrent == null)
			{
				return null;
			}
			byte[] lBytes;
			BitmapSource lPhoto;
			try
			{
				// Alpha is taken from either the pixel format or the image flags.
				bool lAlpha = Drawing.Image.IsAlphaPixelFormat(aCurrent.PixelFormat) || (aCurrent.Flags & (int)Imaging.ImageFlags.HasAlpha) != 0;
				using (Drawing.Bitmap lCanvas = new Drawing.Bitmap(aCurrent.Width, aCurrent.Height, lAlpha ? Imaging.PixelFormat.Format32bppArgb : Imaging.PixelFormat.Format24bppRgb))
				using (MemoryStream lStream = new MemoryStream())
				{
					using (Drawing.Graphics lGr = Drawing.Graphics.FromImage(lCanvas))
					{
						if (!lAlpha)
						{
							lGr.Clear(Drawing.Color.White);
						}
						lGr.DrawImage(aCurrent, 0, 0, aCurrent.Width, aCurrent.Height);
					}
					lCanvas.Save(lStream, Imaging.ImageFormat.Png);
					lBytes = lStream.ToArray();
				}
			}
			catch (Exception lEx)
			{
				DebugLog.Warn("afbeelding aanpassen: " + lEx.Message, "Photo");
				return null;
			}
			lPhoto = Decode(lBytes);
			if (lPhoto == null)
			{
				return null;
			}
			Drawing.Image lResult = null;
			RecordPhotoWindow lWin = new RecordPhotoWindow(Owned(aOwner), T.Or("lblAdjustImage", "Afbeelding aanpassen"),
				null, lPhoto, true, aAspect, (i, b) => lResult = i);
			lWin.ShowDialog();
			return lWin._applied ? lResult : null;
		}

		public static Drawing.Image CropImage(Window aOwner, ImageSource aCurrent, double? aAspect = null)
		{
			// Only bitmap sources are accepted; anything else, such as a drawing image, gives
			// null.
			BitmapSource lPhoto = aCurrent as BitmapSource;
			if (lPhoto == null)
			{
				return null;
			}
			Drawing.Image lImage;
			try
			{
				PngBitmapEncoder lEncoder = new PngBitmapEncoder();
				lEncoder.Frames.Add(BitmapFrame.Create(lPhoto));
				using (MemoryStream lStream = new MemoryStream())
				{
					lEncoder.Save(lStream);
					lStream.Position = 0;
					using (Drawing.Image lDecoded = Drawing.Image.FromStream(lStream))
					{
						// Copying into a new Bitmap detaches the image from the stream, which GDI+
						// otherwise needs kept open.
						lImage = new Drawing.Bitmap(lDecoded);
					}
				}
			}
			catch (Exception lEx)
			{
				DebugLog.Warn("afbeelding aanpassen: " + lEx.Message, "Photo");
				return null;
			}
			// The intermediate copy is disposed after the crop, since the other overload returns a
			// separate image.
			using (lImage)
			{
				return CropImage(aOwner, lImage, aAspect);
			}
		}

		/// <summary>
		/// A hidden or missing owner gives null, so the dialog opens unowned.
		/// </summary>
		static Window Owned(Window aOwner)
		{
			return aOwner == null || !aOwner.IsVisible ? null : aOwner;
		}

		/// <summary>
		/// Escape in an editor reached from the viewer goes back to the viewer and returns false;
		/// in every other case it returns true.
		/// </summary>
		protected override bool OnEscape()
		{
			if (_editImage != null && !_newPhoto)
			{
				ShowViewer();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Clearing _editImage marks viewer mode for OnEscape.
		/// </summary>
		void ShowViewer()
		{
			_editImage = null;
			// The side is 80% of the work area less room for the surrounding card, at least 240
			// but at most twice the photo's shorter side; e.g. a 1920x1040 area gives min(1436,
			// 642) = 642, and a 300x400 photo caps it at 600.
			double lSquare = Math.Round(Math.Min(Math.Max(240, Math.Min(_work.Width * 0.8 - 100, _work.Height * 0.8 - 190)), 2 * Math.Min(_source.PixelWidth, _source.PixelHeight)));
			Border lFrame = new Border
			{
				Width = lSquare,
				Height = lSquare,
				CornerRadius = new CornerRadius(Handle),
				HorizontalAlignment = HorizontalAlignment.Center,
				Background = new ImageBrush(PhotoSquare.Square(_source)) { Stretch = Stretch.UniformToFill }
			};
			RenderOptions.SetBitmapScalingMode(lFrame, BitmapScalingMode.HighQuality);
			RoundedClip.SetRadius(lFrame, Handle);
			Body = lFrame;
			SetCardWidth(Math.Max(lSquare, 380));
			// The adjust button appears only when a host exists and allows editing.
			if (_host != null && _host.CanEditPhoto)
			{
				StackPanel lFooter = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
				lFooter.Children.Add(DialogButton(T.Or("btnAdjustPhoto", "Aanpassen"), (s, e) => ShowEditor(), true));
				FooterBand = lFooter;
			}
			else
			{
				FooterBand = null;
			}
		}

		bool Free
		{
			get { return !_aspect.HasValue; }
		}

		/// <summary>
		/// Builds the canvas and tools anew each time, so switching from the viewer resets
		/// rotation, crop and zoom.
		/// </summary>
		void ShowEditor()
		{
			// Canvas side: e.g. a 1920x1040 area gives min(1436, 542) = 542, which stays 542 in
			// free mode and becomes 512 with an aspect, never below 312.
			_view = Math.Max(312, Math.Min(Free ? 560 : 512, Math.Min(_work.Width * 0.8 - 100, _work.Height * 0.8 - 290)));
			double lArea = _view - Edge * 2;
			_canvas = new Canvas
			{
				Width = _view,
				Height = _view,
				ClipToBounds = true,
				Background = new SolidColorBrush(Color.FromRgb(32, 33, 36)),
				Cursor = Cursors.SizeAll
			};
			// Children are added bottom to top: backdrop, photo, shade, guides, border, handles;
			// all except the canvas ignore hits, so the canvas gets every mouse event.
			_paper = new Rectangle { Fill = _alpha ? Checker() : Brushes.White, IsHitTestVisible = false };
			_canvas.Children.Add(_paper);
			// The image is sized in source pixels so PhotoTransform can scale it by _scale
			// directly.
			_editImage = new System.Windows.Controls.Image { Source = _source, Width = _source.PixelWidth, Height = _source.PixelHeight, Stretch = Stretch.Fill, IsHitTestVisible = false };
			RenderOptions.SetBitmapScalingMode(_editImage, BitmapScalingMode.HighQuality);
			_canvas.Children.Add(_editImage);
			_shade = new System.Windows.Shapes.Path { Fill = new SolidColorBrush(Color.FromArgb(166, 32, 33, 36)), IsHitTestVisible = false };
			_canvas.Children.Add(_shade);
			for (int i = 0; i < 4; i++)
			{
				_thirds[i] = new Line { Stroke = new SolidColorBrush(Color.FromArgb(85, 255, 255, 255)), StrokeThickness = 1, IsHitTestVisible = false };
				_canvas.Children.Add(_thirds[i]);
			}
			_edge = new Rectangle { Stroke = Brushes.White, StrokeThickness = 1.5, IsHitTestVisible = false };
			_canvas.Children.Add(_edge);
			if (Free)
			{
				for (int i = 0; i < 8; i++)
				{
					_handles[i] = new Rectangle
					{
						Width = Handle,
						Height = Handle,
						Fill = Brushes.White,
						Stroke = new SolidColorBrush(Color.FromRgb(32, 33, 36)),
						StrokeThickness = 1,
						IsHitTestVisible = false
					};
					_canvas.Children.Add(_handles[i]);
				}
			}
			_canvas.MouseLeftButtonDown += Canvas_MouseLeftButtonDown;
			_canvas.MouseMove += Canvas_MouseMove;
			// Releasing the button or losing capture both end the drag.
			_canvas.MouseLeftButtonUp += (s, e) =>
			{
				_dragFrom = null;
				_dragHandle = -1;
				_canvas.ReleaseMouseCapture();
			};
			_canvas.LostMouseCapture += (s, e) =>
			{
				_dragFrom = null;
				_dragHandle = -1;
			};
			_canvas.MouseWheel += (s, e) =>
			{
				// Wheel zoom keeps the point under the pointer fixed.
				ZoomBy(e.Delta > 0 ? 1.1 : 1 / 1.1, e.GetPosition(_canvas));
				e.Handled = true;
			};
			Border lFrame = new Border { CornerRadius = new CornerRadius(Handle), HorizontalAlignment = HorizontalAlignment.Center, Child = _canvas };
			RoundedClip.SetRadius(lFrame, Handle);
			StackPanel lTools = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(0, 12, 0, 0) };
			lTools.Children.Add(Tool(PackIconLucideKind.RotateCcw, T.Or("lblRotateLeft", "Links draaien"), () => Rotate(-90), 0));
			lTools.Children.Add(Tool(PackIconLucideKind.RotateCw, T.Or("lblRotateRight", "Rechts draaien"), () => Rotate(90), 4));
			lTools.Children.Add(ToolSeparator());
			lTools.Children.Add(Tool(PackIconLucideKind.ZoomOut, T.Or("lblZoomOut", "Uitzoomen"), () => ZoomBy(1 / 1.2, CropMid()), 0));
			lTools.Children.Add(Tool(PackIconLucideKind.ZoomIn, T.Or("lblZoomIn", "Inzoomen"), () => ZoomBy(1.2, CropMid()), 4));
			lTools.Children.Add(ToolSeparator());
			lTools.Children.Add(Tool(PackIconLucideKind.Crosshair, T.Or("lblCenterPhoto", "Centreren"), () => { _centre = CropMid(); Place(); }, 0));
			if (Free)
			{
				lTools.Children.Add(Tool(PackIconLucideKind.SquareDashedMousePointer, T.Or("lblWholeImage", "Hele afbeelding"), WholeImage, 4));
			}
			else
			{
				lTools.Children.Add(Tool(PackIconLucideKind.SquareDashedMousePointer, T.Or("lblFitPhoto", "Passend (hele foto)"), () =>
				{
					_scale = _minScale;
					_centre = CropMid();
					Place();
				}, 4));
				lTools.Children.Add(Tool(PackIconLucideKind.Expand, T.Or("lblFillPhoto", "Vullen"), () =>
				{
					_scale = CoverScale();
					_centre = CropMid();
					Place();
				}, 4));
			}
			TextBlock lHint = new TextBlock
			{
				Text = Free
					? T.Or("lblImageCropHintFree", "Sleep de hoeken om bij te snijden, sleep de afbeelding om te verschuiven, scroll om te zoomen.")
					: T.Or("lblPhotoCropHint", "Sleep om te verschuiven, scroll om te zoomen."),
				FontSize = 11.5,
				HorizontalAlignment = HorizontalAlignment.Center,
				TextAlignment = TextAlignment.Center,
				TextWrapping = TextWrapping.Wrap,
				MaxWidth = _view,
				Margin = new Thickness(0, 8, 0, 0)
			};
			lHint.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
			StackPanel lPanel = new StackPanel();
			lPanel.Children.Add(lFrame);
			lPanel.Children.Add(lTools);
			lPanel.Children.Add(lHint);
			Body = lPanel;
			SetCardWidth(Math.Max(_view, 380));
			StackPanel lFooter = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
			// Cancel closes the dialog for a new photo but only returns to the viewer for an
			// existing one.
			lFooter.Children.Add(DialogButton(T.Or("btnCancel", "Annuleren"), (s, e) =>
			{
				if (_newPhoto)
				{
					Close();
				}
				else
				{
					ShowViewer();
				}
			}, false));
			lFooter.Children.Add(DialogButton(T.Or("btnApply", "Toepassen"), (s, e) => Apply(), true));
			FooterBand = lFooter;
			// Every editor session starts unrotated.
			_rotation = 0;
			if (Free)
			{
				WholeImage();
				return;
			}
			double lAspect = _aspect.Value;
			// Fits the crop into lArea by its longer side; e.g. _view 512 gives lArea 440, and
			// aspect 0.75 gives a 330x440 crop at (91, 36).
			double lWidth = lAspect >= 1 ? lArea : lArea * lAspect;
			double lHeight = lAspect >= 1 ? lArea / lAspect : lArea;
			_crop = new Rect((_view - lWidth) / 2, (_view - lHeight) / 2, lWidth, lHeight);
			// Bounds must run after _crop is set, since in fixed mode the limits derive from it.
			Bounds();
			// The photo starts just covering the crop.
			_scale = CoverScale();
			_centre = CropMid();
			Place();
		}

		/// <summary>
		/// Fits the turned photo into the area inside the margins and sets the crop to exactly its
		/// outline, so the whole image is selected; e.g. view 542 and a 2400x1600 photo give scale
		/// 470/2400 and a 470x313.3 crop.
		/// </summary>
		void WholeImage()
		{
			double lArea = _view - 72;
			Bounds();
			_scale = lArea / Math.Max(TurnedW, TurnedH);
			double lW = TurnedW * _scale;
			double lH = TurnedH * _scale;
			_crop = new Rect((_view - lW) / 2, (_view - lH) / 2, lW, lH);
			_centre = CropMid();
			Place();
		}

		static Button Tool(PackIconLucideKind aKind, string aTip, Action aClick, double aLeft = 4)
		{
			Button lButton = new Button { ToolTip = aTip };
			lButton.Content = new PackIconLucide { Kind = aKind, Width = 14, Height = 14 };
			lButton.SetResourceReference(FrameworkElement.StyleProperty, "CardRowButton");
			lButton.Margin = new Thickness(aLeft, 0, 0, 0);
			lButton.Click += (s, e) => aClick();
			return lButton;
		}

		static UIElement ToolSeparator()
		{
			Border lBorder = new Border { Width = 1, Height = 18, Margin = new Thickness(Handle, 0, Handle, 0), VerticalAlignment = VerticalAlignment.Center };
			lBorder.SetResourceReference(Border.BackgroundProperty, "Border");
			return lBorder;
		}

		/// <summary>
		/// Tiles a 16-unit square with two light cells on a diagonal, shown behind photos with
		/// alpha.
		/// </summary>
		static Brush Checker()
		{
			DrawingGroup lGroup = new DrawingGroup { Children = { new GeometryDrawing(Brushes.White, null, new RectangleGeometry(new Rect(0, 0, 16, 16))) } };
			SolidColorBrush lCell = new SolidColorBrush(Color.FromRgb(228, 230, 234));
			lGroup.Children.Add(new GeometryDrawing(lCell, null, new RectangleGeometry(new Rect(0, 0, 8, 8))));
			lGroup.Children.Add(new GeometryDrawing(lCell, null, new RectangleGeometry(new Rect(8, 8, 8, 8))));
			return new DrawingBrush(lGroup) { TileMode = TileMode.Tile, Viewport = new Rect(0, 0, 16, 16), ViewportUnits = BrushMappingMode.Absolute };
		}

		Point CropMid()
		{
			return new Point(_crop.X + _crop.Width / 2, _crop.Y + _crop.Height / 2);
		}

		/// <summary>
		/// Photo width after rotation; at 90 or 270 degrees width and height swap.
		/// </summary>
		double TurnedW
		{
			get { return _rotation % 180 == 0 ? _source.PixelWidth : _source.PixelHeight; }
		}

		double TurnedH
		{
			get { return _rotation % 180 == 0 ? _source.PixelHeight : _source.PixelWidth; }
		}

		/// <summary>
		/// Smallest scale at which the turned photo covers the crop; e.g. a 330x440 crop over
		/// 2400x1600 gives max(0.1375, 0.275) = 0.275.
		/// </summary>
		double CoverScale()
		{
			return Math.Max(_crop.Width / TurnedW, _crop.Height / TurnedH);
		}

		/// <summary>
		/// In free mode the limits come from the canvas: the minimum fits the longer side inside
		/// the margins, the maximum is five times the fit of the shorter side. With an aspect, the
		/// minimum fits the whole photo inside the crop and the maximum is five times the cover
		/// scale, e.g. 0.1375 to 1.375 for the example above.
		/// </summary>
		void Bounds()
		{
			if (Free)
			{
				double lArea = _view - 72;
				_minScale = lArea / Math.Max(TurnedW, TurnedH);
				_maxScale = lArea / Math.Min(TurnedW, TurnedH) * 5;
				return;
			}
			_minScale = Math.Min(_crop.Width / TurnedW, _crop.Height / TurnedH);
			_maxScale = CoverScale() * 5;
		}

		void Rotate(int aDegrees)
		{
			// A scale within 1e-9 of the cover scale counts as covering, to allow for rounding.
			bool lWasCovered = !Free && _scale >= CoverScale() - 1e-9;
			// Keeps the angle in 0..359; e.g. 0 - 90 gives -90, plus 360 gives 270.
			_rotation = ((_rotation + aDegrees) % 360 + 360) % 360;
			// Free mode discards the crop and refits the whole turned image.
			if (Free)
			{
				WholeImage();
				return;
			}
			Bounds();
			// A photo that covered the crop still covers it after turning, since the swapped sides
			// may need a larger scale.
			if (lWasCovered)
			{
				_scale = Math.Max(_scale, CoverScale());
			}
			Place();
		}

		void ZoomBy(double aFactor, Point aAround)
		{
			// The new scale is clamped to the Bounds limits; an unchanged scale means a limit was
			// hit, and nothing moves.
			double lScale = Math.Max(_minScale, Math.Min(_maxScale, _scale * aFactor));
			if (Math.Abs(lScale - _scale) < 1e-9)
			{
				return;
			}
			// Scaling the offset from aAround keeps that point over the same photo pixel; e.g.
			// around (100,100) with centre (200,100), doubling the scale gives centre (300,100).
			_centre = new Point(
				aAround.X + (_centre.X - aAround.X) * lScale / _scale,
				aAround.Y + (_centre.Y - aAround.Y) * lScale / _scale);
			_scale = lScale;
			Place();
		}

		/// <summary>
		/// Clamps _centre to within half the size difference of photo and crop, on each axis, of
		/// the crop midpoint. A photo larger than the crop then always covers it, and a smaller one
		/// stays inside it; e.g. a 660-wide photo over a 330-wide crop may shift 165 either way.
		/// Then it reapplies the transform and redraws the overlay.
		/// </summary>
		void Place()
		{
			Point lMid = CropMid();
			double lHalfW = Math.Abs(TurnedW * _scale - _crop.Width) / 2;
			double lHalfH = Math.Abs(TurnedH * _scale - _crop.Height) / 2;
			_centre = new Point(Math.Max(lMid.X - lHalfW, Math.Min(lMid.X + lHalfW, _centre.X)),
				Math.Max(lMid.Y - lHalfH, Math.Min(lMid.Y + lHalfH, _centre.Y)));
			_editImage.RenderTransform = PhotoTransform();
			DrawCrop();
		}

		void DrawCrop()
		{
			Put(_paper, _crop);
			Put(_edge, _crop);
			// The shade is the canvas square with the crop cut out.
			_shade.Data = new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(new Rect(0, 0, _view, _view)), new RectangleGeometry(_crop));
			for (int i = 0; i < 2; i++)
			{
				double lX = _crop.X + _crop.Width * (i + 1) / 3;
				double lY = _crop.Y + _crop.Height * (i + 1) / 3;
				SetLine(_thirds[i], lX, _crop.Top, lX, _crop.Bottom);
				SetLine(_thirds[i + 2], _crop.Left, lY, _crop.Right, lY);
			}
			if (!Free)
			{
				return;
			}
			Point[] lCenters = HandlePoints();
			for (int i = 0; i < 8; i++)
			{
				Canvas.SetLeft(_handles[i], lCenters[i].X - Handle / 2);
				Canvas.SetTop(_handles[i], lCenters[i].Y - Handle / 2);
			}
		}

		static void Put(FrameworkElement aElement, Rect aRect)
		{
			Canvas.SetLeft(aElement, aRect.X);
			Canvas.SetTop(aElement, aRect.Y);
			aElement.Width = aRect.Width;
			aElement.Height = aRect.Height;
		}

		static void SetLine(Line aLine, double aX1, double aY1, double aX2, double aY2)
		{
			aLine.X1 = aX1;
			aLine.Y1 = aY1;
			aLine.X2 = aX2;
			aLine.Y2 = aY2;
		}

		Point[] HandlePoints()
		{
			Rect lRect = _crop;
			return new[]
			{
				lRect.TopLeft, lRect.TopRight, lRect.BottomRight, lRect.BottomLeft,
				new Point(lRect.X + lRect.Width / 2, lRect.Top), new Point(lRect.Right, lRect.Y + lRect.Height / 2),
				new Point(lRect.X + lRect.Width / 2, lRect.Bottom), new Point(lRect.Left, lRect.Y + lRect.Height / 2)
			};
		}

		/// <summary>
		/// The hit area is a square reaching Handle units from each handle centre. Corners are
		/// tested first, so they win where they overlap midpoints. Fixed-aspect mode has no handles
		/// and gives -1, which means panning.
		/// </summary>
		int HandleAt(Point aPoint)
		{
			if (!Free)
			{
				return -1;
			}
			Point[] lCenters = HandlePoints();
			for (int i = 0; i < 8; i++)
			{
				if (Math.Abs(lCenters[i].X - aPoint.X) <= Handle && Math.Abs(lCenters[i].Y - aPoint.Y) <= Handle)
				{
					return i;
				}
			}
			return -1;
		}

		static Cursor HandleCursor(int aHandle)
		{
			switch (aHandle)
			{
				case 0:
				case 2:
					return Cursors.SizeNWSE;

				case 1:
				case 3:
					return Cursors.SizeNESW;

				case 4:
				case 6:
					return Cursors.SizeNS;

				case 5:
				case 7:
					return Cursors.SizeWE;

				default:
					return Cursors.SizeAll;
			}
		}

		void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Capturing the mouse keeps move and button-up events coming when the pointer leaves
			// the canvas.
			_dragFrom = e.GetPosition(_canvas);
			_dragHandle = HandleAt(_dragFrom.Value);
			_canvas.CaptureMouse();
			e.Handled = true;
		}

		void Canvas_MouseMove(object sender, MouseEventArgs e)
		{
			Point lNow = e.GetPosition(_canvas);
			// Without a drag, only the cursor follows the handle under the pointer.
			if (_dragFrom == null)
			{
				_canvas.Cursor = HandleCursor(HandleAt(lNow));
				return;
			}
			if (_dragHandle < 0)
			{
				// Panning moves the centre by the step since the last event; Place may then clamp
				// it.
				_centre = new Point(_centre.X + lNow.X - _dragFrom.Value.X, _centre.Y + lNow.Y - _dragFrom.Value.Y);
				_dragFrom = lNow;
				Place();
				return;
			}
			// Handle drags clamp the pointer to the canvas, then move only the edges the handle
			// owns.
			double lX = Math.Max(0, Math.Min(_view, lNow.X));
			double lY = Math.Max(0, Math.Min(_view, lNow.Y));
			double lLeft = _crop.Left;
			double lTop = _crop.Top;
			double lRight = _crop.Right;
			double lBottom = _crop.Bottom;
			switch (_dragHandle)
			{
				case 0:
					lLeft = lX;
					lTop = lY;
					break;
				case 1:
					lRight = lX;
					lTop = lY;
					break;
				case 2:
					lRight = lX;
					lBottom = lY;
					break;
				case 3:
					lLeft = lX;
					lBottom = lY;
					break;
				case 4:
					lTop = lY;
					break;
				case 5:
					lRight = lX;
					break;
				case 6:
					lBottom = lY;
					break;
				case 7:
					lLeft = lX;
					break;
			}
			// A crop that is too narrow pushes the dragged edge back; e.g. with the right edge at
			// 200, dragging the left to 190 gives a left edge of 176. Handles 0, 3 and 7 own the
			// left edge.
			if (lRight - lLeft < MinCrop)
			{
				if (_dragHandle == 0 || _dragHandle == 3 || _dragHandle == 7)
				{
					lLeft = lRight - MinCrop;
				}
				else
				{
					lRight = lLeft + MinCrop;
				}
			}
			if (lBottom - lTop < MinCrop)
			{
				// Handles 0, 1 and 4 own the top edge.
				if (_dragHandle == 0 || _dragHandle == 1 || _dragHandle == 4)
				{
					lTop = lBottom - MinCrop;
				}
				else
				{
					lBottom = lTop + MinCrop;
				}
			}
			_crop = new Rect(lLeft, lTop, lRight - lLeft, lBottom - lTop);
			Place();
		}

		/// <summary>
		/// Maps source pixels to canvas: moves the photo centre to the origin, rotates and scales
		/// about it, then moves it to _centre. Apply reuses it so the output matches the screen.
		/// </summary>
		Transform PhotoTransform()
		{
			return new TransformGroup
			{
				Children =
				{
					new TranslateTransform(-_source.PixelWidth / 2.0, -_source.PixelHeight / 2.0),
					new RotateTransform(_rotation),
					new ScaleTransform(_scale, _scale),
					new TranslateTransform(_centre.X, _centre.Y)
				}
			};
		}

		/// <summary>
		/// Renders only the crop, at a size based on how many source pixels it spans, and hands the
		/// result to the callback.
		/// </summary>
		void Apply()
		{
			double lLimit = Free ? 1600 : 1024;
			double lMin = Free ? 16 : 256;
			// lSide is the longer crop side in source pixels; it is clamped to the output range
			// and turned into the canvas-to-output factor lOut. E.g. a 330x440 crop at scale 0.275
			// gives 1600, which is clamped to 1024, so lOut is 1024/440 and the output is
			// 768x1024.
			double lSide = Math.Max(_crop.Width, _crop.Height) / _scale;
			double lOut = Math.Max(lMin, Math.Min(lLimit, lSide)) / Math.Max(_crop.Width, _crop.Height);
			int lW = Math.Max(1, (int)Math.Round(_crop.Width * lOut));
			int lH = Math.Max(1, (int)Math.Round(_crop.Height * lOut));
			byte[] lBytes;
			Drawing.Image lImage;
			try
			{
				DrawingVisual lVisual = new DrawingVisual();
				RenderOptions.SetBitmapScalingMode(lVisual, BitmapScalingMode.HighQuality);
				using (DrawingContext lContext = lVisual.RenderOpen())
				{
					// Without alpha the output is white-filled first, so parts of the crop the
					// photo does not cover come out white.
					if (!_alpha)
					{
						lContext.DrawRectangle(Brushes.White, null, new Rect(0, 0, lW, lH));
					}
					// The last pushed transform applies first: source pixels go to the canvas by
					// PhotoTransform, are shifted so the crop corner is the origin, then are
					// scaled to output size.
					lContext.PushTransform(new ScaleTransform(lOut, lOut));
					lContext.PushTransform(new TranslateTransform(-_crop.X, -_crop.Y));
					lContext.PushTransform(PhotoTransform());
					lContext.DrawImage(_source, new Rect(0, 0, _source.PixelWidth, _source.PixelHeight));
				}
				RenderTargetBitmap lTarget = new RenderTargetBitmap(lW, lH, 96, 96, PixelFormats.Pbgra32);
				lTarget.Render(lVisual);
				BitmapEncoder lEncoder;
				if (_alpha)
				{
					PngBitmapEncoder lPng = new PngBitmapEncoder();
					lPng.Frames.Add(BitmapFrame.Create(lTarget));
					lEncoder = lPng;
				}
				else
				{
					JpegBitmapEncoder lJpeg = new JpegBitmapEncoder { QualityLevel = 90 };
					// JPEG gets a Bgr24 copy without alpha, at quality 90.
					lJpeg.Frames.Add(BitmapFrame.Create(new FormatConvertedBitmap(lTarget, PixelFormats.Bgr24, null, 0)));
					lEncoder = lJpeg;
				}
				using (MemoryStream lStream = new MemoryStream())
				{
					lEncoder.Save(lStream);
					lBytes = lStream.ToArray();
				}
				using (MemoryStream lStream = new MemoryStream(lBytes))
				using (Drawing.Image lDecoded = Drawing.Image.FromStream(lStream))
				{
					lImage = new Drawing.Bitmap(lDecoded);
				}
			}
			catch (Exception lEx)
			{
				// On failure the error is shown and the dialog stays open, with _applied still
				// false.
				DebugLog.Warn("afbeelding bijsnijden: " + lEx.Message, "Photo");
				MessageDialog.Warn(this, lEx.Message, null);
				return;
			}
			// The callback runs before _applied is set and the window closes.
			_apply?.Invoke(lImage, lBytes);
			_applied = true;
			Close();
		}

		void SetCardWidth(double aContent)
		{
			// Once loaded, shifting Left by half the width change keeps the card centred; e.g.
			// going from 620 to 606 moves it 7 to the right.
			double lOldWidth = ActualWidth;
			Width = aContent + 44 + 2 + 48;
			if (IsLoaded && lOldWidth > 0)
			{
				Left += (lOldWidth - Width) / 2;
			}
		}

		/// <summary>
		/// Takes the working area of the owner's screen in device pixels and divides it by the
		/// owner's DPI scale; with no owner or on any failure it falls back to
		/// SystemParameters.WorkArea.
		/// </summary>
		static Size WorkArea(Window aOwner)
		{
			try
			{
				if (aOwner != null)
				{
					System.Windows.Forms.Screen lScreen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(aOwner).Handle);
					DpiScale lDpi = VisualTreeHelper.GetDpi(aOwner);
					Drawing.Rectangle lArea = lScreen.WorkingArea;
					return new Size(lArea.Width / lDpi.DpiScaleX, lArea.Height / lDpi.DpiScaleY);
				}
			}
			catch
			{
			}
			return new Size(SystemParameters.WorkArea.Width, SystemParameters.WorkArea.Height);
		}

		static bool IsPng(byte[] aBytes)
		{
			// Compares the first four bytes with the PNG file signature.
			return aBytes != null && aBytes.Length > 4 && aBytes[0] == 0x89 && aBytes[1] == 0x50 && aBytes[2] == 0x4E && aBytes[3] == 0x47;
		}

		/// <summary>
		/// True for the listed formats that have an alpha channel, or for a palette with any colour
		/// below full opacity.
		/// </summary>
		static bool HasAlpha(BitmapSource aSource)
		{
			PixelFormat lFormat = aSource.Format;
			if (lFormat == PixelFormats.Bgra32 || lFormat == PixelFormats.Pbgra32 || lFormat == PixelFormats.Prgba64 || lFormat == PixelFormats.Rgba64 || lFormat == PixelFormats.Prgba128Float || lFormat == PixelFormats.Rgba128Float)
			{
				return true;
			}
			if (aSource.Palette != null)
			{
				return aSource.Palette.Colors.Any(c => c.A < 255);
			}
			return false;
		}

		/// <summary>
		/// Reads only the first frame's size with delayed creation, then decodes fully, downscaling
		/// when the longer side exceeds MaxDecode. Setting just one decode dimension keeps the
		/// aspect ratio; e.g. 4000x3000 decodes at 2400x1800. OnLoad caching lets the stream be
		/// closed, and freezing makes the bitmap read-only. Empty input or any decode error gives
		/// null.
		/// </summary>
		static BitmapSource Decode(byte[] aBytes)
		{
			if (aBytes == null || aBytes.Length == 0)
			{
				return null;
			}
			try
			{
				int lWidth;
				int lHeight;
				using (MemoryStream lProbe = new MemoryStream(aBytes))
				{
					BitmapFrame lFrame = BitmapDecoder.Create(lProbe, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None).Frames[0];
					lWidth = lFrame.PixelWidth;
					lHeight = lFrame.PixelHeight;
				}
				BitmapImage lImage = new BitmapImage();
				using (MemoryStream lStream = new MemoryStream(aBytes))
				{
					lImage.BeginInit();
					lImage.CacheOption = BitmapCacheOption.OnLoad;
					if (Math.Max(lWidth, lHeight) > MaxDecode)
					{
						if (lWidth >= lHeight)
						{
							lImage.DecodePixelWidth = MaxDecode;
						}
						else
						{
							lImage.DecodePixelHeight = MaxDecode;
						}
					}
					lImage.StreamSource = lStream;
					lImage.EndInit();
				}
				lImage.Freeze();
				return lImage;
			}
			catch (Exception lEx)
			{
				DebugLog.Warn("afbeelding lezen: " + lEx.Message, "Photo");
				return null;
			}
		}
	}
}
