using System;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace TorveNo
{
    // Decimal input accepts both the point and the comma. A typed or pasted point in a box
    // bound to a decimal member is replaced by the culture's own decimal separator.
    public static class DecimalInput
    {
        // A single separator, ',' or '.', is the decimal separator. When both occur, the last
        // one is the decimal separator and the other one must form groups of 3 digits.
        public static bool TryParse(string aText, out decimal aValue)
        {
            aValue = 0;
            if (aText == null)
            {
                return false;
            }

            var lBuilder = new System.Text.StringBuilder(aText.Length);
            bool lNegative = false;
            int lCommaCount = 0;
            int lPointCount = 0;
            int lFirstComma = -1;
            int lFirstPoint = -1;
            bool lHasDigit = false;
            bool lSeenContent = false;
            foreach (char lChar in aText)
            {
                if (char.IsWhiteSpace(lChar))
                {
                    // Whitespace anywhere is dropped, so "1 234,5" reads as 1234,5.
                    continue;
                }

                // A sign counts only before any other content; a later '-' or '+' falls through to
                // the rejection of unknown characters.
                if (!lSeenContent && (lChar == '-' || lChar == '+'))
                {
                    lSeenContent = true;
                    lNegative = lChar == '-';
                    continue;
                }

                lSeenContent = true;
                if (lChar >= '0' && lChar <= '9')
                {
                    lHasDigit = true;
                }
                else if (lChar == ',')
                {
                    lCommaCount++;
                    // Despite the name, this keeps the position of the last comma in the built
                    // text, since it is overwritten on each one.
                    lFirstComma = lBuilder.Length;
                }
                else if (lChar == '.')
                {
                    lPointCount++;
                    lFirstPoint = lBuilder.Length;
                }
                else
                {
                    // Any other character, including currency signs and exponents, rejects the
                    // whole text.
                    return false;
                }

                lBuilder.Append(lChar);
            }

            // A lone sign or lone separators, such as "-" or ",", hold no digit and fail here.
            if (!lHasDigit)
            {
                return false;
            }

            string lDigits = lBuilder.ToString();
            string lIntegerPart;
            string lFraction = string.Empty;
            if (lCommaCount + lPointCount == 0)
            {
                lIntegerPart = lDigits;
            }
            else if (lCommaCount == 0 || lPointCount == 0)
            {
                // A single separator is the decimal separator, whatever character it is.
                if (lCommaCount + lPointCount != 1)
                {
                    // Two of the same separator with none of the other, such as "1.234.567", are
                    // rejected rather than read as groups.
                    return false;
                }

                // The unused position is still -1, so the larger one is the separator that
                // occurred.
                int lSep = Math.Max(lFirstComma, lFirstPoint);
                lIntegerPart = lDigits.Substring(0, lSep);
                lFraction = lDigits.Substring(lSep + 1);
            }
            else
            {
                // Both characters: the last one is the decimal separator, the others
                // must sit in 3-digit groups.
                bool lSepIsPoint = lFirstPoint > lFirstComma;
                // The decimal separator may occur only once, so "1.234,5,6" fails.
                if ((lSepIsPoint ? lPointCount : lCommaCount) != 1)
                {
                    return false;
                }

                int lSep = lSepIsPoint ? lFirstPoint : lFirstComma;
                string[] lGroups = lDigits.Substring(0, lSep).Split(lSepIsPoint ? ',' : '.');
                // The leading group takes 1 to 3 digits; an empty one, as in ",234.5", fails.
                if (lGroups[0].Length < 1 || lGroups[0].Length > 3)
                {
                    return false;
                }

                for (int i = 1; i < lGroups.Length; i++)
                {
                    // Every later group needs exactly 3 digits: "1,234.5" gives 1234.5, while
                    // "1,23.5" is rejected.
                    if (lGroups[i].Length != 3)
                    {
                        return false;
                    }
                }

                lIntegerPart = string.Concat(lGroups);
                lFraction = lDigits.Substring(lSep + 1);
            }

            // An empty integer part becomes "0", so ".5" and "-,5" give 0.5 and -0.5; the fraction
            // always joins with a point to match the invariant parse.
            string lNormalized = (lNegative ? "-" : string.Empty)
                + (lIntegerPart.Length == 0 ? "0" : lIntegerPart)
                + (lFraction.Length == 0 ? string.Empty : "." + lFraction);
            return decimal.TryParse(
                lNormalized,
                NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint,
                CultureInfo.InvariantCulture,
                out aValue);
        }

        // Shows the value with a fixed number of decimals, clamped to 0..8.
        public static string Format(decimal aValue, int aDecimals)
        {
            // "F" with the clamped count rounds to that many places, e.g. 2.345 with 2 decimals
            // shows 2.35 in an invariant-like culture.
            int lDecimals = aDecimals < 0 ? 0 : (aDecimals > 8 ? 8 : aDecimals);
            return aValue.ToString("F" + lDecimals, CultureInfo.CurrentCulture);
        }

        public static decimal? Parse(string aText)
        {
            decimal lValue;
            return TryParse(aText, out lValue) ? lValue : (decimal?)null;
        }

        public static bool TryParse(string aText, out double aValue)
        {
            decimal lDecimal;
            bool lOk = TryParse(aText, out lDecimal);
            // The decimal range is narrower than double's, so a value parses only if it fits in a
            // decimal first.
            aValue = lOk ? (double)lDecimal : 0;
            return lOk;
        }

        // Rewrites the box text in the culture's own number form.
        public static bool Normalize(TextBox aBox)
        {
            decimal lValue;
            if (aBox == null || !TryParse(aBox.Text, out lValue))
            {
                return false;
            }

            // The general form keeps the decimal's own scale, so "1.50" comes back as 1,50 in a
            // comma culture, not 1,5.
            string lFormatted = lValue.ToString(CultureInfo.CurrentCulture);
            // Assigning only on change leaves the caret and the undo history alone when nothing
            // differs.
            if (lFormatted != aBox.Text)
            {
                aBox.Text = lFormatted;
            }

            return true;
        }

        public static void Register()
        {
            EventManager.RegisterClassHandler(
                typeof(TextBox),
                UIElement.PreviewTextInputEvent,
                new TextCompositionEventHandler(Box_PreviewTextInput));
            // A pasted number with a point is converted the same way as a typed one.
            EventManager.RegisterClassHandler(
                typeof(TextBox),
                DataObject.PastingEvent,
                new DataObjectPastingEventHandler(Box_Pasting));
            // A point typed on a grid cell that is not yet editing starts the edit with
            // the culture's decimal separator.
            EventManager.RegisterClassHandler(
                typeof(DataGridCell),
                UIElement.PreviewTextInputEvent,
                new TextCompositionEventHandler(Cell_PreviewTextInput));
        }

        private static void Cell_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Other text and input already handled by another handler pass through unchanged.
            if (e.Handled || e.Text != ".")
            {
                return;
            }

            string lSeparator = SeparatorForPoint();
            DataGridCell lCell;
            if (lSeparator == null
                || !((lCell = sender as DataGridCell) is { IsEditing: false, IsReadOnly: false }))
            {
                return;
            }

            if (!(lCell.Column is DataGridTextColumn lColumn && lColumn.Binding is Binding lBinding
                && IsDecimalMember(lCell.DataContext, lBinding, lBinding.Path?.Path)))
            {
                return;
            }

            e.Handled = true;
            // The cell receives the separator as new text input, so the edit it begins starts with
            // the culture's character.
            TextCompositionManager.StartComposition(
                new TextComposition(InputManager.Current, lCell, lSeparator));
        }

        // Null only when the culture's separator is the point itself: then the handlers have
        // nothing to convert and must not touch the key.
        private static string SeparatorForPoint()
        {
            string lSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // An empty separator is treated like the point, since there is nothing to substitute.
            return lSeparator == "." || string.IsNullOrEmpty(lSeparator) ? null : lSeparator;
        }

        private static void Box_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the point is reinterpreted.
            if (e.Handled || e.Text != ".")
            {
                return;
            }

            string lSeparator = SeparatorForPoint();
            if (lSeparator == null
                || !((sender as TextBox) is { IsReadOnly: false } lBox) || !IsBoundToDecimal(lBox))
            {
                return;
            }

            // The point keystroke is replaced by a new composition holding the culture's
            // decimal separator.
            e.Handled = true;
            TextCompositionManager.StartComposition(
                new TextComposition(InputManager.Current, lBox, lSeparator));
        }

        private static void Box_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.CommandCancelled || SeparatorForPoint() == null
                || !(sender is TextBox lBox) || lBox.IsReadOnly)
            {
                return;
            }

            // Only a paste that replaces the whole box text is converted.
            if (lBox.SelectionLength != (lBox.Text ?? string.Empty).Length)
            {
                return;
            }

            string lText = e.DataObject.GetDataPresent(DataFormats.UnicodeText)
                ? e.DataObject.GetData(DataFormats.UnicodeText) as string
                : null;
            decimal lValue;
            // Text without a point needs no conversion and is pasted as it is.
            if (lText == null || lText.IndexOf('.') < 0
                || !TryParse(lText, out lValue) || !IsBoundToDecimal(lBox))
            {
                return;
            }

            var lData = new DataObject();
            lData.SetData(DataFormats.UnicodeText,
                lValue.ToString(CultureInfo.CurrentCulture));
            // Swapping in a new data object leaves the clipboard unchanged and pastes only the
            // converted text.
            e.DataObject = lData;
        }

        // True when the box text is bound, with write-back, to a member typed as a
        // decimal, double or float.
        internal static bool IsBoundToDecimal(TextBox aBox)
        {
            try
            {
                // Reading the resolved source can throw while the binding is still resolving; any
                // failure counts as not decimal.
                var lExpression = BindingOperations.GetBindingExpression(aBox, TextBox.TextProperty);
                return lExpression != null && IsDecimalMember(
                    lExpression.ResolvedSource, lExpression.ParentBinding, lExpression.ResolvedSourcePropertyName);
            }
            catch
            {
                return false;
            }
        }

        private static bool IsDecimalMember(object aSource, Binding aBinding, string aName)
        {
            try
            {
                // A converter may change the type, so a converted binding is never treated as
                // decimal.
                if (aSource == null || aBinding == null || aBinding.Converter != null
                    || string.IsNullOrEmpty(aName))
                {
                    return false;
                }

                // Only a binding that writes the member back.
                if (aBinding.Mode == BindingMode.OneWay || aBinding.Mode == BindingMode.OneTime)
                {
                    return false;
                }

                if (aName == "Item[]" || aName.StartsWith("["))
                {
                    // An indexed binding reports "Item[]" as the resolved source property,
                    // so the column is resolved from the binding path itself.
                    string lPath = aBinding.Path?.Path ?? string.Empty;
                    int lOpen = lPath.LastIndexOf('[');
                    if (lOpen < 0 || !lPath.EndsWith("]"))
                    {
                        return false;
                    }

                    // Takes the text between the last '[' and the closing bracket, so "[Amount]"
                    // gives Amount.
                    string lColumn = lPath.Substring(lOpen + 1, lPath.Length - lOpen - 2);
                    var lTable = (aSource as DataRowView)?.Row?.Table ?? (aSource as DataRow)?.Table;
                    return lTable != null && lTable.Columns.Contains(lColumn)
                        && IsDecimalType(lTable.Columns[lColumn].DataType);
                }

                // TypeDescriptor also sees properties that a data row view or custom descriptors
                // supply, not only CLR properties.
                var lProperty = System.ComponentModel.TypeDescriptor.GetProperties(aSource)[aName];
                return lProperty != null && IsDecimalType(lProperty.PropertyType);
            }
            catch
            {
                return false;
            }
        }

        private static bool IsDecimalType(Type aType)
        {
            // Nullable members such as decimal? count as their underlying type.
            Type lType = Nullable.GetUnderlyingType(aType) ?? aType;
            return lType == typeof(decimal) || lType == typeof(double) || lType == typeof(float);
        }
    }
}
