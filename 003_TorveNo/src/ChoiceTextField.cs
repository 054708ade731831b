/*
 * Shows a fixed-width combo box and a free-text box side by side in one grid cell, with the text
 * box shifted right by its margin. Choice and Text are bound two-way to the combo's SelectedItem
 * and the box's Text, so outer bindings follow both parts. Typing while no choice is set picks the
 * first non-empty entry of Choices. Clearing the choice empties the text again.
 */
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace TorveNo
{
    /// <summary>
    /// Vaste voorkeuzelijst + vrije tekst.
    /// Getypte waardes (nog niet in de lijst) blijven gewoon bewaard.
    /// </summary>
    public class ChoiceTextField : Grid
    {
        /// <summary>
        /// Each change runs ChoiceChanged, which empties Text when the new choice is null or an
        /// empty string.
        /// </summary>
        public static readonly DependencyProperty ChoiceProperty =
            DependencyProperty.Register(nameof(Choice), typeof(object), typeof(ChoiceTextField),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, _) => ((ChoiceTextField)d).ChoiceChanged()));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(nameof(Text), typeof(string), typeof(ChoiceTextField),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Each new Choices value is copied into the inner combo's ItemsSource; the combo has no
        /// binding to this property.
        /// </summary>
        public static readonly DependencyProperty ChoicesProperty =
            DependencyProperty.Register(nameof(Choices), typeof(System.Collections.IEnumerable), typeof(ChoiceTextField),
                new PropertyMetadata(null, (d, e) => ((ChoiceTextField)d)._choice.ItemsSource = (System.Collections.IEnumerable)e.NewValue));

        public object Choice { get => GetValue(ChoiceProperty); set => SetValue(ChoiceProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public System.Collections.IEnumerable Choices { get => (System.Collections.IEnumerable)GetValue(ChoicesProperty); set => SetValue(ChoicesProperty, value); }
        /// <summary>
        /// Reads and writes the inner combo directly, with no dependency property behind it.
        /// </summary>
        public string DisplayMemberPath { get => _choice.DisplayMemberPath; set => _choice.DisplayMemberPath = value; }

        private readonly ComboBox _choice = new ComboBox
        {
            Width = 96, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0)
        };
        /// <summary>
        /// The 102 left margin is the combo's width of 96 plus a gap of 6, since both controls
        /// share the same cell.
        /// </summary>
        private readonly TextBox _box = new TextBox { Margin = new Thickness(102, 0, 0, 0), MaxLength = 100 };

        public ChoiceTextField()
        {
            _choice.SetResourceReference(StyleProperty, "ExeComboBox");
            // The margins are set again after the style references; local values override style
            // setters, so the side-by-side layout holds.
            _choice.Margin = new Thickness(0);
            _box.SetResourceReference(StyleProperty, "ExeTextBox");
            _box.Margin = new Thickness(102, 0, 0, 0);
            _choice.SetBinding(Selector.SelectedItemProperty,
                new Binding(nameof(Choice)) { Source = this, Mode = BindingMode.TwoWay });
            // The PropertyChanged trigger pushes every keystroke into Text, not only the value
            // present when focus leaves.
            _box.SetBinding(TextBox.TextProperty,
                new Binding(nameof(Text)) { Source = this, Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            // Zodra er tekst in het vrije veld verschijnt en de keuze nog leeg is,
            // wordt de eerste niet-lege keuze gekozen
            _box.TextChanged += (s, e) =>
            {
                // For example, with Choices {"", "A"}, Choice null and "x" typed, Choice becomes
                // "A". Emptying the box or having a choice already set does nothing.
                if (_box.Text.Length == 0 || !IsEmpty(Choice)) return;
                var first = Choices?.Cast<object>().FirstOrDefault(c => !IsEmpty(c));
                if (first != null) Choice = first;
            };

            Children.Add(_choice);
            Children.Add(_box);
        }

        /// <summary>
        /// A string of only spaces counts as not empty.
        /// </summary>
        private static bool IsEmpty(object c) => c == null || (c is string s && s.Length == 0);

        private void ChoiceChanged()
        {
            // Geen keuze meer: vrije tekst leegmaken
            if (IsEmpty(Choice)) Text = string.Empty;
        }
    }
}
