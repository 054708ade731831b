/*
 * Describes one filter condition: a key, a comparison operator and a value held in one of four
 * typed slots. Each constructor fills only the slot that matches its value's type. GetOperator
 * turns the operator into SQL text, ConvertStringOperatorToEnumOperatorType maps that same text
 * back, and GetFilterValueString renders whichever slot is set.
 */
using Microsoft.Data.SqlClient;
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class FilterKeyValueOperator
    {
        /// <summary>
        /// The setters are public, so more than one value slot can end up set. GetFilterValueString
        /// then decides which slot is used.
        /// </summary>
        public string Key { get; set; }
        public string Value { get; set; }
        public DateTime? ValueDate { get; set; }
        public decimal? ValueDecimal { get; set; }
        public int? ValueInteger { get; set; }
        public FilterOperatorType Operator { get; set; }

        public FilterKeyValueOperator(string key, string value, FilterOperatorType filterOperator)
        {
            Key = key;
            Value = value;
            Operator = filterOperator;
        }
        public FilterKeyValueOperator(string key, DateTime value, FilterOperatorType filterOperator)
        {
            Key = key;
            ValueDate = value;
            Operator = filterOperator;
        }
        public FilterKeyValueOperator(string key, int value, FilterOperatorType filterOperator)
        {
            Key = key;
            ValueInteger = value;
            Operator = filterOperator;
        }
        public FilterKeyValueOperator(string key, decimal value, FilterOperatorType filterOperator)
        {
            Key = key;
            ValueDecimal = value;
            Operator = filterOperator;
        }
        public string GetOperator
        {
            get
            {
                // Each listed operator has one text form, and these are the same strings the
                // conversion method below accepts, so the two round-trip. Any enum value outside
                // this list throws NotImplementedException.
                switch (Operator)
                {
                    case FilterOperatorType.Equals:
                        return "=";
                    case FilterOperatorType.LessThanEqual:
                        return "<=";
                    case FilterOperatorType.LessThan:
                        return "<";
                    case FilterOperatorType.GreaterThanEqual:
                        return ">=";
                    case FilterOperatorType.GreaterThan:
                        return ">";
                    case FilterOperatorType.Like:
                        return "like";
                    case FilterOperatorType.NotLike:
                        return "not like";
                    case FilterOperatorType.NotEquals:
                        return "<>";
                    case FilterOperatorType.In:
                        return "in";
                    case FilterOperatorType.NotIn:
                        return "not in";
                    default:
                        throw new NotImplementedException();
                }
            }
        }
        public static FilterOperatorType ConvertStringOperatorToEnumOperatorType(string value)
        {
            // Matching is exact and case-sensitive, with no trimming. "LIKE" or " = " is not
            // recognised and throws NotImplementedException.
            switch (value)
            {
                case "=":
                    return FilterOperatorType.Equals;
                case "<=":
                    return FilterOperatorType.LessThanEqual;
                case "<":
                    return FilterOperatorType.LessThan;
                case ">=":
                    return FilterOperatorType.GreaterThanEqual;
                case ">":
                    return FilterOperatorType.GreaterThan;
                case "like":
                    return FilterOperatorType.Like;
                case "not like":
                    return FilterOperatorType.NotLike;
                case "<>":
                    return FilterOperatorType.NotEquals;
                case "in":
                    return FilterOperatorType.In;
                case "not in":
                    return FilterOperatorType.NotIn;
                default: throw new NotImplementedException();
            }
        }

        public string GetFilterValueString
        {
            get
            {
                // Slots are checked in the order integer, decimal, date, then the string Value.
                // Decimal and date use ToString with the current culture, so 1.5 can come out as
                // "1,5" under a culture that uses a decimal comma. If no typed slot is set, Value
                // is returned even when it is null.
                if (ValueInteger != null)
                    return ValueInteger.Value.ToString();

                if (ValueDecimal != null)
                    return ValueDecimal.Value.ToString();

                if (ValueDate != null)
                    return ValueDate.Value.ToString();

                return Value;
            }
        }
    }
}
