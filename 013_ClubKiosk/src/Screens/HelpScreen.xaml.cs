using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Kiosk.Screens;

/// <summary>
/// Kiosk - Help. Shows the help items configured for this display (ClientDisplay.HelpItems): a
/// picture, the title, the texts and how to reach someone (phone, e-mail, web address).
/// </summary>
public partial class HelpScreen : UserControl
{
    public HelpScreen()
    {
        InitializeComponent();
        DataContext = Application.Current;
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        ((App)Application.Current).LanguageChanged += OnLanguageChanged;
        Render();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        ((App)Application.Current).LanguageChanged -= OnLanguageChanged;
    }

    private void OnLanguageChanged(object sender, EventArgs e) => Render();

    private void Render()
    {
        var app = (App)Application.Current;
        var lang = app.CultureId;
        BackPreviousText.Text = app.Translate("lblkioskBackToPrevious");
        TitleText.Text = WebshopScreen.TranslateWithFallback(app, "MNUHELP", "Hulp");

        ItemsList.Items.Clear();
        var items = app.ClientDisplay?.HelpItems;
        if (items != null)
        {
            foreach (var item in items)
            {
                ItemsList.Items.Add(BuildCard(item, lang));
            }
        }
        EmptyStateText.Text = WebshopScreen.TranslateWithFallback(app, "lblkioskNoHelp", "Vraag hulp aan de balie.");
        EmptyStateText.Visibility = ItemsList.Items.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
    }

    private static Border BuildCard(ClientDisplayHelpItem item, string lang)
    {
        var text = new StackPanel();
        text.Children.Add(Line(Fallback(item.TitleTranslation(lang), item.Title), 18, FontWeights.Black, Color.FromRgb(17, 24, 39)));
        text.Children.Add(Line(Fallback(item.DescriptionTranslation(lang), item.Description), 14, FontWeights.SemiBold, Color.FromRgb(75, 85, 99)));
        text.Children.Add(Line(Fallback(item.LongDescriptionTranslation(lang), item.LongDescription), 13, FontWeights.Normal, Color.FromRgb(107, 114, 128)));
        text.Children.Add(Line(item.PhoneNumber, 14, FontWeights.Bold, Color.FromRgb(37, 99, 235)));
        text.Children.Add(Line(item.Email, 14, FontWeights.Bold, Color.FromRgb(37, 99, 235)));
        text.Children.Add(Line(string.IsNullOrWhiteSpace(item.UrlLabel) ? item.Url : item.UrlLabel + ": " + item.Url, 14, FontWeights.Bold, Color.FromRgb(37, 99, 235)));

        var row = new DockPanel { LastChildFill = true };
        var picture = Picture(item);
        if (picture != null)
        {
            DockPanel.SetDock(picture, Dock.Left);
            row.Children.Add(picture);
        }
        row.Children.Add(text);

        return new Border
        {
            Background = Brushes.White,
            CornerRadius = new CornerRadius(18),
            Padding = new Thickness(24, 22, 24, 22),
            Margin = new Thickness(0, 0, 0, 14),
            Child = row
        };
    }

    /// <summary>A blank text gives no element, so an item without e.g. an e-mail leaves no gap.</summary>
    private static UIElement Line(string value, double size, FontWeight weight, Color color)
    {
        if (string.IsNullOrWhiteSpace(value)) return new Border();
        return new TextBlock
        {
            Text = value,
            FontSize = size,
            FontWeight = weight,
            Foreground = new SolidColorBrush(color),
            TextWrapping = TextWrapping.Wrap,
            Margin = new Thickness(0, 0, 0, 6)
        };
    }

    private static UIElement Picture(ClientDisplayHelpItem item)
    {
        if (!item.HasImage) return null;
        try
        {
            byte[] raw = item.ImageRaw;
            if (raw == null || raw.Length == 0) return null;
            var bitmap = new BitmapImage();
            using (var stream = new MemoryStream(raw))
            {
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
            }
            bitmap.Freeze();
            return new Image { Width = 96, Height = 96, Stretch = Stretch.Uniform, Source = bitmap, Margin = new Thickness(0, 0, 20, 0), VerticalAlignment = VerticalAlignment.Top };
        }
        catch (Exception)
        {
            return null;
        }
    }

    private static string Fallback(string translated, string original) =>
        string.IsNullOrWhiteSpace(translated) ? original : translated;

    private void Back_MouseDown(object sender, MouseButtonEventArgs e)
    {
        (Window.GetWindow(this) as MainWindow)?.NavigateBack();
        e.Handled = true;
    }
}
