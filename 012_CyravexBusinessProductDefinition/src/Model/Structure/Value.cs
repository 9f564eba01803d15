using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Converter;

namespace Cyravex.Business.ProductDefinition.Model.Structure
{  
    /// <summary>
    /// A class representing a value, which can be either a string or a list of string.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(CustomValueConverter))]
    public class Value
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Value"/> class.
        /// </summary>
        /// <param name="stringValue">The string value.</param>
        public Value(string stringValue)
        {
            StringValue = stringValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Value"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public Value(List<OptionValue> value)
        {
            ListValue = value;
        }
        public Value(OptionValue value)
        {
            OptionValue = value;
        }

        /// <summary>
        /// Gets or sets the string value of this instance
        /// </summary>
        /// <value>The string value.</value>
        public string StringValue { get; set; }


        /// <summary>
        /// Gets or sets the list value of this instance.
        /// </summary>
        /// <value>The list value.</value>
        public List<OptionValue> ListValue { get; set; }

        public OptionValue OptionValue { get; set; }

        /// <summary>
        /// A null Value converts to an empty string. A Value holding only a list or an OptionValue
        /// converts to null.
        /// </summary>
        public static implicit operator string(Value value)
        {
            if (ReferenceEquals(value, null))
            {
                value = new Value(string.Empty);
            }

            return value.StringValue;
        }
        public static implicit operator Value(string value)
        {
            return new Value(value);
        }

        public static implicit operator Value(List<OptionValue> value)
        {
            return new Value(value);
        }
        public static implicit operator Value(OptionValue value)
        {
            return new Value(value);
        }

        /// <summary>
        /// A set StringValue is compared directly. Otherwise the result is true when any list
        /// entry's Name equals the string, so a list [A, B] equals "B". Two nulls are equal, and
        /// one null is not.
        /// </summary>
        public static bool operator ==(Value value1, string value2)
        {
            if (ReferenceEquals(value1, value2))
            {
                return true;
            }
            if (ReferenceEquals(value1, null) || value2 == null)
            {
                return false;
            }
            if (value1.StringValue != null)
            {
                return value1.StringValue == value2;
            }
            return value1.ListValue != null && value1.ListValue.Any(val => val.Name == value2);
        }

        public static bool operator !=(Value value1, string value2)
        {
            return !(value1 == value2);
        }

        /// <summary>
        /// Mirror of the operator above, with the operands swapped.
        /// </summary>
        public static bool operator ==(string value1, Value value2)
        {
            if (ReferenceEquals(value1, value2))
            {
                return true;
            }
            if (value1 == null || ReferenceEquals(value2, null))
            {
                return false;
            }
            if (value2.StringValue != null)
            {
                return value2.StringValue == value1;
            }
            return value2.ListValue != null && value2.ListValue.Any(val => val.Name == value1);
        }

        public static bool operator !=(string value1, Value value2)
        {
            return !(value1 == value2);
        }

        /// <summary>
        /// Compares strings with strings, and a string with list entry names as above. OptionValue
        /// is never compared.
        /// </summary>
        public static bool operator ==(Value value1, Value value2)
        {
            if (ReferenceEquals(value1, value2))
            {
                return true;
            }
            if (ReferenceEquals(value1, null) || ReferenceEquals(value2, null))
            {
                return false;
            }
            if ((value1.StringValue != null) && (value2.StringValue != null))
            {
                return value1.StringValue == value2.StringValue;
            }
            // When one side has no StringValue, its ListValue is searched when set; without a
            // list the result is false.
            if ((value1.StringValue != null) && (value2.StringValue == null))
            {
                return value2.ListValue != null && value2.ListValue.Any(val => val.Name == value1.StringValue);
            }
            if ((value1.StringValue == null) && (value2.StringValue != null))
            {
                return value1.ListValue != null && value1.ListValue.Any(val => val.Name == value2.StringValue);
            }
            if ((value1.StringValue == null) && (value2.StringValue == null))
            {
                // Two list values are equal only with the same entries in the same order, each
                // compared with the entries' own Equals.
                if ((value1.ListValue == null) || (value2.ListValue == null))
                {
                    return false;
                }
                if ((value1.ListValue.Count == 0) && (value2.ListValue.Count == 0))
                {
                    return true;
                }
                return value1.ListValue.SequenceEqual(value2.ListValue);
            }
            return false;
        }

        public static bool operator !=(Value value1, Value value2)
        {
            return !(value1 == value2);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns><c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Exact type match, so an instance of a derived class never equals a plain Value.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((Value) obj);
        }

        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns></returns>
        protected bool Equals(Value other)
        {
            // List does not override Equals, so two distinct lists with the same entries are
            // unequal here, although == treats them as equal.
            return string.Equals(StringValue, other.StringValue) && Equals(ListValue, other.ListValue);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="System.Object" />.</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes the same two members that Equals compares, so equal instances share a
                // hash code. OptionValue plays no part.
                return ((StringValue != null ? StringValue.GetHashCode() : 0)*397) ^ (ListValue != null ? ListValue.GetHashCode() : 0);
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            if (StringValue != null)
            {
                return StringValue;
            }
            // List entries are joined with semicolons, for example "A;B". With neither a string
            // nor a non-empty list, the result is empty.
            if ((ListValue != null) && (ListValue.Count > 0))
            {
                return
                    ListValue.Select(GetListValueText)
                        .Aggregate((a, b) => a + ";" + b);
            }
            return string.Empty;
        }

        private static string GetListValueText(OptionValue optionValue)
        {
            if (optionValue is OptionListValue)
            {
                return ((OptionListValue)optionValue).Value;
            }
            // Uses the DefaultMlfb of the first Article reached by an outgoing edge of aggregation
            // type Other. First throws InvalidOperationException when there is none.
            if (optionValue is ArticleOptionValue)
            {
                return
                    ((ArticleOptionValue)optionValue).GetOutgoingEdges(Graph.AggregationType.Other)
                        .Select(e => e.Target)
                        .OfType<Business.ProductDefinition.Model.Article.Article>()
                        .First()
                        .DefaultMlfb;
            }
            // Any other entry is shown by its Name.
            return optionValue.Name;
        }
    }
}
