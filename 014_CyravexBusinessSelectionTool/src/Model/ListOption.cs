/*
 * Selection option that compares a stored value against a table column using one of a fixed set of
 * condition names. Every constructor sets Type to "ListOption" and picks a condition, Equal unless
 * one is passed in. Value, ValueCondition and ValueList are views over the shared Properties store
 * rather than fields. Only the ValueCondition setter checks its input against GetAllConstants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Cyravex.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model
{
    [Serializable]
    public class ListOption : SelectionOption
    {
        public ListOption ( string textId )
            : base ( textId )
        {
            // The Type string matches the "ListOption" entry in
            // SelectionOptionTypes.GetAllOptionTypes.
            Type = "ListOption";

            ValueCondition = PropertyValues.ValueConditions.Equal;
        }

        public ListOption ( string textId, string tableColumn, string tableValue )
            : base ( textId, tableColumn, tableValue )
        {
            Type = "ListOption";

            ValueCondition = PropertyValues.ValueConditions.Equal;
        }

        public ListOption ( string textId, string tableColumn, string tableValue, string condition )
            : base ( textId, tableColumn, tableValue )
        {
            Type = "ListOption";

            // Goes through the validating setter, so an unknown condition string makes this
            // constructor throw.
            ValueCondition = condition;
        }

        public string Value
        {
            get { return Properties.GetKeyValue ( PropertyNames.Value ) as string; }
            set
            {
                Properties.SetKeyValue ( PropertyNames.Value, value );
            }
        }

        public string ValueCondition
        {
            get { return Properties.GetKeyValue ( PropertyNames.ValueCondition ) as string; }
            set
            {
                // The comparison is exact and case-sensitive, so "equal" or null is rejected with
                // a PropertySetterException and nothing is stored.
                if ( !( PropertyValues.ValueConditions.GetAllConstants ().Any ( c => c == value ) ) )
                    throw new PropertySetterException ( () => ValueCondition, value );

                Properties.SetKeyValue ( PropertyNames.ValueCondition, value );
            }
        }

        public IEnumerable<KeyValuePair<string, object>> ValueList
        {
            // Selects every property whose key contains SelectionTypeId followed by a dot,
            // anywhere in the key; the keys come back with that prefix still on.
            get { return Properties.Where ( n => n.Key.Contains ( SelectionTypeId + "." ) ); }
            set
            {
                foreach ( var pair in value )
				{
                    // Each pair is stored under a prefixed key: with SelectionTypeId "X", the pair
                    // ("A", 1) is stored as "X.A". Pairs are added or overwritten, and existing
                    // prefixed entries absent from the input stay.
                    Properties.SetKeyValue ( SelectionTypeId + "." + pair.Key, pair.Value );
				}
            }
        }

        protected ListOption ( SerializationInfo info, StreamingContext context )
            : base ( info, context )
        {
            // After deserialization the condition defaults to Equal only when the base class
            // restored none.
            Type = "ListOption";

            if ( ValueCondition == null )
                ValueCondition = PropertyValues.ValueConditions.Equal;
        }

		/// <summary>
		/// Nested struct used only as a namespace for the allowed condition names.
		/// </summary>
		public struct PropertyValues
		{
			public struct ValueConditions
			{
				public const string Bigger = "Bigger";
				public const string BiggerOrEqual = "BiggerOrEqual";
				public const string Smaller = "Smaller";
				public const string SmallerOrEqualOrNull = "SmallerOrEqualOrNull";
				public const string SmallerOrEqual = "SmallerOrEqual";
				public const string Equal = "Equal";

				/// <summary>
				/// The validation set for ValueCondition. The yield order differs from the
				/// declaration order, and a new constant counts as valid only once it is yielded
				/// here.
				/// </summary>
				public static IEnumerable<string> GetAllConstants ()
				{
					yield return Bigger;
					yield return BiggerOrEqual;
					yield return Smaller;
					yield return SmallerOrEqual;
					yield return SmallerOrEqualOrNull;
					yield return Equal;
				}
			}
		}

		/// <summary>
		/// Keys under which ListOption keeps its values in Properties.
		/// </summary>
		public struct PropertyNames
		{
			public const string CompositeValueAdditionalTableColumn = "CompositeValueAdditionalTableColumn";
			public const string CompositeValueSeperator = "CompositeValueSeperator";
			public const string Value = "Value";
			public const string ValueList = "ValueList";
			public const string ValueCondition = "ValueCondition";
		}
    }
}
