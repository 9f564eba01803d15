/*
 * Builds a grid item by copying named entries from the container's Properties in the constructor;
 * the derived grid items call this constructor first, then read their own keys. Later changes to
 * the container do not reach the item, and setting its properties does not write back.
 */
using System;

using Cyravex.Collections.Generic;

namespace Cyravex.PropertyGrid
{
	/// <summary>
	/// One setting shown in a property grid, read once from the keys of a key/value container
	/// (Topic, SettingName, Description, ValueType, DefaultValue, CurrentValue, Enabled, Expand).
	/// </summary>
	public class PropertyGridItem
	{
		/// <summary>
		/// Key names the constructor looks up, one for each property below.
		/// </summary>
		public const string ValueCurrentValue = "CurrentValue";
		public const string ValueDefaultValue = "DefaultValue";
		public const string ValueDescription = "Description";
		public const string ValueEnabled = "Enabled";
		public const string ValueExpand = "Expand";
		public const string ValueSettingName = "SettingName";
		public const string ValueTopic = "Topic";
		public const string ValueValueType = "ValueType";


		public PropertyGridItem( IKeyValueContainer<string, object> keyValueContainer )
		{
			if( keyValueContainer == null )
			{
				throw new ArgumentNullException( "keyValueContainer" );
			}

			var properties = keyValueContainer.Properties;
			// An entry that is not a string, such as the number 5, reads as null, not "5".
			Topic = properties.GetKeyValue( ValueTopic ) as string;
			SettingName = properties.GetKeyValue( ValueSettingName ) as string;
			Description = properties.GetKeyValue( ValueDescription ) as string;
			ValueType = properties.GetKeyValue( ValueValueType ) as string;
			DefaultValue = properties.GetKeyValue( ValueDefaultValue ) as string;
			CurrentValue = properties.GetKeyValue( ValueCurrentValue ) as string;
			// A missing or non-boolean entry counts as false.
			Enabled = true.Equals( properties.GetKeyValue( ValueEnabled ) );
			// Expand follows the same rule, and a string "true" also gives false, because only a
			// boxed bool true equals true.
			Expand = true.Equals( properties.GetKeyValue( ValueExpand ) );
		}


		public string	CurrentValue { get; set; }

		public string	DefaultValue { get; set; }

		public string	Description { get; set; }

		public bool	Enabled { get; set; }

		public bool	Expand { get; set; }

		public string	SettingName { get; set; }

		public string	Topic { get; set; }

		public string	ValueType { get; set; }
	}
}
