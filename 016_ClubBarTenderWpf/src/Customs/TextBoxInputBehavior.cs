/*
 * Attachable behaviour that filters what a TextBox accepts, according to ValidationType. Typed
 * text, key presses and pastes are each intercepted before they reach the box. Rejected typing is
 * marked handled, and a rejected paste has its command cancelled. The minus keys never insert a
 * character; they toggle a leading sign on the whole text instead. With ValidationType None, typed
 * and pasted text pass unchecked, though space is still blocked.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace Club_BarTender_Wpf.Customs
{
    public class TextBoxInputBehavior : Behavior<TextBox>
    {
        public InputValidationType ValidationType
        {
            get { return (InputValidationType)GetValue(ValidationTypeProperty); }
            set { SetValue(ValidationTypeProperty, value); }
        }

        /// <summary>
        /// Defaults to None, so a behaviour attached without a type filters nothing but the space
        /// and minus keys.
        /// </summary>
        public static readonly DependencyProperty ValidationTypeProperty =
            DependencyProperty.Register("ValidationType", typeof(InputValidationType), typeof(TextBoxInputBehavior), new PropertyMetadata(InputValidationType.None));

        protected override void OnAttached()
        {
            base.OnAttached();
            // Each subscription here is paired with a removal in OnDetaching; an unpaired handler
            // would keep filtering after detaching.
            AssociatedObject.PreviewTextInput += OnTextInput;
            AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
            DataObject.AddPastingHandler(AssociatedObject, OnPaste);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewTextInput -= OnTextInput;
            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
            DataObject.RemovePastingHandler(AssociatedObject, OnPaste);
        }

        private void OnTextInput(object sender, TextCompositionEventArgs e)
        {
            if (AssociatedObject == null) return;

            string newText = e.Text;

            switch (ValidationType)
            {
                case InputValidationType.Integer:
                    // Only the typed fragment is checked, not the resulting text: a digit such as
                    // "5" parses and passes, while "a" or "." fails and is dropped.
                    e.Handled = !IsInteger(newText);
                    break;

                case InputValidationType.Quantity:
                    e.Handled = !IsPositiveInteger(newText);
                    break;

                case InputValidationType.Amount:
                    // Amount checks the current text with the fragment added at its end: "12.3"
                    // plus "5" gives "12.35", which parses.
                    e.Handled = !IsValidAmount(newText, AssociatedObject.Text);
                    break;

                case InputValidationType.Note:
                    e.Handled = !IsValidNoteInput(newText);
                    break;
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (AssociatedObject == null) return;

            // Both minus keys are consumed for every type. For Quantity, Note and None they can
            // only remove an existing leading minus, because ToggleNegativeSign adds one only for
            // Integer and Amount.
            if (e.Key == Key.OemMinus || e.Key == Key.Subtract)
            {
                e.Handled = true;
                ToggleNegativeSign();
            }

            else if (e.Key == Key.Space && ValidationType != InputValidationType.Note)
            {
                e.Handled = true;
            }
        }

        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (AssociatedObject == null) return;

            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = e.DataObject.GetData(typeof(string)) as string;

                // Unlike typing, a paste is checked as the whole pasted string, and for Amount it
                // is checked as if appended to the existing text.
                if (ValidationType == InputValidationType.Integer && !IsInteger(text))
                {
                    e.CancelCommand();
                }
                else if (ValidationType == InputValidationType.Quantity && !IsPositiveInteger(text))
                {
                    e.CancelCommand();
                }
                else if (ValidationType == InputValidationType.Amount && !IsValidAmount(text, AssociatedObject.Text))
                {
                    e.CancelCommand();
                }
                else if (ValidationType == InputValidationType.Note && !IsValidNoteInput(text))
                {
                    e.CancelCommand();
                }
            }
        }

        private void ToggleNegativeSign()
        {
            // An empty box is left alone, so a sign can only be toggled once some text exists.
            if (string.IsNullOrEmpty(AssociatedObject.Text)) return;

            if (AssociatedObject.Text.StartsWith("-"))
            {
                AssociatedObject.Text = AssociatedObject.Text.Substring(1);
            }
            else if (ValidationType == InputValidationType.Integer || ValidationType == InputValidationType.Amount)
            {
                AssociatedObject.Text = "-" + AssociatedObject.Text;
            }
        }

        private bool IsInteger(string input)
        {
            return int.TryParse(input, out _);
        }

        private bool IsPositiveInteger(string input)
        {
            // Zero is accepted; "-3" parses but fails the non-negative test.
            return int.TryParse(input, out int result) && result >= 0;
        }

        private bool IsValidAmount(string input, string currentText)
        {
            // A lone decimal point is allowed once: "12" then "." passes, while "12.3" then "."
            // fails here and again in the parse of "12.3.".
            if (input == "." && !currentText.Contains("."))
            {
                return true;
            }
            return decimal.TryParse(currentText + input, out _);
        }

        private bool IsValidNoteInput(string input)
        {
            // Accepts only letters, digits, space and . , ! ? ' -, in any amount; an empty string
            // also matches.
            return Regex.IsMatch(input, @"^[a-zA-Z0-9 .,!?'-]*$");
        }
    }
}
