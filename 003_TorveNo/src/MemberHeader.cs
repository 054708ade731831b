/*
 * Member header control built entirely in code. It has a 40-pixel circle showing initials or a
 * photo, a bold name, a muted subline and an optional right-hand slot. Changing FullName,
 * MemberId, SubText or Photo calls Refresh, which rewrites all parts. RightContent is copied
 * straight into its slot instead. The constructor builds the visual tree once and calls Refresh so
 * empty parts start hidden. Static helpers derive initials and build window titles.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TorveNo
{
    public class MemberHeader : ContentControl
    {
        public static readonly DependencyProperty FullNameProperty =
            DependencyProperty.Register("FullName", typeof(string), typeof(MemberHeader),
                new PropertyMetadata(null, (d, e) => ((MemberHeader)d).Refresh()));

        /// <summary>
        /// MemberId appears only when SubText is empty and the id is above zero.
        /// </summary>
        public static readonly DependencyProperty MemberIdProperty =
            DependencyProperty.Register("MemberId", typeof(int), typeof(MemberHeader),
                new PropertyMetadata(0, (d, e) => ((MemberHeader)d).Refresh()));

        public static readonly DependencyProperty SubTextProperty =
            DependencyProperty.Register("SubText", typeof(string), typeof(MemberHeader),
                new PropertyMetadata(null, (d, e) => ((MemberHeader)d).Refresh()));

        public static readonly DependencyProperty PhotoProperty =
            DependencyProperty.Register("Photo", typeof(ImageSource), typeof(MemberHeader),
                new PropertyMetadata(null, (d, e) => ((MemberHeader)d).Refresh()));

        public static readonly DependencyProperty RightContentProperty =
            DependencyProperty.Register("RightContent", typeof(object), typeof(MemberHeader),
                new PropertyMetadata(null, (d, e) => ((MemberHeader)d)._right.Content = e.NewValue));

        public string FullName { get { return (string)GetValue(FullNameProperty); } set { SetValue(FullNameProperty, value); } }
        public int MemberId { get { return (int)GetValue(MemberIdProperty); } set { SetValue(MemberIdProperty, value); } }
        public string SubText { get { return (string)GetValue(SubTextProperty); } set { SetValue(SubTextProperty, value); } }
        public ImageSource Photo { get { return (ImageSource)GetValue(PhotoProperty); } set { SetValue(PhotoProperty, value); } }
        public object RightContent { get { return GetValue(RightContentProperty); } set { SetValue(RightContentProperty, value); } }

        readonly TextBlock _initials = new TextBlock
        {
            FontSize = 15,
            FontWeight = FontWeights.Bold,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        };
        /// <summary>
        /// It fills the circle cell and is shown only while a photo is set.
        /// </summary>
        readonly Ellipse _photo = new Ellipse { };
        readonly TextBlock _name = new TextBlock
        {
            FontSize = 16,
            FontWeight = FontWeights.Bold,
            TextTrimming = TextTrimming.CharacterEllipsis,
        };
        readonly TextBlock _sub = new TextBlock { Margin = new Thickness(0, 2, 0, 0) };
        readonly ContentControl _right = new ContentControl
        {
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(16, 0, 0, 0),
        };

        public MemberHeader()
        {
            // Keeps the header out of focus and tab order.
            Focusable = false;
            IsTabStop = false;

            var ring = new Ellipse { };
            // Resource references follow later changes to the AccentSoft and Accent resources.
            ring.SetResourceReference(Shape.FillProperty, "AccentSoft");
            _initials.SetResourceReference(TextBlock.ForegroundProperty, "Accent");

            var circle = new Grid
            {
                Width = 40,
                Height = 40,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 12, 0),
            };
            // Later children draw on top: a visible photo covers the initials and ring, and when
            // the photo is collapsed the initials show.
            circle.Children.Add(ring);
            circle.Children.Add(_initials);
            circle.Children.Add(_photo);

            _sub.SetResourceReference(StyleProperty, "Muted");

            var names = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            names.Children.Add(_name);
            names.Children.Add(_sub);

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // The circle column and right slot size to their content, and the names take the
            // remaining width, so long names trim with an ellipsis.
            Grid.SetColumn(names, 1);
            Grid.SetColumn(_right, 2);
            grid.Children.Add(circle);
            grid.Children.Add(names);
            grid.Children.Add(_right);

            Content = grid;
            // Sets the initial text and hides the empty subline before any property is assigned.
            Refresh();
        }

        void Refresh()
        {
            // Every property change rebuilds all parts, so the order in which properties are set
            // does not matter.
            _name.Text = FullName ?? "";
            _initials.Text = MakeInitials(FullName);

            // Example: with SubText empty and MemberId 42 this gives the member-number label
            // followed by 42; with MemberId 0 the line is collapsed.
            if (!string.IsNullOrEmpty(SubText))
                _sub.Text = SubText;
            else
                _sub.Text = MemberId > 0 ? T.Or("lblMemberNrShort", "Lid nr.") + " " + MemberId : "";
            _sub.Visibility = string.IsNullOrEmpty(_sub.Text) ? Visibility.Collapsed : Visibility.Visible;

            if (Photo != null)
            {
                // UniformToFill crops the image to cover the circle without distorting it.
                _photo.Fill = new ImageBrush(Photo) { Stretch = Stretch.UniformToFill };
                _photo.Visibility = Visibility.Visible;
            }
            else
            {
                _photo.Fill = null;
                _photo.Visibility = Visibility.Collapsed;
            }
        }

        public static string MakeInitials(string aName)
        {
            if (string.IsNullOrWhiteSpace(aName)) return "";
            // Splits on spaces only and takes the first letter of the first and last words.
            // Example: '  ab cd ef ' gives 'AE', and 'ab' gives 'A'.
            string[] parts = aName.Trim().Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            string first = parts[0].Substring(0, 1);
            string last = parts.Length > 1 ? parts[parts.Length - 1].Substring(0, 1) : "";
            return (first + last).ToUpperInvariant();
        }

        public static string WindowTitle(string aWindow, string aFullName)
        {
            // Example: ('Member', ' ab cd ') gives 'Member · ab cd'; a blank name gives only the
            // window text.
            return string.IsNullOrWhiteSpace(aFullName) ? aWindow : aWindow + " · " + aFullName.Trim();
        }
    }
}
