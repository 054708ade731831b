/*
 * Builds a dialog of three clickable cards, one per external-access mode, with the current mode
 * highlighted and ticked. Clicking any card stores its mode in ChosenMode and sets DialogResult to
 * true, which closes the dialog. The footer's Cancel link closes it without a result. The footer
 * line is built by ShowAgentLine from the injected delegates: a service check, an optional
 * installer and a fallback reason. The install link runs the installer, rebuilds that line and
 * shows any returned error as a warning.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using Drabezo.TorveNo.BusinessLayer.Integrations.Workstations;

namespace TorveNo
{
  /// <summary>
  /// Lets the user pick this workstation's external-access mode from three cards, and
  /// shows whether ClubAssist runs as a Windows service (with a link to install it).
  /// </summary>
  internal sealed class AccessModeWindow : CardWindow
  {
    /// <summary>
    /// Normalised mode, compared with each card's mode to decide which card is drawn as selected.
    /// </summary>
    private readonly int _current;
    /// <summary>
    /// A null delegate counts as "not a service" in ShowAgentLine.
    /// </summary>
    private readonly Func<bool> _isService;
    /// <summary>
    /// Returns an error message, or null or empty on success. When null, no install link is shown
    /// and _noInstallReason is displayed instead.
    /// </summary>
    private readonly Func<string> _installService;
    private readonly string _noInstallReason;

    /// <summary>
    /// Stays at its default of 0 unless a card is clicked, so read it only when the dialog returned
    /// true.
    /// </summary>
    public int ChosenMode { get; private set; }

    /// <summary>
    /// A single TextBlock whose inlines ShowAgentLine replaces on every call.
    /// </summary>
    private readonly TextBlock _agentLine = new TextBlock { TextWrapping = TextWrapping.Wrap, FontSize = 11.5, VerticalAlignment = VerticalAlignment.Center };

    public AccessModeWindow(Window aOwner, int aCurrent, string aSubtitle, Func<bool> aIsService, Func<string> aInstallService, string aNoInstallReason)
      : base(aOwner, T.Or("lblaccesstitle", "Externe toegang tot deze pc"), aSubtitle, null, 64, 64, 560)
    {
      _current = RemoteAccessMode.Normalise(aCurrent);
      _isService = aIsService;
      _installService = aInstallService;
      // Null becomes empty, so the IsNullOrEmpty check in ShowAgentLine falls back to the default
      // per-user text.
      _noInstallReason = aNoInstallReason ?? string.Empty;

      var lCards = new StackPanel();
      lCards.Children.Add(Card(SupportAgent.ModeNone, T.Or("lblaccessnone", "Geen externe toegang toestaan"), T.Or("lblaccessnonehint", "Niemand kan dit scherm bekijken of overnemen.")));
      lCards.Children.Add(Card(SupportAgent.ModeAsk, T.Or("lblaccessask", "Externe toegang toestaan met goedkeuring"), T.Or("lblaccessaskhint", "TorveNo-support kan pas kijken nadat iemand hier op Toestaan klikt.")));
      lCards.Children.Add(Card(SupportAgent.ModeAlways, T.Or("lblaccessalways", "Externe toegang altijd toestaan"), T.Or("lblaccessalwayshint", "Support kan meteen kijken, zonder te vragen. Voor een pc waar niemand bij zit.")));
      Body = lCards;

      var lFooter = new DockPanel { Margin = new Thickness(0, 6, 0, 0) };
      var lRule = new Border { Height = 1, Margin = new Thickness(0, 0, 0, 12) };
      lRule.SetResourceReference(Border.BackgroundProperty, "Border");
      DockPanel.SetDock(lRule, Dock.Top);
      lFooter.Children.Add(lRule);

      var lCancelText = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(16, 0, 0, 0), FontSize = 12 };
      var lCancel = new Hyperlink(new Run(T.Or("btncancel", "Annuleren"))) { TextDecorations = null };
      lCancel.SetResourceReference(TextElement.ForegroundProperty, "Accent");
      // Closing without setting DialogResult makes ShowDialog return false.
      lCancel.Click += (aSender, aArgs) => Close();
      lCancelText.Inlines.Add(lCancel);
      // Docked right and added before _agentLine; as the DockPanel's last child, the agent line
      // fills the remaining width.
      DockPanel.SetDock(lCancelText, Dock.Right);
      lFooter.Children.Add(lCancelText);

      _agentLine.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
      lFooter.Children.Add(_agentLine);
      Footer = lFooter;

      ShowAgentLine();
    }

    private void ShowAgentLine()
    {
      // Cleared first, because InstallService calls this again and the inlines would otherwise
      // pile up.
      _agentLine.Inlines.Clear();
      // The service check comes first, so a machine already running the service never gets an
      // install link.
      if (_isService != null && _isService())
      {
        _agentLine.Inlines.Add(new Run(T.Or("lblagentisservice", "ClubAssist draait als Windows-service. Support kan ook helpen op het aanmeldscherm en in vensters met adminrechten.")));
        return;
      }
      if (_installService == null)
      {
        _agentLine.Inlines.Add(new Run(string.IsNullOrEmpty(_noInstallReason) ? T.Or("lblagentperuser", "ClubAssist draait als gewone toepassing op deze pc.") : _noInstallReason));
        return;
      }
      _agentLine.Inlines.Add(new Run(T.Or("lblagentperuserhint", "ClubAssist draait als gewone toepassing: niet op het aanmeldscherm en niet in vensters met adminrechten. ")));
      var lInstall = new Hyperlink(new Run(T.Or("lblagentinstallservice", "Installeren als Windows-service (adminrechten)")));
      lInstall.SetResourceReference(TextElement.ForegroundProperty, "Accent");
      lInstall.Click += (aSender, aArgs) => InstallService();
      _agentLine.Inlines.Add(lInstall);
    }

    private void InstallService()
    {
      // The finally block restores the cursor even if the delegate throws. A thrown exception
      // propagates and skips the refresh and the warning.
      Cursor = Cursors.Wait;
      string lError;
      try
      {
        lError = _installService();
      }
      finally
      {
        Cursor = null;
      }
      // The line is rebuilt before any warning appears. After a successful install, _isService can
      // report true and the link disappears.
      ShowAgentLine();
      if (!string.IsNullOrEmpty(lError))
        MessageDialog.Warn(this, lError, null);
    }

    private UIElement Card(int aMode, string aTitle, string aHint)
    {
      var lSelected = aMode == _current;
      // ModeNone maps to red and ModeAlways to green; any other mode gets the amber Ask colour.
      var lTint = aMode == SupportAgent.ModeNone ? NoneColor : aMode == SupportAgent.ModeAlways ? AlwaysColor : AskColor;

      var lCard = new Border
      {
        CornerRadius = new CornerRadius(12),
        BorderThickness = new Thickness(1),
        Padding = new Thickness(14, 12, 14, 12),
        Margin = new Thickness(0, 0, 0, 10),
        Cursor = Cursors.Hand,
        MinHeight = 76
      };
      lCard.SetResourceReference(Border.BackgroundProperty, lSelected ? "AccentSoft" : "Surface");
      lCard.SetResourceReference(Border.BorderBrushProperty, lSelected ? "Accent" : "Border");
      // Hover handlers are attached only to unselected cards, so the selected card keeps its
      // AccentSoft background.
      if (!lSelected)
      {
        lCard.MouseEnter += (aSender, aArgs) => lCard.SetResourceReference(Border.BackgroundProperty, "SurfaceHover");
        lCard.MouseLeave += (aSender, aArgs) => lCard.SetResourceReference(Border.BackgroundProperty, "Surface");
      }
      // Clicking the already-selected card also closes the dialog, returning the same mode.
      lCard.MouseLeftButtonUp += (aSender, aArgs) =>
      {
        ChosenMode = aMode;
        DialogResult = true;
      };

      var lGrid = new Grid();
      lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
      lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
      lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

      var lBadge = new Grid { Width = 44, Height = 44, VerticalAlignment = VerticalAlignment.Center };
      // An alpha of 34 out of 255 gives a faint wash of the tint behind the full-strength glyph.
      lBadge.Children.Add(new Border { CornerRadius = new CornerRadius(12), Background = Frozen(Color.FromArgb(34, lTint.R, lTint.G, lTint.B)) });
      lBadge.Children.Add(Glyph(aMode, lTint));
      lGrid.Children.Add(lBadge);

      var lTexts = new StackPanel { Margin = new Thickness(16, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
      lTexts.Children.Add(new TextBlock { Text = aTitle, FontSize = 14, FontWeight = FontWeights.Bold, TextTrimming = TextTrimming.CharacterEllipsis });
      var lHint = new TextBlock { Text = aHint, FontSize = 11.5, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 3, 0, 0) };
      lHint.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
      lTexts.Children.Add(lHint);
      Grid.SetColumn(lTexts, 1);
      lGrid.Children.Add(lTexts);

      if (lSelected)
      {
        // The tick sits in the third, auto-sized column, so unselected cards leave that column
        // empty and zero-width.
        var lTick = Tick(18, 18, 2.4);
        lTick.SetResourceReference(Shape.StrokeProperty, "Accent");
        lTick.VerticalAlignment = VerticalAlignment.Center;
        lTick.Margin = new Thickness(8, 0, 4, 0);
        Grid.SetColumn(lTick, 2);
        lGrid.Children.Add(lTick);
      }

      lCard.Child = lGrid;
      return lCard;
    }

    private static UIElement Glyph(int aMode, Color aTint)
    {
      var lBrush = Frozen(aTint);
      if (aMode == SupportAgent.ModeAlways)
      {
        var lTick = Tick(21, 17, 2.8);
        lTick.Stroke = lBrush;
        lTick.HorizontalAlignment = HorizontalAlignment.Center;
        lTick.VerticalAlignment = VerticalAlignment.Center;
        return lTick;
      }
      if (aMode == SupportAgent.ModeAsk)
      {
        return new TextBlock
        {
          Text = "?",
          FontSize = 24,
          FontWeight = FontWeights.Bold,
          Foreground = lBrush,
          HorizontalAlignment = HorizontalAlignment.Center,
          VerticalAlignment = VerticalAlignment.Center
        };
      }

      // A padlock: shackle and body.
      var lCanvas = new Canvas { Width = 44, Height = 44 };
      // The arc has radius 6 and runs from x 16 to x 28; its legs end at y 26. The body below
      // spans x 13 to 31 and y 21 to 34, so the legs overlap the body.
      var lShackle = new Path
      {
        Data = Geometry.Parse("M 16,26 L 16,19 A 6,6 0 0 1 28,19 L 28,26"),
        Stroke = lBrush,
        StrokeThickness = 2.8,
        StrokeStartLineCap = PenLineCap.Round,
        StrokeEndLineCap = PenLineCap.Round
      };
      var lBody = new Rectangle { Width = 18, Height = 13, RadiusX = 3, RadiusY = 3, Fill = lBrush };
      Canvas.SetLeft(lBody, 13);
      Canvas.SetTop(lBody, 21);
      lCanvas.Children.Add(lShackle);
      lCanvas.Children.Add(lBody);
      return lCanvas;
    }

    /// <summary>
    /// Draws a two-stroke check mark scaled to the given box. For 18 by 18, it runs from (0, 9.9)
    /// down to (6.48, 16) and up to (18, 1).
    /// </summary>
    private static Path Tick(double aWidth, double aHeight, double aThickness)
    {
      var lTick = new Path();
      // The final false leaves the figure open, so no line joins the last point back to the start.
      lTick.Data = new PathGeometry(new[]
      {
        new PathFigure(new Point(0, aHeight * 0.55), new PathSegment[]
        {
          new LineSegment(new Point(aWidth * 0.36, aHeight - 2), true),
          new LineSegment(new Point(aWidth, 1), true)
        }, false)
      });
      lTick.StrokeThickness = aThickness;
      lTick.StrokeStartLineCap = PenLineCap.Round;
      lTick.StrokeEndLineCap = PenLineCap.Round;
      lTick.StrokeLineJoin = PenLineJoin.Round;
      lTick.Width = aWidth;
      lTick.Height = aHeight;
      return lTick;
    }

    /// <summary>
    /// Freezing makes the brush read-only, so it can be shared by several elements.
    /// </summary>
    private static SolidColorBrush Frozen(Color aColor)
    {
      var lBrush = new SolidColorBrush(aColor);
      lBrush.Freeze();
      return lBrush;
    }

    /// <summary>
    /// These tints are used only for the badges; the card borders and backgrounds come from theme
    /// resources.
    /// </summary>
    private static readonly Color NoneColor = Color.FromRgb(192, 57, 43);
    private static readonly Color AskColor = Color.FromRgb(198, 124, 12);
    private static readonly Color AlwaysColor = Color.FromRgb(33, 130, 78);
  }
}
