/*
 * Shows the detail page for one item of a client display panel: its title, description, optional
 * logo and contact rows for phone, e-mail and website. Three steps build the content, on Loaded
 * and again on every App.LanguageChanged. ApplyData sets the item texts and logo,
 * ApplyTranslations sets the fixed labels and the back label, and BuildContacts rebuilds
 * ContactsHost. Both the item and its parent panel may be null, and each step checks for that
 * before reading them. Image bytes are decoded into frozen bitmaps. A decode failure keeps the
 * logo placeholder or leaves the website row without its QR image.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Kiosk.Screens;

public partial class PanelItemDetailScreen : UserControl
{
    /// <summary>
    /// The item shown. It may be null, in which case the texts become empty and no contact rows are
    /// built.
    /// </summary>
    private readonly ClientDisplayPanelItem _item;
    /// <summary>
    /// The panel the item belongs to. It is used only for the back label's title.
    /// </summary>
    private readonly ClientDisplayPanel _parent;

    public PanelItemDetailScreen(ClientDisplayPanel parent, ClientDisplayPanelItem item)
    {
        InitializeComponent();
        // XAML bindings on this screen resolve against the App instance.
        DataContext = Application.Current;
        _parent = parent;
        _item = item;
        Loaded += OnLoaded;
        // Subscribing in OnLoaded and unsubscribing here means the app-wide event does not keep
        // calling a screen that is no longer shown.
        Unloaded += OnUnloaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        ((App)Application.Current).LanguageChanged += OnLanguageChanged;
        // Each step overwrites or clears what it fills, so running the three again after a
        // language change replaces the content instead of adding to it.
        ApplyData();
        ApplyTranslations();
        BuildContacts();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        ((App)Application.Current).LanguageChanged -= OnLanguageChanged;
    }

    private void OnLanguageChanged(object sender, EventArgs e)
    {
        ApplyData();
        ApplyTranslations();
        BuildContacts();
    }

    private void ApplyData()
    {
        var culture = ((App)Application.Current).CultureId;

        // Translated title first, then the untranslated title. Whitespace-only counts as missing.
        NameText.Text = _item == null ? string.Empty : Fallback(_item.TitleTranslation(culture), _item.Title);

        var longDescription = _item == null ? null : Fallback(_item.LongDescriptionTranslation(culture), _item.LongDescription);
        var shortDescription = _item == null ? null : Fallback(_item.DescriptionTranslation(culture), _item.Description);
        // The long description is preferred. Only when both its translation and its original are
        // blank is the short description used, and it becomes empty if that is null.
        DescriptionText.Text = string.IsNullOrWhiteSpace(longDescription)
            ? (shortDescription ?? string.Empty)
            : longDescription;

        // Runs on every language change too. The bitmap is rebuilt from the same bytes each time.
        TryLoadLogo();
    }

    private static string Fallback(string translated, string original) =>
        string.IsNullOrWhiteSpace(translated) ? original : translated;

    private void TryLoadLogo()
    {
        // With no item or no image, the method returns without touching the logo or placeholder
        // visibility.
        if (_item == null || !_item.HasImage) return;
        try
        {
            var raw = _item.ImageRaw;
            if (raw == null || raw.Length == 0) return;
            var bi = new BitmapImage();
            // The OnLoad cache option makes EndInit read every byte right away, so the stream can
            // be disposed when the using block ends. Deferred decoding would otherwise read from a
            // closed stream.
            using (var ms = new MemoryStream(raw))
            {
                bi.BeginInit();
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.StreamSource = ms;
                bi.EndInit();
            }
            // Freezing makes the bitmap immutable, so WPF can use it without tracking changes.
            bi.Freeze();
            LogoImage.Source = bi;
            LogoImage.Visibility = Visibility.Visible;
            LogoPlaceholder.Visibility = Visibility.Collapsed;
        }
        catch { /* keep placeholder */ }
    }

    private void ApplyTranslations()
    {
        var app = (App)Application.Current;
        HelpText.Text = app.Translate("MNUHELP");
        BackPreviousText.Text = app.Translate("lblkioskBackToPrevious");
        // The back label shows the parent panel's title, falling back from translation to
        // original, and is empty without a parent.
        BackLabelText.Text = _parent == null ? string.Empty : Fallback(_parent.TitleTranslation(app.CultureId), _parent.Title);
    }

    private void BuildContacts()
    {
        // Cleared first because this method runs again on each language change.
        ContactsHost.Children.Clear();
        var app = (App)Application.Current;

        // With a null item, each null-conditional check yields null, so all three rows are
        // skipped. Rows appear in the order phone, e-mail, website, each only when its value is
        // not blank.
        if (!string.IsNullOrWhiteSpace(_item?.PhoneNumber))
        {
            ContactsHost.Children.Add(BuildContactRow(BuildPhoneIcon(), app.Translate("LBLTELEPHONE"), _item.PhoneNumber));
        }
        if (!string.IsNullOrWhiteSpace(_item?.Email))
        {
            ContactsHost.Children.Add(BuildContactRow(BuildEmailIcon(), "E-mail", _item.Email));
        }
        if (!string.IsNullOrWhiteSpace(_item?.Url))
        {
            // The website row uses a different layout from the phone and e-mail rows: the optional
            // QR image on the left instead of an icon box.
            ContactsHost.Children.Add(BuildWebsiteRowWithQr(_item.UrlLabel, _item.Url, _item.UrlQrImage));
        }
    }

    /// <summary>Website row: the QR image (when supplied) on the left,
    /// the optional label, the URL and a scan hint beside it.</summary>
    private static Border BuildWebsiteRowWithQr(string label, string value, byte[] qrBytes)
    {
        // The top margin lines the text up with the QR border when both are present. An empty
        // label adds no line.
        var stack = new StackPanel { VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 4, 0, 0) };
        if (!string.IsNullOrWhiteSpace(label))
        {
            stack.Children.Add(new TextBlock
            {
                Text = label,
                FontSize = 11,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(Color.FromRgb(0x6B, 0x72, 0x80)),
                TextWrapping = TextWrapping.Wrap
            });
        }
        stack.Children.Add(new TextBlock
        {
            Text = value,
            FontSize = 13,
            FontWeight = FontWeights.ExtraBold,
            Foreground = new SolidColorBrush(Color.FromRgb(0x11, 0x18, 0x27)),
            TextWrapping = TextWrapping.Wrap,
            Margin = new Thickness(0, 2, 0, 0)
        });
        stack.Children.Add(new TextBlock
        {
            Text = "Scan de QR-code met uw smartphone voor meer info of om u in te schrijven.",
            FontSize = 11,
            FontWeight = FontWeights.SemiBold,
            Foreground = new SolidColorBrush(Color.FromRgb(0x9C, 0xA3, 0xAF)),
            Margin = new Thickness(0, 6, 0, 0),
            LineHeight = 16,
            TextWrapping = TextWrapping.Wrap
        });

        // The QR is docked left and added first, and the text stack is the last child, so it fills
        // the remaining width. Without a QR image the stack takes the full row.
        var content = new DockPanel { LastChildFill = true };
        if (qrBytes != null && qrBytes.Length != 0)
        {
            try
            {
                var bi = new BitmapImage();
                using (var ms = new MemoryStream(qrBytes))
                {
                    bi.BeginInit();
                    bi.CacheOption = BitmapCacheOption.OnLoad;
                    bi.StreamSource = ms;
                    bi.EndInit();
                }
                // Frozen after loading, like the logo. The OnLoad cache option lets the stream be
                // disposed before it is used.
                bi.Freeze();
                var qr = new Border
                {
                    Width = 96,
                    Height = 96,
                    CornerRadius = new CornerRadius(12),
                    Background = Brushes.White,
                    BorderBrush = new SolidColorBrush(Color.FromRgb(0xE5, 0xE7, 0xEB)),
                    BorderThickness = new Thickness(2),
                    Padding = new Thickness(6),
                    Margin = new Thickness(0, 0, 18, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    Child = new Image { Source = bi, Stretch = Stretch.Uniform }
                };
                DockPanel.SetDock(qr, Dock.Left);
                content.Children.Add(qr);
            }
            catch { /* silently skip invalid image bytes — URL stack still renders */ }
        }
        content.Children.Add(stack);

        // Uses the same outer card styling as BuildContactRow, so all contact rows look alike.
        return new Border
        {
            Background = new SolidColorBrush(Color.FromRgb(0xF9, 0xFA, 0xFB)),
            CornerRadius = new CornerRadius(12),
            Padding = new Thickness(16, 12, 16, 12),
            Margin = new Thickness(0, 0, 0, 10),
            Child = content
        };
    }

    /// <summary>
    /// Puts the icon in a fixed 36×36 rounded box, followed by a stack with a small label above a
    /// bold value.
    /// </summary>
    private static Border BuildContactRow(UIElement icon, string label, string value)
    {
        var iconBox = new Border
        {
            Width = 36,
            Height = 36,
            CornerRadius = new CornerRadius(10),
            Background = new SolidColorBrush(Color.FromRgb(0xEF, 0xF6, 0xFF)),
            Margin = new Thickness(0, 0, 10, 0),
            VerticalAlignment = VerticalAlignment.Center,
            Child = icon
        };

        var stack = new StackPanel();
        stack.Children.Add(new TextBlock
        {
            Text = label,
            FontSize = 11,
            FontWeight = FontWeights.Bold,
            Foreground = new SolidColorBrush(Color.FromRgb(0x6B, 0x72, 0x80))
        });
        stack.Children.Add(new TextBlock
        {
            Text = value,
            FontSize = 14,
            FontWeight = FontWeights.ExtraBold,
            Foreground = new SolidColorBrush(Color.FromRgb(0x11, 0x18, 0x27)),
            TextWrapping = TextWrapping.Wrap
        });

        // Lays out the icon box and the text stack side by side.
        var grid = new StackPanel { Orientation = Orientation.Horizontal };
        grid.Children.Add(iconBox);
        grid.Children.Add(stack);

        return new Border
        {
            Background = new SolidColorBrush(Color.FromRgb(0xF9, 0xFA, 0xFB)),
            CornerRadius = new CornerRadius(12),
            Padding = new Thickness(16, 12, 16, 12),
            Margin = new Thickness(0, 0, 0, 10),
            Child = grid
        };
    }

    /// <summary>
    /// A new Path is made on each call because a UIElement can have only one parent, so one
    /// instance could not sit in two rows. Stretch.Uniform scales the geometry to fit 16×16.
    /// </summary>
    private static System.Windows.Shapes.Path BuildPhoneIcon() => new System.Windows.Shapes.Path
    {
        Width = 16,
        Height = 16,
        Stretch = Stretch.Uniform,
        Stroke = new SolidColorBrush(Color.FromRgb(0x25, 0x63, 0xEB)),
        StrokeThickness = 2,
        StrokeStartLineCap = PenLineCap.Round,
        StrokeLineJoin = PenLineJoin.Round,
        Fill = Brushes.Transparent,
        Data = Geometry.Parse("M2.25,6.75 C2.25,15.034 8.966,21.75 17.25,21.75 H19.5 A2.25,2.25 0 0 0 21.75,19.5 V18.128 C21.75,17.612 21.399,17.162 20.898,17.037 L16.475,15.931 C16.035,15.821 15.573,15.986 15.302,16.348 L14.332,17.641 C14.050,18.017 13.563,18.183 13.122,18.021 A12.035,12.035 0 0 1 5.979,10.878 C5.817,10.437 5.983,9.950 6.359,9.668 L7.652,8.698 C8.015,8.427 8.179,7.964 8.069,7.525 L6.963,3.102 A1.125,1.125 0 0 0 5.872,2.250 H4.5 A2.25,2.25 0 0 0 2.25,4.5 V6.75 Z")
    };

    /// <summary>
    /// Built fresh per call like the phone icon, with the same stroke settings.
    /// </summary>
    private static System.Windows.Shapes.Path BuildEmailIcon() => new System.Windows.Shapes.Path
    {
        Width = 16,
        Height = 16,
        Stretch = Stretch.Uniform,
        Stroke = new SolidColorBrush(Color.FromRgb(0x25, 0x63, 0xEB)),
        StrokeThickness = 2,
        StrokeStartLineCap = PenLineCap.Round,
        StrokeLineJoin = PenLineJoin.Round,
        Fill = Brushes.Transparent,
        Data = Geometry.Parse("M21.75,6.75 V17.25 A2.25,2.25 0 0 1 19.5,19.5 H4.5 A2.25,2.25 0 0 1 2.25,17.25 V6.75 M21.75,6.75 A2.25,2.25 0 0 0 19.5,4.5 H4.5 A2.25,2.25 0 0 0 2.25,6.75 M21.75,6.75 V6.993 A2.25,2.25 0 0 1 20.68,8.909 L13.18,13.524 A2.25,2.25 0 0 1 10.82,13.524 L3.32,8.909 A2.25,2.25 0 0 1 2.25,6.993 V6.75")
    };

    private static System.Windows.Shapes.Path BuildWebIcon() => new System.Windows.Shapes.Path
    {
        Width = 16,
        Height = 16,
        Stretch = Stretch.Uniform,
        Stroke = new SolidColorBrush(Color.FromRgb(0x25, 0x63, 0xEB)),
        StrokeThickness = 2,
        StrokeStartLineCap = PenLineCap.Round,
        StrokeLineJoin = PenLineJoin.Round,
        Fill = Brushes.Transparent,
        Data = Geometry.Parse("M12,21 A9,9 0 1 0 12,3 A9,9 0 1 0 12,21 Z M3,12 H21 M12,3 A14,9 0 0 1 12,21 A14,9 0 0 1 12,3")
    };

    private void Back_MouseDown(object sender, MouseButtonEventArgs e)
    {
        (Window.GetWindow(this) as MainWindow)?.NavigateBack();
        // Stops the click from bubbling to parent elements.
        e.Handled = true;
    }

    private void Help_MouseDown(object sender, MouseButtonEventArgs e)
    {
        (Window.GetWindow(this) as MainWindow)?.Navigate(new HelpScreen());
        // Stops the click from bubbling to parent elements.
        e.Handled = true;
    }
}
