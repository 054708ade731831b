using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// The output buttons of a list window in one bordered group: print, mail (when given) and Excel.
    /// </summary>
    internal static class OutputGroup
    {
        public static Border Create(Action aPrint, Action aMail, Action aExcel, double aSize = 32)
        {
            StackPanel lButtons = new StackPanel { Orientation = Orientation.Horizontal };
            Add(lButtons, aPrint, PackIconLucideKind.Printer, T.Or("btnPrint", "Afdrukken"), aSize);
            Add(lButtons, aMail, PackIconLucideKind.Mail, T.Or("btnMail", "Mailen"), aSize);
            Add(lButtons, aExcel, PackIconLucideKind.FileSpreadsheet, T.Or("btnExcel", "Excel"), aSize);
            Border lGroup = new Border { Child = lButtons, BorderThickness = new Thickness(1), CornerRadius = new CornerRadius(6), Padding = new Thickness(2), VerticalAlignment = VerticalAlignment.Center };
            lGroup.SetResourceReference(Border.BorderBrushProperty, "MahApps.Brushes.ControlBorder");
            return lGroup;
        }

        private static void Add(Panel aPanel, Action aAction, PackIconLucideKind aKind, string aTip, double aSize)
        {
            if (aAction == null) return;
            Button lButton = new Button
            {
                Content = new PackIconLucide { Kind = aKind, Width = aSize / 2, Height = aSize / 2 },
                Width = aSize, Height = aSize, ToolTip = aTip, Margin = new Thickness(1, 0, 1, 0)
            };
            System.Windows.Automation.AutomationProperties.SetName(lButton, aTip);
            lButton.SetResourceReference(FrameworkElement.StyleProperty, "ConfigIconButton");
            lButton.Click += (s, e) => aAction();
            aPanel.Children.Add(lButton);
        }
    }
}
