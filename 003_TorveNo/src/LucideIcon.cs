using System.Windows;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// A Lucide icon in one of the program's fixed sizes: Icon picks the glyph, Size the square it takes.
    /// </summary>
    public class LucideIcon : PackIconLucide
    {
        public enum IconSize { Small, Medium, Large }

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            nameof(Icon), typeof(PackIconLucideKind), typeof(LucideIcon),
            new PropertyMetadata(PackIconLucideKind.None, (d, e) => ((LucideIcon)d).Kind = (PackIconLucideKind)e.NewValue));

        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(
            nameof(Size), typeof(IconSize), typeof(LucideIcon),
            new PropertyMetadata(IconSize.Small, (d, e) => ((LucideIcon)d).ApplySize()));

        public LucideIcon()
        {
            ApplySize();
        }

        public PackIconLucideKind Icon
        {
            get => (PackIconLucideKind)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public IconSize Size
        {
            get => (IconSize)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        private void ApplySize()
        {
            double lSide = Size == IconSize.Large ? 32 : Size == IconSize.Medium ? 20 : 14;
            Width = lSide;
            Height = lSide;
        }
    }
}
