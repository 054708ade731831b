/*
 * Converts database nulls for data binding and back again. One converter class serves three shared
 * instances, and each instance's kind picks the branch in both directions. Forward, null or DBNull
 * becomes false, an empty string or null. Backward, the generic kind turns null into DBNull.Value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TorveNo
{
    /// <summary>
    /// Converts DBNull / null to plain values for XAML bindings.
    /// </summary>
    sealed class DbNullConverter : IValueConverter
    {
        /// <summary>
        /// Kind 0 is generic, 1 is bool and 2 is text; any other number falls to the generic
        /// branch.
        /// </summary>
        private readonly int _kind;

        /// <summary>
        /// Private ctor — use the statics: Value, Bool, Text.
        /// </summary>
        private DbNullConverter(int aKind) => _kind = aKind;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isNull = value == null || value is DBNull;

            switch (_kind)
            {
                case 1: // bool
                    // Only a real bool gives true, so a string "true" still yields false.
                    bool b = value is bool bv && bv;
                    return !isNull && b;

                case 2: // text
                    return isNull ? string.Empty : value.ToString();

                default: // generic
                    return isNull ? null : value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (_kind)
            {
                case 1: // bool
                    return value as bool? ?? false;

                case 2: // text
                    return (value as string) ?? string.Empty;

                default:
                    // A cleared value (null) goes back as DBNull.Value, so the source stores a
                    // database null.
                    return value ?? DBNull.Value;
            }
        }

        public static readonly DbNullConverter Value = new DbNullConverter(0);
        public static readonly DbNullConverter Bool = new DbNullConverter(1);
        public static readonly DbNullConverter Text = new DbNullConverter(2);
    }
}
