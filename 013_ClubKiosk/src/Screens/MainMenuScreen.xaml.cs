using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Kiosk.Screens;

/// <summary>
/// Kiosk - Main menu, reached after identifying with the eID, after the welcome screen or as a
/// guest. One tile per information panel of this display, the webshop and the class groups when
/// the display offers them, and help.
/// </summary>
public partial class MainMenuScreen : UserControl
{
    public MainMenuScreen()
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
        BackToStartText.Text = WebshopScreen.TranslateWithFallback(app, "BTNREADY", "Terug naar start");
        HelpText.Text = app.Translate("MNUHELP");
        var firstName = app.SessionFirstName ?? string.Empty;
        GreetingText.Text = app.IsGuest || firstName.Length == 0
            ? WebshopScreen.TranslateWithFallback(app, "lblkioskWelcomeGuest", "Welkom")
            : WebshopScreen.TranslateWithFallback(app, "lblkioskWelcomeGreeting", "Welkom, " + firstName).Replace("{0}", firstName);

        TilesHost.Children.Clear();
        var display = app.ClientDisplay;
        if (display != null)
        {
            foreach (var panel in display.Panels)
            {
                AddTile(Fallback(panel.TitleTranslation(lang), panel.Title), Fallback(panel.DescriptionTranslation(lang), panel.Description), () => new PanelDetailScreen(panel));
            }
            if (display.ShowWebshop)
            {
                AddTile(WebshopScreen.TranslateWithFallback(app, "lblWebshop", "Webshop"), WebshopScreen.TranslateWithFallback(app, "lblkioskWebshopInfo", "Koop een abonnement of beurtenkaart"), () => new WebshopScreen());
            }
            if (display.ShowReservation && app.ConnectedUser != null)
            {
                var ownerId = app.Club?.Id ?? 0;
                foreach (var group in app.ConnectedUser.CalendarGroups.get_CalendarGroupList(0)
                             .Where(g => g.VisibleTouchscreen && (g.OwnerId == 0 || g.OwnerId == ownerId))
                             .OrderBy(g => g.SequenceNo))
                {
                    AddTile(Fallback(group.DescriptionTranslation(lang), group.Description), Fallback(group.LongDescriptionTranslation(lang), group.LongDescription), () => new CalendarGroupDetailScreen(group));
                }
            }
        }
        AddTile(WebshopScreen.TranslateWithFallback(app, "MNUHELP", "Hulp"), string.Empty, () => new HelpScreen());
    }

    private void AddTile(string title, string description, Func<UserControl> open)
    {
        var stack = new StackPanel();
        stack.Children.Add(new TextBlock
        {
            Text = title ?? string.Empty,
            FontSize = 20,
            FontWeight = FontWeights.Black,
            Foreground = new SolidColorBrush(Color.FromRgb(0x11, 0x18, 0x27)),
            TextWrapping = TextWrapping.Wrap
        });
        if (!string.IsNullOrWhiteSpace(description))
        {
            stack.Children.Add(new TextBlock
            {
                Text = description,
                FontSize = 13,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(Color.FromRgb(0x6B, 0x72, 0x80)),
                TextWrapping = TextWrapping.Wrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                MaxHeight = 60,
                Margin = new Thickness(0, 8, 0, 0)
            });
        }
        var tile = new Border
        {
            Background = Brushes.White,
            CornerRadius = new CornerRadius(18),
            Padding = new Thickness(24),
            Margin = new Thickness(10),
            Width = 300,
            MinHeight = 140,
            Cursor = Cursors.Hand,
            Child = stack
        };
        tile.MouseDown += (s, e) =>
        {
            (Window.GetWindow(this) as MainWindow)?.Navigate(open());
            e.Handled = true;
        };
        TilesHost.Children.Add(tile);
    }

    private static string Fallback(string translated, string original) =>
        string.IsNullOrWhiteSpace(translated) ? original : translated;

    private void BackToStart_MouseDown(object sender, MouseButtonEventArgs e)
    {
        (Window.GetWindow(this) as MainWindow)?.Navigate(new AttractScreen());
        e.Handled = true;
    }

    private void Help_MouseDown(object sender, MouseButtonEventArgs e)
    {
        (Window.GetWindow(this) as MainWindow)?.Navigate(new HelpScreen());
        e.Handled = true;
    }
}
