// Stand-in for MahApps.Metro.IconPacks: icon controls on the framework's Control. Having no glyph data, an icon draws the initial of its kind's name in its Foreground.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/iconpacks", "MahApps.Metro.IconPacks")]
[assembly: XmlnsPrefix("http://metro.mahapps.com/winfx/xaml/iconpacks", "iconPacks")]

namespace MahApps.Metro.IconPacks
{
    /// <summary>The base of the icon controls.</summary>
    public abstract class PackIconControlBase : Control
    {
        static PackIconControlBase()
        {
            FocusableProperty.OverrideMetadata(typeof(PackIconControlBase), new FrameworkPropertyMetadata(false));
        }

        /// <summary>The text standing for the icon.</summary>
        protected abstract string Mark { get; }

        protected override Size MeasureOverride(Size constraint)
        {
            double w = double.IsNaN(Width) ? 16 : Width;
            double h = double.IsNaN(Height) ? 16 : Height;
            return new Size(Math.Min(w, constraint.Width), Math.Min(h, constraint.Height));
        }

        protected override void OnRender(DrawingContext aContext)
        {
            base.OnRender(aContext);
            string mark = Mark;
            if (string.IsNullOrEmpty(mark) || ActualWidth <= 0 || ActualHeight <= 0) return;
            DrawMark(aContext, mark, Foreground, ActualWidth, ActualHeight);
        }

        internal static void DrawMark(DrawingContext aContext, string aMark, Brush aBrush, double aWidth, double aHeight)
        {
            var text = new FormattedText(aMark, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), Math.Min(aWidth, aHeight) * 0.8, aBrush ?? Brushes.Black, 1.0);
            aContext.DrawText(text, new Point((aWidth - text.Width) / 2, (aHeight - text.Height) / 2));
        }
    }

    /// <summary>A Lucide icon, chosen by Kind.</summary>
    public class PackIconLucide : PackIconControlBase
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            nameof(Kind), typeof(PackIconLucideKind), typeof(PackIconLucide),
            new FrameworkPropertyMetadata(PackIconLucideKind.None, FrameworkPropertyMetadataOptions.AffectsRender));

        public PackIconLucideKind Kind
        {
            get => (PackIconLucideKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }

        protected override string Mark => MarkOf(Kind);

        internal static string MarkOf(PackIconLucideKind aKind) => aKind == PackIconLucideKind.None ? string.Empty : aKind.ToString().Substring(0, 1);
    }

    /// <summary>A Lucide icon as an ImageSource, tinted with Brush.</summary>
    [MarkupExtensionReturnType(typeof(ImageSource))]
    public class LucideImageExtension : MarkupExtension
    {
        public PackIconLucideKind Kind { get; set; }

        public Brush Brush { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var group = new DrawingGroup();
            using (DrawingContext context = group.Open())
            {
                // the transparent square keeps the image 24 x 24 whatever the mark's size
                context.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, 24, 24));
                string mark = PackIconLucide.MarkOf(Kind);
                if (mark.Length > 0) PackIconControlBase.DrawMark(context, mark, Brush, 24, 24);
            }
            return new DrawingImage(group);
        }
    }
}
